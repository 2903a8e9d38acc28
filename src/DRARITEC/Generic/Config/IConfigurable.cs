/*
 * Lets an object take any number of config tables at once to set itself up.
 */
namespace DRARITEC.Generic.Config
{
	public interface IConfigurable
	{
		void Configure(params IConfigTable[] configTables);
	}
}
