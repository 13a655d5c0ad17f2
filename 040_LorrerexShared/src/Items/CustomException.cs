/*
 * Carries application errors as a serializable exception whose Message is chosen from its
 * ExceptionType. It can also hold an inner exception in its own Exception property, which is
 * separate from the base InnerException, and any RefObject. The Extensions methods walk chains of
 * these wrappers through that Exception property. GetMessage stops at the innermost layer that can
 * give a message, and GetException goes past every CustomException layer.
 */
using System;

namespace Lorrerex.Shared.Items
{
    [Serializable()]
    public class CustomException: Exception
    {
        /// <summary>
        /// Backing store for Message. The getter overwrites it for each mapped ExceptionType, so
        /// text set earlier survives only for DeveloperCatchError and unmapped types.
        /// </summary>
        string _message = string.Empty;

        public ExceptionType ExceptionType { get; set; }
        public Exception Exception { get; set; }
        public object RefObject { get; set; }

        /// <summary>
        /// Declared with new, so it hides Exception.Message rather than overriding it. Code holding
        /// the object as Exception reads the base message, not this text, which is why GetMessage
        /// casts to CustomException.
        /// </summary>
        public new string Message { 
            get 
            {
                // Example: FailToSave with Message set to custom text still returns "Fail to save
                // data.", because the case assigns _message before the final return.
                switch (ExceptionType)
                {
                    case ExceptionType.FailToOpenDb: _message = Resource.Messages.Error.FailOpenDb; break;
                    case ExceptionType.FailToOpenTable: _message = Resource.Messages.Error.FailOpenTable; break;
                    case ExceptionType.FailToSave: _message = Resource.Messages.Error.FailSaveData; break;
                    case ExceptionType.FailToInsert: _message = Resource.Messages.Error.FailInsertRecord; break;
                    case ExceptionType.FailToUpdate: _message = Resource.Messages.Error.FailUpdateRecord; break;
                    case ExceptionType.FailToDelete: _message = Resource.Messages.Error.FailDeleteRecord; break;
                    case ExceptionType.BeingUsed: _message = Resource.Messages.Error.BeingUsed; break;
                    case ExceptionType.RecordExist: _message = Resource.Messages.Error.RecordExist; break;
                    // Returns the set text, or a fixed fallback sentence when nothing or an empty
                    // string was set; unlike the mapped cases it leaves _message unchanged.
                    case ExceptionType.DeveloperCatchError:
                        if (string.IsNullOrEmpty(_message))
                            return "There is an custom exception occur but developer doesn't define detail message on current exception.";
                        else
                            return _message;
                }
                // Reached by the mapped cases and by any ExceptionType without a case; the latter
                // return the set text, or an empty string.
                return _message;
            } 
            set 
            {
                _message = value;
            } 
        }
    }

    public static class Extensions
    {
        /// <summary>
        /// Unwraps nested CustomException layers to the first inner exception of another type; a
        /// null inner Exception stops at that layer and returns its own message.
        /// </summary>
        public static string GetMessage(this Exception exp)
        {
            while (exp is CustomException && (exp as CustomException).Exception != null)
                exp = (exp as CustomException).Exception;

            return exp is CustomException ? (exp as CustomException).Message : exp.Message;
        }

        /// <summary>
        /// Follows the Exception property through every CustomException layer. A layer whose
        /// Exception is null sets exp to null, which ends the loop, so the result is the first
        /// exception of another type or null.
        /// </summary>
        public static Exception GetException(this Exception exp)
        {
            while (exp is CustomException)
                exp = (exp as CustomException).Exception;

            return exp;
        }
    }
}
