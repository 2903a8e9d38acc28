/*
 * Tells a slot's Accept how the accept was triggered, such as from code or by dragging above.
 */
namespace DRARITEC.Manipulation.Drop
{
    public struct AcceptInfo
    {
        public AcceptType AcceptType { get; set; }
    }
}
