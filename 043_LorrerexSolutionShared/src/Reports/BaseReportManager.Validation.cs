/*
 * Fills the caller's dynamic parameter from a stored report row, then lets the report resolved
 * from that row validate it.
 */
using Lorrerex.Solution.Shared.Handlers;
using System;
using System.DirectoryServices.Protocols;
using System.Linq;

namespace Lorrerex.Solution.Shared.Reports
{
    public partial class BaseReportManager : BaseHandler
    {
        public string Validate(dynamic param)
        {
            // Non-positive ids skip the lookup and yield an empty string.
            if (param.ReportId <= 0) return "";

            var r = new ReportHandler(CredentialToken).Get(param.ReportId);

            param.Sql = r.Rows[0]["SQL"].ToString().Trim();
            param.ReportName = r.Rows[0]["NAME"].ToString().Trim();
            param.ReportValue = r.Rows[0]["VALUE"].ToString().Trim();
            param.CustomKey = r.Rows[0]["CUSTOM_KEY"].ToString().Trim();

            // Without a NAMESPACE column, the manager's current NameSpace is kept for GetReport.
            if (r.Columns.Contains("NAMESPACE"))
                this.NameSpace = r.Rows[0]["NAMESPACE"].ToString().Trim();

            var report = GetReport(NameSpace, param.ReportValue, param.CustomKey);

            return report.Validate(param);
        }
    }
}
