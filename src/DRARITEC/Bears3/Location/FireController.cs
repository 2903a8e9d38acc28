/*
 * Keeps one instantiated fire and reuses it. Each CreateObject parents the fire to a random spawn
 * point, starts it with the given lifetime and listens for its death.
 */
using System;
using DRARITEC.Hint;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DRARITEC.Bears3.Location {
    public class FireController : HintObjectManager {
        [SerializeField]
        private GameObject _fireGo;
        private GameObject _fireFX; 
        [SerializeField]
        private GameObject[] _positionFire;
        private Fire _fire;

        public override string NameObject { get; set; }

        #region Unity Methods

        private void Start() {
            // Made once in Start and parked far away. CreateObject relies on this object, so it
            // must run after Start.
            _fireFX = Instantiate(_fireGo);
            _fireFX.name = "Fire_FX";
            _fireFX.transform.position = new Vector3(-1000, -1000, -1000);
        }

        #endregion

        #region Public Methods

        public override void CreateObject(float timeLife) {
            // Random.Range with integer arguments excludes the upper bound, so any index of the
            // array can be picked.
            _fireFX.transform.SetParent(_positionFire[Random.Range(0, _positionFire.Length)].transform);
            _fireFX.transform.localPosition = Vector3.zero;
            _fire = _fireFX.GetComponent<Fire>();
            _fire.Create(timeLife);
            NameObject = _fire.name;
            // One handler is added per CreateObject, and DeleteObject removes it when that fire
            // dies.
            _fire.EventDieFire += DeleteObject;
        }

        public override void DeleteObject() {
            _fire.EventDieFire -= DeleteObject;
        }

        #endregion
    }
}
