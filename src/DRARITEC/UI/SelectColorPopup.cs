/*
 * Dialog window that offers a coloured or an outline version of a printable. Init loads the
 * sprites and textures by name prefix from Resources. Clicking either version passes the matching
 * texture to GetTexture and closes the window. Close raises DialogClosing with Result's button
 * name, which becomes "Cancel" only through Cancel.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.UI
{
    public class SelectColorPopup : Window
    {
        public class DialogResult
        {
            public string PressedButtonName = "OK";
        }

        public enum DialogMode
        {
            Ok,
            YesNo,
            BlackwhiteColored,
            PrintSave
        }

        [SerializeField]
        private Text _caption;
        [SerializeField]
        private Text _message;
        [SerializeField]
        private Image _color;
        [SerializeField]
        private Image _outline;

        DialogMode _mode;

        private Texture2D _colorTexture;
        private Texture2D _outlineTexture;

        public Action<Texture2D> GetTexture;

        public readonly DialogResult Result = new DialogResult();

        public void Init(string caption, string message, string chars)
        {
            _caption.text = caption;
            _message.text = message;

            // Paths are built from the prefix, such as "X" giving "UI/PrintingLayout/XColorUI". A
            // preview sprite replaces the current one only when found, but the textures are
            // assigned even when the load returns null.
            var color = Resources.Load<Sprite>("UI/PrintingLayout/" + chars + "ColorUI");
            if (color)
            {
                _color.sprite = color;
            }
            var outline = Resources.Load<Sprite>("UI/PrintingLayout/" + chars + "NoColorUI");
            if (outline)
            {
                _outline.sprite = outline;
            }

            _colorTexture = Resources.Load<Texture2D>("UI/PrintingTextures/" + chars + "Color");
            _outlineTexture = Resources.Load<Texture2D>("UI/PrintingTextures/" + chars + "NoColor");
        }

        public void OnColortClicked()
        {
            // The callback receives whatever Init loaded, without a check.
            if (GetTexture != null)
            {
                GetTexture(_colorTexture);
            }
            Close();
        }

        public void OnOutlineClicked()
        {
            if (GetTexture != null)
            {
                GetTexture(_outlineTexture);
            }
            Close();
        }

        /// <summary>
        /// The name is set before Close so DialogClosing reports "Cancel".
        /// </summary>
        public void Cancel()
        {
            Result.PressedButtonName = "Cancel";
            Close();
        }

        public event Action<string> DialogClosing;

        /// <summary>
        /// DialogClosing gets the pressed button from Result: "Cancel" or the default "OK".
        /// </summary>
        public override void Close()
        {
            OnDialogClosing(Result.PressedButtonName);
            base.Close();
        }

        private IEnumerator WaitAndClose()
        {
            yield return new WaitForEndOfFrame();
            Close();
        }

        private void OnDialogClosing(string buttonText)
        {
            // Copying the handler to a local before checking it means a handler removed between
            // the check and the call still gets this call.
            var h = DialogClosing;
            if (h != null) h(buttonText);
        }
    }
}
