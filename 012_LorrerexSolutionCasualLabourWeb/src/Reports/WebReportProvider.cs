/*
 * Re-exposes the base WebReportProvider here, inheriting all its behaviour unchanged.
 */
namespace Lorrerex.Solution.CasualLabour.Web.Reports
{
    public class WebReportProvider : Lorrerex.Solution.CasualLabour.Web.Base.Reports.WebReportProvider
    {
        public WebReportProvider()
        {
        }
    }
}
