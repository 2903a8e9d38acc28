/*
 * Plain data for one entry of ItemInfo.StateChanges; the constructor sets Sound to
 * Sound.Interaction, and the other fields keep their defaults.
 */
using DRARITEC.Audio;

namespace DRARITEC.Config
{
    public class StateChange
    {
        public string From;
        public string To;
        public StateChangeKeepStatus KeepStatus;
        public Sound Sound;
        public StateChangeSide ChangeSide;

        public StateChange()
        {
            Sound = Sound.Interaction;
        }
    }
}
