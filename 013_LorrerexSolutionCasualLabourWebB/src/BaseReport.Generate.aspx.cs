/*
 * Gathers the report screen's choices into a ReportParam and hands it to WebReportProvider to
 * produce the report.
 */
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Reports;
using Lorrerex.Solution.CasualLabour.Web.Base.Reports;

namespace Lorrerex.Solution.CasualLabour.Web.Base
{
    // GenerateReport of BaseReport (called by btnExport_Click; in no piece): sends the chosen report with the
    // filters whose rows FillDdlGrouping left visible.
    public partial class BaseReport
    {
        protected void GenerateReport()
        {
            // With no report chosen nothing is generated, so ToInt below never sees an empty id.
            if (string.IsNullOrEmpty(ddlReport.SelectedValue)) return;
            var param = new ReportParam
            {
                ReportId = ddlReport.SelectedValue.ToInt(),
                ReportName = ddlReport.SelectedItem.Text,
                UserId = Credential.UserId,
                Role = SignInToken.Role,
                MapFieldGrouping = ddlGrouping.MapFieldGrouping,
                EmpNo = ddlGrouping.FilterItem.EmpSelectedValues == null ? string.Empty : string.Join(",", ddlGrouping.FilterItem.EmpSelectedValues),
                StartDate = dpStartDate.Text.ToDateTime(),
                EndDate = dpEndDate.Text.ToDateTime()
            };
            // A chosen week replaces the date pickers' range; its value holds a start and an end
            // date joined by '-', read as the first and second parts.
            if (trWeek.Visible && !string.IsNullOrEmpty(ddlWeek.SelectedValue))
            {
                param.StartDate = ddlWeek.SelectedValue.Split('-')[0].ToDateTime();
                param.EndDate = ddlWeek.SelectedValue.Split('-')[1].ToDateTime();
            }
            // Each optional filter is set only while its row is visible, so hidden filters keep
            // their ReportParam defaults.
            if (trEvent.Visible && !string.IsNullOrEmpty(ddlEvent.SelectedValue)) param.EventId = ddlEvent.SelectedValue.ToInt();
            if (trEmpType.Visible) param.EmpType = ddlEmpType.SelectedValue;
            if (trStatus.Visible) param.Status = ddlStatus.SelectedValue;
            // Cost centres arrive as comma-separated text and become a list; an empty value leaves
            // InCostCentres unset.
            if (trInCostCertres.Visible && !string.IsNullOrEmpty(uiCostCentres.Values)) param.InCostCentres = uiCostCentres.Values.Split(',').ToList();
            if (trFreeTextFilter.Visible) param.FreeTextFilter = txtFreeTextFilter.Text.Trim();
            // Format value 2 asks for Excel; any other value keeps the default format.
            if (ddlReportFormat.SelectedValue == "2") param.ReportFormat = Lorrerex.Shared.Resource.ReportFormat.Excel;

            var provider = new WebReportProvider { Credential = Credential, Token = CasualLabourToken, Param = param };
            provider.Generate(param);
        }
    }
}
