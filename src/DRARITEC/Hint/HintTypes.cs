namespace DRARITEC.Hint
{
	/// <summary>
	/// Generic hint types available in the game.
	/// </summary>
	public enum HintTypes
	{
		/// <summary>
		/// Item's hint - an object needs to be eaten to change its state
		/// </summary>
		Consume = 0,
		/// <summary>
		/// Item's hint - an object needs to be separated with a necessary tool to change its state
		/// </summary>
		UseRequiredInstrument = 1,
		/// <summary>
		/// Item's hint - an object needs to be changed by external influence (steam, snow, etc.)
		/// </summary>
		AnimationState = 2,
		/// <summary>
		/// Item's hint - an external influence is required for the object to change its state (insert the batteries into the Mickey Mouse)
		/// </summary>
		PutObjectToSlot = 3,
		/// <summary>
		/// Character's hint - an object needs to be clicked for the object to transition in a new state
		/// </summary>
		Tap = 4,
	}
}
