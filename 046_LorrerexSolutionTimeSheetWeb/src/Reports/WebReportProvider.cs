using Lorrerex.Solution.Web.Controls.Extensions;
using System.Web.UI;
using Lorrerex.Solution.Shared.Extensions;
using System.Web;
using Lorrerex.Solution.TimeSheet.ExportTemplates.V3;
using Lorrerex.Solution.TimeSheet.ExportTemplates.V3.Report;

namespace Lorrerex.Solution.TimeSheet.Web.Reports
{
    public class WebReportProvider : Lorrerex.Solution.TimeSheet.Web.Base.Reports.WebReportProvider
    {
    }
}
