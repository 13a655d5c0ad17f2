/*
 * Exception type for this language library, with the usual three constructors plus the protected
 * serialization constructor that the Serializable attribute needs so an instance can be rebuilt
 * from serialized data.
 */
using System;
using System.Security;
using System.Runtime.Serialization;
 

namespace Lorrerex.Solution.Language
{
    [SerializableAttribute]
    public class InvalidControlException : Exception
    {
        public InvalidControlException() : base() { }
        public InvalidControlException(string message) : base(message) { }
        public InvalidControlException(string message, Exception exception) : base(message, exception) { }

        protected InvalidControlException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
    }
}
