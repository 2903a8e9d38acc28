/*
 * Requests Android runtime permissions through UniAndroidPermission and records denials in
 * PlayerPrefs. The request methods open the system dialog. Its grant or deny callback logs the
 * outcome, stores a "DidAsk" key on a plain denial or a NeverAsk key on a never-ask-again denial,
 * raises SystemPermissionDialogClosed with the result, then clears the request flags. The static
 * NeverAskFor and DidAskForPermission let other classes read those keys. The Check methods wait
 * one frame, then log whether the permission is granted, denied forever or denied.
 */
using System;
using System.Collections;
using DRARITEC;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace DRARITEC.Permissions
{
    public class AndroidPermissionHelper : SceneObject
    {
        /// <summary>
        /// Keys are this prefix plus the enum name, so each permission has its own never-ask key.
        /// </summary>
        private const string NeverAsk = "NeverAskFor";

        private bool _doTerminate;
        private bool _startPermission;
        private AndroidPermission _lastPermissionRequest;

        /// <summary>
        /// Raised once per finished system dialog with Allowed, Denied or AlwaysDenied; the
        /// matching PlayerPrefs key is already written by then.
        /// </summary>
        public event Action<PermissionDialogResult> SystemPermissionDialogClosed;

        void OnApplicationFocus(bool focus)
        {
            if (!focus)
                return;
        }

        public void RequestExternalStoragePermission()
        {
            CheckPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE);
        }

        public void RequestRecordAudioPermission()
        {
            CheckPermission(AndroidPermission.RECORD_AUDIO);
        }

        /// <summary>
        /// Stores which permission is in flight and marks a request as started before the system
        /// dialog opens.
        /// </summary>
        private void CheckPermission(AndroidPermission permissionType)
        {
            _startPermission = true;
            _doTerminate = false;
            _lastPermissionRequest = permissionType;
            RequestPermissionInternal(permissionType);
        }

        private void OnCompletePermission()
        {
            _startPermission = false;
            _doTerminate = false;
        }
        
        private void RequestPermissionInternal(AndroidPermission permission)
        {
            Debug.Log("Requesting permission "+permission);
            // The first callback runs on grant; the second gets true when the user chose never ask
            // again.
            UniAndroidPermission.RequestPremission(permission, () =>
            {
                Debug.Log("User granted permission "+permission);
                OnSystemPermissionDialigClosed(PermissionDialogResult.Allowed);
                OnCompletePermission();
                
            }, always =>
            {
                if (always)
                {
                    Debug.Log("User disallowed permission "+permission+" with NeverAskAgain");
                    // A never-ask denial writes only the NeverAsk key, not the DidAsk key.
                    SetNeverAskFor(permission);
                    OnSystemPermissionDialigClosed(PermissionDialogResult.AlwaysDenied);
                    OnCompletePermission();
                }
                else
                {
                    Debug.Log("User disallowed permission "+permission);
                    SetDidAskForPermissionr(permission);
                    OnSystemPermissionDialigClosed(PermissionDialogResult.Denied);
                    OnCompletePermission();
                }
            });
        }

        private void OnSystemPermissionDialigClosed(PermissionDialogResult result)
        {
            SystemPermissionDialogClosed?.Invoke(result);
        }

        public static bool NeverAskFor(AndroidPermission perm)
        {
            // Only the key's presence counts; the stored value is ignored.
            return PlayerPrefs.HasKey(NeverAsk+perm.ToString());
        }

        public static bool DidAskForPermission(AndroidPermission perm)
        {
            // True after at least one plain denial of this permission.
            return PlayerPrefs.HasKey("DidAsk" + perm.ToString());
        }

        private static void SetDidAskForPermissionr(AndroidPermission perm)
        {
            PlayerPrefs.SetInt("DidAsk" + perm.ToString(), 1);
        }

        private static void SetNeverAskFor(AndroidPermission perm)
        {
            PlayerPrefs.SetInt(NeverAsk + perm.ToString(), 1);
        }

        public void CheckExternalStoragePermission()
        {
            // Only this check sets _startPermission; the camera and audio checks leave the flags
            // untouched.
            _startPermission = true;
            CallNextFrame(() => CheckPermissionInternal(AndroidPermission.WRITE_EXTERNAL_STORAGE));
        }
        
        public void CheckCameraPermission()
        {
            CallNextFrame(() => CheckPermissionInternal(AndroidPermission.CAMERA));
        }
        
        public void CheckRecordAudioPermission()
        {
            CallNextFrame(() => CheckPermissionInternal(AndroidPermission.RECORD_AUDIO));
        }

        public void RequestCameraPermission()
        {
            // This goes straight to the request, so _startPermission, _doTerminate and
            // _lastPermissionRequest are not updated for camera requests.
            RequestPermissionInternal(AndroidPermission.CAMERA);
        }

        /// <summary>
        /// The live grant state is checked first, so a granted permission wins over a stale
        /// never-ask key.
        /// </summary>
        private void CheckPermissionInternal(AndroidPermission permission)
        {
            if (UniAndroidPermission.IsPermitted(permission))
            {
                Debug.Log("Permission "+permission+" is already allowed");
            }
            else if (NeverAskFor(permission))
            {
                Debug.Log("Permission "+permission+" is denied forever");
            }
            else
            {
                Debug.Log("Permission "+permission+" is denied");
            }
        }

        private void CallNextFrame(Action action)
        {
            StartCoroutine(CallNextFrameInternal(action));
        }

        private IEnumerator CallNextFrameInternal(Action action)
        {
            // Yielding null resumes on the next frame; if this object is disabled first, the
            // action does not run.
            yield return null;
            action();
        }
    }
}
