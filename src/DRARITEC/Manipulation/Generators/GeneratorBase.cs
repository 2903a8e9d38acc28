/*
 * The timed generation loop shared by the generators. TryToGenerate starts a coroutine that waits
 * _seconds, generates one item and then tries again, as long as IsFree, the availability check and
 * the pause flag allow. Subclasses hand out a spot through GetFreeTransform and take it back
 * through ReturnTransform when the item is dragged away. Each item is kept in _attachStore with
 * its spot until its drag hook fires, and a despawn of an extra copy of the item restarts the
 * loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DRARITEC.Audio;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using UnityEngine;

namespace DRARITEC.Manipulation.Generators
{
    public abstract class GeneratorBase : ItemsGenerator
    {
        [SerializeField]
        private float _seconds;

        [SerializeField]
        private bool _generateOnStart;

        [SerializeField]
        private bool _paused;
		
        [SerializeField]
        private bool _forcedSpawn;

        [SerializeField]
        private DragStartType _dragStartType;

        /// <summary>
        /// Stops a second Generate coroutine from starting while one is already waiting.
        /// </summary>
        private bool _isInProgress;

        protected abstract bool IsFree { get; }

        protected abstract void ReturnTransform(Transform freeTransform);

        [SerializeField]
        private bool _animatedGeneration = true;

        [SerializeField]
        private Sound _pickSound = Sound.None;

        [SerializeField]
        private Sound _growSound = Sound.None;

        /// <summary>
        /// Maps each waiting item to the spot it was given, so that exact spot can be returned when
        /// the item is taken.
        /// </summary>
        private readonly Dictionary<MovableObject, Transform> _attachStore = new Dictionary<MovableObject, Transform>(8);
		
        public bool Paused
        {
            get
            {
                return _paused;
            }
            set
            {
                _paused = value;
                // Pausing stops the running wait, so the item it was waiting for is never made.
                // Unpausing tries again right away.
                if (_paused)
                {
                    _isInProgress = false;
                    StopAllCoroutines();
                }
                else
                {
					TryToGenerate(false);
                }
            }
        }

        public event Action<MovableObject> OnGeneratedCallback;
        public event Action<GeneratorBase> OnObjectDragCallback;

        public void Start()
        {
            // Subscribed here and removed in OnDestroy.
            ObjectIndexer.OnObjectDespawnCallback += OnGeneratedObjectDestroyed;
            TryToGenerate(_generateOnStart);
        }

        public void OnDestroy()
        {
            ObjectIndexer.OnObjectDespawnCallback -= OnGeneratedObjectDestroyed;
        }

        private IEnumerator Generate()
        {
            _isInProgress = true;
            yield return new WaitForSeconds(_seconds);
            GenerateItem(_animatedGeneration);
            _isInProgress = false;
			// Trying again after each item fills free spots one interval at a time. For example,
			// with _seconds of 2 and three free spots, items appear at about 2, 4 and 6 seconds.
			TryToGenerate(false);
        }

        public override MovableObject GenerateItem(bool animate)
        {
            // The check is repeated here so that direct calls also respect IsFree and
            // availability.
            if (!CanGenerate())
            {
                return null;
            }
            // The grow sound plays before the spot is requested, even if no spot turns out to be
            // free.
            if (animate) _growSound.Play(transform);

            var freeTransform = GetFreeTransform();

            if (freeTransform == null) return null;

            var movable = GenerateItem(animate, freeTransform);
            movable.OnDragStartedCallback += OnMovableObjectDragStartedPlaySound;
            // DragStartType decides when the item counts as taken: when its drag starts or when
            // its drag finishes. Any other value attaches only the pick-sound hook, which never
            // releases the spot.
            if (_dragStartType == DragStartType.Start)
                movable.OnDragStartedCallback += OnMovableObjectDragStarted;
            else if (_dragStartType == DragStartType.Finished)
                movable.OnDragFinishedCallback += OnMovableObjectDragFinished;

            // The indexer assignment overwrites any earlier entry for the same item.
            _attachStore[movable] = freeTransform;

            if (OnGeneratedCallback != null) OnGeneratedCallback(movable);
            
            return movable;
        }

        private void OnMovableObjectDragStartedPlaySound(MovableObject movable)
        {
            _pickSound.Play(transform);
        }

        /// <summary>
        /// Of the drops that release the spot, only a Surface drop detaches the item. Other types
        /// give the spot back but leave the item parented and attached.
        /// </summary>
        private void OnMovableObjectDragFinished(MovableObject movable, DropInfo dropInfo)
        {
            // A NotFound drop keeps the item attached to its spot.
            if (dropInfo.Type != DropType.NotFound)
                DragStarted(movable, dropInfo.Type == DropType.Surface);
        }

        private void OnMovableObjectDragStarted(MovableObject movable)
        {
            DragStarted(movable, true);
        }

        private void DragStarted(MovableObject movable, bool detach)
        {
            // All three hooks are removed so the release runs once per item.
            movable.OnDragStartedCallback -= OnMovableObjectDragStartedPlaySound;
            movable.OnDragFinishedCallback -= OnMovableObjectDragFinished;
            movable.OnDragStartedCallback -= OnMovableObjectDragStarted;
            // The spot is looked up and returned before its entry is removed.
            ReturnTransform(_attachStore[movable]);
            _attachStore.Remove(movable);
            if (detach)
            {
                movable.transform.parent = null;
                movable.IsAttached = false;
            }
            if (OnObjectDragCallback != null) OnObjectDragCallback(this);
            // Trying again lets a replacement grow in the freed spot.
            TryToGenerate(false);
        }

        private void OnGeneratedObjectDestroyed(string pname, bool extra)
        {
            // Only despawns flagged as extra copies of this generator's own item restart the loop.
            if (extra && pname == Item)
            {
                TryToGenerate(false);
            }
        }

        public void TryToGenerate(bool immediate)
        {
            if (immediate)
            {
                // The immediate path generates items back to back with no wait and ignores the
                // pause flag. It stops only when IsFree or availability turns false.
                while (CanGenerate())
                {
                    GenerateItem(false);
                }
            }
            if (CanGenerate() && !_isInProgress && !_paused)
                StartCoroutine(Generate());
        }

        private bool CanGenerate()
        {
            // _forcedSpawn skips the indexer's availability check but still requires a free spot.
            return IsFree && (_forcedSpawn || ObjectIndexer.IsNewElementAvailable(Item));
        }
    }
}
