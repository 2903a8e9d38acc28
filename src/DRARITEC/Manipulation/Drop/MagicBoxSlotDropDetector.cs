/*
 * Drop slot that, after its base class accepts an item, waits for the ItemsGenerator under the
 * parent OpenCloseController to produce an item. It then places that generated item into the
 * generator's slot and closes the controller.
 */
using System;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Generators;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    public class MagicBoxSlotDropDetector : GarbageSlotDropDetector 
    {
        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            // Any result other than Accept is passed through untouched, and no generator hook is
            // added.
            var result = base.Accept(otherObject, out resultPos, info);
            if (result != SlotAcceptResult.Accept)
            {
                return result;
            }
            var openCloseController = GetComponentInParent<OpenCloseController>();
            var generator =  openCloseController.GetComponentInChildren<ItemsGenerator>();

            // Only an accepted drop hooks the generator, and the handler removes itself once the
            // generated item has been placed.
            Action<MovableObject> onGenerated = null;
            onGenerated = (generatedItem) =>
            {
                generator.Generated -= onGenerated;
                Vector3 pos;
                // The generated item goes into the generator's own slot with the same AcceptInfo;
                // the position that call returns is not used.
                generator.GetComponentInChildren<SlotDropDetector>().Accept(generatedItem, out pos, info);
                // The box closes only after the generated item has been placed.
                openCloseController.Close();
            };
            generator.Generated += onGenerated;
            return result;
        }
    }
}
