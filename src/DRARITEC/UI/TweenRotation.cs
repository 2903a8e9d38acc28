/*
 * Rotates its transform about one chosen local axis with a 0.5 s DOTween animation. It can do this
 * on demand through Play, or as an on/off toggle through IActivatable, where Activate turns by
 * _angle and Deactivate calls PlayAngle(0). A shared _isPlaying flag drops any request made while
 * a rotation runs, and each tween's completion clears it.
 */
using DG.Tweening;
using UnityEngine;
using DRARITEC.Manipulation.Interfaces;

namespace DRARITEC.UI
{
    public class TweenRotation : MonoBehaviour, IActivatable
    {
        public enum Axis
        {
            x,
            y,
            z
        }

        [SerializeField]
        private Axis _axis = Axis.z;

        [SerializeField]
        private float _angle = 360;

        /// <summary>
        /// Shared guard for Play and PlayAngle. It is true from the start of a tween until that
        /// tween's OnComplete runs.
        /// </summary>
        private bool _isPlaying = false;

        private bool _isActive = false;


        private void PlayAngle(float angle)
        {
            if (_isPlaying)
            {
                return;
            }
            _isPlaying = true;
            Vector3 rotation = Vector3.zero;
            switch (_axis)
            {
                case Axis.x:
                    // With LocalAxisAdd the vector is added to the current rotation, and the
                    // vector already includes the current angle. For example, with axis z at 30°
                    // and an angle of 90, the tween adds 120° over 0.5 s.
                    rotation = new Vector3(transform.localEulerAngles.x + angle, 0, 0);
                    break;

                case Axis.y:
                    rotation = new Vector3(0, transform.localEulerAngles.y + angle, 0);
                    break;

                case Axis.z:
                    rotation = new Vector3(0, 0, transform.localEulerAngles.z + angle);
                    break;
            }
            transform.DOLocalRotate(rotation, 0.5f, RotateMode.LocalAxisAdd).OnComplete(() =>
            {
                _isPlaying = false;
            });
        }

        /// <summary>
        /// Same rotation as PlayAngle with _angle, but it leaves the active flag unchanged.
        /// </summary>
        public void Play()
        {
            if (_isPlaying)
            {
                return;
            }
            _isPlaying = true;
            Vector3 rotation = Vector3.zero;
            switch (_axis)
            {
                case Axis.x:
                    rotation = new Vector3(transform.localEulerAngles.x + _angle, 0, 0);
                    break;

                case Axis.y:
                    rotation = new Vector3(0, transform.localEulerAngles.y + _angle, 0);
                    break;

                case Axis.z:
                    rotation = new Vector3(0, 0, transform.localEulerAngles.z + _angle);
                    break;
            }
            transform.DOLocalRotate(rotation, 0.5f, RotateMode.LocalAxisAdd).OnComplete(() =>
            {
                _isPlaying = false;
            });
        }

        public bool IsActive()
        {
            return _isActive;
        }

        public void Activate(bool active)
        {
            if (active)
            {
                Activate();
            }
            else
            {
                Deactivate();
            }
        }

        public void Deactivate()
        {
            PlayAngle(0);
            // The flag changes even when PlayAngle skipped the rotation because another was still
            // playing. Activate behaves the same way.
            _isActive = false;
        }

        public void Activate()
        {
            PlayAngle(_angle);

            _isActive = true;
        }
    }
}
