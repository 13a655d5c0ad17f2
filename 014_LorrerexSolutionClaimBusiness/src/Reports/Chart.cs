/*
 * Defines the "Chart" report item, which turns on the report-type and date-range filters. Its
 * LoadData turns a ReportParam into an AdvanceReportParam query that AdvanceReportHandler runs,
 * and returns the result as a one-table DataSet, or null when the query yields no rows.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Reports;
using AdvanceReportParam = Lorrerex.Solution.Claim.Core.Params.AdvanceReportParam;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    [ReportAttribute("Chart")]
    public class Chart : ReportItem
    {
        public override Lorrerex.Shared.Interfaces.IControl GetControls<T>()
        {
            ReportControl control = (ReportControl)base.GetControls<T>();

            control.ReportType = true;
            control.DateRange = true;

            return control;
        }

        public override System.Data.DataSet LoadData(Lorrerex.Shared.Interfaces.IParam iparam)
        {
            ReportParam param = (ReportParam)iparam;

            // A start or end date that is not later than DateTime.MinValue is sent as an empty
            // string. Any other date is sent as yyyy-MM-dd text, so only its date part reaches the
            // query.
            var container = new AdvanceReportParam
            {
                Query =
                    {
                        Sql = param.Sql,
                        UserId = param.UserId,
                        GreaterEqualPeriod = param.Period,
                        MapFieldGrouping = param.MapFieldGrouping,
                        GreaterEqualDate = (param.StartDate > DateTime.MinValue) ? param.StartDate.ToDateTime().ToString("yyyy-MM-dd") : string.Empty,
                        LesserEqualDate = (param.EndDate > DateTime.MinValue) ? param.EndDate.ToDateTime().ToString("yyyy-MM-dd") : string.Empty
                    }
            };

            // Each comma-separated list becomes an IN list item by item. Items are not trimmed, so
            // "A, B" gives "A" and " B".
            if (!string.IsNullOrEmpty(param.EmpNo)) container.Query.InEmpNo = param.EmpNo.Split(',').ToList();
            if (!string.IsNullOrEmpty(param.ClaimCodes)) container.Query.InClaimCode = param.ClaimCodes.Split(',').ToList();

            container.Query.SubQuery = new Lorrerex.Solution.Shared.Managers.QueryManager(base.CredentialToken).GetExpression(param.RoleQueryCode, "E");

            AdvanceReportHandler handler = new AdvanceReportHandler(base.CredentialToken);
            DataTable dt = handler.Get(container, "DATA");

            // Callers must handle a null result here, not an empty DataSet.
            if (dt.Rows.Count == 0) return null;

            DataSet dsResult = new DataSet();

            // A DataTable can belong to only one DataSet, so a copy is added instead of the
            // handler's own table.
            dsResult.Tables.Add(dt.Copy());

            return dsResult;
        }
    }
}
