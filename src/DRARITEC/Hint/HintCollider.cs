/*
 * A drop collider that reacts only to characters. After a drag ends it waits half a second, then
 * raises Accepted if the character lies inside the bounding cube. The base drag-finish routine
 * runs as its own coroutine, so the wait overlaps it rather than following it.
 */
using System.Collections;
using DRARITEC.Bears3.Location;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drag;
using UnityEngine;

namespace DRARITEC.Hint
{
    public class HintCollider : BoundParentCollider
    {
        public override void EnableCollider(MovableObject mo)
        {
            if (mo is CharacterMovableObject)
            {
                base.EnableCollider(mo);
            }
        }

        protected override IEnumerator DragFinish(MovableObject mo)
        {
            StartCoroutine(base.DragFinish(mo));
            
            yield return new WaitForSeconds(0.5f);
            
            if (mo is CharacterMovableObject)
            {
                if (_cube.Contains(transform.position, mo.transform.position))
                {
                    Accepted?.Invoke(mo);
                }
            }
        }

        public event System.Action<MovableObject> Accepted;
    }
}
