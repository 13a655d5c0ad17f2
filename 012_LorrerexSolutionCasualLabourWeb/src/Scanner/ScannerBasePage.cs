/*
 * Re-exposes the base ScannerBasePage here, inheriting all its behaviour unchanged.
 */
namespace Lorrerex.Solution.CasualLabour.Web.Scanner
{
    public class ScannerBasePage : Lorrerex.Solution.CasualLabour.Web.Base.Scanner.ScannerBasePage
    {
        public ScannerBasePage()
        {
        }
    }
}
