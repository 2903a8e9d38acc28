// Stand-in for the Unity engine: AndroidJavaClass (not on Android: calls give default values).
using System;

namespace UnityEngine
{
    /// <summary>A Java class on Android; here there is no Java, so every call gives the default value.</summary>
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }
}
