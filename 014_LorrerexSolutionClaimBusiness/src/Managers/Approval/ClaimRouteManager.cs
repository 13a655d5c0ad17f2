/*
 * Specialises the shared RouteManager for claims: it points it at CLM_APPROVAL and resolves routes
 * first from an approval DataTable supplied by the caller. InitPredefine sets the token, route
 * item and that table, fills a missing module and flow type from CredentialToken, then calls
 * InitApprovers, so it must run before GetRoute relies on RouteTable. ChangeTranApprovers forwards
 * approver reassignment to ClaimTransApprovalManager.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Managers.Approval;

namespace Lorrerex.Solution.Claim.Business.Managers.Approval
{
    public sealed class ClaimRouteManager : RouteManager
    {

        public ClaimToken ClaimToken { get; set; }

        public string TransTableName { get; set; } = "MEDICAL";

        public bool OnTranApprovalChange { get; set; } = true;

        public override string TableName { get; set; } = "CLM_APPROVAL";

        public ClaimRouteManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public ClaimRouteManager(CredentialToken credentialToken, ClaimToken claimToken, RouteItem routeItem = null)
            : base(credentialToken, claimToken, routeItem)
        {
            ClaimToken = claimToken;
        }

        public void InitPredefine(ClaimToken claimToken, RouteItem routeItem = null, DataTable transApprovalData = null)
        {
            Token = claimToken;

            RouteItem = routeItem;

            RouteTable = transApprovalData;

            // RouteItem must be non-null here. An empty Module defaults to the credential's
            // module, and an empty FlowType to its lower-case form, e.g. module "Claim" gives flow
            // type "claim".
            if (string.IsNullOrEmpty(RouteItem.Module)) RouteItem.Module = CredentialToken.Module;

            if (string.IsNullOrEmpty(RouteItem.FlowType)) RouteItem.FlowType = CredentialToken.Module.ToLower();

            InitApprovers();
        }

        public override DataTable GetRoute(RouteItem routeItem = null)
        {
            if (routeItem == null) routeItem = RouteItem;

            if (routeItem.TransId != null && RouteTable != null)
            {
                DataView dv = RouteTable.AsDataView();
                // Two-pass lookup in RouteTable: rows matching both the item's Category and
                // TransId are preferred. Failing that, rows for the same TransId with an empty or
                // null CATEGORY are used. If neither pass finds rows, the base route is returned.
                dv.RowFilter = $"CATEGORY = '{routeItem.Category}' AND LINK_ID = {routeItem.TransId.ToTrim()}";

                if (dv.Count > 0) return dv.ToTable();

                dv.RowFilter = $"LINK_ID = {routeItem.TransId.ToTrim()} AND (CATEGORY = '' or CATEGORY is null)";

                if (dv.Count > 0) return dv.ToTable();
            }
            else
            {
                return base.GetRoute(routeItem);
            }

            return base.GetRoute(routeItem);
        }

        // Update transaction with new approver
        public bool ChangeTranApprovers(string fromSupNo, string toSupNo, string flow, string category, System.Collections.Generic.List<string> roles = null, bool isRawChangeFlow = false, string filterColumn = null, string filterValue = null, string specificEmpNo = "")
        {
            var mgr = new ClaimTransApprovalManager(CredentialToken);

            // The && short-circuits, so the approval-table change runs only if the transaction
            // change returned true.
            return mgr.ChangeTranactionApprovers(fromSupNo, toSupNo, flow, category, roles, filterColumn, filterValue, specificEmpNo)
                && mgr.ChangeTranactionApprovalApprovers(fromSupNo, toSupNo, flow, category, roles, isRawChangeFlow, filterColumn, filterValue, specificEmpNo);
        }

    }
}
