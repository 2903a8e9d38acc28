/*
 * Saved state of a scene: its object states and scroll position, plus the inherited group states
 * and format.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.State
{
    public class SceneState : SceneStateBase
    {
        public List<FullObjectState> ObjectStates = new List<FullObjectState>();

        public SerializedVector3 ScrollPosition;

        public SceneState(int format) : base(format)
        {
        }
    }
}
