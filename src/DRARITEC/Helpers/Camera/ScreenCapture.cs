/*
 * A component whose Capture method does nothing when called.
 */
using UnityEngine;

namespace DRARITEC.Helpers.Camera
{
    public class ScreenCapture : MonoBehaviour
    {
        public void Capture()
        {
        }
    }
}
