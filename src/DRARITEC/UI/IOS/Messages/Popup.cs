/*
 * Wraps a localised two-key message for the native popup layer. Caption and Text look up their
 * keys on first read and cache the results, and MessagePopUp builds a NativeMessage from them.
 * While the component is enabled, it listens to IOSMessage's completion event and re-raises it as
 * OnPopupComplete without the state.
 */
using DRARITEC.Audio;
using UnityEngine;

namespace DRARITEC.UI.IOS.Messages
{
    public class Popup : MonoBehaviour
    {
        [SerializeField] private string LocalizationCaptionKey;
        [SerializeField] private string LocalizationTextKey;

        string _caption;
        string _text;

        public delegate void OnPopupState();

        public enum MessageState
        {
            OK = 0,
            YES = 1,
            NO = 2,
            RATED = 3,
            REMIND = 4,
            DECLINED = 5,
            CLOSED = 6
        }

        public event OnPopupState OnPopupComplete;

        public string Caption
        {
            // Cached after the first non-null lookup, so later reads return that same string even
            // if the language changes.
            get { return _caption ?? (_caption = UnityUi.Localization.Localization.Get(LocalizationCaptionKey)); }
        }

        public string Text
        {
            get { return _text ?? (_text = UnityUi.Localization.Localization.Get(LocalizationTextKey)); }
        }

        public void MessagePopUp()
        {
            new NativeMessage(Caption, Text);
        }

        private void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable stops a disabled or destroyed
            // popup from receiving the static event.
            IOSMessage.onMessagePopupComplete += OnMessagePopupComplete;
        }
        private void OnDisable()
        {
            IOSMessage.onMessagePopupComplete -= OnMessagePopupComplete;
        }

        /// <summary>
        /// Every state, NO and CLOSED included, raises OnPopupComplete when it has a subscriber.
        /// </summary>
        void OnMessagePopupComplete(MessageState state)
        {
            if (OnPopupComplete != null)
                OnPopupComplete();
            Debug.Log("Ok button Clicked");
        }
    }
}
