/*
 * Shows a message window with a caption, a message and labelled buttons, and reports which button
 * closed it. Init lays out the buttons, and a click stores that button's label in Result and
 * closes the window, while Cancel stores "Cancel". Every Close raises DialogClosing with the
 * stored name before the base window closes.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DRARITEC.Audio;

namespace DRARITEC.UI
{
    public class Dialog : Window
    {
        public enum DialogMode
        {
            Ok,
            YesNo,
            BlackwhiteColored,
            PrintSave
        }
        public event Action<String> DialogClosing;
        private DialogMode _mode;

        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private Button _textButton;
        [SerializeField]
        private Button _iconButton;
        [SerializeField]
        private Text _caption;
        [SerializeField]
        private Text _message;

        public readonly DialogResult Result = new DialogResult();
        
        private string _closedButtonText = string.Empty;

        public bool IsCloseButtonEnabled
        {
            set { _closeButton.gameObject.SetActive(value); }
        }

        /// <summary>
        /// Buttons are rebuilt only when there are two or more labels: the icon button is hidden,
        /// the first label goes on the existing text button, and each further label goes on a clone
        /// under the same parent. With zero or one label the prefab's buttons stay as they are and
        /// get no click handler.
        /// </summary>
        public void Init(string caption, string message, params string[] buttons)
        {
            _caption.text = caption;
            _message.text = message;

            if (buttons.Length > 1)
            {
                _iconButton.gameObject.SetActive(false);
                _textButton.gameObject.SetActive(true);
                for (int i = 0; i < buttons.Length; i++)
                {
                    Button aButton = _textButton;
                    if (i > 0)
                    {
                        aButton = Instantiate(_textButton);
                        // Local position and scale are reset after SetParent, which keeps world
                        // placement by default and could otherwise leave the clone offset or
                        // scaled.
                        aButton.transform.SetParent(_textButton.transform.parent);
                        aButton.transform.localPosition = Vector3.zero;
                        aButton.transform.localScale = Vector3.one;
                    }

                    aButton.GetComponentInChildren<Text>().text = buttons[i];
                    // A ButtonEvents component is added when absent, so every button, clones
                    // included, can report its click.
                    var eventListener = aButton.GetComponent<ButtonEvents>();
                    if (eventListener == null)
                    {
                        eventListener = aButton.gameObject.AddComponent<ButtonEvents>();
                    }
                    eventListener.ButtonClicked += OnButtonClicked;
                }
            }
        }

        /// <summary>
        /// A button without a child Text leaves the previous result in place, so the dialog reports
        /// the default or an earlier name.
        /// </summary>
        private void OnButtonClicked(Button button)
        {
            Text text = button.GetComponentInChildren<Text>();
            if (text != null)
            {
                Result.PressedButtonName = text.text;
            }
            Close();
        }

        public void Cancel()
        {
            Result.PressedButtonName = "Cancel";
            Close();
        }
        
        public override void Close()
        {
            // Listeners receive the pressed button's label, "Cancel" or the default "OK".
            OnDialogClosing(Result.PressedButtonName);
            base.Close();
        }

        private IEnumerator WaitAndClose() {
            yield return new WaitForEndOfFrame();
            Close();
        }

        private void OnDialogClosing(string buttonText) {
            var handler = DialogClosing;
            if (handler != null) {
                handler(buttonText);
            }
        }

        public class DialogResult
        {
            public string PressedButtonName = "OK";
        }
    }
}
