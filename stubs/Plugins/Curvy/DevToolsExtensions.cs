// Stand-in for Curvy's DevTools (FluffyUnderware.DevTools.Extensions): the component extensions the game calls.
using UnityEngine;

namespace FluffyUnderware.DevTools.Extensions
{
    /// <summary>
    /// Extensions on components.
    /// </summary>
    public static class ComponentExt
    {
        /// <summary>
        /// Copies the component's GameObject under a new parent and returns the same component of
        /// the copy.
        /// </summary>
        public static T DuplicateGameObject<T>(this T c, Transform parent, bool keepWorldPosition = false) where T : Component
        {
            var copy = Object.Instantiate(c.gameObject);
            copy.transform.SetParent(parent, keepWorldPosition);
            return copy.GetComponent<T>();
        }
    }
}
