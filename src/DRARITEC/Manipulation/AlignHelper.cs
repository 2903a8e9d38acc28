/*
 * While ApplyAlign is set, resets the target object's world rotation to zero each LateUpdate,
 * after the frame's Update-driven motion.
 */
using UnityEngine;

namespace DRARITEC.Manipulation {
    public class AlignHelper : MonoBehaviour
    {
        public bool ApplyAlign { get; set; }

        [SerializeField]
        private GameObject _go;

        public void LateUpdate() {
            if (ApplyAlign) {
                _go.transform.eulerAngles = Vector3.zero;
            }
        }
    }
}
