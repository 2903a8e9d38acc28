// Stand-in for the Unity engine: Shader (a name only).
namespace UnityEngine
{
    /// <summary>A shader, known by name only; nothing is compiled or drawn.</summary>
    public class Shader : Object
    {
        internal Shader(string shaderName)
        {
            name = shaderName;
        }

        /// <summary>Builds a shader from its placeholder resource (any text); the name is the file's.</summary>
        internal static Object FromPlaceholder(string path, string fileText)
        {
            return new Shader(System.IO.Path.GetFileName(path));
        }
    }
}
