/*
 * Pairs one object's UniqueId with its saved key-value ObjectState.
 */
namespace DRARITEC.State
{
    public class FullObjectState
    {
        public UniqueId UniqueId;
        public ObjectState State;
    }
}
