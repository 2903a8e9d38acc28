namespace DRARITEC.Unity.ObjectPool
{
	/// <summary>
	/// Preloader that must be called by designers when need to preload.
	/// </summary>
	public interface IPoolPreloader
	{
		/// <summary>
		/// Runs the whole preload at once.
		/// </summary>
		void Preload();
	}
}
