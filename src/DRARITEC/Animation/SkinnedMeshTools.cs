using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRARITEC.Animation
{
	/// <summary>
	/// Dressing of skinned characters.
	/// </summary>
	public static class SkinnedMeshTools
	{
		/// <summary>
		/// Gives the character a skinned mesh of its own for each one under clothBody, bound to the
		/// body's skeleton: same-named bones are used in place of the cloth's, and the new mesh
		/// objects sit under root. The cloth object itself is left as it is.
		/// </summary>
		public static void AddSkinnedMeshTo(SkinnedMeshRenderer body, GameObject clothBody, Transform root)
		{
			var skeleton = new Dictionary<string, Transform>();
			foreach (var bone in body.bones)
			{
				if (bone != null && !skeleton.ContainsKey(bone.name))
				{
					skeleton.Add(bone.name, bone);
				}
			}

			foreach (var cloth in clothBody.GetComponentsInChildren<SkinnedMeshRenderer>(true))
			{
				var mesh = new GameObject(cloth.name);
				mesh.layer = body.gameObject.layer;
				mesh.transform.SetParent(root, false);

				var renderer = mesh.AddComponent<SkinnedMeshRenderer>();
				renderer.sharedMesh = cloth.sharedMesh;
				renderer.sharedMaterials = cloth.sharedMaterials;
				renderer.bones = cloth.bones.Select(bone => FindBone(skeleton, bone)).ToArray();
				renderer.rootBone = cloth.rootBone != null ? FindBone(skeleton, cloth.rootBone) : body.rootBone;
			}
		}

		private static Transform FindBone(Dictionary<string, Transform> skeleton, Transform bone)
		{
			Transform found;
			return bone != null && skeleton.TryGetValue(bone.name, out found) ? found : bone;
		}
	}
}
