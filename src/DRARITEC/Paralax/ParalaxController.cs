/*
 * Turns this object about its local Y axis every frame by the injected parallax progress times
 * _deltaValue, keeping its X and Z rotation.
 */
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Paralax
{
    public class ParalaxController : SceneObject {
        
        [SerializeField]
        private float _deltaValue;

        [Dependency]
        public ParalaxValueController ParalaxValueController { private get; set; }
    
        void Update () {
            float angle = ParalaxValueController.ParalaxProgress * _deltaValue;
            
            // The angle is negated: with progress 0.5 and _deltaValue 20, local Y becomes -10
            // degrees.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, -angle , transform.localEulerAngles.z);
        }
    }
}
