// Stand-in for Easy Movie Texture: the full-screen holder of the video object.
using UnityEngine;

/// <summary>
/// Shows its video object over the whole screen; here it only holds it.
/// </summary>
public class MediaPlayerFullScreenCtrl : MonoBehaviour
{
    /// <summary>
    /// The object carrying the MediaPlayerCtrl.
    /// </summary>
    public GameObject m_objVideo;
}
