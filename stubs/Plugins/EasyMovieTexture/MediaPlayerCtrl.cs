// Stand-in for Easy Movie Texture: the video player, which "plays" a clip for a set time.
using UnityEngine;

/// <summary>
/// Plays a video file. Nothing is decoded: a loaded clip plays for ClipLength seconds of game time
/// and then ends, raising OnEnd.
/// </summary>
public class MediaPlayerCtrl : MonoBehaviour
{
    public delegate void VideoEnd();

    public enum MEDIAPLAYER_STATE
    {
        NOT_READY,
        READY,
        END,
        PLAYING
    }

    /// <summary>
    /// Seconds every clip plays.
    /// </summary>
    private const float ClipLength = 5f;

    public string m_strFileName;
    public bool m_bAutoPlay = true;

    /// <summary>
    /// Raised when the clip has played to its end.
    /// </summary>
    public VideoEnd OnEnd;

    private MEDIAPLAYER_STATE _state = MEDIAPLAYER_STATE.NOT_READY;
    private float _time;

    /// <summary>
    /// Loads the clip, and plays it when m_bAutoPlay is set.
    /// </summary>
    public void Load(string strFileName)
    {
        m_strFileName = strFileName;
        _time = 0f;
        _state = MEDIAPLAYER_STATE.READY;
        Debug.Log("[MediaPlayerCtrl stand-in] load " + strFileName);
        if (m_bAutoPlay)
        {
            Play();
        }
    }

    public void Play()
    {
        if (_state != MEDIAPLAYER_STATE.NOT_READY)
        {
            _state = MEDIAPLAYER_STATE.PLAYING;
        }
    }

    private void Update()
    {
        if (_state != MEDIAPLAYER_STATE.PLAYING)
        {
            return;
        }
        _time += Time.deltaTime;
        if (_time >= ClipLength)
        {
            _state = MEDIAPLAYER_STATE.END;
            Debug.Log("[MediaPlayerCtrl stand-in] end of " + m_strFileName);
            if (OnEnd != null)
            {
                OnEnd();
            }
        }
    }
}
