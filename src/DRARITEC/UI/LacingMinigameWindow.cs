/*
 * Runs a sequence of sliders, showing one at a time. When a slider reaches 1 it is locked and the
 * next one appears, and the window closes after the last.
 */
using DRARITEC.UI;
using UnityEngine;
using UnityEngine.UI;
using UnityDI;
using UnityEngine.Events;
using UnityUi.Localization;

namespace DRARITEC.UI
{
    public class LacingMinigameWindow : Window
    {
        private Slider[] _sliders;
        private int _currentSliderIndex = 0;

        public LacingMinigameWindow()
        {
        }

        public override void Awake()
        {
            base.Awake();
            // Called this way, GetComponentsInChildren skips inactive objects, so every slider
            // must be active at Awake. Start then hides all but the first.
            _sliders = GetComponentsInChildren<Slider>();
            foreach (var slider in _sliders)
            {
                slider.onValueChanged.AddListener(SliderValueChanged);
            }
        }


        public void Start()
        {
            for (int i = 1; i < _sliders.Length; i++)
            {
                _sliders[i].gameObject.SetActive(false);
            }
        }

        private void SliderValueChanged(float value)
        {
            // One listener serves every slider and always advances _currentSliderIndex. With three
            // sliders, the third completion makes the index 3, which equals Length, so the window
            // closes.
            if (value == 1)
            {
                _sliders[_currentSliderIndex].enabled = false;
                _currentSliderIndex++;
                if (_currentSliderIndex == _sliders.Length)
                {
                    Close();
                }
                else
                {
                    _sliders[_currentSliderIndex].gameObject.SetActive(true);
                }
            }
        }
    }
}
