/*
 * Steps through the inspector list of permissions one at a time, then loads _sceneToLoad
 * additively. Each permission that is not granted and has no PlayerPrefs key gets a localized
 * alert, Russian or English by system language, and its Ok button opens the system request. A
 * grant moves on to the next permission; a never-ask denial stores a key named after the
 * permission and moves on; a plain denial shows the alert again with the "Always" text. The
 * PlayerPrefs key is the bare enum name, unlike the keys written by AndroidPermissionHelper.
 */
using DRARITEC;
using DRARITEC.Permissions;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PreloadPermission : MonoBehaviour
{

    [SerializeField]
    private string _sceneToLoad;

    [SerializeField]
    private Permission[] _permissions;
    
    /// <summary>
    /// Index of the next permission to handle; it is advanced before a permission is handled, so a
    /// repeated alert for the same permission does not advance it again.
    /// </summary>
    private int _permissionIndex;
    private string MessageTitle
    {
        get
        { 
            if (IsRussian)
                return "Внимание!"; 
            else
                return "Permission request";
        }
    }
    
    private string Ok
    {
        get { return "Ok"; }
    }
    
    private bool IsRussian { get { return Application.systemLanguage == SystemLanguage.Russian; } }
    
    private System.Action _onOkButtonPressed;

    public void Awake()
    {
        CheckPermissions();
    }

    private void CheckPermissions()
    {
        // With two permissions, indexes 0 and 1 are checked and the call at index 2 loads the
        // scene; an empty list loads it at once.
        if (_permissions.Length > _permissionIndex)
        {
            CheckPermission(_permissions[_permissionIndex]);
        }
        else
        {
            LoadStartScene();
        }
    }

    private void CheckPermission(Permission permission)
    {
        _permissionIndex++;
        // A granted permission or one already marked as always denied is skipped without an alert.
        if (!UniAndroidPermission.IsPermitted(permission.PermissionType) && !PlayerPrefs.HasKey(permission.PermissionType.ToString()))
        {
            ShowWindow(permission);
        }
        else
        {
            CheckPermissions();
        }
    }

    private void ShowWindow(Permission permission, bool always = false)
    {
        string message;
        
        if (IsRussian)
            message = always ? permission.TextRuAlways : permission.TextRu;
        else
            message = always ? permission.TextEngAlways : permission.TextEng;

        var androidAlert = AndroidAlertMain.Instance;
        // Only one pending action is kept, so each alert replaces the previous one.
        _onOkButtonPressed = () => RequestPermission(permission);
        androidAlert.OkButtonPressed += OnOkButtonPressed;
        androidAlert.ShowAlertOk(MessageTitle, message, Ok);
    }

    private void RequestPermission(Permission permission)
    {
        UniAndroidPermission.RequestPremission(permission.PermissionType, () => OnPermissionGranted(permission.PermissionType), 
            always => OnPermissionDenied(always, permission));
    }

    private void OnPermissionGranted(AndroidPermission permissionType)
    {
        Debug.Log(permissionType+" is permitted");
        CheckPermissions();
    }

    private void OnPermissionDenied(bool always, Permission permission)
    {
        // Removing a handler that is no longer subscribed leaves the event unchanged.
        AndroidAlertMain.Instance.OkButtonPressed -= OnOkButtonPressed;
        if (always)
        {
            Debug.LogWarning(permission.PermissionType+" is always denied");
            PlayerPrefs.SetInt(permission.PermissionType.ToString(), 1);
            CheckPermissions();
        }
        else
        {
            Debug.LogWarning(permission.PermissionType+" is denied");
            // The second alert uses the "Always" text and leads to another request, repeating
            // until a grant or a never-ask denial.
            ShowWindow(permission, true);
        }
    }

    private void LoadStartScene()
    {
        // Additive mode keeps the current scene loaded beside the new one.
        SceneManager.LoadScene(_sceneToLoad, LoadSceneMode.Additive);
    }

    private void OnOkButtonPressed()
    {
        // Unsubscribing before running the action makes each alert's Ok act once and lets the next
        // ShowWindow subscribe cleanly.
        AndroidAlertMain.Instance.OkButtonPressed -= OnOkButtonPressed;
        _onOkButtonPressed();
    }
}

namespace DRARITEC.Permissions
{
    /// <summary>
    /// Serializable so the inspector can edit the array in PreloadPermission; the "Always" texts
    /// are shown after a plain denial.
    /// </summary>
    [System.Serializable]
    public class Permission
    {
        public AndroidPermission PermissionType;
        public string TextRu;
        public string TextEng;
        public string TextRuAlways;
        public string TextEngAlways;
    }
}
