/*
 * Screen-to-world helpers for a camera: finds scene objects under a screen point, filtered by an
 * int layer mask, as one, several or a sweep; exposes the raycast hits; and turns drag positions,
 * scale and rotation into world terms.
 */
using System.Collections.Generic;

using UnityDI.SceneObjectBinding;

using UnityEngine;

using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation.ObjectDetector
{
	/// <summary>
	/// Detector of camera by position.
	/// </summary>
	public interface IGameObjectDetector
	{
		SceneObject FindGameObjectUnder(Camera camera, Vector2 position, int mask);
		/// <summary>
		/// Same lookup as above, also giving a world position through collisionPos.
		/// </summary>
		SceneObject FindGameObjectUnder(Camera camera, Vector2 position, int mask, out Vector3 collisionPos);
		SceneObject[] FindGameObjectsUnder(Camera camera, Vector2 position, int mask, MovableObject movableObject);
		/// <summary>
		/// Sweep variant returns a List and takes the MovableObject instead of a mask.
		/// </summary>
		List<SceneObject> FindGameObjectUnderSweep(Camera camera, Vector2 position, MovableObject mo);

		RaycastHit[] GetCollisions();

		/// <summary>
		/// Converts the Game object to world
		/// </summary>
		/// <param name="camera">Camera.</param>
		/// <param name="transform">Transform.</param>
		/// <param name="dragPos">Drag position.</param>
		TransformContainer GetWorldDragTransform(Camera camera, Transform transform, Vector3 dragPos);

		float GetWorldZOffset();
		Vector3 GetWorldScaleFactor();
		Vector3 GetWorldDragPosition(Camera camera, Vector3 position, Vector3 offset, float Z, string tag, int layer);
		Quaternion GetLookRotation(Camera camera, Transform transform);
	}
}
