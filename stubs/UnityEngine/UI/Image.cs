// Stand-in for the Unity engine: Image.
namespace UnityEngine.UI
{
    /// <summary>
    /// A UI picture: its sprite and an override sprite shown instead when set. Nothing is drawn.
    /// </summary>
    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite _sprite;

        private Sprite _overrideSprite;

        public Sprite sprite
        {
            get { return _sprite; }
            set { _sprite = value; }
        }

        /// <summary>
        /// The sprite shown: the override when set, otherwise sprite.
        /// </summary>
        public Sprite overrideSprite
        {
            get { return _overrideSprite != null ? _overrideSprite : _sprite; }
            set { _overrideSprite = value; }
        }
    }
}
