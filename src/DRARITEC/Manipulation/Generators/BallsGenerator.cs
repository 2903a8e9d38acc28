/*
 * A generator that fills its child slots with balls. It counts as free while any child slot is
 * empty. GetFreeTransform remembers the first empty slot, and GenerateItem has that slot accept
 * the new ball by code. The item is picked at random from the configured list, preferring one the
 * object indexer reports as available.
 */
using System.Linq;
using DRARITEC.Manipulation.Drop;
using UnityEngine;

namespace DRARITEC.Manipulation.Generators
{
    public class BallsGenerator : Generator
    {
        private SlotDropDetector _slot;

        private SlotDropDetector[] _childSlots;

        protected override string Item
        {
            get
            {
                // Makes as many random draws as there are items. Draws can repeat, so not every
                // item is necessarily tried. For example, with three items and no available draw
                // among three, the first item is returned. The first item is also returned when
                // there is no indexer.
                string item = string.Empty;
                if (ObjectIndexer != null)
                {
                    for (int i = 0; i < _itemsToGenerate.Count; i++)
                    {
                        item = _itemsToGenerate[Random.Range(0, _itemsToGenerate.Count)].name;
                        if (ObjectIndexer.IsNewElementAvailable(item))
                        {
                            return item;
                        }
                    }
                }
                return _itemsToGenerate[0].name;
            }
        }

        /// <summary>
        /// Free while a child slot is empty, so filling stops once every slot holds a ball.
        /// </summary>
        protected override bool IsFree
        {
            get
            {
                return _childSlots.Any(s => s.AttachedMovableObject == null);
            }
        }

        public override void Awake()
        {
            base.Awake();
            _childSlots = GetComponentsInChildren<SlotDropDetector>();
        }

        protected override Transform GetFreeTransform()
        {
            var slot = _childSlots.FirstOrDefault(s => s.AttachedMovableObject == null);
            if (slot == null)
            {
                return null;
            }
            // The chosen slot is kept so the following GenerateItem can attach the ball to it.
            _slot = slot.GetComponent<SlotDropDetector>();
            return slot.transform;
        }

        public override Controllers.MovableObject GenerateItem(bool animate)
        {
            // The base call reaches GetFreeTransform only when generation is allowed, so _slot may
            // still hold a slot from an earlier call.
            var movable = base.GenerateItem(animate);
            
            // Returns null when nothing was spawned or no empty slot has ever been found.
            if (_slot == null || !movable)
            {
                return null;
            }

            Vector3 resPos;
            _slot.Accept(movable, out resPos, new AcceptInfo(){ AcceptType = AcceptType.CodeAccept});

            return movable;
        }
    }
}
