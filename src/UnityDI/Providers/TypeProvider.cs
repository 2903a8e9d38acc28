namespace UnityDI.Providers
{
    /// <summary>
    /// Creates and builds up a new TDerived at each call.
    /// </summary>
    internal class TypeProvider<TBase, TDerived> : IObjectProvider<TBase>
        where TBase : class where TDerived : class, TBase, new()
    {
        public TBase GetObject(Container container)
        {
            var obj = new TDerived();
            container.BuildUp(obj);
            return obj;
        }
    }
}
