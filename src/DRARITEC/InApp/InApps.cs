/*
 * Names the in-app purchase identifiers in lowercase; order sets their values from 0.
 */
namespace DRARITEC.InApp
{
	public enum InApps
	{
		fullversion,
		team,
		track,
		pirates,
		setar,
	}
}
