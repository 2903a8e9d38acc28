/*
 * A generator with a single spot at its own transform. Taking the spot marks it busy and returning
 * it frees it, so at most one generated item waits here at a time.
 */
using UnityEngine;

namespace DRARITEC.Manipulation.Generators
{
    public class Generator : GeneratorBase
    {
        private bool _isFree = true;

        protected override bool IsFree
        {
            get
            {
                return _isFree;
            }
        }

        protected override Transform GetFreeTransform()
        {
            _isFree = false;
            return transform;
        }

        protected override void ReturnTransform(Transform freeTransform)
        {
            _isFree = true;
        }
    }
}
