/*
 * A slot that makes an accepted object react with a configured liquid, either at once or after a
 * delay. Only a plain Accept result triggers the reaction. The object's IReactWithWater child
 * receives the liquid's name, and if it reports a reaction and an effect prefab is set, the effect
 * is spawned under this slot.
 */
using System.Collections;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Interfaces;
using DRARITEC.Manipulation.StatesContainers;
using DRARITEC.Unity;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class WaterSlotDropDetector : SlotDropDetector
    {
        [SerializeField]
        private float _changeStateDelay;
        [SerializeField]
        private LiquidContainer.Liquid _liquid;
        [SerializeField]
        private GameObject _reactFX;

        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            var result = base.Accept(otherObject, out resultPos, info);

            if (result == SlotAcceptResult.Accept)
            {
                // This is an exact zero test. A delay of 0 reacts within this call, while any
                // other value, such as 0.5, waits in a coroutine first.
                if (_changeStateDelay == 0f)
                {
                    DoReactWith(otherObject);
                }
                else 
                {
                    StartCoroutine(WaitAndDoReact(otherObject));
                }
            }

            return result;
        }

        private IEnumerator WaitAndDoReact(MovableObject otherObject)
        {
            yield return new WaitForSeconds(_changeStateDelay);
            DoReactWith(otherObject);
        }

        private void DoReactWith(MovableObject otherObject)
        {
            IReactWithWater reactWithWater = otherObject.GetComponentInChildren<IReactWithWater>();
            
            // OnReactWithWater runs only when the component exists. The effect appears only when
            // that call returns true and _reactFX is set.
            if (reactWithWater != null && reactWithWater.OnReactWithWater(_liquid.ToString()) && _reactFX)
            {
                _reactFX.InstantiatePrefab(transform);
            }
        }
    }
}
