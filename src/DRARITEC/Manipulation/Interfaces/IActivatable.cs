using DRARITEC.Manipulation.ObjectDetector;
using UnityEngine;

namespace DRARITEC.Manipulation.Interfaces
{
	/// <summary>
	/// Activate(bool) covers both directions, while Activate() and Deactivate() are the fixed
	/// shortcuts.
	/// </summary>
	public interface IActivatable
	{
		/// <summary>
		/// Determines whether X is active in forge.
		/// </summary>
		/// <returns><c>true</c> if this instance is active; otherwise, <c>false</c>.</returns>
		bool IsActive();

		/// <summary>
		/// Activate the specified X and active.
		/// </summary>
		/// <param name="active">If set to <c>true</c> active.</param>
		void Activate(bool active);

		/// <summary>
		/// Deactivate this instance.
		/// </summary>
		void Deactivate();

		/// <summary>
		/// Activate this instance.
		/// </summary>
		void Activate();
	}
}
