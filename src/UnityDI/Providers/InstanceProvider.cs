namespace UnityDI.Providers
{
    /// <summary>
    /// Gives the object it was registered with.
    /// </summary>
    internal class InstanceProvider<T> : IObjectProvider<T> where T : class
    {
        private readonly T _instance;

        public InstanceProvider(T instance)
        {
            _instance = instance;
        }

        public T GetObject(Container container)
        {
            return _instance;
        }
    }
}
