/*
 * Lets an object into a slot when any configured state name passes the condition check of the
 * object's StatesContainer.
 */
using System.Linq;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;
using QuabeVia.Manipulation;
using JetBrains.Annotations;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
    public class StateContainerSlotAcceptor : InteractiveObjectController, ISlotAcceptor
    {
        [SerializeField]
        private string[] StateNames;

        /// <summary>
        /// There are three outcomes. DontAccept when no StatesContainer is found in the object's
        /// children. Accept when at least one name passes CheckCondition. None otherwise, which
        /// includes an empty StateNames array.
        /// </summary>
        public SlotAcceptResult OnSlotAccept(MovableObject otherObject, SlotDropDetector slot)
        {
            var stateContainer = otherObject.GetComponentInChildren<StatesContainer>();

            if (stateContainer == null)
            {
                return SlotAcceptResult.DontAccept;
            }

            return StateNames.Any(stateContainer.CheckCondition) ? SlotAcceptResult.Accept : SlotAcceptResult.None;
        }

        public void OnSlotRejected(MovableObject otherObject, SlotDropDetector slot)
        {
        }

        public void OnForceAccept(MovableObject otherObject, SlotDropDetector slot)
        {
        }
    }
}
