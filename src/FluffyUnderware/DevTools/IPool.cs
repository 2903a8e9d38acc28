namespace FluffyUnderware.DevTools
{
	/// <summary>
	/// Interface for pools
	/// </summary>
	public interface IPool
	{
		/// <summary>
		/// Identifier
		/// </summary>
		string Identifier { get; set; }
		/// <summary>
		/// Pool Settings
		/// </summary>
		PoolSettings Settings { get; }
		/// <summary>
		/// Clear the pool
		/// </summary>
		void Clear();
		/// <summary>
		/// Clear and reset the pool to its initial values
		/// </summary>
		void Reset();
		/// <summary>
		/// Updates the pool and all poolables.
		/// <para>Use this only if you want to manually control the update process. If this method is used, PoolSettings.AutoUpdate should be set to false</para>
		/// </summary>
		void Update();
		/// <summary>
		/// poolobject count
		/// </summary>
		int Count { get; }
	}
}
