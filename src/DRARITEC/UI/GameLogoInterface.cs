/*
 * Moves the logo interface to its parent's origin when it starts.
 */
using UnityEngine;

namespace DRARITEC.UI
{
    public class GameLogoInterface : Interface
    {

        private void Start()
        {
            transform.localPosition = Vector3.zero;
        }
    }
}
