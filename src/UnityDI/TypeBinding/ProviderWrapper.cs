using UnityDI.Providers;

namespace UnityDI.TypeBinding
{
	/// <summary>
	/// Binds a registered type to its provider, for the container's lookup by Type.
	/// </summary>
	internal class ProviderWrapper<T> : IProviderWrapper where T : class
	{
		private readonly IObjectProvider<T> _provider;

		public ProviderWrapper(IObjectProvider<T> provider)
		{
			_provider = provider;
		}

		public object GetObject(Container container)
		{
			return _provider.GetObject(container);
		}
	}
}
