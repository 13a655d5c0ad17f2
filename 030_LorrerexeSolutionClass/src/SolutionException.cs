/*
 * An exception that also carries an ErrorLevel. Neither constructor sets the level, so ErrLevel
 * stays Info unless it is assigned after construction and before throwing.
 */
namespace Lorrerex.eSolution.Class
{
    using System;

    public class SolutionException : Exception
    {
        private ErrorLevel eErrLevel = ErrorLevel.Info;

        public SolutionException()
        {
        }

        public SolutionException(string sMessage)
            : base(sMessage)
        {
        }

        public ErrorLevel ErrLevel
        {
            get
            {
                return this.eErrLevel;
            }
            set
            {
                this.eErrLevel = value;
            }
        }
    }
}
