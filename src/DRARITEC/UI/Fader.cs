/*
 * Drives a full-screen fade overlay by tweening a CanvasGroup's alpha with DOTween. Each show
 * method first chooses what the overlay displays, either a scene-specific picture or a solid
 * colour image, then activates the object and fades alpha to 1. Hide fades alpha back to 0 and
 * deactivates the object when the tween finishes. Each method returns its Tweener so callers can
 * wait on the fade or chain it.
 */
using DG.Tweening;
using DRARITEC.Bears3;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.UI {

    public class Fader : MonoBehaviour
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [Space, SerializeField] private GameObject _faderContext;
        [SerializeField] private GameObject _targetShip;
        [SerializeField] private GameObject _targetTrack;
        [SerializeField] private GameObject _targetPirates;
        [SerializeField] private GameObject _targetAR;

        [Space, SerializeField] private Image _faderImageSolid;
        [SerializeField] private Color _faderImageColor;

        [Space, SerializeField] private float _fadeOutDuration = 1f;

        public Tweener ShowFaderWithContext(string sceneName)
        {
            SetContext(sceneName);
            _faderContext.SetActive(true);
            _faderImageSolid.gameObject.SetActive(false);
            return ShowFader();
        }

        public Tweener ShowFaderSolidColor(bool white)
        {
            _faderContext.SetActive(false);
            _faderImageSolid.gameObject.SetActive(true);
            _faderImageSolid.color = white ? Color.white : _faderImageColor;
            return ShowFader();
        }

        public Tweener Hide()
        {
            // Deactivation runs in OnComplete, so the overlay stays active until it is fully
            // transparent.
            return _canvasGroup.DOFade(0,_fadeOutDuration).OnComplete(()=>gameObject.SetActive(false));
        }

        private Tweener ShowFader()
        {
            gameObject.SetActive(true);
            // The fade-in always lasts one second, while the fade-out uses _fadeOutDuration.
            return _canvasGroup.DOFade(1,1);
        }

        private void SetContext(string sceneName)
        {
            // Compares against enum names, so at most one target is active. Both Main and
            // LOC_Spaceship show the ship, and a name that matches none leaves all four hidden.
            _targetAR.SetActive(sceneName == Scenes.LOC_ARKIT.ToString());
            _targetPirates.SetActive(sceneName == Scenes.LOC_Pirates.ToString());
            _targetShip.SetActive(sceneName == Scenes.Main.ToString() || sceneName == Scenes.LOC_Spaceship.ToString());
            _targetTrack.SetActive(sceneName == Scenes.LOC_Track.ToString());
        }
    }
}
