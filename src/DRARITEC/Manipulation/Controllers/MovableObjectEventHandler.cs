namespace DRARITEC.Manipulation.Controllers
{
	/// <summary>
	/// Handler of an event about one movable object.
	/// </summary>
	public delegate void MovableObjectEventHandler(MovableObject movableObject);
}
