/*
 * Each Update clears the list and copies in this frame's touches, so the list is empty when there
 * are no touches. The same list instance is reused and survives scene loads, so anyone holding it
 * sees it change.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuabeVia.UserInput
{
    public class InputController : MonoBehaviour, IInputController
    {
        private readonly List<Touch> _touches = new List<Touch>();

        public List<Touch> Touches
        {
            get
            {
                return _touches;
            }
        }

        public void Awake()
        {
            DontDestroyOnLoad(this);
        }

        private void OnDestroy()
        {
            _touches.Clear();
        }

        public void Update()
        {
            _touches.Clear();

            if (Input.touchCount == 0) return;


            foreach (var t in Input.touches) _touches.Add(t);
        }
    }
}
