// Stand-in for the iOS native popup plug-in (IOSMessage); compiled into Game, as its event names the game's Popup.MessageState.
using System;
using DRARITEC.UI.IOS.Messages;
using UnityEngine;

/// <summary>
/// The native message popup. No popup is shown: the host answers it with Press, which raises
/// onMessagePopupComplete with the button pressed.
/// </summary>
public class IOSMessage
{
    public static event Action<Popup.MessageState> onMessagePopupComplete;

    /// <summary>
    /// Host call: the user presses a button of the popup.
    /// </summary>
    public static void Press(Popup.MessageState button)
    {
        Debug.Log("[IOSMessage stand-in] popup answered " + button);
        if (onMessagePopupComplete != null)
        {
            onMessagePopupComplete(button);
        }
    }
}
