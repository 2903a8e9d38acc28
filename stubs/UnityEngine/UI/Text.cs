// Stand-in for the Unity engine: Text.
namespace UnityEngine.UI
{
    /// <summary>
    /// A UI label: its text. Nothing is drawn.
    /// </summary>
    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string _text = string.Empty;

        public virtual string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
