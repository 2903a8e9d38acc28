using DG.Tweening;
using UnityEngine;

namespace DRARITEC.Manipulation.Switch
{
    /// <summary>
    /// Turns its object between a closed and an opened local rotation, e.g. a lid or a door.
    /// </summary>
    public class AnimationRotation : MonoBehaviour
    {
        [SerializeField]
        private Vector3 _closedRotation = Vector3.zero;
        [SerializeField]
        private Vector3 _openedRotation = Vector3.zero;
        [SerializeField]
        private float _duration = 0.5f;

        public void Play(bool open)
        {
            transform.DOLocalRotate(open ? _openedRotation : _closedRotation, _duration);
        }
    }
}
