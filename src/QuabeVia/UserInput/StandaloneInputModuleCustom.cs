/*
 * Makes StandaloneInputModule's protected GetLastPointerEventData public; it returns the module's
 * stored pointer data for an id, or null if the module holds none.
 */
using UnityEngine.EventSystems;

namespace QuabeVia.UserInput
{
    public class StandaloneInputModuleCustom : StandaloneInputModule
    {
        public PointerEventData GetLastPointerEventDataPublic(int id)
        {
            return GetLastPointerEventData(id);
        }
    }
}
