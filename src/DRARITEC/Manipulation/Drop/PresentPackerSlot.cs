/*
 * Slot that wraps a dropped item in a randomly chosen present box. It picks a box prefab that the
 * ObjectIndexer still reports as available, spawns it, and packs the item. It then moves the box
 * from the moving-slot pose to the present position and lets physics take over when the tween
 * ends. The packed item is accepted into the box's own slot, not this one. A save hook snaps the
 * latest box to its final position when the state serializer next saves.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using DRARITEC.Animation;
using DRARITEC.Config;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using DRARITEC.State;
using DRARITEC.UI;
using UnityDI;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class PresentPackerSlot : SlotDropDetector
    {
        [SerializeField]
        private GameObject[] _boxPrefabs;
        [SerializeField]
        private Transform _presentPosition;
        [SerializeField]
        private GameObject _presentMovingSlot;
        [SerializeField]
        private Animator _animator;
        /// <summary>
        /// Most recently created box; StateSerializerSaving repositions it.
        /// </summary>
        private PresentBox _box;

        [SerializeField]
        private float _spawnBoxDelay = 1f;

        [Dependency]
        public IStateSerializer StateSerializer { get; set; }

        /// <summary>
        /// One-shot save hook: it puts the box at the tween's end position, so the saved position
        /// does not depend on whether the move has finished.
        /// </summary>
        private void StateSerializerSaving()
        {
            StateSerializer.Saving -= StateSerializerSaving;
            if(_box != null)
            {
                _box.transform.position = _presentPosition.position;
            }
        }
        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            // Set before any check, so a refused object also gets this position back.
            resultPos = _presentPosition.position;

            if (otherObject.IsPacked)
            {
                return SlotAcceptResult.DontAccept;
            }

            // Copies the prefab array so removing rejected candidates leaves the serialized field
            // intact.
            var boxPrefabs = _boxPrefabs.ToList();
            GameObject box = null;
            // Random draw without replacement. For example, with three prefabs where the first
            // pick is unavailable, that one is removed and the next draw is from the remaining
            // two. When every prefab has been removed, the drop is refused, even if the item
            // itself would be accepted.
            while (true)
            {
                if (boxPrefabs.Count == 0)
                {
                    return SlotAcceptResult.DontAccept;
                }
                box = boxPrefabs[Random.Range(0, boxPrefabs.Count)];
                if (ObjectIndexer.IsNewElementAvailable(box.name)) { break; }
                boxPrefabs.Remove(box);
            }

	        // Base slot rules, plus the check that no existing present already carries this item's
	        // id.
	        if (CanAccept(otherObject) && CanCreatePresentBox(otherObject))
            {
                // The spawn position is temporary; the lines below re-parent the box and move it
                // to the moving-slot pose.
                var spawnedBox = MovableObjectSpawner.Spawn(box.name, transform.position + Vector3.right * 2, Ease.Unset, PhysicsSpawnState.Disabled, SpawnReason.User);
                var presentBox = spawnedBox.GetComponent<PresentBox>();
                presentBox.Pack(otherObject);
                presentBox.transform.SetParent(_presentPosition.parent);
                presentBox.transform.position = _presentPosition.position;
                presentBox.transform.position = _presentMovingSlot.transform.position;
                presentBox.transform.rotation = _presentMovingSlot.transform.rotation;
                // After a 1.5 s delay, the box moves to the present position over 0.5 s, and only
                // then is its rigidbody made non-kinematic.
                presentBox.transform.DOMove(_presentPosition.transform.position, 0.5f).SetDelay(1.5f).OnComplete(() => presentBox.GetComponent<Rigidbody>().isKinematic = false);

                Vector3 acceptPos;
                // The item is attached to the box's slot with CodeAccept, so this slot's
                // AttachedMovableObject stays unchanged.
                presentBox.GetComponentInChildren<SlotDropDetector>().Accept(otherObject, out acceptPos, new AcceptInfo() {AcceptType = AcceptType.CodeAccept});

                _box = presentBox;

                StateSerializer.Saving += StateSerializerSaving;


                // Listeners of Accepted receive the spawned box, not the packed item.
                OnAccepted(this, spawnedBox);

                return SlotAcceptResult.Accept;
            }

            return SlotAcceptResult.DontAccept;
        }

        /// <summary>
        /// Waits _spawnBoxDelay seconds, removes the box's ApplyTransform component and hands it to
        /// physics.
        /// </summary>
        private IEnumerator WaitAndSpawn(PresentBox box)
        {
            yield return new WaitForSeconds(_spawnBoxDelay);
            Destroy(box.GetComponent<ApplyTransform>());
            box.GetComponent<Rigidbody>().isKinematic = false;
        }

        /// <summary>
        /// Returns false when any object tagged "Present" has a MovableObject whose unique id
        /// equals the candidate's, for example when the candidate is itself such an object. With no
        /// tagged objects it returns true.
        /// </summary>
        private bool CanCreatePresentBox(MovableObject other)
        {
            var presents = GameObject.FindGameObjectsWithTag("Present");
            foreach (var present in presents)
            {
                if (present.GetComponent<MovableObject>().UniqueId.Guid == other.UniqueId.Guid)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
