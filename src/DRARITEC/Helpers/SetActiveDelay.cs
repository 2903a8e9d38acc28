/*
 * Sets _go active or inactive, according to _active, once _interval seconds have passed since
 * Awake. The timer runs as a coroutine, so it stops if this component's object is disabled first.
 */
using System.Collections;
using UnityEngine;

namespace DRARITEC.Helpers
{
    public class SetActiveDelay : MonoBehaviour
    {
        
        [SerializeField] 
        private GameObject _go;

        [SerializeField]
        private bool _active; 
        
        [SerializeField]
        private int _interval = 5;


        private void Awake()
        {
            StartCoroutine(SetActivateInteval());
        }


        private IEnumerator SetActivateInteval()
        {
            yield return new WaitForSeconds(_interval);
            _go.SetActive(_active);
        } 
    }
}
