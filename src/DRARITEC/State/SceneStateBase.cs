/*
 * Base saved state that holds a format number and a list of group states, with lookups that remove
 * the first group matching an id or a name.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DRARITEC.State
{
    public class SceneStateBase
    {
        public List<GroupState> GroupStates = new List<GroupState>();
        public int Format;

        public SceneStateBase(int format)
        {
            Format = format;
        }
        /// <summary>
        /// Returns null and leaves the list unchanged when nothing matches; when ids are
        /// duplicated, only the first match is removed.
        /// </summary>
        public GroupState PopGroupById(string groupId)
        {
            var pop = GroupStates.FirstOrDefault(g => g.GroupId == groupId);
            if (pop != null)
            {
                GroupStates.Remove(pop);
            }
            return pop;
        }

        public GroupState PopGroupByName(string name)
        {
            var pop = GroupStates.FirstOrDefault(g => g.GroupName == name);
            if (pop != null)
            {
                GroupStates.Remove(pop);
            }
            return pop;
        }
    }
}
