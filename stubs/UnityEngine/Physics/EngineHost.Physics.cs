// Stand-in for the Unity engine: the host's settings for physics (the project's layer names).
namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>
        /// Names a layer (0-31), as the project's tag manager does; layers 0, 1, 2, 4 and 5 carry
        /// the engine's built-in names until renamed. EngineHost.Reset restores the built-in names only.
        /// </summary>
        public static void SetLayerName(int layer, string name)
        {
            LayerMask.SetName(layer, name);
        }
    }
}
