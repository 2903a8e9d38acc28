using UnityEngine;

namespace DRARITEC.Animation
{
    /// <summary>
    /// Events (visible system "from the outside") as a sequence of stages (Enter/Play/Stop/Leave)
    /// </summary>
    public interface IAnimationEvent
    {
        /// <summary>
        /// Sub-state and animation names, plus the play and stop times, let one event drive an
        /// animation through the Enter, Play, Stop and Leave stages.
        /// </summary>
        string SubStateName { get; set; }

        string AnimationName { get; set; }

        float TimeToPlay { get; set; }

        float TimeToStop { get; set; }

        // // Request

        /// This event will be attempted to transit.
        void Enter();

        // // Execution

        /// Entering into an event and playing the animation.
        void Play();

        /// Leaving from an event and stopping the animation.
        void Stop();

        // // Confirmation

        /// This event has been passed at all
        void Leave();
    }
}
