/*
 * Turns pointer presses on a UI element into repeating events. While the element is held, BtnDown
 * fires every frame as long as the pointer still raycasts onto this object, and BtnUp fires once
 * on the frame after release. Pressing tweens the scale to _maxScale with DOTween, and releasing
 * tweens it back to 1. A static counter shared by all instances tracks how many are held, so
 * buttons not marked multi-touch stay silent while another one is pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonListener : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    private float _maxScale = 1f;

    private bool _pressed;
    private PointerEventData _currentEvent;
    [SerializeField]
    private bool _isMultiTouch;

    private readonly PointerEventData _ped = new PointerEventData(EventSystem.current);

    public event Action<PointerEventData> BtnDown;
    public event Action<PointerEventData> BtnUp;

    /// <summary>
    /// Number of ButtonListener instances currently pressed; it is clamped at zero on release and
    /// reset by ResetButtonListener.
    /// </summary>
    private static int CountDownBtn;
    
    public void OnPointerDown(PointerEventData eventData)
    {
        CountDownBtn++;
        transform.DOScale(_maxScale, 0.2f);
        _currentEvent = eventData;
        _pressed = true;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        CountDownBtn--;
        CountDownBtn = Math.Max(0, CountDownBtn);
        transform.DOScale(1f, 0.2f);
        _currentEvent = eventData;
        _pressed = false;
    }

    void Update()
    {
        if (_currentEvent == null)
        {
            return;
        }

        if (_pressed)
        {
            // With two buttons held the count is 2, so a button without _isMultiTouch skips
            // BtnDown until the other one is released.
            if (BtnDown == null || (CountDownBtn != 1 && _isMultiTouch == false))
            {
                return;
            }

            if (DetectButton())
            {
                BtnDown(_currentEvent);
            }
            else
            {
                // The pointer slid off the object, so it is treated as released and the next frame
                // sends BtnUp.
                _pressed = false;
            }
        }
        else
        {
            if (BtnUp != null)
            {
                BtnUp(_currentEvent);
            }

            _currentEvent = null;
        }
    }

    private bool DetectButton()
    {
        _ped.position = Input.mousePosition;
        var results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(_ped, results);
        // Matches only this exact transform, so a hit on a child object does not count.
        return results.Where(x => x.gameObject.transform == transform).Select(obj => obj.gameObject.transform)
            .FirstOrDefault() != null;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            transform.DOScale(1f, 0.2f);
        }
    }

    public static void ResetButtonListener()
    {
        CountDownBtn = 0;
    }
}
