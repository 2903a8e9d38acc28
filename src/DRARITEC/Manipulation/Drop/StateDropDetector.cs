/*
 * Runs state changes when another movable object is dropped onto the parent movable object.
 * CanAccept looks up the state changes listed for the dropped object's name and keeps them in
 * _stateChanges. Accept then gathers the state containers of both objects, and StateSide walks the
 * kept list. StateSide sends each change, by its side, to ApplyState, MoveState or
 * ChangeStateWithMixContainer. These helpers share _otherObject, _currentContainers and
 * _toDespawn, which Accept and StateSide set, so Accept works on whatever list the last CanAccept
 * call left behind.
 */
using System.Collections.Generic;
using DG.Tweening;
using DRARITEC.Audio;
using DRARITEC.Config;
using DRARITEC.Extensions;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.StatesContainers;
using DRARITEC.Spawn;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    internal class StateDropDetector : InteractiveDropObject, IDropDetector
    {
        private MovableObject _movableObject;
        private SlotDropDetector _slot;
        private List<StateChange> _stateChanges;
        private MovableObject _otherObject;
        private MovableObject _toDespawn;

        private StatesContainer[] _movableContainers;
        private StatesContainer[] _otherContainers;
        private StatesContainer[] _currentContainers;

        [Dependency]
        public MovableObjectSpawner MovableObjectSpawner { private get; set; }

        public override void Awake()
        {
            base.Awake();
            // The detector lives under a MovableObject. _slot is the first SlotDropDetector among
            // that object's children and may be null, which ChangeStateWithMixContainer checks.
            _movableObject = GetComponentInParent<MovableObject>();
            _slot = _movableObject.GetComponentInChildren<SlotDropDetector>();
        }

        public void Reject() { }

        public override bool CanAccept(MovableObject otherObject)
        {
            // Caching the list here is a side effect that Accept depends on.
            _stateChanges = _movableObject.GetStateChangesWith(otherObject.name);

            // Accepts when this object is not attached, or is attached but flagged
            // InteractiveInSlot, and when the pair has at least one listed state change.
            return (!_movableObject.IsAttached || ItemTypeHelper.HasFlag(_movableObject.ItemCurrentFlags, ItemType.InteractiveInSlot)) && (_stateChanges.Count != 0);
        }

        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            if (base.Accept(otherObject, out resultPos, info) == SlotAcceptResult.DontAccept) return SlotAcceptResult.DontAccept;
            _otherObject = otherObject;
            _movableContainers = _movableObject.GetComponentsInChildren<StatesContainer>();
            _otherContainers = otherObject.GetComponentsInChildren<StatesContainer>();

            StateSide();
            // resultPos reports the dropped object's current position, not a point on this
            // detector.
            resultPos = otherObject.transform.position;
            return SlotAcceptResult.InteractionAccept;
        }

        /// <summary>
        /// Every container that can take the target state and meets one of the From conditions is
        /// changed. Each such container plays its own sound at this object and spawns its own
        /// interaction effect at the other object. Each one also despawns _toDespawn when the
        /// change is marked DestroyObject, so two matching containers do all of this twice.
        /// </summary>
        private void ApplyState(IEnumerable<StatesContainer> containers, StateChange stateChange)
        {
            foreach (var container in containers)
            {
                if (container.IsPossibleState(stateChange.To) && CheckParse(container, stateChange.From))
                {
                    container.ChangeState(stateChange.To);
                    stateChange.Sound.Play(_movableObject.transform);
                    MovableObjectSpawner.CreateEffects(MovableObjectSpawner.InteractionEffectPrefab, _otherObject.transform.position);
                    if (stateChange.KeepStatus == StateChangeKeepStatus.DestroyObject)
                    {
                        MovableObjectSpawner.Despawn(_toDespawn);
                    }
                }
            }
        }

        private bool CheckParse(StatesContainer container, string from)
        {
            // From is a comma-separated list, and one matching entry is enough. For example, "A,B"
            // passes when the container meets either "A" or "B".
            var fromConditions = from.Split(',');
            foreach (var condition in fromConditions)
            {
                if (container.CheckCondition(condition))
                {
                    return true;
                }
            }
            return false;
        }

        private void MoveState(MovableObject otherObject)
        {
            var otherContainer = otherObject.GetComponentInChildren<StatesContainer>();
            // The state moves across only when three things hold: this object's containers don't
            // already hold the other's current state, the other's first container is not empty or
            // default, and this object's containers report empty or default for "Color".
            if (!_movableContainers.CheckState(otherContainer.CurrentState) && !otherContainer.IsEmptyOrDefault && _movableContainers.IsEmptyOrDefault("Color"))
            {
                _movableContainers.MoveState(otherObject);
            }
        }

        private void ChangeStateWithMixContainer(IEnumerable<StatesContainer> containers, StateChange stateChange)
        {
            foreach (var container in containers)
            {
                // A container is skipped when there is no slot or nothing is attached to it.
                if (_slot == null || _slot.AttachedMovableObject == null) continue;
                // This is a substring test on From. For example, From "A,B" matches an attached
                // object named "B".
                if (!stateChange.From.Contains(_slot.AttachedMovableObject.name)) continue;
                container.ChangeState(stateChange.To);
                // After the change, the attached object is destroyed, _toDespawn is despawned and
                // any DishController slot is set free. This repeats for each container that
                // passes.
                _slot.DestroyAttachedObject();
                MovableObjectSpawner.Despawn(_toDespawn);

                var dishController = _movableObject.GetComponentInChildren<DishController>();
                if (dishController != null)
                    dishController.SlotState = SlotState.Free;
            }
        }

        private void StateSide()
        {
            // By default this object's containers change and the dropped object is the one
            // despawned.
            _currentContainers = _movableContainers;
            _toDespawn = _otherObject;

            foreach (var stateChange in _stateChanges)
            {
                if (stateChange.ChangeSide == StateChangeSide.OtherObjectStateChange)
                {
                    // Once an OtherObjectStateChange entry appears, this swap stays for the rest
                    // of the list. Later ThisObject and MixInside entries then also target the
                    // other object's containers and despawn this object.
                    _currentContainers = _otherContainers;
                    _toDespawn = _movableObject;
                    ApplyState(_currentContainers, stateChange);
                }
                if (stateChange.ChangeSide == StateChangeSide.ThisObjectStateChange)
                {
                    ApplyState(_currentContainers, stateChange);
                }
                if (stateChange.ChangeSide == StateChangeSide.MoveState)
                {
                    MoveState(_otherObject);
                }
                if (stateChange.ChangeSide == StateChangeSide.MixInside)
                {
                    ChangeStateWithMixContainer(_currentContainers, stateChange);
                }
            }
        }
    }
}
