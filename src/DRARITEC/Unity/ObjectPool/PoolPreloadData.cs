using System;

namespace DRARITEC.Unity.ObjectPool
{
	/// <summary>
	/// How many instances of a prefab to make in advance.
	/// </summary>
	[Serializable]
	public class PoolPreloadData
	{
	}
}
