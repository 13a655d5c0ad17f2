/*
 * Abstract base for handlers that keep the caller's credential token and a DbPointer bound to that
 * token's company, and expose public slots for an error message and exception.
 */
using Lorrerex.Engine.Shared.Class;
using Lorrerex.WebUtil.Tokens;

namespace Lorrerex.Engine.Shared
{
    public abstract class BaseHandler
    {
        public string ErrMsg { get; set; }

        protected CredentialToken CredentialToken { get; set; }

        protected DbPointer DbPointer { get; set; }

        public ExceptionItem ExceptionItem { get; set; }

        protected BaseHandler(CredentialToken credentialToken)
        {
            CredentialToken = credentialToken;
            DbPointer = new DbPointer { Company = credentialToken.Company };
        }
    }
}
