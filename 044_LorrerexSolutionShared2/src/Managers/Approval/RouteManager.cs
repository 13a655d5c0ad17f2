/*
 * Turns a data table of route approvers into the Approvers list, then passes that list to an
 * ApprovalManager, which adds details. The ApprovalManager is built from the CredentialToken and
 * Token the base class exposes.
 */
using System.Data;
using Lorrerex.Data;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared2.Managers.Approval
{
    public abstract class RouteManager : Solution.Shared.Managers.Approval.RouteManager
    {
        private ApprovalManager _approvalManager;
        public RouteManager(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }
        public RouteManager(CredentialToken credentialToken, BaseToken baseToken, bool isEmpIsFirst, RouteItem routeItem = null)
            : base(credentialToken, baseToken, isEmpIsFirst, routeItem)
        {
        }

        public RouteManager(CredentialToken credentialToken, BaseToken baseToken, RouteItem routeItem = null)
            : base(credentialToken, baseToken, routeItem)
        {

        }

        /// <summary>
        /// Built on first access and cached in _approvalManager, so later calls on this instance
        /// reuse the same ApprovalManager.
        /// </summary>
        ApprovalManager ApprovalManager
        {
            get
            {
                if (_approvalManager != null) return _approvalManager;
                _approvalManager = new ApprovalManager(CredentialToken, Token);
                return _approvalManager;
            }
        }


        public override void InitRouteApprovers(DataTable dt)
        {
            Approvers = ToApprovers(dt);
            // Runs after ToApprovers because LoadDetails takes the converted list, and its result
            // replaces Approvers.
            Approvers = ApprovalManager.LoadDetails(Approvers);
        }


    }
}
