/*
 * Base for the validators, passing both tokens on to BaseHandler.
 */
#region Explorer.Explorer

using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Managers.Validate
{
    public class BaseValidate : BaseHandler
    {
        /// <summary>
        /// Failing checks write Status -1 and a message here, so it must refer to a ResultItem
        /// before any check runs.
        /// </summary>
        public ResultItem Validate;

        public BaseValidate(CredentialToken credentialToken, TimeSheetToken timesheetToken)
            : base(credentialToken, timesheetToken) { }
    }
}
#endregion
