/*
 * Unity component holding three inspector-set distances, for dragging, maximum scene depth and the
 * closest object, exposed read-only, plus a static FreeVersion flag that is always true.
 */
using UnityEngine;

namespace QuabeVia
{
    public class ConfigManipulation : MonoBehaviour
    {
        [SerializeField]
        private float _dragDistance = 5f;

        [SerializeField]
        private float _maxSceneDepth = 5f;

        [SerializeField]
        private float _closestObjectDistance = 4.3f;

        public float DragDistance { get { return _dragDistance; } }

        public float MaxSceneDepth { get { return _maxSceneDepth; } }

        public float ClosestObjectDistance { get { return _closestObjectDistance; } }

		public static bool FreeVersion { get { return true; }}
    }
}
