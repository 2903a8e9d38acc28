/*
 * A saucepan whose liquid container does the cooking: when heated, a dropped object is always
 * consumed, either applying a matching state change to the liquid, being absorbed into a non-water
 * liquid, or failing with the fail effect. The boiling effect needs both heat and some liquid.
 */
using System.Linq;
using DRARITEC.Audio;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;
using UnityEngine;
using DRARITEC.Config;

namespace DRARITEC.Manipulation.Controllers
{
	public class SaucepanController : AbstractPanController
	{
		[SerializeField]
		private LiquidContainer _liquidContainer;
		[SerializeField]
		private GameObject _boilingEffect;

		public override void Awake()
		{
			base.Awake();

			_liquidContainer.StateChanged += UpdateEatableFlag;
			// Reusing the heating handler on liquid changes keeps the boiling effect correct when
			// liquid arrives or is emptied while heated.
			_liquidContainer.StateChanged += OnHeatingStateChanged;
		}

		protected override void OnHeatingStateChanged()
		{
			_boilingEffect.SetActive(Heating && _liquidContainer.IsAnyState);
		}

		public override void OnEat()
		{
			_liquidContainer.OnEat();
			base.OnEat();
		}

		protected override SlotAcceptResult Cook()
		{
			if(!Heating)
				return SlotAcceptResult.Accept;

			var stateChanges = _slot.AttachedMovableObject.GetStateChangesWith(gameObject.name);
			foreach(var stateChange in stateChanges)
			{
				if(_liquidContainer.CheckCondition(stateChange.From))
				{
					_liquidContainer.ChangeState(stateChange.To);
					_slot.DestroyAttachedObject(_successCookEffectPrefab, _effectPivot);
					stateChange.Sound.Play(transform);
					SlotState = SlotState.Free;
					return SlotAcceptResult.FakeAccept;
				}
			}

			// Example: with a non-water liquid and no change starting From it, the object is still
			// consumed with the success effect, and the liquid becomes "Soup_Wash" unless one of
			// the object's changes leads To the current state.
			if(_liquidContainer.IsAnyState && _liquidContainer.CurrentState != "Water")
			{
				if(stateChanges.All(change => change.To != _liquidContainer.CurrentState))
					_liquidContainer.ChangeState("Soup_Wash");
				
				_slot.DestroyAttachedObject(_successCookEffectPrefab, _effectPivot);
				SlotState = SlotState.Free;
				return SlotAcceptResult.FakeAccept;
			}

			_slot.DestroyAttachedObject(_failCookEffectPrefab, _effectPivot);
			SlotState = SlotState.Free;
			return SlotAcceptResult.FakeAccept;
		}

		protected override bool IsEatable()
		{
			return !_liquidContainer.IsAnyState && SlotState == SlotState.Eatable ||
					_liquidContainer.IsAnyState && (SlotState == SlotState.Free || SlotState == SlotState.Eatable);
		}
	}
}
