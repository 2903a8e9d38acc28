using System.Linq;
using UnityDI.Finders;
using UnityEngine;

namespace UnityDI.Providers
{
    /// <summary>
    /// Gives the first component that is a T on a named scene GameObject, looked up at each call,
    /// so that an object of a newly loaded scene is found. T may be an interface.
    /// </summary>
    internal class SceneObjectProvider<T> : IObjectProvider<T> where T : class
    {
        private readonly string _objectName;
        private readonly IGameObjectFinder _finder;

        public SceneObjectProvider(string objectName, IGameObjectFinder finder)
        {
            _objectName = objectName;
            _finder = finder;
        }

        public T GetObject(Container container)
        {
            var gameObject = _finder.Find(_objectName);
            var component = gameObject == null
                ? null
                : gameObject.GetComponents<Component>().OfType<T>().FirstOrDefault();
            if (component == null)
                Debug.LogWarning("UnityDI: no scene object \"" + _objectName + "\" with a " + typeof(T).FullName);
            return component;
        }
    }
}
