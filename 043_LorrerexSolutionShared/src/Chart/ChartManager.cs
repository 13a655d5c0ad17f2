/*
 * Resolves a named chart report in this manager's namespace and returns the controls that report
 * builds.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;


namespace Lorrerex.Solution.Shared.Chart
{
    public class ChartManager : BaseChartManager
    {
        public ChartManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public ChartManager(CredentialToken credentialToken, BaseToken baseToken) : base(credentialToken)
        {
            Token = baseToken;
        }

        public override IControl GetControls<T>(string report, string customKey = "")
        {
            var rep = GetReport(NameSpace, report, customKey);

            if (rep != null)
            {
                // The report is given this manager's tokens before it builds controls. A report
                // that is not found yields null rather than an exception.
                rep.Token = Token;
                rep.CredentialToken = CredentialToken;
                return rep.GetControls<T>();
            }
            return null;
        }
    }
}
