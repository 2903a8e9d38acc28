// Stand-in for the ARKit plug-in (UnityEngine.XR.iOS): the types the game names; a device, so no AR session runs.
namespace UnityEngine.XR.iOS
{
    /// <summary>
    /// A plane found by ARKit: its pose (in ARKit's right-handed space), its centre inside that
    /// pose and its size.
    /// </summary>
    public struct ARPlaneAnchor
    {
        public Matrix4x4 transform;
        public Vector3 center;
        public Vector3 extent;
    }

    /// <summary>
    /// Conversions of ARKit's right-handed matrices into the engine's left-handed space (z
    /// mirrored).
    /// </summary>
    public static class UnityARMatrixOps
    {
        /// <summary>
        /// The matrix's translation, z mirrored.
        /// </summary>
        public static Vector3 GetPosition(Matrix4x4 matrix)
        {
            Vector4 column = matrix.GetColumn(3);
            return new Vector3(column.x, column.y, -column.z);
        }

        /// <summary>
        /// The matrix's rotation, mirrored in z: (x, y, z, w) becomes (-x, -y, z, w).
        /// </summary>
        public static Quaternion GetRotation(Matrix4x4 matrix)
        {
            Vector4 forward = matrix.GetColumn(2);
            Vector4 up = matrix.GetColumn(1);
            Quaternion q = Quaternion.LookRotation(new Vector3(forward.x, forward.y, forward.z), new Vector3(up.x, up.y, up.z));
            return new Quaternion(-q.x, -q.y, q.z, q.w);
        }
    }

    /// <summary>
    /// The camera's AR video background. Here only marks a camera as the AR camera; nothing is
    /// drawn.
    /// </summary>
    public class UnityARVideo : MonoBehaviour
    {
    }
}
