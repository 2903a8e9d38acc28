/*
 * Why an object was spawned: state load, user or generator.
 */
namespace DRARITEC.Spawn
{
	public enum SpawnReason
	{
		StateLoaderCurrentScene,
		StateLoaderOtherScene,
		User,
		Generator
	}
}
