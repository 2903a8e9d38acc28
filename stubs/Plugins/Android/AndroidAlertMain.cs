// Stand-in for the native Android alert (AndroidAlertMain): an OK dialog, pressed on the next frame.
using System;
using Plugins;
using UnityEngine;

/// <summary>
/// Shows a native alert with one button. No dialog is shown: the alert is kept and logged, and
/// the user presses OK on the next frame.
/// </summary>
public class AndroidAlertMain
{
    private static AndroidAlertMain _instance;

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
        PluginRunner.After(0f, () =>
        {
            if (OkButtonPressed != null)
            {
                OkButtonPressed();
            }
        });
    }
}
