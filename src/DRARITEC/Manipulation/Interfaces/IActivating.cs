namespace DRARITEC.Manipulation.Interfaces
{
	/// <summary>
	/// Activates or deactivates an IActivatable from outside.
	/// </summary>
	public interface IActivating
	{
		void Activate(IActivatable activatable, bool active);
		void Activate(IActivatable activatable);
		void Dectivate(IActivatable activatable);
	}
}
