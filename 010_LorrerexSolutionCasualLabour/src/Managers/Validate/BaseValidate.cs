/*
 * Gives each validator one ResultItem, Validate, that a failing check fills with a status and
 * message and that ValidateManager returns as the failure result.
 */
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.CasualLabour.Interfaces;

namespace Lorrerex.Solution.CasualLabour.Managers.Validate
{
    /// <summary>
    /// Base class for validation of CasualLabour.
    /// </summary>
    public class BaseValidate : BaseHandler
    {
        #region VARIABLES

        /// <summary>
        /// Each validator object has its own instance, and ValidateManager creates a new validator
        /// on every call.
        /// </summary>
        public ResultItem Validate = new ResultItem();

        #endregion

        #region CONSTRUCTOR

        public BaseValidate(CredentialToken credentialToken) : base(credentialToken) { }

        #endregion
    }
}
