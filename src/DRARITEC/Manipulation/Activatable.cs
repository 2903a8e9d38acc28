/*
 * Implements IActivatable by showing or hiding its own GameObject. Activate and Deactivate both go
 * through Activate(bool), and IsActive reads activeSelf rather than the hierarchy state.
 */
namespace DRARITEC.Manipulation {
    using DRARITEC.Manipulation.Interfaces;
    using UnityEngine;

    public class Activatable : MonoBehaviour, IActivatable {
        public bool IsActive() {
            return gameObject.activeSelf;
        }

        public void Activate(bool active) {
            gameObject.SetActive(active);
        }

        public void Deactivate() {
            Activate(false);
        }

        public void Activate() {
            Activate(true);
        }
    }
}
