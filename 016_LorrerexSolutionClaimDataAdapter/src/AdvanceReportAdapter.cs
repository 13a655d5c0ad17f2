/*
 * Extends the shared advance-report query building for claims: it builds the base query through
 * the dynamically typed parameter, then puts the claim code into the SQL text.
 */
namespace Lorrerex.Solution.Claim.Data.Adapters
{
    using System;
    using System.Data.OleDb;
    using System.Linq;
    using Lorrerex.Shared.Interfaces;
    using Lorrerex.Solution.Claim.Core.Params;

    public class AdvanceReportAdapter : Lorrerex.Solution.Shared.Adapters.AdvanceReportAdapter
    {
        public AdvanceReportAdapter(Lorrerex.Shared.Items.DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override void GetReportQuery<T>(IParam iparam)
        {
            dynamic param = (T)iparam;
            this.GetReportQuery(param);
            // FillParams is applied again for as long as the "#CLAIM_CODE" token still appears in
            // the SQL.
            do
            {
                param.Query.Sql = this.FillParams(param.Query.Sql, "#CLAIM_CODE", param.Query.InClaimCode);
            } while (param.Query.Sql.Contains("#CLAIM_CODE"));
        }
    }
}
