/*
 * A plate counts as eatable if the base slot rules say so or its own liquid container holds some
 * state, with the Food flag refreshed on every liquid change; eating empties that liquid before
 * the base eat step.
 */
using DRARITEC.Manipulation.Drop;
using DRARITEC.Manipulation.StatesContainers;
using DRARITEC.Spawn;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.Controllers
{
	public class PlateController : DishController
	{
		private LiquidContainer _liquidContainer;

		[Dependency]
		public MovableObjectSpawner Spawner { protected get; set; }

		public override void Awake()
		{
			base.Awake();

			_liquidContainer = GetComponent<LiquidContainer>();
			_liquidContainer.StateChanged += UpdateEatableFlag;
		}

		public override void OnEat()
		{
			_liquidContainer.OnEat();
			base.OnEat();
		}

		protected override bool IsEatable()
		{
			return base.IsEatable() || _liquidContainer.IsAnyState;
		}
	}
}
