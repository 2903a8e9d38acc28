/*
 * Holds an inspector-set UnityEvent; its Start and Update bodies are empty.
 */
using UnityEngine;
using UnityEngine.Events;

public class DisableOnEvent : MonoBehaviour
{
    [SerializeField] private UnityEvent _event;

    private void Start()
    {

    }

    private void Update()
    {

    }
}
