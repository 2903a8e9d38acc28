/*
 * Holds the AR screen's buttons and hint objects assigned in the Inspector, and exposes them
 * through a static instance that points at whichever ARInterface last ran Awake or OnEnable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ARInterface : MonoBehaviour
{
    public static ARInterface instance; // async singltone            
    [SerializeField] public Button ResetButton;
    [SerializeField] public Button ResetItems;
    [SerializeField] public Button StartButton;
    [SerializeField] public Button CameraButton;
    [SerializeField] public GameObject ThoughtsHint;
    [SerializeField] public GameObject MovingHint;

    private void Awake()
    {
        instance = this;
    }

    private void OnEnable()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        // Drops every onClick listener on the four buttons when this object is destroyed; the hint
        // objects are left alone.
        ResetButton.onClick.RemoveAllListeners();
        ResetItems.onClick.RemoveAllListeners();
        StartButton.onClick.RemoveAllListeners();
        CameraButton.onClick.RemoveAllListeners();
    }
}
