/*
 * Settings window behaviour. At Start it copies the stored music and sound settings into the
 * toggles, shows a localized version line and hides the restore button. Toggle handlers write
 * changes back to AudioSettings. Restore checks for a connection, then starts a purchase restore
 * that closes the window. The privacy-policy and mail buttons each run a coroutine that opens an
 * external URL after a short wait.
 */
using System.Collections;
using DRARITEC.Audio;
using DRARITEC.InApp;
using DRARITEC.IAP;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityUi.Localization;

namespace DRARITEC.UI
{
    using System;

    public class SettingsWindow : Window
    {
        [SerializeField]
        private Text _versionText;
        [SerializeField]
        private Button _restoreButton;
        [SerializeField]
        private Toggle _soundButton;
        [SerializeField]
        private Toggle _musicButton;

        [Dependency]
        public InAppPurchaseManager InAppManager
        {
            get;
            set;
        }

        [Dependency]
        public DRARITEC.Audio.AudioSettings AudioSettings
        {
            private get;
            set;
        }

        public override void Start()
        {
            base.Start();

            _musicButton.isOn = AudioSettings.IsMusicOn();
            _soundButton.isOn = AudioSettings.IsSoundOn();

            // The version text comes from a text asset named Version in a Resources folder. If the
            // asset is missing, the version field keeps whatever the prefab holds. Otherwise {0}
            // in the localized template is replaced by the asset's text, so a template of 'Version
            // {0}' with asset text T gives 'Version T'.
            TextAsset verObject = Resources.Load<TextAsset>("Version");
            if (verObject != null)
            {
                string version = Localization.Get("SETTINGS_VERSION").Replace("{0}", verObject.text);
                _versionText.text = version;
            }

			_restoreButton.gameObject.SetActive(false);
        }

        public void Restore()
        {
            if (InAppManager.HasInternetConnection())
            {
                // Success and failure both go to one handler, which only removes these two
                // subscriptions. Each Restore call therefore subscribes once and is unsubscribed
                // on the first outcome. Removal works with a new delegate because delegates with
                // the same target and method compare equal.
                IAPManager.Instance.RestoreSucceeded += new Action(Instance_Restore);
                IAPManager.Instance.RestoreFailed += new Action(Instance_Restore);

                InAppManager.RestorePurchases(Close);
            }
            else
            {
                // Without a connection nothing is subscribed, and a localized dialog is shown
                // instead.
                UIController.OpenDialog(Localization.Get("MESSAGE_TITLE_NO_INTERNET"), Localization.Get("MESSAGE_NO_INTERNET"));
            }
        }

        private void Instance_Restore()
        {
            IAPManager.Instance.RestoreSucceeded -= new Action(Instance_Restore);
            IAPManager.Instance.RestoreFailed -= new Action(Instance_Restore);
        }

        public void OnCheckSettingsMusic()
        {
            AudioSettings.ChangeMusicSettings(_musicButton.isOn);
        }

        public void OnCheckSettingsSound()
        {
            AudioSettings.ChangeSoundSetting(_soundButton.isOn);
        }

        public void ShowConfidentialPoliceButtonPressed()
        {
            StartCoroutine(ConfidentialPoliceButtonPressed());
        }

        private IEnumerator ConfidentialPoliceButtonPressed()
        {
            // Waits 0.1 s before leaving for the URL. The link is a localized string, so it can
            // differ per language.
            yield return new WaitForSeconds(.1f);
            string url = Localization.Get("SETTINGS_PRIVACY_POLICY_LINK");
            Application.OpenURL(url);
        }

        public void MailTo()
        {
            StartCoroutine(MailToButtonPressed());
        }

        private IEnumerator MailToButtonPressed()
        {
            yield return new WaitForSeconds(.1f);
            string subject = Localization.Get("SETTINGS_SUPPORT");
            string url = "mailto:support@gamestudio.example?subject=" + subject;
            Application.OpenURL(url);
        }
    }
}
