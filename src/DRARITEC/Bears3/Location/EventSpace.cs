/*
 * Shows one object at a time from a serialized list of event space objects and replaces it with a
 * random active one once its expiry time has passed. Showing an object moves it to its visible
 * position and sets its expiry. Hiding the old one first returns any movable objects attached
 * under it. State saves the object's name, position and expiry, and restores them by looking the
 * name up in the list. Start only sees a restored object if the State setter ran before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Generators;
using DRARITEC.State;
using Newtonsoft.Json;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DRARITEC.Bears3.Location {
    public class EventSpace : SceneObject, IStateSerializable {
        [SerializeField]
        private List<EventSpaceObject> _eventSpaceObjects;
        /// <summary>
        /// Null until Start or the State setter picks an object.
        /// </summary>
        private EventSpaceObject _currentSpaceObject;
        public List<EventSpaceObject> EventSpaceObjects {
            get { return _eventSpaceObjects; }
        }
        public EventSpaceObject CurrentSpaceObject {
            get { return _currentSpaceObject; }
        }

        #region IStateSerializable Interface

        [SerializeField]
        private UniqueId _uniqueId;
        public UniqueId UniqueId {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }
        public ObjectState State {
            get {
                var state = new ObjectState();
                // Reads from the current object, so one must already be chosen.
                state.Add("SpaceObjectName", _currentSpaceObject.name);
                state.Add("Position", new SerializedVector3(_currentSpaceObject.transform.position));
                state.Add("DieEventSpaceObject", _currentSpaceObject.DieEventSpaceObject);
                return state;
            }
            set
            {
                // First throws when no listed object has the saved name.
                _currentSpaceObject = _eventSpaceObjects.First(s => s.name == (string)value["SpaceObjectName"]);
                // The stored position is turned back into text and parsed again as a
                // SerializedVector3 before it is applied.
                var pos = JsonUtils.GetObjectFromJson<SerializedVector3>(value["Position"].ToString(), TypeNameHandling.None, new DictionaryFriendlyContractResolver());
                _currentSpaceObject.transform.position = pos.ToVector3();
                _currentSpaceObject.DieEventSpaceObject = (DateTime)value["DieEventSpaceObject"];
            }
        }

        #endregion

        #region Unity Methods

        private void Start() {
            // The Unity bool check is true for a missing or destroyed object. Both times are UTC,
            // because Show sets the expiry from DateTime.UtcNow.
            if (!_currentSpaceObject || DateTime.UtcNow > _currentSpaceObject.DieEventSpaceObject) {
                ShowSpaceObject();
            }
            else {
                _currentSpaceObject.ChangeVisible(true);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Passing an object skips the random draw. With no argument, an active object is picked at
        /// random.
        /// </summary>
        private void ShowSpaceObject(EventSpaceObject eventSpaceObject = null) {
            if (_currentSpaceObject) {
                // Attached movables are sent back before the old object moves to its hidden
                // position.
                _currentSpaceObject.FreeMovableObjects();
                _currentSpaceObject.ChangeVisible(false);
            }
            EventSpaceObject nextObject = eventSpaceObject;
            if (!nextObject) {
                // Keeps drawing until it gets an active object different from the current one; when
                // the current one is the only active object, it is shown again. If the list has no
                // active object, this never ends.
                var hasAnother = _eventSpaceObjects.Any(s => s != _currentSpaceObject && s.gameObject.activeSelf);
                // hasAnother is computed once, before the loop. Example: with three objects where
                // only the current one is active, hasAnother is false, so the loop ends on the
                // first draw of the current object.
                do {
                    var randObj = _eventSpaceObjects[Random.Range(0, _eventSpaceObjects.Count)];
                    if (randObj.gameObject.activeSelf) {
                        nextObject = randObj;
                    }
                } while (nextObject == null || hasAnother && nextObject == _currentSpaceObject);
            }
            _currentSpaceObject = nextObject;
            // Show moves the object into view and starts its new expiry period.
            _currentSpaceObject.Show();
        }

        #endregion
    }
}
