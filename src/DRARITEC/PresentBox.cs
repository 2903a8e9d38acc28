/*
 * A gift box that holds the GUID of a packed object. Unpack plays effects once and then runs a
 * timed coroutine. In guide mode the coroutine looks up the existing object; otherwise it spawns a
 * new one. It hides the box, then places the content in the box's parent slot or under its parent
 * at the box's last stable position. Finally it despawns the box in guide mode, or moves it far
 * below the scene otherwise. Only the GUID is saved.
 */
using System.Collections;
using DRARITEC.Audio;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.Unity;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC {
    public class PresentBox : SceneObject, IStateSerializable
    {
        [Dependency]
        public MovableObjectSpawner Spawner { get; set; }
        [Dependency]
        public ObjectIndexer ObjectIndexer { get; set; }

        public string PackedMovableObject;
        [SerializeField]
        private GameObject _unpackingFX;
        [SerializeField]
        private SlotDropDetector _slot;
        [SerializeField]
        private UniqueId _uniqueId;
        /// <summary>
        /// Chooses between looking up and spawning, whether the inner slot accepts drops, and how
        /// the box is disposed of.
        /// </summary>
        [SerializeField] private bool _isGuide = true;

        /// <summary>
        /// Not part of the saved state, so a restored box starts packed again.
        /// </summary>
        private bool _isPacked = true;

        public ObjectState State
        {
            get
            {
                ObjectState objectState = new ObjectState();
                objectState.Add("PackedMovableObject", PackedMovableObject);
                return objectState;
            }
            set
            {
                // A restored box that is not attached to a slot gets a non-kinematic rigidbody.
                PackedMovableObject = value["PackedMovableObject"].ToString();
                if (!GetComponent<MovableObject>().IsAttached)
                {
                    GetComponent<Rigidbody>().isKinematic = false;
                }
            }
        }

        public UniqueId UniqueId
        {
            get { return _uniqueId; }
            set { _uniqueId = value; }
        }

        void Start() {
            _slot.AcceptEnabled = _isGuide;
        }

        /// <summary>
        /// Stores the content's GUID and marks the content packed.
        /// </summary>
        public void Pack(MovableObject content)
        {
            PackedMovableObject = content.UniqueId.Guid;
            content.IsPacked = true;
            _isPacked = true;
        }

        public void Unpack() {
            // Repeated calls are ignored after the first unpack.
            if (!_isPacked) {
                return;
            }
            _isPacked = false;
            _unpackingFX.InstantiatePrefab(transform);
            Sound.Present_Open.Play();
            StartCoroutine(Unpacking());
        }

        IEnumerator Unpacking()
        {
            // With no GUID, the effects still play but the box stays in place.
            if (string.IsNullOrEmpty(PackedMovableObject))
            {
                yield break;
            }

            MovableObject movableObject = _isGuide ? ObjectIndexer.GetMovableObjectById(PackedMovableObject) : Spawner.Spawn(PackedMovableObject, transform.position, DG.Tweening.Ease.OutQuint, PhysicsSpawnState.Disabled);
            yield return new WaitForSeconds(0.2f);

            MovableObject mo = GetComponent<MovableObject>();
            // The box graphics hide 0.2 s after the content is obtained, and the content is
            // restored 1 s later.
            mo.Graphics.GameObject.SetActive(false);

            yield return new WaitForSeconds(1f);

            movableObject.IsPacked = false;
            movableObject.transform.localScale = Vector3.one;

            Transform collision = movableObject.transform.Find("Collision");

            // The content's Collision child takes the layer of whatever sits in the inner slot,
            // and that object is then rejected.
            if (_slot && _slot.AttachedMovableObject) {
                collision.gameObject.layer = _slot.AttachedMovableObject.gameObject.layer;
                _slot.Reject();
            }

            // Uses the box's parent transform. When that parent is a slot, the box is rejected and
            // the content is accepted in its place with physics off.
            SlotDropDetector slot = transform.parent.GetComponent<SlotDropDetector>();
            if (slot) {
                slot.Reject();
                Vector3 pos = mo.LastStablePos;
                slot.Accept(movableObject, out pos, new AcceptInfo() { AcceptType = AcceptType.CodeAccept });
                movableObject.EnablePhysics(false);
            }
            else {
                movableObject.transform.SetParent(transform.parent);
                movableObject.transform.position = mo.LastStablePos;
            }
            collision.GetComponent<Collider>().enabled = true;
            movableObject.EnableInteractiveObjects();

            if (_isGuide) {
                Spawner.Despawn(mo, DG.Tweening.Ease.OutQuint, true);
            }
            else {
                // A non-guide box is moved to y = -3000 with physics off instead of being
                // despawned.
                mo.transform.position = new Vector3(0f, -3000f, 0f);
                mo.EnablePhysics(false);
            }
        }
    }
}
