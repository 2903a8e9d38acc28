/*
 * Saves an AnimationOpenCloseSwitch's open state to PlayerPrefs under _key, 1 for open and 0 for
 * closed, and restores it in Start when the key exists.
 */
using UnityEngine;

namespace DRARITEC.Manipulation.Switch {
    public class SwitchStateSaver : MonoBehaviour {
        [SerializeField]
        private string _key = "key";

        public void Start() {
            var swtch = GetComponent<AnimationOpenCloseSwitch>();
            if (swtch == null) {
                return;
            }
            // Subscribing before the restore means the Open or Close below writes the same value
            // back.
            swtch.OnSwitch += SwitchState_OnSwitch;
            if (!PlayerPrefs.HasKey(_key)) {
                return;
            }
            if (PlayerPrefs.GetInt(_key, 0) == 1) {
                swtch.Open();
            } else if (swtch.IsOpened) {
                // A saved closed state closes a switch that starts open.
                swtch.Close();
            }
        }

        private void SwitchState_OnSwitch(bool closed) {
            PlayerPrefs.SetInt(_key, closed ? 0 : 1);
        }
    }
}
