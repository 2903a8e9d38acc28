/*
 * Rebroadcasts the sibling Button's clicks as a ButtonClicked event that carries that Button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Button = UnityEngine.UI.Button;

namespace DRARITEC.UI
{
    public class ButtonEvents : MonoBehaviour
    {
        private Button _button;
        public event Action<Button> ButtonClicked;

        private void Awake()
        {
            _button = GetComponent<Button>();
        }
        
        public void Start()
        {
            // Subscribes in Start, after Awake has fetched the Button; clicks with no subscribers
            // are ignored.
            _button.onClick.AddListener(OnButtonClicked);
        }

        private void OnButtonClicked()
        {
            var handler = ButtonClicked;
            if (handler != null)
            {
                handler(_button);
            }
        }
    }
}
