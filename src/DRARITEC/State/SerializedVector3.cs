/*
 * Copies a Vector3 into plain x, y, z fields for JSON, and ToVector3 rebuilds the vector.
 */
using UnityEngine;

namespace DRARITEC.State
{
    public struct SerializedVector3
    {
        public float x;
        public float y;
        public float z;

        public SerializedVector3(Vector3 v)
        {
            x = v.x;
            y = v.y;
            z = v.z;
        }

        public Vector3 ToVector3() => new Vector3(x, y, z);
    }
}
