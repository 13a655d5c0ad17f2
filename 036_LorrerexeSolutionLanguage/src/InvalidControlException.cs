namespace Lorrerex.eSolution.Language
{
    #region Using Directives

    using System;
    using System.Runtime.Serialization;
    using System.Security.Permissions;

    #endregion

    /// <summary>
    /// This can be thrown by methods that are passed a control that is invalid in which
    /// the control is not handled by the language framework.
    /// </summary>
    [Serializable]
    public class InvalidControlException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidControlException"/> class.
        /// </summary>
        public InvalidControlException() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidControlException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public InvalidControlException(string message) : base(message) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidControlException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="exception">The exception.</param>
        public InvalidControlException(string message, Exception exception) : base(message, exception) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidControlException"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected InvalidControlException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
