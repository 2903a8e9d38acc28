/*
 * Opens the serialized interface through the injected UIController when Open is called, passing
 * false as the second argument.
 */
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.UI
{
    public class OpenInterface : SceneObject
    {
        [SerializeField] private Interface _interfaceToOpen;

        [Dependency]
        public UIController UiController { get; set; }

        public void Open()
        {
            var type = _interfaceToOpen.GetType();
            UiController.OpenInterface(_interfaceToOpen, false);
        }
    }
}
