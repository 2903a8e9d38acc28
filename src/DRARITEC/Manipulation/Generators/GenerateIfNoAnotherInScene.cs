/*
 * A generator that spawns at most one item at its own transform. It does so only when the object
 * indexer reports no extra copies of the item in the current scene at start. GetFreeTransform
 * clears the free flag for good, and ReturnTransform pauses the generator instead of freeing the
 * spot.
 */
using UnityEngine;

namespace DRARITEC.Manipulation.Generators
{
    public class GenerateIfNoAnotherInScene : GeneratorBase
    {
        private bool _isFree = true;

        protected override bool IsFree
        {
            get
            {
                return _isFree && ObjectIndexer.CountOfExtraElementCurrentSceneOnStart(Item) == 0;
            }
        }

        protected override Transform GetFreeTransform()
        {
            _isFree = false;
            return transform;
        }

        protected override void ReturnTransform(Transform freeTransform)
        {
            Paused = true;
        }
    }
}
