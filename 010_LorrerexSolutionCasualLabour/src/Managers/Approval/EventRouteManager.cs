/*
 * A route manager for event approvals that stores the casual-labour token and reads routes from
 * the CL_APPROVAL table. GetRoute queries by transaction id, optional link ids, submit type, stage
 * and flow. If that finds nothing, it queries again with the type set to an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Managers.Approval
{
    public class EventRouteManager : RouteManager
    {
        public CasualLabourToken CasualLabourToken { get; set; }
        public override string TableName { get; set; } = "CL_APPROVAL";

        public EventRouteManager(CredentialToken credentialToken) : base(credentialToken)
        {

        }
        public EventRouteManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken, RouteItem routeItem = null) : base(credentialToken, casualLabourToken, routeItem)
        {
            this.CasualLabourToken = casualLabourToken;
        }

        /// <summary>
        /// Assigns the route item to the manager before querying, so later calls on this instance
        /// use it. The query uses a full join with an empty EmpItem.
        /// </summary>
        public DataTable GetRoute(RouteItem routeItem, List<int> linkIds = null)
        {
            RouteItem = routeItem;
            RouteParam routeParam = new RouteParam
            {
                Query =
                {
                    TransId = routeItem.TransId,
                    InTransId = linkIds,
                    Type = routeItem.SubmitType,
                    Stage = routeItem.Stage,
                    Flow = routeItem.FlowType
                },
                JoinType = BaseParam.JoinTypes.FullJoin,
                Emp = new EmpItem(),

                TableName = TableName
            };

            // The handler is constructed with the literal CL_APPROVAL, so overriding TableName
            // changes only routeParam.TableName.
            DataTable dt = new RouteHandler(CredentialToken, "CL_APPROVAL").Get(routeParam);
            // A null or empty result triggers exactly one retry with an empty type, and that
            // second result is returned as it is, even if it is also empty.
            if (dt == null || dt.Rows.Count < 1)
            {
                routeParam.Query.Type = "";
                dt = new RouteHandler(CredentialToken, "CL_APPROVAL").Get(routeParam);
            }

            return dt;
        }
    }
}
