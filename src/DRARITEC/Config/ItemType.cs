/*
 * Bit flags for item kinds: each member is a distinct power of two, so one item can combine
 * several, e.g. Food | Drink = 4 | 2097152 = 2097156.
 */
using System;

namespace DRARITEC.Config
{
    [Flags]
    public enum ItemType
    {
        CanBePlacedToHand = 1,
        Character = 2,
        Food = 4,
        Ingredient = 8,
        Hat = 16,
        CanBePlacedOnFire = 32,
        WateringCan = 64,
        SpaceObject = 128,
        Flower = 256,
        LiquidContainer = 512,
        Fireable = 1024,
        Tableware = 2048,
        HighObject = 4096,
        BeamCutter = 8192,
        WashItems = 16384,
        CarryItems = 32768,
        LiquidContainerSmall = 65536,
        Cloth = 131072,
        Garbage = 262144,
        Craft = 524288,
        WashMouth = 1048576,
        Drink = 2097152,
        Key = 4194304,
        InteractiveInSlot = 8388608,
		Сoloring = 16777216,
        Present = 33554432,
        ChristmassToy = 67108864,
        Rocket = 134217728,
        AirBaloon = 268435456,
		Glasses = 536870912,
        /// <summary>
        /// None is bit 30, not zero, so it is a flag of its own and a value of 0 matches no member.
        /// </summary>
        None = 1073741824,
    }
}
