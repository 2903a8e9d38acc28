/*
 * Parental gate that asks the user to hold one of several shape buttons. Awake picks a random
 * question digit and shows localized instructions with the hold time filled in. Pressing a button
 * whose name does not contain that digit, or releasing too early, closes the window as failed.
 * Holding long enough closes it as confirmed. Close removes the button handlers, resets
 * ButtonListener, and raises AgeConfirmed or AgeFailed from IsAgeConfirmed.
 */
using System;
using DRARITEC.Audio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityUi.Localization;

namespace DRARITEC.UI
{
    public class ParentControlWindow : Window
    {
        [SerializeField]
        protected float TIME_HOLD = 2f;
        [SerializeField]
        protected Text _questionLabel;

        [SerializeField]
        private ButtonListener[] _buttonShape;

        protected string _question;
        private float _time;
        private bool _isAgeConfirmed;

        protected event Action ParentClose;
        public event Action AgeConfirmed;
        public event Action AgeFailed;
        public bool IsAgeConfirmed { get; private set; }

        protected void SetAgeConfirmedSuccess()
        {
            IsAgeConfirmed = true;
        }

        public override void Awake()
        {
            base.Awake();

            // The int overload of Random.Range excludes its upper bound, so the question is "0",
            // "1" or "2".
            _question = UnityEngine.Random.Range(0, 3).ToString();
            _questionLabel.text = Localization.Get("PARENTSCONTROL_SHAPE_" + _question).Replace("{n}", TIME_HOLD.ToString());

            // Wrong presses and early releases reach Close through this event.
            ParentClose += Close;
        }
        public override void Start()
        {
            base.Start();

            foreach (var shape in _buttonShape)
            {
                shape.BtnDown += OnPointerDown;
                shape.BtnUp += OnPointerUp;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The shape buttons are matched by whether their object name contains the question
            // digit.
            if (!eventData.pointerPress.name.Contains(_question))
            {
                ParentClose?.Invoke();
                return;
            }

            var button = eventData.pointerPress.GetComponent<ButtonListener>();
            // Each BtnDown callback adds one frame's deltaTime, so the hold succeeds only after
            // enough callbacks for the total to pass TIME_HOLD. At 60 fps with TIME_HOLD 2, that
            // is about 121 calls.
            _time += Time.deltaTime;
            if (_time > TIME_HOLD)
            {
                _time = 0;
                button.transform.DOScale(1f, .2f);
                SetAgeConfirmedSuccess();
                Close();
            }
        }

        private void OnAgeConfirmed()
        {
            AgeConfirmed?.Invoke();
        }

        private void OnAgeFailed()
        {
            AgeFailed?.Invoke();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A release before the threshold counts as failure. The counter is reset either way.
            if (_time < TIME_HOLD)
            {
                ParentClose?.Invoke();
            }

            _time = 0;

        }

        public override void Close()
        {
            foreach (var shape in _buttonShape)
            {
                shape.BtnDown -= OnPointerDown;
                shape.BtnUp -= OnPointerUp;
            }

            ButtonListener.ResetButtonListener();

            if (IsAgeConfirmed)
            {
                OnAgeConfirmed();
            }
            else
            {
                OnAgeFailed();
            }


            base.Close();            
        }

        public void ShowParentalControl()
        {
            Open();
        }
    }
}
