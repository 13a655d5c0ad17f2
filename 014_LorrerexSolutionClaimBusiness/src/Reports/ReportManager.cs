/*
 * Looks up a claim report by name and returns its input controls after handing the report this
 * manager's tokens.
 */
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    public class ReportManager : BaseReportManager
    {
        public ReportManager(CredentialToken credentialToken) : base(credentialToken) { }
        public ReportManager(CredentialToken credentialToken, BaseToken baseToken) : base(credentialToken) 
        {
            Token = baseToken;
        }

        public override IControl GetControls<T>(string report, string customKey = "")
        {
            IReport iReport = GetReport(NameSpace, report, customKey);
            // The tokens are assigned before GetControls so the report can use them. An unknown
            // report name or key yields null instead of controls.
            if (iReport != null)
            {
                iReport.Token = Token;
                iReport.CredentialToken = CredentialToken;
                return iReport.GetControls<T>();
            }
            return null;
        }
    }
}
