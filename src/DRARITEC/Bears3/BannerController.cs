/*
 * Connects QuaroLorMain events to the UI. Banners shown by QuaroLor are added to UIController as
 * windows. A lost connection opens a dialog with a localized no-internet title and text and an
 * empty string array. ShowParentalControl opens the parental control window and relays its age
 * confirmation.
 */
using DRARITEC.UI;
using System;
using UnityDI.Attributes;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using QuaroLor;

namespace DRARITEC.Bears3
{
    public class BannerController : SceneObject, IParentalControl
    {
        [Dependency]
        public UIController UiController { get; set; }

        public event Action AgeConfirmed;

        private void Start()
        {
            QuaroLorMain.Instance.InternetNotReachable += InternetNotReachable;
            QuaroLorMain.Instance.BannerShownRef += BannerShown;
        }

        public void ShowBanner()
        {
            QuaroLorMain.Instance.ShowBannerIfPossible(null);
        }

        private void BannerShown(string id, GameObject banner)
        {
            UiController.AddBannerWindow(banner.GetComponent<Window>());
        }

        public void ShowParentalControl()
        {
            ParentControlWindow window = UiController.OpenWindow("ParentControlWindow") as ParentControlWindow;
            // This adds the handlers AgeConfirmed holds right now, so handlers subscribed to it
            // later are not called by this window.
            window.AgeConfirmed += AgeConfirmed;
            window.ShowParentalControl();
        }

        private void InternetNotReachable()
        {
            UiController.OpenDialog(UnityUi.Localization.Localization.Get("MESSAGE_TITLE_NO_INTERNET"), UnityUi.Localization.Localization.Get("MESSAGE_NO_INTERNET"), new string[0]);
        }
    }
}
