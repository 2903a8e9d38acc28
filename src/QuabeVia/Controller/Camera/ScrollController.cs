/*
 * Drives a scrolling camera. Scroll turns a screen drag into a world-space velocity. Each
 * LateUpdate decays that velocity, moves the camera by it within the CameraBounds rectangle, and
 * turns the camera toward the vertical line through the bounds' rotation axis. Bounds checks use a
 * FrustumResult snapshot of what the camera sees on the bounds plane, rebuilt on every move and
 * also read by FollowGameObject. The scroll-disabled flag is set by SetDefaultPosition and
 * FollowGameObject and cleared by Unfocus.
 */
using DRARITEC.Generic;
using UnityEngine;

namespace QuabeVia.Controller.Camera
{
    public class ScrollController : BaseScrollController
    {
        [SerializeField]
        private float _attenuation = .95f;

        [SerializeField]
        private float _koefScrollWithObject = .2f;

        private Vector3 _velocity;

        private FrustumResult _result;

        private Vector3 _defaultPosition;

        private bool _isScroolDisabled;

        public override float KoefScrollWithObject
        {
            get { return _koefScrollWithObject; }
        }

        public bool IsScroolDisabled
        {
            get
            {
                return _isScroolDisabled;
            }
        }

        public override void Scroll(Vector2 delta, Vector2 posPix)
        {
            // Pixels become 0..1 viewport coordinates. Rays through the previous touch point (pos
            // - delta) and the current one are sampled at _touchDistance, and previous minus
            // current replaces any earlier velocity, so the camera moves against the finger's
            // world movement.
            var normDelta = new Vector2(delta.x / Screen.width, delta.y / Screen.height);

            var normPos = new Vector2(posPix.x / Screen.width, posPix.y / Screen.height);

            _velocity = InGameDelta(normPos - normDelta, normPos);
        }

        private Vector3 InGameDelta(Vector3 from, Vector3 to)
        {
            var towardPoint1 = _camera.ViewportPointToRay(from).GetPoint(_touchDistance);
            var towardPoint2 = _camera.ViewportPointToRay(to).GetPoint(_touchDistance);
            return towardPoint1 - towardPoint2;
        }

        private void LateUpdate()
        {
            // Decay is per frame, not per second: with 0.95, a velocity of 10 becomes 9.5 after
            // one frame and about 3.6 after 20 frames, at any frame rate.
            _velocity *= _attenuation;

            var delta = _velocity * Time.deltaTime;

            // Passing the Vector3 velocity to a Vector2 parameter drops z, so scrolling moves the
            // camera only in x and y.
            MoveCameraAndSetToBounds(delta);

            // The forward ray is cast onto the plane z = AxisOfRotation.y, and the camera then
            // looks at the hit's height on the line x = AxisOfRotation.x, z = AxisOfRotation.y.
            Plane plane = new Plane(Vector3.forward, new Vector3(_bounds.AxisOfRotation.x, 0, _bounds.AxisOfRotation.y));
            float distance;
            plane.Raycast(new Ray(transform.position, transform.forward), out distance);

            Vector3 point = transform.position + (transform.forward * distance);

            Vector3 target = new Vector3(_bounds.AxisOfRotation.x, point.y, _bounds.AxisOfRotation.y); 
            transform.LookAt(target);
        }

        private void MoveCameraAndSetToBounds(Vector2 delta)
        {
            CalcFrustumWidth();
            var bounds = _bounds.Bounds;
            var pos = transform.position;
            // If the bounds are wider than the visible strip, the moved x is clamped between
            // limits offset by the camera's distance to each visible edge. Otherwise the camera is
            // shifted so the view centre lands on the bounds centre; for example, a view centre at
            // 12 and a bounds centre at 10 give pos.x -= 2.
            if (bounds.width > (_result.LeftByPlane() - _result.RightByPlane()).magnitude)
            {
                pos.x = Mathf.Clamp(pos.x + delta.x,
                    bounds.xMin + (pos.x - _result.RightByPlane().x), bounds.xMax + (pos.x - _result.LeftByPlane().x));
            }
            else
            {
                pos.x -= _result.Center().x - (bounds.x + bounds.width / 2);
            }

            // Height works the same way, except that top and bottom are predicted from the
            // pre-move snapshot plus the y shift, and any overshoot is pushed back; for example,
            // yMax 10 and a predicted top of 10.5 lower pos.y by 0.5.
            if (bounds.height > (_result.Up(0) - _result.Down(0)).magnitude)
            {
                pos.y += delta.y;
                var preUp = _result.Up(delta.y);
                if (preUp.y > bounds.yMax)
                {
                    pos.y -= preUp.y - bounds.yMax;
                }
                var preDown = _result.Down(delta.y);
                if (preDown.y < bounds.yMin)
                {
                    pos.y += bounds.yMin - preDown.y;
                }
            }
            else
            {
                pos.y -= _result.Center().y - (bounds.y + bounds.height / 2);
            }

            transform.position = pos;
        }
        
        private void CalcFrustumWidth()
        {
            var pos = transform.position;
            var dir = -_bounds.transform.forward;
            var plane = new Plane(dir, _bounds.transform.position);
            float distance;
            plane.Raycast(new Ray(transform.position, transform.forward), out distance);
            // Distance runs along the forward ray to the bounds plane, and fieldOfView is
            // vertical. At distance 10 and 60°, the height is 2·10·tan 30° ≈ 11.55, and at aspect
            // 16:9 the width is ≈ 20.5.
            float height = 2f * distance * Mathf.Tan(_camera.fieldOfView / 2f * Mathf.Deg2Rad);
            float width = height * _camera.aspect;
            _result = new FrustumResult
            {
                Pos = pos,
                Norm = transform.forward,
                UpDirection = transform.up,
                Dist = distance,
                Height = height,
                Width = width,
                Plane = plane,
            };
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(_result.Pos, _result.LeftByPlane());
            Gizmos.DrawLine(_result.Pos, _result.RightByPlane());
            Gizmos.DrawLine(_result.LeftByPlane(), _result.RightByPlane());

            Gizmos.DrawLine(_result.Pos, _result.Up(0));
            Gizmos.DrawLine(_result.Pos, _result.Down(0));

            Gizmos.DrawLine(_result.Up(0), _result.Down(0));
        }

        public override void Unfocus()
        {
            transform.position = _defaultPosition;
            _isScroolDisabled = false;
        }

        public override void FollowGameObject(Vector3 target)
        {
            var pos = transform.position;
            // Uses the last snapshot to keep the followed point at least half a view from each
            // bounds edge. y then gains (camera z - target z)·sin(x angle); for example, z -10
            // against 0 at 30° adds -5.
            pos.x = Mathf.Clamp(target.x, _bounds.Bounds.xMin + _result.Width/2, _bounds.Bounds.xMax - _result.Width/2);
            float dist = (transform.position.z - target.z)*Mathf.Sin(transform.localEulerAngles.x * Mathf.Deg2Rad);
            pos.y = Mathf.Clamp(target.y, _bounds.Bounds.yMin + _result.Height/2, _bounds.Bounds.yMax - _result.Height/2) + dist;
            transform.position = pos;
            _isScroolDisabled = true;
        }

        public override void SetDefaultPosition()
        {
            _defaultPosition = transform.position;
            _isScroolDisabled = true;
        }

        public override bool MovedToPosition()
        {
            return MovedToPosition(_defaultPosition);
        }

        public override bool MovedToPosition(Vector3 target)
        {
            var pos = transform.position;
            // Only x moves, by 20% of the remaining gap per call, so the method has to be called
            // repeatedly: a gap of 1 first drops under 0.1 on the 11th call.
            pos.x = Mathf.Lerp(transform.position.x, target.x, .2f);
            transform.position = pos;
            return Mathf.Abs(transform.position.x - target.x) < .1f;
        }
    }

    internal struct FrustumResult
    {
        public Vector3 Pos;
        public Vector3 Norm;
        public Vector3 UpDirection;
        public float Dist;
        public float Height;
        public float Width;
        public Plane Plane;

        public Vector3 Left()
        {
            return Pos + Norm * Dist + Vector3.Cross(Norm, UpDirection) * Width / 2;
        }

        public Vector3 LeftByPlane()
        {
            float dist;
            var pointUnnorm = Left();
            Plane.Raycast(new Ray(Pos, (pointUnnorm - Pos).normalized), out dist);
            return Pos + (pointUnnorm - Pos).normalized * dist;
        }

        public Vector3 RightByPlane()
        {
            float dist;
            var pointUnnorm = Right();
            Plane.Raycast(new Ray(Pos, (pointUnnorm - Pos).normalized), out dist);
            return Pos + (pointUnnorm - Pos).normalized * dist;
        }

        public Vector3 Right()
        {
            return Pos + Norm * Dist + Vector3.Cross(-Norm, UpDirection) * Width / 2;
        }

        public Vector3 Up(float shift = 0)
        {
            return Pos + new Vector3(0, shift, 0) + Norm * Dist + new Vector3(0, Height / 2, 0);
        }

        public Vector3 Down(float shift = 0)
        {
            return Pos + new Vector3(0, shift, 0) + Norm * Dist - new Vector3(0, Height / 2, 0);
        }

        public Vector3 Center()
        {
            return Pos + Norm * Dist;
        }
    }
}
