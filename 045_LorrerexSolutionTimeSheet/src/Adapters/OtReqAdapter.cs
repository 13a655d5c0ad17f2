using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.TimeSheet.Adapters
{
    /// <summary>
    /// Overtime requests of OtReq mode "1", whose approvers stand on the request row (SUP1 to
    /// SUP4) rather than in BRIRENEX_APPROVAL.
    /// </summary>
    public class OtReqAdapter : OtReq2Adapter
    {
        public OtReqAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        /// <summary>
        /// Hands the pending requests of one supervisor to another; returns the rows changed.
        /// </summary>
        public int UpdateApprover(string fromSupNo, string toSupNo)
        {
            var count = 0;
            var parameters = new Dictionary<string, object> { { "FROM_SUP", fromSupNo }, { "TO_SUP", toSupNo } };
            foreach (var sup in new[] { "SUP1", "SUP2", "SUP3", "SUP4" })
            {
                var sql = string.Format("update {0} set {1} = {2}TO_SUP where {1} = {2}FROM_SUP and STATUS like 'P%'", TableName, sup, DbConnToken.ParamSyntax);
                count += DbHelperFactory.Instance(DbConnToken).ExecuteNonQuery(sql, parameters);
            }
            return count;
        }
    }
}
