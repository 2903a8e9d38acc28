namespace DRARITEC.Manipulation.StatesContainers
{
	/// <summary>
	/// The liquid in a vessel (water, soup, milk...); an empty state means the vessel is empty.
	/// </summary>
	public class LiquidContainer : StatesContainer
	{
		/// <summary>
		/// Spelt as the liquid names IReactWithWater is given.
		/// </summary>
		public enum Liquid
		{
			water,
			milk,
			juice
		}

		public bool IsEmpty
		{
			get { return !IsAnyState; }
		}

		/// <summary>
		/// Eating drinks the whole liquid.
		/// </summary>
		public void OnEat()
		{
			ClearState();
		}
	}
}
