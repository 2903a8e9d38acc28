/*
 * Turns heat notifications into a pan's heating flag: heating up sets it and, when the slot
 * already holds an object, runs the subclass's Cook step; heating down only clears it.
 */
using DRARITEC.Audio;
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.Interfaces;
using DRARITEC.State;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
	public abstract class AbstractPanController : DishController, IHeatable
	{
		[SerializeField]
		protected GameObject _successCookEffectPrefab;
		[SerializeField]
		protected GameObject _failCookEffectPrefab;
		[SerializeField]
		protected Transform _effectPivot;

		private bool _heating;

		protected bool Heating
		{
			get { return _heating; }
			set
			{
				// Equal values return early, so OnHeatingStateChanged runs only when the flag
				// actually flips.
				if(_heating == value)
					return;

				_heating = value;
				OnHeatingStateChanged();
			}
		}

		protected virtual void OnHeatingStateChanged()
		{
		}

		public void OnHeatUp()
		{
			Heating = true;

			if(_slot.AttachedMovableObject != null)
				Cook();
		}

		public void OnHeatDown()
		{
			Heating = false;
		}
	}
}
