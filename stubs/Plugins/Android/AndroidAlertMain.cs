// Stand-in for the native Android alert (AndroidAlertMain): an OK dialog, pressed as the host sets it.
using System;
using Plugins;
using UnityEngine;

/// <summary>
/// Shows a native alert with one button. No dialog is shown: the alert is kept and logged, and
/// when the host's PressOk is set (the default) the user presses OK on the next frame.
/// </summary>
public class AndroidAlertMain
{
    private static AndroidAlertMain _instance;

    /// <summary>
    /// Host setting: whether the user presses OK on every alert.
    /// </summary>
    public static bool PressOk = true;

    public static AndroidAlertMain Instance
    {
        get { return _instance ?? (_instance = new AndroidAlertMain()); }
    }

    public event Action OkButtonPressed;

    /// <summary>
    /// The title and message of the last alert shown (null before).
    /// </summary>
    public string LastTitle { get; private set; }

    public string LastMessage { get; private set; }

    public void ShowAlertOk(string title, string message, string ok)
    {
        LastTitle = title;
        LastMessage = message;
        Debug.Log("[AndroidAlertMain stand-in] alert \"" + title + "\": " + message + " [" + ok + "]");
        if (PressOk)
        {
            PluginRunner.After(0f, () =>
            {
                if (OkButtonPressed != null)
                {
                    OkButtonPressed();
                }
            });
        }
    }
}
