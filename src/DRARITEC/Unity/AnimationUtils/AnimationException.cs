/*
 * A distinct exception type in the animation utilities namespace, whose constructors pass the
 * message and inner exception straight to Exception.
 */
using System;

namespace DRARITEC.Unity.AnimationUtils
{
    public class AnimationException : Exception
    {
        public AnimationException()
        {
        }

        public AnimationException(string message) : base(message)
        {
        }

        public AnimationException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
