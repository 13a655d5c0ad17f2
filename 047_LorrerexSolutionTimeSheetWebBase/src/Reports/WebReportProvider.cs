/*
 * Extends BaseWebReportProvider with one settable ReportParam, Param, which this class itself
 * never reads or fills.
 */
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Reports;
using Lorrerex.Solution.Web.Base.Reports;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Reports
{
    public class WebReportProvider : BaseWebReportProvider
    {

        #region Public Properties

        public ReportParam Param { get; set; }
        #endregion

    }
}
