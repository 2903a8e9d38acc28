/*
 * Body slot for clothes that merges the cloth's skinned mesh into the character's body renderer,
 * while the cloth object itself is hidden and its rigidbody made kinematic. FullBody materials are
 * swapped for the head material, and an optional tail follows the cloth's IsHide flag. Start
 * dresses the character from a preset object or from the base cloth.
 */
using UnityEngine;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Audio;
using DRARITEC.Animation;
using DRARITEC.Config;
using DRARITEC.Spawn;
using DG.Tweening;
using FluffyUnderware.DevTools.Extensions;

namespace DRARITEC.Manipulation.Drop
{
	public class ClothDropDetector : SlotDropDetector
	{
		[SerializeField]
		private ClothMovableObject _baseCloth;

		[SerializeField]
		private SkinnedMeshRenderer _body;

		[SerializeField]
		private Material _materialHead;

		[SerializeField]
		private GameObject _tail;

		public ClothMovableObject BaseCloth
		{
			get { return _baseCloth; }
		}

		public ClothDropDetector()
			: base()
		{
			_soundAccept = Sound.ClothOnChar;
			_acceptedFlags = ItemType.Cloth;
		}

		protected override void Start()
		{
			base.Start();

			Vector3 resultPos = Vector3.zero;
			if (AttachedMovableObject)
			{
				// A preset attached object is copied and the copy accepted as a code accept; with
				// none, the base cloth is spawned by name with physics off.
				var go = AttachedMovableObject.DuplicateGameObject(transform, false).gameObject;
				Accept(go.GetComponent<MovableObject>(), out resultPos, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
			}
			else if (_baseCloth)
			{
				var newMo = MovableObjectSpawner.Spawn(_baseCloth.name, resultPos, Ease.InOutSine, Spawn.PhysicsSpawnState.Disabled);
				Accept(newMo.GetComponent<MovableObject>(), out resultPos, new AcceptInfo { AcceptType = AcceptType.CodeAccept });
			}
		}

		public override SlotAcceptResult Accept(MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
		{
			resultPos = otherObject.LastStablePos;

			if (!(otherObject is ClothMovableObject) || !CanAccept(otherObject))
			{
				return SlotAcceptResult.DontAccept;
			}

			var cloth = (ClothMovableObject)otherObject;

			otherObject.Graphics.GameObject.SetActive(false);
			otherObject.Collision.GameObject.SetActive(false);
			otherObject.GetComponent<Rigidbody>().isKinematic = true;

			SkinnedMeshTools.AddSkinnedMeshTo(_body, cloth.Body, GetComponentInParent<CharacterMovableObject>().Graphics.Transform);
			Material[] materials = new Material[_body.sharedMaterials.Length];
			for (int i = 0; i < _body.sharedMaterials.Length; ++i)
			{
				// The name match is a substring test, so any material whose name contains FullBody
				// is replaced; the others keep their place in the array.
				if (_body.sharedMaterials[i].name.Contains("FullBody"))
				{
					materials[i] = _materialHead;
				}
				else
				{
					materials[i] = _body.sharedMaterials[i];
				}
			}

			_body.sharedMaterials = materials;

			// The mesh and material changes are made before base.Accept and do not depend on its
			// result.
			var result = base.Accept(otherObject, out resultPos, info);
			if (result == SlotAcceptResult.Accept && _tail)
			{
				_tail.SetActive(!cloth.IsHide);
			}

			return result;
		}

		public override void Reject()
		{
			base.Reject();
			if (_tail)
			{
				_tail.SetActive(true);
			}
		}
	}
}
