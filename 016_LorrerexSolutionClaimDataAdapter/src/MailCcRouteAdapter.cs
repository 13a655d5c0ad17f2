/*
 * Maps MailCcRouteParam filters onto CLM_MAIL_CC_ROUTE for the shared BaseAdapter query flow, and
 * adds GetCcs, which looks up CC values through route links. GetField, GetQuery and GetOrderBy
 * each cast the incoming IParam to MailCcRouteParam, so passing another param type throws
 * InvalidCastException. GetQuery adds fragments in pairs: the name after {0} in each SQL fragment
 * must equal the key it adds to conditions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;
using System.Data;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    public sealed class MailCcRouteAdapter : BaseAdapter
    {
        private string _tableName = "CLM_MAIL_CC_ROUTE";

        public MailCcRouteAdapter(DbPointer dbPointer)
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
            var param = (MailCcRouteParam)iparam;
            // Field values other than Default keep the plain "*". Default selects the same columns
            // with a trailing newline.
            string selectField = "*";

            switch (param.Field)
            {
                case (MailCcRouteParam.Fields.Default):
                    selectField = "*\n";
                    break;
            }
            return selectField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            MailCcRouteParam param = (MailCcRouteParam)iparam;
            
            // Each filter applies only when set. Dictionary.Add throws if conditions already holds
            // the same key.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (param.Query.LinkId.HasValue)
            {
                conditions.Add("LINK_ID", param.Query.LinkId);
                queries.Add("LINK_ID={0}LINK_ID \n");
            }

            // IsNullOrEmpty means an empty ClaimCode or Event adds no filter here, unlike GetCcs,
            // which still filters on an empty claimCode.
            if (!string.IsNullOrEmpty(param.Query.ClaimCode))
            {
                conditions.Add("CLAIM_CODE", param.Query.ClaimCode);
                queries.Add("CLAIM_CODE={0}CLAIM_CODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Event))
            {
                conditions.Add("EVENT", param.Query.Event);
                queries.Add("EVENT={0}EVENT \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            MailCcRouteParam param = (MailCcRouteParam)iparam;
            // Any OrderBy other than Default returns an empty string.
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case (MailCcRouteParam.OrderBys.Default):
                    orderBy = "ID \n";
                    break;
            }
            return orderBy;
        }

        /// <summary>
        /// Joins CC detail rows to routes by LINK_ID and returns the distinct CC values. It returns
        /// null rather than an empty list when nothing matches. The table names are written out, so
        /// TableName is not used here.
        /// </summary>
        public List<string> GetCcs(string claimCode, int? eventId, int? level)
        {
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            // The claim filter falls back to generic routes. If CLM_MAIL_ROUTE has any row for
            // claimCode, rows with that code match; otherwise only rows whose CLAIM_CODE is empty
            // match. For example, a code with no route rows of its own gets the routes stored
            // under ''. The value is bound under two keys, one for each place it appears, and the
            // existence check ignores event and level.
            if (claimCode != null)
            {
                conditions.Add("CLAIM_CODE", claimCode);
                conditions.Add("CLAIM_CODE_VALUE", claimCode);
                queries.Add("C.CLAIM_CODE=(case when exists (select CLAIM_CODE from CLM_MAIL_ROUTE where CLAIM_CODE = {0}CLAIM_CODE) then {0}CLAIM_CODE_VALUE else '' end) \n");
            }
            if (eventId.HasValue)
            {
                conditions.Add("EVENT", eventId);
                queries.Add("C.EVENT={0}EVENT \n");
            }
            if (level.HasValue)
            {
                conditions.Add("LEVEL", level);
                queries.Add("C.LEVEL={0}LEVEL \n");
            }
            string strSql = string.Format("select {0} from {1} {2}", "* \n", "CLM_MAIL_CC_DTL T join CLM_MAIL_ROUTE C on T.LINK_ID=C.LINK_ID \n", JoinQuery(queries, ""));
            var dtl = Open(strSql, "MailCcRouteData", conditions);
            if (dtl != null && dtl.Rows.Count > 0) return dtl.Rows.Cast<DataRow>().Select(dr => dr["CC"].ToTrim()).Distinct().ToList();
            return null;
        }
    }
}
