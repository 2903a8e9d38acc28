using System;

namespace DRARITEC.Generic.Extensions
{
    public static class ActionExtensions
    {
        /// <summary>
        /// Calls the action, if there is one.
        /// </summary>
        public static void Dispatch<T>(this Action<T> action, T argument)
        {
            if (action != null)
            {
                action(argument);
            }
        }
    }
}
