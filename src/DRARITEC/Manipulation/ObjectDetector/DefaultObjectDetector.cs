using System.Collections.Generic;
using System.Linq;

using QuabeVia;

using UnityDI.SceneObjectBinding;

using UnityEngine;

using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation.ObjectDetector
{
	/// <summary>
	/// Detector for the ordinary game camera: hit tests are engine raycasts from the camera through
	/// the screen position, and dragged objects move on a plane the drag distance in front of the
	/// camera.
	/// </summary>
	public class DefaultObjectDetector : IGameObjectDetector
	{
		private RaycastHit[] _collisions = new RaycastHit[0];
		private ConfigManipulation _config;

		public SceneObject FindGameObjectUnder(Camera camera, Vector2 position, int mask)
		{
			Vector3 collisionPos;
			return FindGameObjectUnder(camera, position, mask, out collisionPos);
		}

		/// <summary>
		/// The nearest hit decides; collisionPos is its point, or the origin when nothing is hit.
		/// </summary>
		public SceneObject FindGameObjectUnder(Camera camera, Vector2 position, int mask, out Vector3 collisionPos)
		{
			RaycastHit hit;
			if (Physics.Raycast(camera.ScreenPointToRay(position), out hit, Mathf.Infinity, mask))
			{
				collisionPos = hit.point;
				return hit.collider.GetComponentInParent<SceneObject>();
			}
			collisionPos = Vector3.zero;
			return null;
		}

		/// <summary>
		/// Every scene object under the position, nearest first, without the dragged object and
		/// what it carries.
		/// </summary>
		public SceneObject[] FindGameObjectsUnder(Camera camera, Vector2 position, int mask, MovableObject movableObject)
		{
			var hits = Physics.RaycastAll(camera.ScreenPointToRay(position), Mathf.Infinity, mask);
			return ToSceneObjects(SortAndSkip(hits, movableObject)).ToArray();
		}

		/// <summary>
		/// Sweeps the dragged object's rigidbody from where it is along the ray through the
		/// position, and keeps the hits for GetCollisions.
		/// </summary>
		public List<SceneObject> FindGameObjectUnderSweep(Camera camera, Vector2 position, MovableObject mo)
		{
			var direction = camera.ScreenPointToRay(position).direction;
			var hits = mo.GetComponent<Rigidbody>().SweepTestAll(direction, Mathf.Infinity, QueryTriggerInteraction.Collide);
			_collisions = SortAndSkip(hits, mo).ToArray();
			return ToSceneObjects(_collisions).ToList();
		}

		public RaycastHit[] GetCollisions()
		{
			return _collisions;
		}

		public TransformContainer GetWorldDragTransform(Camera camera, Transform transform, Vector3 dragPos)
		{
			return new TransformContainer
			{
				Position = GetWorldDragPosition(camera, dragPos, Vector3.zero, GetWorldZOffset(), null, 0),
				Rotation = GetLookRotation(camera, transform).eulerAngles,
				Scale = GetWorldScaleFactor(),
				Result = true
			};
		}

		/// <summary>
		/// The drag distance of the scene's manipulation settings.
		/// </summary>
		public virtual float GetWorldZOffset()
		{
			if (_config == null)
			{
				_config = Object.FindObjectOfType<ConfigManipulation>();
			}
			return _config.DragDistance;
		}

		/// <summary>
		/// Objects keep their own size in front of the game camera.
		/// </summary>
		public virtual Vector3 GetWorldScaleFactor()
		{
			return Vector3.one;
		}

		/// <summary>
		/// The screen position taken Z in front of the camera, less the grab offset. Tag and layer
		/// play no part here.
		/// </summary>
		public virtual Vector3 GetWorldDragPosition(Camera camera, Vector3 position, Vector3 offset, float Z, string tag, int layer)
		{
			return camera.ScreenToWorldPoint(new Vector3(position.x, position.y, Z)) - offset;
		}

		/// <summary>
		/// Upright and turned to face back along the camera's view, the same for every object.
		/// </summary>
		public virtual Quaternion GetLookRotation(Camera camera, Transform transform)
		{
			return UprightFacing(-camera.transform.forward);
		}

		protected static Quaternion UprightFacing(Vector3 direction)
		{
			direction.y = 0;
			return direction == Vector3.zero ? Quaternion.identity : Quaternion.LookRotation(direction, Vector3.up);
		}

		private static IEnumerable<RaycastHit> SortAndSkip(IEnumerable<RaycastHit> hits, MovableObject movableObject)
		{
			return hits
				.Where(hit => movableObject == null || !hit.collider.transform.IsChildOf(movableObject.transform))
				.OrderBy(hit => hit.distance);
		}

		private static IEnumerable<SceneObject> ToSceneObjects(IEnumerable<RaycastHit> hits)
		{
			return hits
				.Select(hit => hit.collider.GetComponentInParent<SceneObject>())
				.Where(sceneObject => sceneObject != null)
				.Distinct();
		}
	}
}
