/*
 * Empty subclass that places the base web report provider in this namespace.
 */
using System.Web.UI;
using System.Web;

namespace Lorrerex.Solution.TimeSheet.Web.Reports
{
    public class WebReportProvider : Lorrerex.Solution.TimeSheet.Web.Base.Reports.WebReportProvider
    {
    }
}
