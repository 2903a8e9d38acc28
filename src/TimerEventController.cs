/*
 * Turns a stay in the SlotDropDetector on this GameObject into a timed event. An accept starts a
 * countdown from Time, and a reject stops it and resets the remaining time. When the countdown
 * ends, it raises TimerStop and then Activate with the accepted object.
 */
using DRARITEC.Common.Attributes;
using DRARITEC.Manipulation.Controllers;
using DRARITEC.Manipulation.Drop;
using System;
using System.Collections;
using UnityEngine;

public class TimerEventController : MonoBehaviour, IEventController
{
	private float _timeLeft;
	private SlotDropDetector _slotDropDetector;
	/// <summary>
	/// Countdown length; each tick waits one second and subtracts 1, so a Time of 2.5 drops to 1.5,
	/// 0.5 and -0.5 and fires after three seconds.
	/// </summary>
	[MinutesSeconds]
    public float Time = 0;

    private MovableObject _movableObject;
    private Coroutine _timer;

    public event Action<DRARITEC.Manipulation.Controllers.MovableObject> Activate;
    private event Action<MovableObject> TimerStart;
    private event Action<MovableObject> TimerStop;

    // Use this for initialization
    private void Start ()
	{
		_slotDropDetector = gameObject.GetComponent<SlotDropDetector>();
	    _slotDropDetector.OnSlotAcceptCallback += OnSlotAccept;
	    _slotDropDetector.OnSlotRejectedCallback += OnSlotReject;
	    // The empty OnTimerStop handler keeps TimerStop non-null when StartTimer invokes it.
	    TimerStop += OnTimerStop;
	}

    private void OnTimerStop(MovableObject obj)
    {
    }

    public void Test1()
    {

    }
    public void Test2(object a)
    {
       Debug.Log(a);
    }

    public void Test3(object a, object b)
    {
        Debug.Log(a);
    }

    /// <summary>
    /// An accept stops an earlier timer, so the countdown starts again from the full time.
    /// </summary>
    public void OnSlotAccept(SlotDropDetector slotDropDetector, MovableObject movableObject)
    {
            if (_timer != null)
                StopCoroutine(_timer);
            _timeLeft = Time;
            // The handle is kept so a later accept or reject can stop this countdown.
            _timer = StartCoroutine(StartTimer(movableObject));
    }
    public void OnSlotReject(SlotDropDetector slotDropDetector, DRARITEC.Manipulation.Controllers.MovableObject movableObject)
    {
        // A reject stops the countdown without raising TimerStop or Activate.
        if(_timer != null)
            StopCoroutine(_timer);       
        _timeLeft = Time;
    }

    public IEnumerator StartTimer(MovableObject movableObject)
    {
        while (_timeLeft > 0)
        {
            yield return new WaitForSeconds(1);
            _timeLeft--;
        }

        TimerStop(movableObject);
        Activate(movableObject);
    }
}
