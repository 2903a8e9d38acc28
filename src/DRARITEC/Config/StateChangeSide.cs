namespace DRARITEC.Config
{
    /// <summary>
	/// Gets who changes state.
	/// </summary>
	public enum StateChangeSide
	{
		/// <summary>
		/// Object on which we are making state change will change state and another object will be destroyed.
		/// </summary>
		ThisObjectStateChange,
		/// <summary>
		/// Both objects change state.
		/// </summary>
		Both,
		/// <summary>
		/// Object on which we are making state change will be destroyed and another object will change state.
        /// </summary>
		OtherObjectStateChange,
		/// <summary>
		/// Only different states of this system with differen set of interactions.
		/// </summary>
		MoveState,
        /// <summary>
        /// Object toss with others by changing states
        /// </summary>
        MixInside
    }
}
