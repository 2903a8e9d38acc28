using UnityEngine;

namespace FluffyUnderware.DevTools
{   
   ///<summary>
   /// Poolable Interface
   ///</summary>
	public interface IPoolable
	{
		/// <summary>
		/// called after popping this poolable
		/// </summary>
		void OnAfterPop();
		/// <summary>
		/// called before this poolable is pushed
		/// </summary>
		void OnBeforePush();
	}
}
