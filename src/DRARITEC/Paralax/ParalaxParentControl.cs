/*
 * Moves the listed child transforms under the first ParalaxParentTrigger found below this object,
 * and moves them again when that trigger is disabled. On enable a coroutine searches at the end of
 * each frame until a trigger appears, subscribes to its disable event and reparents the children.
 * Each reparent first returns every child to this object and restores the local position and
 * rotation it had the first time. When the trigger disables, the subscription and reference are
 * dropped and the search restarts if this object is still active.
 */
using System.Collections;
using System.Collections.Generic;
using DRARITEC.Generic.Monads;
using UnityEngine;

namespace DRARITEC.Paralax
{
    public class ParalaxParentControl : MonoBehaviour {

        [SerializeField]
        private Transform[] _childs;

        private ParalaxParentTrigger _trigger;
        
        // The search stops when the object is deactivated, so it starts again on every enable.
        private void OnEnable()
        {
            StartCoroutine(GetTrigger());
        }

        private IEnumerator GetTrigger()
        {
            // The first search happens only after waiting for the end of a frame; the loop keeps
            // polling until a trigger is found.
            while (_trigger == null)
            {
                yield return new WaitForEndOfFrame();
                // Without includeInactive, triggers on inactive objects are not returned; this
                // object itself is also searched.
                _trigger = transform.GetComponentInChildren<ParalaxParentTrigger>();
            }
            
            _trigger.OnDisableElement += OnDisableElement;
            UpdateParent(_trigger.transform);
        }

        private void OnDisableElement()
        {
            _trigger.OnDisableElement -= OnDisableElement;
            _trigger = null;
            // A coroutine cannot start on an inactive object; if it is inactive, OnEnable restarts
            // the search later.
            if(gameObject.activeInHierarchy)
                StartCoroutine(GetTrigger());
        }

        /// <summary>
        /// For each child, index 0 holds its local position and index 1 its local Euler angles, as
        /// first recorded under this object.
        /// </summary>
        private Dictionary<Transform, List<Vector3>> _defaultPositions = new Dictionary<Transform, List<Vector3>>();

        private void UpdateParent(Transform parent)
        {
            // Defaults are captured only once, so every later reparent restores the first recorded
            // pose rather than the latest one.
            if (_defaultPositions.Keys.Count == 0)
            {
                UpdateDictonary();
            }
            
            UpdatePosition();
            
            _childs.ForEach( x =>
            {
                x.parent = parent;
            });
        }
        
        private void UpdatePosition()
        {
            _defaultPositions.Keys.ForEach(child =>
            {                
                // The parent is set before the local values so the stored pose is applied relative
                // to this object.
                child.transform.parent = transform;
                
                child.transform.localPosition = _defaultPositions[child][0];
                child.transform.localEulerAngles = _defaultPositions[child][1];
            });
        }

        private void UpdateDictonary()
        {
            _childs.ForEach(childs =>
            {
                _defaultPositions.Add(childs, new List<Vector3>{new Vector3(childs.transform.localPosition.x, childs.transform.localPosition.y, childs.transform.localPosition.z),
                    new Vector3(childs.transform.localEulerAngles.x, childs.transform.localEulerAngles.y, childs.transform.localEulerAngles.z)});
            });
        }
    }
}
