/*
 * Plays the configured sound at this object's transform on each click, after the base
 * static-object click handling.
 */
using DRARITEC.Audio;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickSound : StaticObject {
    [SerializeField] private Sound _sound;

    public override void OnPointerClick(PointerEventData eventData) {
        base.OnPointerClick(eventData);
        _sound.Play(transform);
    }
}
