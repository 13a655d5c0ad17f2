/*
 * Gives read-only access to leave sets: Get builds a LeaveSetAdapter on DbPointer and returns the
 * table its Open yields for the given param.
 */
using System.Data;
using Lorrerex.Solution.Shared.Adapters;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Handlers
{
    public class LeaveSetHandler : BaseHandler

    {
        public LeaveSetHandler(CredentialToken credentialToken) : base(credentialToken) { }

        #region Common methods
        public DataTable Get(LeaveSetParam param)
        {
            var adp = new LeaveSetAdapter(DbPointer);
            var dt = adp.Open(param);
            return dt;
        }
        #endregion
    }
}
