/*
 * A scroll controller with no behaviour: scrolling, following, unfocusing and saving a default
 * position do nothing, and both MovedToPosition overloads return true at once.
 */
using QuabeVia.Controller.Camera;
using QuabeVia.UserInput;
using UnityDI;
using UnityDI.Attributes;
using UnityEngine;

public class MockScrollController : BaseScrollController
{
    /// <summary>
    /// Never assigned, so KoefScrollWithObject returns 0.
    /// </summary>
    private float _koefScrollWithObject;

    public override void Scroll(Vector2 delta, Vector2 posPix)
    {
    }

    public override void SetDefaultPosition()
    {
    }

    public override bool MovedToPosition()
    {
        return true;
    }

    public override void FollowGameObject(Vector3 target)
    {
    }

    public override void Unfocus()
    {
    }

    public override float KoefScrollWithObject
    {
        get { return _koefScrollWithObject; }
    }

    public override bool MovedToPosition(Vector3 target)
    {
        return MovedToPosition();
    }
}
