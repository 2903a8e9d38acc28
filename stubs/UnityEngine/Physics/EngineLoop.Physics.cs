// Stand-in for the Unity engine: the physics part of the frame loop.
namespace UnityEngine
{
    internal static partial class EngineLoop
    {
        /// <summary>After FixedUpdate: trigger enter/stay/exit messages.</summary>
        static partial void PhysicsStep()
        {
            Physics.StepTriggers();
        }

        /// <summary>On EngineHost.Reset: the layer matrix, trigger contacts and layer names start afresh.</summary>
        static partial void PhysicsReset()
        {
            Physics.ResetState();
            LayerMask.ResetNames();
        }
    }
}
