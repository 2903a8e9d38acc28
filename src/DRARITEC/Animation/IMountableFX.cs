using UnityEngine;
 
namespace DRARITEC.Animation
{
	/// <summary>
	/// FX that can be attached to another.
	/// </summary>
	public interface IMountableFX 
	{
		/// <summary>
		/// Gets the mount points count.
		/// </summary>
		/// <value>The mount points count.</value>
		int MountPointsCount { get; }

		/// <summary>
		/// Sets the mount point.
		/// </summary>
		/// <param name="idx">Index of mount in the container. This makes guarantee that mounting points are the same for one result FX.</param>
		/// <param name="mounts">Mounts.</param>
		void SetMountPoint(int idx, Transform mounts);

		/// <summary>
		/// Gets the mount point.
		/// </summary>
		/// <returns>The mount point.</returns>
		/// <param name="idx">Index.</param>
		Transform GetMountPoint(int idx);
	}
}
