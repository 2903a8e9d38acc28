/*
 * Yields the T components under a controller, itself included, whose nearest
 * InteractiveObjectController found upward is this one. Objects under a nested controller
 * therefore belong only to that controller.
 */
using System.Collections.Generic;
using UnityDI.SceneObjectBinding;

namespace QuabeVia.Manipulation
{
    public static class InteractiveObjectControllerExtensions 
    {
        public static IEnumerable<T> GetIOControllerChildrens<T>(this InteractiveObjectController interactiveObjectController) 
        {
            foreach (var child in interactiveObjectController.GetComponentsInChildren<T>())
            {
                var sceneObject = child as SceneObject;
                if (sceneObject.GetComponentInParent<InteractiveObjectController>() == interactiveObjectController)
                {
                    yield return child;
                }
            }
        }
    }
}
