/*
 * Keeps a static list of every BoundParentCollider found when Start runs, so any code can enable
 * colliders for a movable object or disable them all without holding a reference. The static calls
 * do nothing until a Start has filled the list.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

namespace DRARITEC.Bears3.Location {
    public class StaticObjectReference : MonoBehaviour {
        private static List<BoundParentCollider> BoundParendCollider;
        private void Start() {
            BoundParendCollider = FindObjectsOfType<BoundParentCollider>().ToList();
        }

        public static void EnableCollider(MovableObject mo) {
            if (BoundParendCollider != null) {
                BoundParendCollider.ForEach(b => {
                    // Skips entries whose objects were destroyed after the list was built.
                    if (b != null) { 
                        b.EnableCollider(mo);
                    }
                });
            }
        }

        public static void DisableCollider() {
            if (BoundParendCollider != null) {
                BoundParendCollider.ForEach(b => {
                    b.DisableCollider();
                });
            }
        }

        private void OnDisable() {
            // The list is static, so disabling any one instance empties it for every caller.
            BoundParendCollider.Clear();
        }
    }
}
