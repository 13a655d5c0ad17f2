/*
 * Supplies a chart report and a chart manager. The report takes its data from an advanced report
 * query limited by period, date range, employees and the user's timesheet role. The manager finds
 * a report by name and returns its input controls.
 */
using System;
using System.Data;
using System.Linq;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Shared.Reports.Report("Chart")]
    public class Chart : ReportItem
    {
        /// <summary>
        /// Shows the report-type and date-range inputs and hides the year input.
        /// </summary>
        public override IControl GetControls<T>()
        {
            var ctrl = (ReportControl) base.GetControls<T>();
            ctrl.ReportType = true;
            ctrl.DateRange = true;
            ctrl.Year = false;
            return ctrl;
        }

        public override DataSet LoadData(IParam iparam)
        {

            var param = (BaseReportParam) iparam;
            // Dates are sent as yyyy-MM-dd text; an unset date, equal to DateTime.MinValue, is
            // sent as an empty string instead.
            var advParam = new AdvanceReportParam()
            {
                Query =
                {
                    Sql = param.Sql,
                    UserId = param.UserId,
                    GreaterEqualPeriod = param.Period,
                    MapFieldGrouping = param.MapFieldGrouping,
                    GreaterEqualDate = param.StartDate > DateTime.MinValue ? param.StartDate.ToDateTime().ToString("yyyy-MM-dd") : string.Empty,
                    LesserEqualDate = param.EndDate > DateTime.MinValue ? param.EndDate.ToDateTime().ToString("yyyy-MM-dd") : string.Empty,
                }
            };
            // EmpNo is a comma-separated list; for example, "A1,B2" becomes two entries in
            // InEmpNo.
            if (!string.IsNullOrEmpty(param.EmpNo))
                advParam.Query.InEmpNo = param.EmpNo.Split(',').ToList();

            // The role's timesheet query code becomes a subquery expression on alias E, which
            // limits the rows to those this role's query allows.
            var roletoken = Token.Role.GetRoleQueryCode(CredentialToken.Role, "timesheet");
            advParam.Query.SubQuery = new QueryManager(CredentialToken).GetExpression(roletoken, "E");

            var dt = new AdvanceReportHandler(CredentialToken).Get(advParam);

            // Returns null rather than an empty DataSet when the query finds no rows; otherwise it
            // returns a copy of the table in a new DataSet.
            return dt.Rows.Count <= 0 ? null : new DataSet {Tables = {dt.Copy()}};
        }
    }

    public class ChartManager : Shared.Reports.BaseChartManager
    {
        public ChartManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public ChartManager(CredentialToken credentialToken, BaseToken baseToken)
            : base(credentialToken)
        {
            Token = baseToken;
        }

        /// <summary>
        /// Looks the report up in this manager's namespace by name and custom key. It hands the
        /// report both tokens so it runs under the caller's credentials, and returns null when no
        /// report is found.
        /// </summary>
        public override IControl GetControls<T>(string report, string customKey = "")
        {
            var rpt = BaseReportManager.GetReport(NameSpace, report, customKey);
            if (rpt != null)
            {
                rpt.Token = Token;
                rpt.CredentialToken = CredentialToken;
                return rpt.GetControls<T>();
            }
            return null;
        }
    }
}
