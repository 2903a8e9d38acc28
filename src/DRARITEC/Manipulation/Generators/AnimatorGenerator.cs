/*
 * A generator that spawns its item under itself at a configured local position and angle and marks
 * it attached. After a set delay it moves the item under the least occupied free-space transform.
 * GeneratedCallback reports the item at once, before that move happens.
 */
using System.Collections;
using DG.Tweening;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Spawn;
using UnityEngine;
using Random = UnityEngine.Random;

namespace DRARITEC.Manipulation.Generators
{
    public class AnimatorGenerator : ItemsGenerator
    {
        [SerializeField]
        private float _delayChangeParent;

        public override MovableObject GenerateItem(bool animate)
        {
            // animate picks the InOutElastic ease and otherwise Unset. The item spawns with
            // physics disabled and SpawnReason.Generator.
            var item = MovableObjectSpawner.Spawn(Item, transform.position, animate ? Ease.InOutElastic : Ease.Unset, PhysicsSpawnState.Disabled, SpawnReason.Generator);
            item.transform.SetParent(transform);
            item.transform.localPosition = _createPosition;
            item.transform.localEulerAngles = _createAngle;
            item.IsAttached = true;
            StartCoroutine(ChangeParent(item));

            GeneratedCallback(item);
            
            return item;
        }

        private IEnumerator ChangeParent(MovableObject movable)
        {
            yield return new WaitForSeconds(_delayChangeParent);
            // The target is chosen when the delay ends, so the item goes to whichever spot is
            // least occupied at that moment. IsAttached stays true.
            movable.transform.SetParent(_freeSpace.GetFreeTransform());
        }
    }
}
