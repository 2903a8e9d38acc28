/*
 * Contract HintManager uses to spawn a hint's helper object for a given time and later remove it.
 */
using DRARITEC.Manipulation.Controllers;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Hint
{
    public abstract class HintObjectManager : SceneObject
    {
        public abstract string NameObject { get; set; }

        public abstract void CreateObject(float leaveTime);

        public abstract void DeleteObject();
    }
}
