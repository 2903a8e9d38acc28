using System.Collections;

namespace DRARITEC.Unity.ObjectPool
{
	/// <summary>
	/// Preloader that can decompose itself into more detailed preloaders.
	/// </summary>
	public interface IAsyncPoolPreloader
	{
		/// <summary>
		/// Returns an enumerator so preloading can be spread across frames.
		/// </summary>
		IEnumerator Preload();
	}
}
