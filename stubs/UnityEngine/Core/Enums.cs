// Stand-in for the Unity engine: SendMessageOptions and the engine's exception.
using System;

namespace UnityEngine
{
    /// <summary>Whether SendMessage logs an error when nothing receives it.</summary>
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    /// <summary>An error raised by the engine.</summary>
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }
}
