/*
 * Maps MailRouteParam onto CLM_MAIL_ROUTE: it selects the route columns, filters by id, event,
 * level and claim code, and sorts by ID or level. GetQuery builds SQL fragments paired with
 * parameter keys in conditions. The ExistClaimCode filter uses the same claim-code fallback as
 * MailCcRouteAdapter.GetCcs, but limited to one event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class MailRouteAdapter : BaseAdapter
    {
        private string _tableName = "CLM_MAIL_ROUTE";

        public MailRouteAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
            
        }


        public override string TableName
        {
            get
            {
                return _tableName;
            }
            set
            {
                _tableName = value;
            }
        }

        public override string GetField(IParam iparam)
        {
            var param = (MailRouteParam)iparam;
            string selectField = "*";

            switch (param.Field)
            {
                case (MailRouteParam.Fields.Default):
                    // LEVEL is bracketed here and in the filter and the sort, so the column name
                    // is not read as a keyword.
                    selectField = "ID,EVENT,CLAIM_CODE,[LEVEL],LINK_ID,ALERT,ROUTE_TO_APPLICANT,ROUTE_TO_PREV_LEVEL,ROUTE_TO_CURR_LEVEL,ROUTE_TO_NEXT_LEVEL \n";
                    break;
            }
            return selectField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MailRouteParam param = (MailRouteParam)iparam;
            
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (param.Query.Event.HasValue)
            {
                conditions.Add("EVENT", param.Query.Event);
                queries.Add("EVENT={0}EVENT \n");
            }

            if (param.Query.Level.HasValue)
            {
                conditions.Add("LEVEL", param.Query.Level);
                queries.Add("[LEVEL]={0}LEVEL \n");
            }

            // ClaimCode is checked only for null, so an empty string still filters for rows with
            // an empty CLAIM_CODE.
            if (param.Query.ClaimCode != null)
            {
                conditions.Add("CLAIM_CODE", param.Query.ClaimCode);
                queries.Add("[CLAIM_CODE]={0}CLAIM_CODE \n");
            }
            
            // With ExistClaimCode set, rows match that code when CLM_MAIL_ROUTE has a row with it
            // for the param's Event; otherwise rows with an empty CLAIM_CODE match. Event is
            // written into the SQL text as its string form, so Event=3 gives EVENT=3 in the
            // subquery. The code value is bound under two keys, one for each use.
            if (param.Query.ExistClaimCode != null)
            {
                conditions.Add("EXIST_CLAIM_CODE", param.Query.ExistClaimCode);
                conditions.Add("EXIST_CLAIM_CODE_VALUE", param.Query.ExistClaimCode);
                queries.Add("CLAIM_CODE=(case when exists (select CLAIM_CODE from CLM_MAIL_ROUTE where CLAIM_CODE = {0}EXIST_CLAIM_CODE and EVENT=" + param.Query.Event + ") then {0}EXIST_CLAIM_CODE_VALUE else '' end) \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            MailRouteParam param = (MailRouteParam)iparam;
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case (MailRouteParam.OrderBys.Default):
                    orderBy = "ID \n";
                    break;
                // Level sorting puts routes in ascending [LEVEL] order. Other unmapped values
                // return an empty string.
                case (MailRouteParam.OrderBys.Level):
                    orderBy = "[LEVEL] \n";
                    break;
            }
            return orderBy;
        }

    }
}
