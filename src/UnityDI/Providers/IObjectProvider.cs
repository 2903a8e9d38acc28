/*
 * Produces an object of reference type T from a Container.
 */
using UnityEngine;

namespace UnityDI.Providers
{
    public interface IObjectProvider<T> where T : class
    {
        T GetObject(Container container);
    }
}
