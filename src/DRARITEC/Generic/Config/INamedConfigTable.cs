/*
 * A config table that also has a Name, as IConfig's by-name GetTable requires.
 */
namespace DRARITEC.Generic.Config
{
	public interface INamedConfigTable : IConfigTable
	{
		string Name { get; }
	}
}
