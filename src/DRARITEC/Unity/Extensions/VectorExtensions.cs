using UnityEngine;

namespace DRARITEC.Unity.Extensions
{
	/// <summary>
	/// Copies of a vector with one component replaced.
	/// </summary>
	public static class VectorExtensions
	{
		public static Vector3 SetY(this Vector3 vector, float y)
		{
			vector.y = y;
			return vector;
		}

		public static Vector3 SetZ(this Vector3 vector, float z)
		{
			vector.z = z;
			return vector;
		}
	}
}
