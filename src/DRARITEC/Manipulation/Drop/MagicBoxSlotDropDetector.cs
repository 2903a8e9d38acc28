using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Generators;
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
    /// <summary>
    /// Magic box: after the drop it hooks the parent box's generator so the generated item lands in
    /// the generator's slot and the box closes.
    /// </summary>
    public class MagicBoxSlotDropDetector : GarbageSlotDropDetector 
    {
        public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
        {
            var result = base.Accept(otherObject, out resultPos, info);
            var openCloseController = GetComponentInParent<OpenCloseController>();
            var generator =  openCloseController.GetComponentInChildren<ItemsGenerator>();

            // A new handler is added on every Accept, including refused ones, and is never
            // removed, so repeated drops stack handlers.
            generator.Generated += (generatedItem) =>
            {
                Vector3 pos;
                generator.GetComponentInChildren<SlotDropDetector>().Accept(generatedItem, out pos, info);
                openCloseController.Close();
            };
            return result;
        }
    }
}
