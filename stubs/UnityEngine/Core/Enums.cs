// Stand-in for the Unity engine: small enums and the engine's exception.
using System;

namespace UnityEngine
{
    /// <summary>Whether SendMessage logs an error when nothing receives it.</summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    /// <summary>The space a transform operation works in.</summary>
    public enum Space
    {
        World = 0,
        Self = 1
    }

    /// <summary>Editor visibility and saving flags of an object (kept, no effect).</summary>
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }

    /// <summary>An error raised by the engine.</summary>
    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }

        public UnityException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
