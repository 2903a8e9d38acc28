/*
 * Picks the least occupied of the SpaceCounter triggers among its children, using each counter's
 * tally from the last physics step. OrderBy is stable, so ties keep child order. With no counters,
 * Awake logs an error, and later First throws when a free spot is requested.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Manipulation.FreeSpace
{
    public class MostFreeTrigger : SceneObject, IFreeSpace 
    {
        private SpaceCounter[] _freeSpaces;

        public override void Awake()
        {
            base.Awake();
            _freeSpaces = GetComponentsInChildren<SpaceCounter>();
            if (_freeSpaces.Length < 1)
            {
                Debug.LogError("Not found space counters");
            }
        }

        public SpaceCounter GetFreeSpaceCounter()
        {
            return _freeSpaces.OrderBy(f => f.Count).First();
        }

        public Transform GetFreeTransform()
        {
            return GetFreeSpaceCounter().transform;
        }

        public IEnumerable<Transform> GetFreeTransform(int count)
        {
            // Returns up to count transforms, fewest occupants first, or fewer if there are fewer
            // counters.
            return _freeSpaces.OrderBy(f => f.Count).Select(f => f.transform).Take(count);
        }
    }
}
