/*
 * Holds a single sprite reference on a scene object.
 */
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.UI
{

    public class SlotPrerender : MonoBehaviour
    {
        public Sprite Sprite;
    }
}
