/*
 * Relays taps on the picture button as BannerClicked and on the close button as CloseClicked; Show
 * puts a texture on the picture, and Hide calls the window's Close.
 */
using System;
using QuaroLor;
using UnityEngine;
using UnityEngine.UI;

namespace DRARITEC.UI
{
    /// <summary>
    /// The ads module's banner view: a picture that reports a tap, and a close button.
    /// </summary>
    public class BannerWindow : Window, IBannerView
    {
        [SerializeField]
        private Button _picture;

        [SerializeField]
        private Button _closeButton;

        public event Action BannerClicked;
        public event Action CloseClicked;

        public override void Awake()
        {
            base.Awake();
            // The lambda reads the event at tap time, so handlers added after Awake still run.
            _picture.onClick.AddListener(() => BannerClicked?.Invoke());
            _closeButton.onClick.AddListener(() => CloseClicked?.Invoke());
        }

        public void Show(Texture2D texture)
        {
            // The sprite spans the whole texture and is pivoted at its centre; a 320x50 texture
            // gives Rect(0, 0, 320, 50).
            _picture.GetComponent<Image>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }

        public void Hide()
        {
            Close();
        }
    }
}
