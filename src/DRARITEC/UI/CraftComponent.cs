/*
 * Holds a sprite set in the inspector and exposes it read-only as a craft hint icon.
 */
using UnityEngine;

namespace DRARITEC.UI
{
    public class CraftComponent : MonoBehaviour {
        [SerializeField]
        private Sprite _craftHintIcon;

        public Sprite CraftHintIcon { get { return _craftHintIcon; } }
    }
}
