/*
 * Makes a tap-only panel entry open a store page. InitMarket sets the panel and store id without
 * binding any object, and each tap goes through a parental age check before the store opens.
 */
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityDI.TypeBinding;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityUi.Localization;

namespace DRARITEC.UI
{
    public class PanelIconMarket : PanelIcon
    {
        private string _url;
        private bool _isAgeConfirmed = false;

        [Dependency]
        public UIController UiController { private get; set; }

        public void InitMarket(ObjectsPanel objectsPanel, string url)
        {
            _parentScroll = GetComponentInParent<ScrollRect>();
            _objectsPanel = objectsPanel;
            _url = url;
        }

        public override void OnPointerUp(PointerEventData eventData)
        {
            if (!IsTap)
                return;
            if (_isStartDrag)
            {
                _isStartDrag = false;
                return;
            }
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                UiController.OpenDialog(Localization.Get("MESSAGE_TITLE_NO_INTERNET"), Localization.Get("MESSAGE_NO_INTERNET"));
                return;
            }
            var wnd = UIController.OpenWindow("ParentControlWindow") as ParentControlWindow;
            // Removing the handlers before adding them keeps exactly one of each if the same
            // window instance is returned again.
            wnd.AgeConfirmed -= IsAgeConfirmed;
            wnd.Closed -= ParentControlWndClosed;
            wnd.AgeConfirmed += IsAgeConfirmed;
            wnd.Closed += ParentControlWndClosed;
        }

        private void IsAgeConfirmed()
        {
            _isAgeConfirmed = true;
        }

        private void ParentControlWndClosed(Window wnd)
        {
            // Closing without confirming the age opens nothing; the flag is reset so that each
            // store visit needs a fresh confirmation.
            if (!_isAgeConfirmed)
                return;
            _isAgeConfirmed = false;
            // The store URI carries _url as the id parameter.
            string uri = "market://details?id=" + _url;
            Application.OpenURL(uri);
        }

    }
}
