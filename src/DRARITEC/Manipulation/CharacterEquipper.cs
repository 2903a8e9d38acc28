/*
 * Gives a character a named hat while it sits on this holder and restores its previous hat when it
 * leaves. On place, any hat already in the character's HatDropDetector is hidden and remembered as
 * PrevHat, and a new hat is spawned and attached by code. OnRelease is then hooked to the
 * character's drag start. OnRelease destroys the spawned hat, shows and re-attaches PrevHat, and
 * unhooks itself.
 */
namespace DRARITEC.Manipulation {
    using DG.Tweening;
    using DRARITEC.Bears3;
    using DRARITEC.Generic;
    using DRARITEC.Manipulation;
    using DRARITEC.Manipulation.Controllers;
    using DRARITEC.Manipulation.Drop;
    using DRARITEC.Spawn;
    using DRARITEC.State;
    using DRARITEC.UI;
    using QuabeVia;
    using System;
    using UnityDI;
    using UnityDI.SceneObjectBinding;
    using UnityEngine;
    using UnityEngine.UI;

    [RequireComponent(typeof(IPlaceInterface))]
    public class CharacterEquipper : SceneObject {
        [SerializeField]
        private string _hatName;

        private bool _isInitied = false;

        #region State
        [Dependency]
        public MovableObjectSpawner MovableObjectSpawner { private get; set; }
        #endregion

        public override void Awake() {
            base.Awake();
            // The flag keeps the place and release handlers from being subscribed twice if Awake
            // runs again; it stays false when no IPlaceInterface is found.
            if (_isInitied == false) _isInitied = Init();
        }

        private IPlaceInterface _holder;
        private bool equipped = false;

        private bool Init() {
            _holder = GetComponent<IPlaceInterface>();
            if (_holder != null) {
                _holder.OnPlaceEvent += OnAccepted;
                _holder.OnReleaseEvent += OnRelease;
            } else
                return false;
            return true;
        }

        private class CharacterContainer {
            public MovableObject MovebaleObject { get; private set; }
            public HatDropDetector Slot { get; private set; }

            public CharacterContainer(MovableObject obj) {
                MovebaleObject = obj;
                Slot = MovebaleObject.GetComponentInChildren<HatDropDetector>();
            }
        }

        /// <summary>
        /// Runs both from the holder's release event and from the character's drag start; only a
        /// hat whose name contains _hatName is removed, so any other hat in the slot is kept.
        /// </summary>
        private void OnRelease(MovableObject obj) {
            if(obj is CharacterMovableObject) {
                var c = new CharacterContainer(obj);
                var currHat = c.Slot.AttachedMovableObject;


                if (currHat && currHat.name.Contains(_hatName)) {
                    c.Slot.Reject();
                    if (currHat != null)
                        Destroy(currHat.gameObject);
                }

                if(c.Slot.PrevHat != null) {
                    c.Slot.PrevHat.Graphics.GameObject.SetActive(true);
                    c.Slot.PrevHat.Collision.GameObject.SetActive(true);
                    Vector3 a;
                    c.Slot.Accept(c.Slot.PrevHat, out a, new AcceptInfo() { AcceptType = AcceptType.CodeAccept });
                    // Clearing PrevHat stops a second release from attaching the same hat again.
                    c.Slot.PrevHat = null;
                }
               
            }
            obj.OnDragStartedCallback -= OnRelease;
        }


        private void Equip(HatDropDetector slot, MovableObject item) {
            // Physics is turned off before attaching; the collision object is turned off only when
            // a slot was found.
            item.EnablePhysics(false);
            if (slot != null) {
                Vector3 a;
                slot.Accept(item, out a, new AcceptInfo() { AcceptType = AcceptType.CodeAccept });
                item.Collision.GameObject.SetActive(false);
            }
        }
        

        private void OnAccepted(MovableObject otherObject) {
            if(otherObject is CharacterMovableObject) {
                var c = new CharacterContainer(otherObject);
                
                if(c.Slot.AttachedMovableObject) {
                    c.Slot.PrevHat = (HatMovableObject)c.Slot.AttachedMovableObject;
                    c.Slot.PrevHat.Graphics.GameObject.SetActive(false);
                    c.Slot.PrevHat.Collision.GameObject.SetActive(false);
                }

                // The slot is emptied before the new hat arrives; the old hat stays in PrevHat,
                // hidden and without collision.
                c.Slot.ChangeAttachedMO(null);
                // Spawned at a fixed distant position with physics disabled and zero tween time,
                // then handed to the slot.
                var hat = MovableObjectSpawner.Spawn(_hatName, new Vector3(-1000, -1000, -1000), Ease.OutQuint, PhysicsSpawnState.Disabled, SpawnReason.User, 0f);
                Equip(c.Slot, hat);
                otherObject.OnDragStartedCallback += OnRelease;
            }
        }
    }
}
