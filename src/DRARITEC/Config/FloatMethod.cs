/*
 * Chooses whether an item floats in water or stays on the floor, with or without effect.
 */
namespace DRARITEC.Config
{
	public enum FloatMethod
	{
		FloatInWater,
		StayOnFloor,
		StayOnFloorWithoutEffect,
		FloatInWaterWithoutEffect,
	}
}
