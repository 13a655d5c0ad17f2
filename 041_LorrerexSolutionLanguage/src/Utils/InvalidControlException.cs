/*
 * Exception raised when localized text cannot be applied to a page control;
 * PageHelper.SetPageControlsText wraps each failure in it, with the control ID in the message.
 */
using System;
using System.Runtime.Serialization;

namespace Lorrerex.Solution.Language.Utils
{
    [Serializable]
    public class InvalidControlException : Exception
    {
        public InvalidControlException()
        {
        }

        public InvalidControlException(string message)
            : base(message)
        {
        }

        public InvalidControlException(string message, Exception exception)
            : base(message, exception)
        {
        }

        protected InvalidControlException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
