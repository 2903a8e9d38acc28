/*
 * Extension methods that apply one state query or action across a set of state containers. The
 * queries return on the first match and give false for an empty set. The actions visit every
 * container in enumeration order.
 */
using System.Collections.Generic;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.StatesContainers;
using DRARITEC.Config;
using DRARITEC.Audio;

namespace DRARITEC.Extensions
{
    public static class MultiStateExtensions
    {
        public static bool CheckState(this IEnumerable<StatesContainer> containers, string state)
        {
            foreach (var container in containers)
            {
                if (container.CheckCondition(state)) return true;
            }

            return false;
        }

        public static void CopyStates(this IEnumerable<StatesContainer> containers, MovableObject mo)
        {
            foreach (var container in containers)
            {
                container.CopyState(mo);
            }
        }

        public static void MoveState(this IEnumerable<StatesContainer> containers, MovableObject mo)
        {
            foreach (var container in containers)
            {
                container.MoveState(mo, true);
            }
        }

        /// <summary>
        /// Each container that accepts result.ObjectState is switched to it. The sound plays once
        /// per such container when soundPos is given, so two matching containers play it twice.
        /// With no soundPos nothing plays.
        /// </summary>
        public static void ChangeStateOnCreation(this IEnumerable<StatesContainer> containers, InteractionResult result, UnityEngine.Transform soundPos = null)
        {
            foreach (var container in containers)
            {
                if (container.IsPossibleState(result.ObjectState))
                {
                    container.ChangeState(result.ObjectState);
                    if (soundPos != null)
                    {
                        result.Sound.Play(soundPos);
                    }
                }
            }
        }

        /// <summary>
        /// True when at least one container in the named group is empty or default, not only when
        /// all of them are. A group with no containers gives false.
        /// </summary>
        public static bool IsEmptyOrDefault(this IEnumerable<StatesContainer> containers, string group)
        {
            foreach (var container in containers)
            {
                if (container.ContainerGroup == group && container.IsEmptyOrDefault) return true;
            }

            return false;
        }

        public static bool IsEmptyOrDefault(this IEnumerable<StatesContainer> containers)
        {
            foreach (var container in containers)
            {
                if (container.IsEmptyOrDefault) return true;
            }

            return false;
        }
    }
}
