/*
 * Declares a component that has no fields or behavior of its own.
 */
using DRARITEC.Bears3;
using UnityEngine;

namespace DRARITEC.Helpers.Camera
{
    public class WebCameraRender : MonoBehaviour
    {
    }
}
