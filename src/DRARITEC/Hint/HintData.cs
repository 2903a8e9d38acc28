/*
 * Hint settings serialized with Newtonsoft.Json, with runtime-only properties marked JsonIgnore.
 * UpdateData recomputes from HintManager's object lists whether the required objects and
 * instruments are present. OnSatisfied lets subclasses signal completion to listeners through the
 * Satisfied event.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Manipulation.Controllers;
using Newtonsoft.Json;

namespace DRARITEC.Hint
{
    public class HintData
    {
        public string Id;
        public List<string> RequiredObjects = new List<string>();
        public List<string> RequiredInstruments = new List<string>();
        public Dictionary<string, bool> IntencityForScene = new Dictionary<string, bool>();
        public Dictionary<string, string> FocusObject = new Dictionary<string, string>();
        public Dictionary<string, bool> PermanentOwner = new Dictionary<string, bool>();
        public float Lifetime;
        public float AppearDelay;
        public bool CreateObject;
        public string NameObject;

        public event System.Action Satisfied;
        
        [JsonIgnore]
        public bool AtLeastOneRequiredObjectExists
        {
            get; 
            private set;
        }

        [JsonIgnore]
        public bool AtLeastOneRequiredInstrumentExists
        {
            get; 
            private set;
        }

        [JsonIgnore]
        public virtual bool IsSatisfied
        {
            get;
            set;
        }

        [JsonIgnore]
        public virtual bool CanBeShown
        {
            get { return true; }
        }

        [JsonIgnore]
        public virtual CharacterMovableObject Owner
        {
            get
            {
                return _owner;
            }
            set
            {
                _owner = value;
            }
        }

        private CharacterMovableObject _owner;

        public HintData()
        {
        }

        /// <summary>
        /// Lists and dictionaries are copied into new instances, so edits to the copy leave the
        /// source unchanged. A null source leaves every field at its default.
        /// </summary>
        public HintData(HintData hintData)
        {
            if (hintData != null)
            {
                Id = hintData.Id;
                RequiredObjects = new List<string>(hintData.RequiredObjects);
                RequiredInstruments = new List<string>(hintData.RequiredInstruments);
                IntencityForScene = new Dictionary<string, bool>(hintData.IntencityForScene);
                FocusObject = new Dictionary<string, string>(hintData.FocusObject);
                PermanentOwner = new Dictionary<string, bool>(hintData.PermanentOwner);
                Lifetime = hintData.Lifetime;
                AppearDelay = hintData.AppearDelay;
                IsSatisfied = hintData.IsSatisfied;
            }
        }

        public void UpdateData()
        {
            // Matching is by substring in one direction: a required entry matches when it contains
            // the object's name. So an entry "RedCup" matches an object named "Cup", but an entry
            // "Cup" does not match "RedCup". Null entries in the movable list are skipped.
            var exist = HintManager.MovableObjects.Any(
                mo => mo != null && RequiredObjects.Exists(ro => ro.Contains(mo.name)));

            var existStatic = HintManager.StaticObjects.Any(
                so => RequiredObjects.Exists(ro => ro.Contains(so)));

            var existTemp = HintManager.TempObjects.Any(
                to => RequiredObjects.Exists(ro => ro.Contains(to)));
            
            // An empty requirement list counts as met.
            AtLeastOneRequiredObjectExists = RequiredObjects.Count == 0 || exist || existStatic || existTemp;
            
            // Instruments are searched only among movable objects, using the same substring rule.
            // Having no required instruments also counts as met.
            AtLeastOneRequiredInstrumentExists = RequiredInstruments.Count == 0 ||
                                                 HintManager.MovableObjects.Any(
                                                     mo => mo != null && RequiredInstruments.Exists(ri => ri.Contains(mo.name)));
        }

        /// <summary>
        /// Raises Satisfied for every current subscriber; with none, nothing happens.
        /// </summary>
        public void OnSatisfied()
        {
            Satisfied?.Invoke();
        }
    }
}
