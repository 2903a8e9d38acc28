// Stand-in for the Unity engine: UnityEngine.Scripting.Preserve.
using System;

namespace UnityEngine.Scripting
{
    /// <summary>Keeps code from being stripped (no effect here).</summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public class PreserveAttribute : Attribute
    {
    }
}
