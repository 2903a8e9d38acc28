// Stand-in for the ARKit plug-in: the component that hands the camera's near and far planes to ARKit (no AR session here).
using UnityEngine;

/// <summary>
/// Marks a camera whose clip planes ARKit follows. Here it does nothing more.
/// </summary>
public class UnityARCameraNearFar : MonoBehaviour
{
}
