using DG.Tweening;
using UnityEngine;

namespace DRARITEC.UI
{
    /// <summary>
    /// Slides the UI element into its place each time the component is enabled: it starts
    /// displaced by _from and moves back over _duration, then the component disables itself so
    /// that enabling it again replays the slide.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class TweenPosition : MonoBehaviour
    {
        [SerializeField]
        private Vector2 _from = new Vector2(0, -200);

        [SerializeField]
        private float _duration = 0.5f;

        [SerializeField]
        private float _delay = 0f;

        private RectTransform _rectTransform;
        private Vector2 _position;

        private void Awake()
        {
            _rectTransform = (RectTransform)transform;
            _position = _rectTransform.anchoredPosition;
        }

        private void OnEnable()
        {
            _rectTransform.DOKill();
            _rectTransform.anchoredPosition = _position + _from;
            _rectTransform.DOAnchorPos(_position, _duration).SetDelay(_delay).OnComplete(() =>
            {
                enabled = false;
            });
        }
    }
}
