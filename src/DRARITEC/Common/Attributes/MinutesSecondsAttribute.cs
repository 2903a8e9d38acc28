/*
 * Marker attribute with no members; TimerEventController applies it to its Time field.
 */
using UnityEngine;

namespace DRARITEC.Common.Attributes
{
    public class MinutesSecondsAttribute : PropertyAttribute
    {
    }
}
