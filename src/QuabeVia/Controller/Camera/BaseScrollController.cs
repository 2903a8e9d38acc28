/*
 * Abstract camera scroll contract over CameraTouchController, implemented by ScrollController and
 * MockScrollController: scroll by a screen drag, save and return to a default position, follow a
 * point, and unfocus.
 */
using UnityEngine;

namespace QuabeVia.Controller.Camera
{
    public abstract class BaseScrollController : CameraTouchController
    {
        public abstract void Scroll(Vector2 delta, Vector2 posPix);

        public abstract void SetDefaultPosition();

        public abstract bool MovedToPosition();

        public abstract void FollowGameObject(Vector3 target);

        public abstract void Unfocus();

        public abstract float KoefScrollWithObject { get; }

        public abstract bool MovedToPosition(Vector3 target);
    }
}
