/*
 * Internal wrapper that produces an untyped object from a Container.
 */
namespace UnityDI
{
    internal interface IProviderWrapper
    {
        object GetObject(Container container);
    }
}
