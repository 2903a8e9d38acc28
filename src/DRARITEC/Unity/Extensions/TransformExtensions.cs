using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Unity.Extensions
{
	public static class TransformExtensions
	{
		/// <summary>
		/// The first transform of that name below this one, searched depth first, or null.
		/// </summary>
		public static Transform FindChildByName(this Transform transform, string name)
		{
			foreach (Transform child in transform)
			{
				if (child.name == name)
				{
					return child;
				}
				var found = child.FindChildByName(name);
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		/// <summary>
		/// The direct children, in order.
		/// </summary>
		public static IEnumerable<Transform> GetChildren(this Transform transform)
		{
			for (var i = 0; i < transform.childCount; i++)
			{
				yield return transform.GetChild(i);
			}
		}
	}
}
