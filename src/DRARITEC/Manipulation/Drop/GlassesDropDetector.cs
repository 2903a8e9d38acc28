/*
 * Slot limited to the Glasses item type; Start and Accept just run the base slot behaviour, with
 * nothing added.
 */
using UnityEngine;

namespace DRARITEC.Manipulation.Drop
{
	public class GlassesDropDetector : SlotDropDetector
	{
		[SerializeField]
		private Material _glassesMaterial;

		private Material _clothMaterialInstance;

		public GlassesDropDetector()
			: base()
		{
			_acceptedFlags = Config.ItemType.Glasses;
		}

		protected override void Start()
		{
			base.Start();
		}

		public void SetClothMaterial(Texture clothTexture)
		{
		}

		public override SlotAcceptResult Accept(Controllers.MovableObject otherObject, out Vector3 resultPos, AcceptInfo info)
		{
			return base.Accept(otherObject, out resultPos, info);
		}
	}
}
