/*
 * Declares ReportSetup as a page deriving from BasePage, with no members of its own.
 */
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Reports
{
    public class ReportSetup : BasePage
    {
    }
}
