// Stand-in for Curvy (FluffyUnderware.Curvy.Controllers): the spline follower.
using System.Collections.Generic;
using UnityEngine;

namespace FluffyUnderware.Curvy.Controllers
{
    /// <summary>
    /// Moves its own object along a path at its speed (world units per second) once played, facing
    /// along the path, and stops at the path's end. The path runs in straight pieces through the
    /// children of the spline object, in order (world positions).
    /// </summary>
    public class SplineController : MonoBehaviour
    {
        [SerializeField] private Transform _spline;
        [SerializeField] private float _speed = 1f;

        private float _position;

        /// <summary>
        /// True from Play until the end of the path is reached.
        /// </summary>
        public bool IsPlaying { get; private set; }

        /// <summary>
        /// The length of the path in world units.
        /// </summary>
        public float Length
        {
            get
            {
                var points = Points();
                float length = 0f;
                for (int i = 1; i < points.Count; i++)
                {
                    length += Vector3.Distance(points[i - 1], points[i]);
                }
                return length;
            }
        }

        /// <summary>
        /// The distance travelled along the path, in world units.
        /// </summary>
        public float AbsolutePosition
        {
            get { return _position; }
        }

        /// <summary>
        /// The distance travelled as a fraction of the path's length, 0..1.
        /// </summary>
        public float RelativePosition
        {
            get
            {
                float length = Length;
                return length > 0f ? _position / length : 0f;
            }
        }

        /// <summary>
        /// Puts the object at the start of the path.
        /// </summary>
        public void Prepare()
        {
            IsPlaying = false;
            _position = 0f;
            Apply();
        }

        public void Play()
        {
            IsPlaying = true;
        }

        private void Update()
        {
            if (!IsPlaying)
            {
                return;
            }
            float length = Length;
            _position = Mathf.Min(_position + _speed * Time.deltaTime, length);
            Apply();
            if (_position >= length)
            {
                IsPlaying = false;
            }
        }

        private List<Vector3> Points()
        {
            var points = new List<Vector3>();
            if (_spline != null)
            {
                for (int i = 0; i < _spline.childCount; i++)
                {
                    points.Add(_spline.GetChild(i).position);
                }
            }
            return points;
        }

        private void Apply()
        {
            var points = Points();
            if (points.Count == 0)
            {
                return;
            }
            float left = _position;
            for (int i = 1; i < points.Count; i++)
            {
                var piece = points[i] - points[i - 1];
                float pieceLength = piece.magnitude;
                if (left <= pieceLength || i == points.Count - 1)
                {
                    transform.position = points[i - 1] + piece * (pieceLength > 0f ? Mathf.Min(left / pieceLength, 1f) : 0f);
                    if (pieceLength > 0f)
                    {
                        transform.rotation = Quaternion.LookRotation(piece);
                    }
                    return;
                }
                left -= pieceLength;
            }
            transform.position = points[0];
        }
    }
}
