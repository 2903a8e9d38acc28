/*
 * Spawns items into free spots. ItemsGenerator keeps a list of prefabs and rolls one at random
 * whose name ObjectIndexer reports as available. After an optional delay it spawns that prefab at
 * a transform from a MostFreeTrigger, or lets an IItemGenerator above that transform build it;
 * prefabs found unavailable are dropped from the list. CanGenerate refuses to start another
 * generation while one is pending. MultiGeneratorV2 keeps a queue of spawn transforms, hands out
 * the first whose generator is free, takes each back on return, and tries to generate about once a
 * second.
 */
namespace DRARITEC.Manipulation.Generators {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using DRARITEC.Manipulation;
    using UnityDI.SceneObjectBinding;
    using DRARITEC.Manipulation.Controllers;
    using DRARITEC.Generic.Extensions;
    using DRARITEC.Spawn;
    using DRARITEC.State;
    using UnityDI;
    using UnityEngine;

    public class ItemsGenerator : SceneObject {
        [SerializeField]
        protected List<GameObject> _itemsToGenerate;

        [SerializeField]
        private string _item;

        [SerializeField]
        protected float _delay = 0;

        [SerializeField]
        protected DRARITEC.Manipulation.FreeSpace.MostFreeTrigger _freeSpace;

        [SerializeField]
        protected Vector3 _createPosition = Vector3.zero;


        [SerializeField]
        protected Vector3 _createAngle = Vector3.zero;

        [Dependency]
        public MovableObjectSpawner MovableObjectSpawner { protected get;  set; }

        [Dependency]
        public ObjectIndexer ObjectIndexer {
            get;
            set;
        }

        protected virtual string Item {
            get {  return _item; }
        }

        public event Action<MovableObject> Generated;
        public event Action<MovableObject> OnGeneratedCallback;

        private bool _isGenerate = false;

        private bool _canGenerate = true;

        private int _randomIndex = 0;

        public override void Awake() {
            base.Awake();
            // Falls back to a MostFreeTrigger on this object or a child when none was assigned.
            if (_freeSpace == null)
                _freeSpace = GetComponentInChildren<DRARITEC.Manipulation.FreeSpace.MostFreeTrigger>();
        }

        protected virtual Transform GetFreeTransform() {
            return _freeSpace.GetFreeTransform();
        }

        public virtual MovableObject GenerateItem(bool animate) {
            return GenerateItem(animate, GetFreeTransform());
        }

        /// <summary>
        /// Generates into a spot the caller has already taken.
        /// </summary>
        protected MovableObject GenerateItem(bool animate, Transform t) {
            if (t == null) return null;
            MovableObject m = null;
            // A generator above the spot may build the item itself; the spawner is used only when
            // there is none or it returns null.
            var gen = t.GetComponentInParent<DRARITEC.Manipulation.Generators.IItemGenerator>();
            if (gen != null)
                m = gen.Generate(Item);
            if (m == null) {
                // Animated spawns use an elastic ease; the item is then parented to the spot and
                // given the configured local position and angles.
                m = MovableObjectSpawner.Spawn(Item, t.position, animate ? DG.Tweening.Ease.InOutElastic : DG.Tweening.Ease.Unset, PhysicsSpawnState.Disabled, SpawnReason.Generator, -1f);
                m.transform.SetParent(t);
                m.transform.localPosition = _createPosition;
                m.transform.localEulerAngles = _createAngle;
                m.IsAttached = true;
            }
            // Fires for every item from either path; Generated fires only for items made through
            // ActualGenerate.
            GeneratedCallback(m);
            return m;
        }

        protected void GeneratedCallback(MovableObject movable) {
            if (OnGeneratedCallback != null)
                OnGeneratedCallback(movable);
        }

        /// <summary>
        /// Returns true only for the call that starts a new generation; while one is pending
        /// (_isGenerate) it returns false and leaves the pending item as rolled.
        /// </summary>
        public bool CanGenerate() {
            if (_isGenerate)
                return false;
            // Rolls a new random index and name; ActualGenerate starts from this roll.
            _canGenerate = CanGenerateItem();

            bool prevState = _isGenerate;
            // An available roll starts generation at once, so true means it has begun, and it has
            // already finished when _delay is 0.
            if (_canGenerate && !_isGenerate)
                Generate();
            return _canGenerate && !prevState;
        }

        public void Generate() {
            // Set before any delay so CanGenerate refuses new rolls while this one waits.
            _isGenerate = true;

            if (_delay == 0) {
                ActualGenerate();
                return;
            }

            StartCoroutine(GenerateCoroutine());
        }

        private IEnumerator GenerateCoroutine() {
            yield return new WaitForSeconds(_delay);
            ActualGenerate();
        }

        private void ActualGenerate() {
            // Reuses _randomIndex picked in CanGenerateItem; removing an entry shifts the list, so
            // the same index then points at the next item, or wraps to the first if it was the last.
            while(_canGenerate) {
               
                // Every prefab was found unavailable and removed, so nothing spawns and the
                // pending flag is cleared.
                if (_itemsToGenerate.Count == 0) {
                    _isGenerate = false;
                    return;
                }

                GameObject prefab = _itemsToGenerate[_randomIndex];
                _item = prefab.name;

                // "Key" stops the search even when unavailable, and the check below then catches
                // it.
                if(ObjectIndexer.IsExtraElementAvailable(_item) || _item == "Key")
                    break;

                _itemsToGenerate.Remove(prefab);
                if (_randomIndex >= _itemsToGenerate.Count)
                    _randomIndex = 0;
            }

            // The pending flag is cleared on this return too, so a later CanGenerate can start
            // another generation.
            if (!ObjectIndexer.IsExtraElementAvailable(_item) && _item == "Key") {
                _isGenerate = false;
                return;
            }

            // Takes its spot from GetFreeTransform; a null spot gives a null item, which is still
            // passed to Generated.
            var m = GenerateItem(true);
            _isGenerate = false;
            if (Generated != null)
                Generated(m);
        }

        private bool CanGenerateItem() {
            if (_itemsToGenerate.Count == 0)
                return false;

            // Integer Random.Range excludes the upper bound: with 3 prefabs the index is 0, 1 or
            // 2.
            _randomIndex = UnityEngine.Random.Range(0, _itemsToGenerate.Count);
            _item = _itemsToGenerate[_randomIndex].name;
               
            if(ObjectIndexer.IsExtraElementAvailable(_item)) {
                return true;
            }
            return false;
        }
    }

    internal struct MultiGeneratorQueueElement {
        public Transform Transform;

        private IItemGenerator _itemGenerator;

        public MultiGeneratorQueueElement(Transform t) {
            Transform = t;
            _itemGenerator = t.GetComponentInParent<IItemGenerator>();
        }

        public bool IsValid {
            get {
                // A spot with no generator above it is always usable; otherwise it waits until
                // that generator reports free.
                return _itemGenerator == null
                    || _itemGenerator.IsFree;
            }
        }
    }

    public class MultiGeneratorV2 : GeneratorBase {
        [SerializeField]
        private Transform[] _transforms;

        [SerializeField]
        private bool _random;

        private List<MultiGeneratorQueueElement> _queue;

        private float _accumulator;

        public override void Awake() {
            base.Awake();
            // Shuffled once before the queue is built, so the spot order is fixed after Awake.
            if (_random)
                _transforms.Shuffle();
            _queue = _transforms.Select(t => new MultiGeneratorQueueElement(t)).ToList();
        }

        protected override bool IsFree {
            get {
                return _queue.Count > 0
                    && _queue.Any(e => e.IsValid);
            }
        }

        protected override Transform GetFreeTransform() {
            // First throws when no element is valid, so callers check IsFree first; the taken spot
            // leaves the queue until ReturnTransform adds it back at the end.
            var element = _queue.First(e => e.IsValid);
            _queue.Remove(element);
            return element.Transform;
        }

        protected override void ReturnTransform(Transform freeTransform) {
            _queue.Add(new MultiGeneratorQueueElement(freeTransform));
        }

        public void Update() {
            _accumulator += Time.deltaTime;
            // At most one attempt per frame: a 2.5 second frame leaves 1.5 in the accumulator,
            // which triggers another attempt on the next frame.
            if (_accumulator > 1) {
                _accumulator--;
                TryToGenerate(false);
            }
        }
    }
}
