/*
 * Finds a report item by name within the current module's business namespace and asks it which
 * filter controls to show, after handing it this manager's tokens.
 */
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Core.Attribute;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Data;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Business.Reports
{
    public class ChartManager : BaseChartManager
    {
        public ChartManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public ChartManager(CredentialToken credentialToken, BaseToken baseToken)
            : base(credentialToken)
        {
            this.Token = baseToken;
        }

        public override string NameSpace
        {
            // For the module "Claim" this yields "Lorrerex.Solution.Claim.Business", which is the
            // namespace searched for reports.
            get { return "Lorrerex.Solution." + CredentialToken.Module + ".Business"; }
        }

        public override Lorrerex.Shared.Interfaces.IControl GetControls<T>(string report, string customKey = "")
        {
            IReport handler = BaseReportManager.GetReport(this.NameSpace, report, customKey);
            if (handler != null)
            {
                // The tokens are copied before GetControls so the item runs under this manager's
                // credentials. An unknown report name returns null.
                handler.Token = this.Token;
                handler.CredentialToken = this.CredentialToken;
                return handler.GetControls<T>();
            }

            return null;
        }
    }
}
