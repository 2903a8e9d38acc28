/*
 * Exposes a MovableObject through a read-only property.
 */
using DRARITEC.Manipulation.Controllers;

namespace DRARITEC.Manipulation.Routers
{
    public interface IMovableObjectRouter
    {
        MovableObject MovableObject { get; }
    }
}
