/*
 * Switches its transform between two serialized positions and, when shown, records an expiry time.
 * EventSpace compares that time with the current time to decide when to replace it.
 */
using System;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Bears3.Location {
    public class EventSpaceObject : SceneObject {
        [SerializeField]
        private Vector3 _visiblePos;
        [SerializeField]
        private Vector3 _hidePos;
        [SerializeField]
        [Header("Время указано в минутах")]
        private int _timeLeave = 1; //Время указано в минутах!!

        public DateTime DieEventSpaceObject { get; set; }

        #region Unity Methods

        public override void Awake() {
            base.Awake();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sends every non-null movable object attached to any IAttachments in this object or its
        /// children back to its panel.
        /// </summary>
        public void FreeMovableObjects() {
            foreach (var attachments in GetComponentsInChildren<IAttachments>()) {
                foreach (var mov in attachments.GetAttachedMovableObjects()) {
                    if (mov != null) {
                        mov.ReturnToPanel();
                    }
                }
            }
        }

        public void Show() {
            ChangeVisible(true);
            DieEventSpaceObject = DateTime.UtcNow.AddMinutes(_timeLeave);
        }

        public void ChangeVisible(bool visible) {
            // Visibility is only a change of position, so the object stays active while hidden.
            transform.position = visible ? _visiblePos : _hidePos;
        }

        #endregion
    }
}
