/*
 * A frying pan that shows its frying effect only while heated with something in the slot. On Cook
 * it tries, in order, an interaction that swaps the attached object, a state change on its
 * StatesContainer, and keeping an already cooked object; anything else is destroyed with the fail
 * effect and the slot freed.
 */
using DRARITEC.Audio;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;
using UnityEngine;
using DRARITEC.Manipulation.Interfaces;

namespace DRARITEC.Manipulation.Controllers
{
	public class PanController : AbstractPanController
	{
		[SerializeField]
		private GameObject _fryingEffect;
		private bool _fireProtect;

		protected override void OnHeatingStateChanged()
		{
			UpdateFryingEffect();
		}

		protected override void OnSlotStateChanged()
		{
			base.OnSlotStateChanged();

			UpdateFryingEffect();
		}

		private void UpdateFryingEffect()
		{
			_fryingEffect.SetActive(Heating && SlotState != SlotState.Free);
		}

		/// <summary>
		/// Without heat the object just rests in the pan, accepted and unchanged.
		/// </summary>
		protected override SlotAcceptResult Cook()
		{
			if(!Heating)
				return SlotAcceptResult.Accept;

			if(TryCookNew())
				return SlotAcceptResult.Accept;

			var statesContainer =
				_slot.AttachedMovableObject.GetComponent<StatesContainer>();
			if(statesContainer != null)
			{
				var stateChanges =
					_slot.AttachedMovableObject.GetStateChangesWith(gameObject.name);
				foreach(var stateChange in stateChanges)
				{
					if(statesContainer.CheckCondition(stateChange.From))
					{
						statesContainer.ChangeState(stateChange.To);
						return SlotAcceptResult.Accept;
					}
				}
			}

			// An object that reports itself cooked is kept as it is rather than destroyed.
			var cooked = _slot.AttachedMovableObject.GetComponentInChildren<ICooked>();
			if(cooked != null && cooked.IsCooked)
				return SlotAcceptResult.Accept;

			_slot.DestroyAttachedObject(_failCookEffectPrefab);
			SlotState = SlotState.Free;

			return SlotAcceptResult.FakeAccept;
		}

		private bool TryCookNew()
		{
			var res = _slot.AttachedMovableObject.GetInteractionWith(gameObject.name);
			// Any result other than NoInteraction replaces the attached object with res.Result and
			// shows the success effect.
			if(res != DRARITEC.Config.InteractionResult.NoInteraction)
			{
				_slot.ChangeAttachedObject(_successCookEffectPrefab, res.Result, DG.Tweening.Ease.OutQuint);
				return true;
			}
			else
				return false;
		}

		protected override bool IsEatable()
		{
			return SlotState == SlotState.Eatable;
		}
	}
}
