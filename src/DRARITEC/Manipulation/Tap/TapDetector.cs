/*
 * Turns a pointer click into OnTap, which calls Switch on every ISwitch on this object and its
 * parents and logs a warning when there are none.
 */
using DRARITEC.Manipulation.Interfaces;
using DRARITEC.Manipulation.Switch;
using QuabeVia;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DRARITEC.Manipulation.Tap {
    class TapDetector : QuabeVia.Manipulation.InteractiveObject, ITapDetector, IPointerClickHandler {
        public void OnPointerClick(PointerEventData eventData) {
            OnTap();
        }

        public virtual void OnTap() {
            Debug.Log("Tap on " + gameObject.name);
            // GetComponentsInParent includes this GameObject's own components.
            var parentSwitches = gameObject.GetComponentsInParent<ISwitch>();
            if (parentSwitches.Length == 0) {
                Debug.LogWarning("No switches found on " + gameObject.name, gameObject);
            }

            foreach (var parentSwitch in parentSwitches) {
                parentSwitch.Switch();
            }
        }
    }
}
