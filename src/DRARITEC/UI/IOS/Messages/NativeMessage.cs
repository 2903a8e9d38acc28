/*
 * Holds a title and message along with a fixed OK button label, and passes all three to init when
 * constructed.
 */
using UnityEngine;

namespace DRARITEC.UI.IOS.Messages
{
    public class NativeMessage
    {
        const string OkText = "OK";
        public NativeMessage(string title, string message)
        {
            init(title, message, OkText);
        }
        void init(string title, string message, string ok)
        {
        }
    }
}
