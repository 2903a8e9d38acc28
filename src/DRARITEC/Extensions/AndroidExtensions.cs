/*
 * Reads android.os.Build.VERSION.SDK_INT through AndroidJavaClass to get the device's API level,
 * disposing the class handle afterwards.
 */
using UnityEngine;

namespace DRARITEC.Extensions
{
    public static class AndroidExtensions
    {
        public static int GetAndroidApiVersion()
        {
            using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
                return version.GetStatic<int>("SDK_INT");
        }
    }
}
