/*
 * Lists the body poses a character can hold; Unknown is -1 and hidden in the Inspector, so Stand
 * is 0.
 */
using UnityEngine;

namespace DRARITEC.Animation
{
    public enum CharacterBodyState
    {
		[HideInInspector]
        Unknown = -1,
        Stand,
        Sit,
        LieRight,
        LieOnBack,
        LieLeft,
        Fishing,
        PlayingContrabass,
        Brooding,
        EventDance,
        Skate,
        SitInCar,
        Trampoline,
        StandQuiet,
        SitOnAsteroid
    }
}
