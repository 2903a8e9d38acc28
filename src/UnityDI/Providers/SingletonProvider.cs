namespace UnityDI.Providers
{
    /// <summary>
    /// Creates and builds up one TDerived at the first call and gives it at every call.
    /// </summary>
    internal class SingletonProvider<TBase, TDerived> : IObjectProvider<TBase>
        where TBase : class where TDerived : class, TBase, new()
    {
        private TDerived _instance;

        public TBase GetObject(Container container)
        {
            if (_instance == null)
            {
                _instance = new TDerived();
                container.BuildUp(_instance);
            }
            return _instance;
        }
    }
}
