using System.Collections.Generic;
using UnityDI.SceneObjectBinding;

namespace QuabeVia.Manipulation
{
    public static class InteractiveObjectControllerExtensions 
    {
        public static IEnumerable<T> GetIOControllerChildrens<T>(this InteractiveObjectController interactiveObjectController) 
        {
            var childrens = interactiveObjectController.GetComponentsInChildren<T>();
            foreach (var children in childrens)
            {
                // Assumes T derives from SceneObject; otherwise this cast gives null.
                var sceneObject = children as SceneObject;
                // Keeps only children whose nearest controller is this one, leaving out those
                // owned by a nested controller.
                if (sceneObject.GetComponentInParent<InteractiveObjectController>() == interactiveObjectController)
                {
                    yield return children;
                }
            }
        }
    }
}
