/*
 * Binds the shared approval RouteManager to the casual-labour module by pointing TableName at
 * CL_APPROVAL and keeping the module token.
 */
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Managers.Approval
{
    public class RouteManager : Shared.Managers.Approval.RouteManager
    {
        public CasualLabourToken CasualLabourToken { get; set; }
        public override string TableName { get; set; } = "CL_APPROVAL";

        public RouteManager(CredentialToken credentialToken) : base(credentialToken)
        {

        }

        /// <summary>
        /// The token goes both to the base constructor and into CasualLabourToken. The one-argument
        /// constructor leaves the property null.
        /// </summary>
        public RouteManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken, RouteItem routeItem = null) : base(credentialToken, casualLabourToken, routeItem)
        {
            this.CasualLabourToken = casualLabourToken;
        }
    }
}
