/*
 * Each enable waits Time one-second steps and then deactivates the object, so the next enable
 * restarts the full count; a Time of 0 or less deactivates at once.
 */
using System.Collections;
using UnityEngine;

public class TimeoutDisable : MonoBehaviour
{
    public int Time = 5;

    private void OnEnable()
    {
        StartCoroutine(StartLoop());
    }

    private IEnumerator StartLoop()
    {
        var time = Time;

        while (time > 0)
        {
            time--;
            yield return new WaitForSeconds(1);
        }

        gameObject.SetActive(false);
    }
}
