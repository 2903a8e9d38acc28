/*
 * Holds a group's id and name, plus its FullObjectStates keyed by int; Items starts empty, never
 * null.
 */
using System.Collections.Generic;

namespace DRARITEC.State
{
    public class GroupState
    {
        public string GroupId;
        public string GroupName;
        public Dictionary<int, FullObjectState> Items = new Dictionary<int, FullObjectState>();
    }
}
