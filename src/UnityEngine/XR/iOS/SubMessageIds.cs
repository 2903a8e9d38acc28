/*
 * Exposes a fixed GUID for the editor ARKit-initialisation message, built anew on each read.
 */
using UnityEngine.XR.iOS;
using System;

namespace UnityEngine.XR.iOS
{
    public static class SubMessageIds
    {
       public static Guid editorInitARKit { get { return new Guid("2e5d7c45-daef-474d-bf55-1f02f0a10b69");} }
    }
}
