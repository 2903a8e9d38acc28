/*
 * Plain holder for a drag result: position, rotation, scale and a success flag.
 */
using UnityEngine;

namespace DRARITEC.Manipulation
{
    public class TransformContainer
    {
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public Vector3 Scale { get; set; }
        public bool Result { get; set; }
    }
}
