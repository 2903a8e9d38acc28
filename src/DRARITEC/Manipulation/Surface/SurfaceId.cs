/*
 * SurfaceId marks a GameObject as a drop surface and relays place and remove notifications to
 * inspector-bound UnityEvents. SurfaceInfo carries the landing result built by
 * SurfaceHelper.AboveGroundTest.
 */
using DRARITEC.Events;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

namespace DRARITEC.Manipulation.Surface {
    public class SurfaceId : MonoBehaviour {
        public MovableObjectUnityEvent PlaceEvent = new MovableObjectUnityEvent();
        public MovableObjectUnityEvent RemoveEvent = new MovableObjectUnityEvent();
        

        public void OnObjectPlace(MovableObject movableObject) {
            PlaceEvent.Invoke(movableObject);
        }

        public void OnObjectRemove(MovableObject movableObject) {
            RemoveEvent.Invoke(movableObject);
        }
    }


    /// <summary>
    /// WaterHitPoint is meaningful only when InWater is true.
    /// </summary>
    public class SurfaceInfo {
        public Vector3 LandingPos { get; set; }
        public int Layer { get; set; }
        public string Tag { get; set; }
        public bool InWater { get; set; }
        public Vector3 WaterHitPoint { get; set; }

        /// <summary>
        /// Leaves out InWater and WaterHitPoint.
        /// </summary>
        public override string ToString() {
            return "{Layer: " + Layer + ", Tag: " + Tag + ", Pos: " + LandingPos + "}";
        }
    }
}
