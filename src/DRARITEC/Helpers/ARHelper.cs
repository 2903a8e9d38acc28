/*
 * Reports augmented reality support, which is always false here.
 */
using UnityEngine;

namespace DRARITEC.Helpers
{
    public class ARHelper
    {
        public static bool IsArSupported()
        {
            return false;
        }
    }
}
