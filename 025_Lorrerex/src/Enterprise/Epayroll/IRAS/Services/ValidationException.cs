/*
 * Exception with the fixed message "Validation failed." that carries a list of ErrorMessage
 * entries, stored as given.
 */
using Enterprise.PayrollApp.Common.Exceptions;
using System.Collections.Generic;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class ValidationException : System.Exception
    {
        public List<ErrorMessage> Errors { get; }

        public ValidationException(List<ErrorMessage> errors)
            : base("Validation failed.")
        {
            Errors = errors;
        }
    }
}
