// Stand-in for UniAndroidPermission: the Android permission dialog, answering as the host sets it.
using System;
using System.Collections.Generic;
using Plugins;
using UnityEngine;

/// <summary>
/// Android permissions the game asks for.
/// </summary>
public enum AndroidPermission
{
    CAMERA,
    RECORD_AUDIO,
    WRITE_EXTERNAL_STORAGE
}

/// <summary>
/// The user's answer to a permission dialog.
/// </summary>
public enum PermissionAnswer
{
    Allow,
    Deny,
    DenyAndNeverAskAgain
}

/// <summary>
/// Asks the device for permissions. No dialog is shown: a request is answered on the next frame
/// with the host's Answer; Allow grants the permission and calls the allow callback, a denial calls
/// the deny callback with true when the user chose never to be asked again.
/// </summary>
public class UniAndroidPermission : MonoBehaviour
{
    /// <summary>
    /// Host setting: the permissions the device has granted.
    /// </summary>
    public static readonly HashSet<AndroidPermission> Granted = new HashSet<AndroidPermission>();

    /// <summary>
    /// Host setting: how the user answers a permission dialog.
    /// </summary>
    public static PermissionAnswer Answer = PermissionAnswer.Allow;

    public static bool IsPermitted(AndroidPermission permission)
    {
        return Granted.Contains(permission);
    }

    /// <summary>
    /// Asks for a permission; onAllow when granted, onDeny(neverAskAgain) when denied.
    /// </summary>
    public static void RequestPremission(AndroidPermission permission, Action onAllow, Action<bool> onDeny)
    {
        Debug.Log("[UniAndroidPermission stand-in] request " + permission + ", answered " + Answer);
        var answer = Answer;
        PluginRunner.After(0f, () =>
        {
            if (answer == PermissionAnswer.Allow)
            {
                Granted.Add(permission);
                if (onAllow != null)
                {
                    onAllow();
                }
            }
            else if (onDeny != null)
            {
                onDeny(answer == PermissionAnswer.DenyAndNeverAskAgain);
            }
        });
    }
}
