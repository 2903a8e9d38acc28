/*
 * Extension helpers that change a slot's occupant directly, bypassing Accept and Reject.
 * ChangeAttachedObject spawns a replacement at the slot and despawns the old occupant.
 * DestroyAttachedObject despawns it and empties the slot. Both show an optional effect prefab. No
 * slot callbacks or acceptor notifications are raised.
 */
using DG.Tweening;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Unity;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public static class SlotDropExtensions
    {
        /// <summary>
        /// Expects an occupant. The new object is spawned first and then takes the old one's place,
        /// parented under the slot and marked attached. The handle provider is told it is placed,
        /// as ForceAccept does.
        /// </summary>
        public static MovableObject ChangeAttachedObject(this SlotDropDetector slot, GameObject changeEffectPrefab, string needToTransformTo, Ease ease = Ease.OutQuint)
        {
            MovableObject newMO = slot.MovableObjectSpawner.Spawn(needToTransformTo, slot.transform.position, ease);
            // Cleared before despawning so the old object no longer counts as attached.
            slot.AttachedMovableObject.IsAttached = false;
            slot.MovableObjectSpawner.Despawn(slot.AttachedMovableObject, ease);
            slot.ChangeAttachedMO(newMO);
            newMO.transform.parent = slot.transform;
            newMO.IsAttached = true;
            slot.ShowEffects(changeEffectPrefab);
            newMO.HandleProvider.OnPlaced(newMO);
            return newMO;
        }

        /// <summary>
        /// Expects an occupant. After despawning, the slot is re-enabled with no occupant, as at
        /// the end of Reject but without its callbacks.
        /// </summary>
        public static void DestroyAttachedObject(this SlotDropDetector slot, GameObject destroyEffectPrefab = null, Transform effectPivot = null)
        {
            slot.AttachedMovableObject.IsAttached = false;
            slot.MovableObjectSpawner.Despawn(slot.AttachedMovableObject, Ease.OutQuint);
            slot.ChangeAttachedMO(null);
            slot.SetEnabled(true);
            slot.ShowEffects(destroyEffectPrefab, effectPivot);
        }

        /// <summary>
        /// A null prefab shows nothing; without a pivot the effect is created under the slot's own
        /// transform.
        /// </summary>
        public static void ShowEffects(this SlotDropDetector slot, GameObject effectPrefab, Transform effectPivot = null)
        {
            if (effectPrefab != null)
            {
                effectPrefab.InstantiatePrefab(effectPivot != null ? effectPivot : slot.transform);
            }
        }
    }
}
