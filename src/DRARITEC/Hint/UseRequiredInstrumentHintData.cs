/*
 * Marks a hint satisfied when a required instrument completes an interaction with a required
 * object. Setting Owner subscribes once to every movable object whose name is contained in a
 * RequiredInstruments entry. When IsDestroyObject is false it uses InteractionComplete; when it is
 * true it uses InteractionCompleteDestroy. Each handler checks RequiredObjects and calls
 * OnSatisfied on a match. The IsSatisfied getter also returns true while the owner's parent chain
 * contains a required object, regardless of the stored flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Hint;
using QuabeVia.Manipulation;

namespace DRARITEC.Hint
{
    public class UseRequiredInstrumentHintData : RandomHintData
    {
        public bool IsDestroyObject;

        private readonly List<Manipulation.Controllers.MovableObject> _instruments =
            new List<Manipulation.Controllers.MovableObject>();

        public UseRequiredInstrumentHintData(RandomHintData hintData) : base(hintData)
        {
        }

        public UseRequiredInstrumentHintData()
        {
        }

        public override bool IsSatisfied
        {
            get
            {
                if (this.Owner != null && this.Owner.transform.parent != null)
                {
                    // проверяем, если ребенок - Owner (персонаж) прикреплен к обьекту казана
                    // тогда skip
                    // избавляет от скрытия подсказки, если объект попадает в дроп зону - шашка
                    
                    foreach (var requiredObject in this.RequiredObjects)
                    {
                        if (this.CheckNameMatchUpwards(this.Owner.transform.parent, requiredObject))
                        {
                            return true;
                        }
                    }
                }

                return base.IsSatisfied;
            }

            set { base.IsSatisfied = value; }
        }

        public override Manipulation.Controllers.CharacterMovableObject Owner
        {
            get { return base.Owner; }
            set
            {
                base.Owner = value;

                // The guards skip subscribing when there is no movable-object list, no required
                // instruments, or when instruments were already collected, so setting Owner again
                // does not add handlers twice.
                if (HintManager.MovableObjects is null) return;
                if (RequiredInstruments.Count == 0) return;
                if (_instruments.Count != 0) return;
                
                if (!IsDestroyObject)
                {
                    foreach (var instrument in
                    HintManager.MovableObjects.Where(mo =>
                        mo != null && RequiredInstruments.Exists(ri => ri.Contains(mo.name))))
                    {
                        instrument.InteractionComplete += InteractionComplete;
                        _instruments.Add(instrument);
                    }
                    
                }
                else
                {
                    foreach (var instrument in
                    HintManager.MovableObjects.Where(mo =>
                        mo != null && RequiredInstruments.Exists(ri => ri.Contains(mo.name))))
                    {
                        instrument.InteractionCompleteDestroy += InteractionCompleteDestroy;
                        _instruments.Add(instrument);
                    }
                }
            }
        }

        /// <summary>
        /// Strips the text up to the first "/", so "Kitchen/Pot" becomes "Pot", then compares exact
        /// names from obj up to the root; with several slashes, each level strips one more segment.
        /// </summary>
        private bool CheckNameMatchUpwards(UnityEngine.Transform obj, string name)
        {
            if (name.Contains("/"))
            {
                name = name.Substring(name.IndexOf("/") + 1);
            }
            if (obj.name == name) return true;
            if (obj.parent == null) return false;
            return CheckNameMatchUpwards(obj.parent, name);
        }
        
        private bool CheckNameMatchDownwards(UnityEngine.Transform obj, string name)
        {
            // Transform.Find searches children by name or by "/" path, so the unstripped entry
            // works here.
            return obj.Find(name) == null ? false : true;
        }

        private void InteractionComplete(InteractiveObject otherObject)
        {
            // This id is satisfied by any completed interaction, with no object check.
            if (Id == "GUI_Hints_Saw")
            {
                this.OnSatisfied();
            }
            else
            {
                foreach (var requiredObject in RequiredObjects)
                {
                    // A match is the other object, one of its ancestors, or a child reached by the
                    // entry's path. The loop does not stop at the first match, and clearing
                    // _instruments leaves the handlers attached.
                    if (CheckNameMatchUpwards(otherObject.transform, requiredObject) || CheckNameMatchDownwards(otherObject.transform, requiredObject))
                    {
                        this.OnSatisfied();
                        _instruments.Clear();
                    }
                }
            }
        }

        private void InteractionCompleteDestroy(string nameObject)
        {
            foreach (var requiredObject in RequiredObjects)
            {
                // Matches when the required entry contains the destroyed object's name.
                if (requiredObject.Contains(nameObject))
                {
                    this.OnSatisfied();
                    _instruments.Clear();
                }
            }
        }
    }
}
