using System.Collections.Generic;

namespace DRARITEC.Unity.ObjectPool
{
	/// <summary>
	/// Interface preloader that make himself out of info given by this source.
	/// </summary>
	public interface IPreloadDataSource
	{
		/// <summary>
		/// Supplies the data a preloader builds itself from.
		/// </summary>
		IEnumerable<PoolPreloadData> PoolPreloadData { get; }
	}
}
