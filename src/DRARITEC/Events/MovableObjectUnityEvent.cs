/*
 * A serializable UnityEvent carrying a MovableObject, so listeners set in the inspector receive
 * one.
 */
using System;
using DRARITEC.Manipulation.Controllers;
using UnityEngine.Events;

namespace DRARITEC.Events
{

    [Serializable]
    public class MovableObjectUnityEvent : UnityEvent<MovableObject> { }
}
