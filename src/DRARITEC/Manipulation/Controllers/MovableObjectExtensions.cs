/*
 * Hierarchy helpers for movable objects: an upward component search bounded by the nearest movable
 * ancestor, and enumeration of the serializable states one movable object owns, whose order is the
 * index used when group state is restored.
 */
using System.Collections.Generic;
using System.Linq;
using DRARITEC.State;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
	public static class MovableObjectExtensions
	{
		public static T FindParentInMovable<T>(this GameObject child)
		{
			T outputComponent = default(T);

			var parentObj = child;
			// Ancestors are checked from the parent upward; the first one holding a MovableObject
			// is still checked for T and then ends the search, and reaching the root returns
			// default.
			do
			{
				var parent = parentObj.transform.parent;
				if (parent == null) return outputComponent;

				parentObj = parent.gameObject;
				outputComponent = parentObj.GetComponent<T>();
				if (outputComponent != null) return outputComponent;
			} while (parentObj.GetComponent<MovableObject>() == null);

			return outputComponent;
		}

		public static IEnumerable<IStateSerializable> IterateStateSerializable(this MovableObject movableObject)
		{
			yield return movableObject;

			var serializables = movableObject.GetComponentsInChildren<IStateSerializable>();
			foreach (var serializable in serializables)
			{
				var sceneObject = serializable as UnityDI.SceneObjectBinding.SceneObject;
				if (sceneObject.GetComponentInParent<MovableObject>() == movableObject
					&& !(sceneObject is MovableObject))
					yield return serializable;
			}
		}

		public static void SetGroupState(this MovableObject movableObject, GroupState group)
		{
			var serializables = movableObject.IterateStateSerializable().ToArray();

			foreach (var pair in group.Items)
			{
				// Keys are positions in the IterateStateSerializable order, with the movable
				// object itself at 0.
				var serializable = serializables[pair.Key];
				serializable.State = pair.Value.State;
			}
		}
	}
}
