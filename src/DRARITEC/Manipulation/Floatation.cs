/*
 * Keeps a movable object floating in water across drags and scene start. A finished drag decides
 * whether the object is now in water and where it should float. A later placed event then spawns a
 * floating effect at that point, parents the object under the effect's FloatSlot child and makes
 * its rigidbody kinematic. Start replays the same path for objects already marked InWater, and
 * starting a drag unparents the object and destroys the effect. _startFloating carries the
 * decision from the finish handler to the placed handler and is cleared after every placement.
 */
using DG.Tweening;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.Unity;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation
{
    public class Floatation : SceneObject 
    {
        [Dependency]
        public MovableObjectSpawner Spawner { protected get; set; }
        [Dependency]
        public ObjectIndexer ObjectIndexer { protected get; set; }
        [Dependency]
        public SceneController SceneController { protected get; set; }

        private MovableObject _movable;
        private bool _startFloating;
        private Vector3 _startFloatingPos;
        private GameObject _floatingPoint;

        public override void Awake()
        {
            base.Awake();
            _movable = GetComponent<MovableObject>();
            // These handlers are subscribed here and removed in OnDestroy.
            _movable.OnDragStartedCallback += OnDragStarted;
            _movable.OnDragFinishedCallback += OnDragFinished;
            _movable.OnPlacedCallback += OnMovableObjectPlaced;
        }

        private void Start()
        {
            if (_movable.InWater)
            {
                var canCreate = true;
                // A character floats only in the scene where the panel state records it, so a
                // character marked in water elsewhere is left alone; one missing from the map floats.
                string characterScene;
                if (_movable is CharacterMovableObject)
                    canCreate = !ObjectIndexer.PanelState.Characters.TryGetValue(name, out characterScene) || characterScene == SceneController.CurrentScene;
                if (!canCreate) return;

                _startFloating = true;
                // Start reuses the stored float position and calls the placement handler directly.
                _startFloatingPos = _movable.WaterFloatationPos;
                OnMovableObjectPlaced(_movable);
            }
        }

        private void OnDestroy()
        {
            _movable.OnDragStartedCallback -= OnDragStarted;
            _movable.OnDragFinishedCallback -= OnDragFinished;
            _movable.OnPlacedCallback -= OnMovableObjectPlaced;
        }

        private void OnDragStarted(MovableObject movable)
        {
            if (_floatingPoint != null)
            {
                // The object is unparented before the effect is destroyed; otherwise it would be
                // destroyed along with its parent.
                transform.parent = null;
                Destroy(_floatingPoint);
            }
        }

        private void OnDragFinished(MovableObject movable, DropInfo dropInfo)
        {
            // A water drop is a surface drop onto water, unless the float method is
            // StayOnFloorWithoutEffect, which never floats from a surface drop.
            bool isWaterDrop = dropInfo.Type == DropType.Surface && dropInfo.SurfaceInfo.InWater && _movable.FloatMethod != FloatMethod.StayOnFloorWithoutEffect;
            // A NotFound drop keeps an earlier in-water state, for example an item dropped back into a
            // floating slot.
            bool isSlotWaterDrop = dropInfo.Type == DropType.NotFound && _movable.InWater;

            // Both flags are set together, so any other kind of drop clears InWater and keeps the
            // next placement from floating.
            _movable.InWater = _startFloating = isWaterDrop || isSlotWaterDrop;
            if (isWaterDrop)
            {
                // The hit point is saved on the object so that Start and later slot drops can
                // float it at the same spot.
                _startFloatingPos = dropInfo.SurfaceInfo.WaterHitPoint;
                _movable.WaterFloatationPos = _startFloatingPos;
            }
            else if (isSlotWaterDrop)
            {
                _startFloatingPos = _movable.WaterFloatationPos;
            }
        }

        private void OnMovableObjectPlaced(MovableObject movable)
        {
            if (_startFloating)
            {
                // FloatInWaterWithoutEffect gets the slot-only prefab, and every other method gets
                // the prefab with graphics.
                _floatingPoint = CreateEffect(_movable.FloatMethod != FloatMethod.FloatInWaterWithoutEffect);

                _floatingPoint.transform.position = _startFloatingPos;

                // The effect prefab is expected to contain a child named FloatSlot. If there is
                // none, Find returns null and the object is left with no parent.
                var droppedSlot = _floatingPoint.transform.Find("FloatSlot");
                transform.parent = droppedSlot;
                _movable.GetComponent<Rigidbody>().isKinematic = true;

                if (_movable.FloatMethod == FloatMethod.StayOnFloor)
                {
                    // StayOnFloor keeps the effect but turns off the bobbing animation, so the
                    // object rests still.
                    droppedSlot.GetComponent<FloatingSlotAnimator>().enabled = false;
                }

                if (_movable.FloatMethod == FloatMethod.FloatInWater ||
                    _movable.FloatMethod == FloatMethod.FloatInWaterWithoutEffect)
                {
                    // Only the two floating methods report the placement to the handle provider.
                    _movable.HandleProvider.OnPlaced(_movable);
                }
            }
            // This is cleared even when nothing floated, so later placements don't float unless a
            // new drop sets it.
            _startFloating = false;
        }

        private GameObject CreateEffect(bool graphics)
        {
            GameObject effectPrefab = graphics ? Spawner.ForestFloatingEffectPrefab : Spawner.ForestFloatingOnlySlotEffectPrefab;

            return effectPrefab.InstantiatePrefab();
        }
    }
}
