/*
 * Reads casual labour approval route rows through a RouteHandler bound to the CL_APPROVAL table,
 * as an inner join filtered by transaction, linked Ids, submit type, stage and flow. When the
 * lookup for the given submit type finds nothing, it runs the same lookup again without a type.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.CasualLabour.Managers.Approval
{
    public class CasualLabourRouteManager : RouteManager
    {
        public CasualLabourToken CasualLabourToken { get; set; }

        //constructor
        public CasualLabourRouteManager(CredentialToken credentialToken) : base(credentialToken) { }
        public CasualLabourRouteManager(CredentialToken credentialToken, CasualLabourToken casualLabourToken, RouteItem routeItem = null) : base(credentialToken, casualLabourToken, routeItem)
        {
            CasualLabourToken = casualLabourToken;
        }

        public override string TableName { get; set; } = "CL_APPROVAL";

        public DataTable GetRoute(RouteItem routeItem, List<int> linkIds = null)
        {
            // The requested route is stored on the manager before the query, so it stays set even
            // when no rows come back.
            RouteItem = routeItem;
            RouteParam param = new RouteParam
            {
                Query =
                {
                    TransId = routeItem.TransId.ToIntNull(),
                    InTransId = linkIds,
                    Type = routeItem.SubmitType,
                    Stage = routeItem.Stage,
                    Flow = routeItem.FlowType
                },
                JoinType = RouteParam.JoinTypes.Inner,
                Emp = new EmpItem(),
                TableName = TableName
            };
            // The handler is given the literal table name while the param uses TableName, so
            // overriding TableName changes only the param.
            RouteHandler rHandler = new RouteHandler(CredentialToken, "CL_APPROVAL");
            DataTable dt = rHandler.Get(param);
            //get apply link
            if (dt == null || dt.Rows.Count < 1)
            {
                // When no rows match the given SubmitType, the same query runs again with Type
                // cleared. That second result is returned even when it is also null or empty.
                param.Query.Type = "";
                dt = rHandler.Get(param);
            }
            return dt;
        }
    }
}
