/*
 * Serializable name and scene pair; ObjectIndexer.GetInfo finds entries by Name.
 */
using System;

namespace DRARITEC.UI {
    [Serializable]
    public class ObjectInfo {
        public string Name;
        public string OriginalScene;
    }
}
