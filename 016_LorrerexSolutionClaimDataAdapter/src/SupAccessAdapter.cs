/*
 * Maps SupAccessParam onto CLM_SUP_ACCESS with three column modes: the plain access rows, a single
 * computed STATUSTYPE, or the distinct claim codes. GetQuery adds filters by ID, by claim code
 * (with a fallback to rows that have no code) and by level. Each fragment is paired with its
 * parameter in conditions.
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
    public sealed class SupAccessAdapter : BaseAdapter
    {
        private string _tableName = "CLM_SUP_ACCESS";

        public SupAccessAdapter(DbPointer dbPointer)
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
            var param = (SupAccessParam)iparam;
            string selectField = "*";

            switch (param.Field)
            {
                case SupAccessParam.Fields.Default:
                    selectField = "ID,CLAIM_CODE,[LEVEL],EDITABLE \n";
                    break;
                case SupAccessParam.Fields.StatusType:
                    // STATUSTYPE summarises EDITABLE. count(distinct) ignores NULL, so when the
                    // filtered rows hold exactly one non-null value, the result is 0 if the row
                    // read by top 1 has EDITABLE=0 and 1 otherwise. With no value or several
                    // values, it is 3 if that row's EDITABLE is NULL and 2 otherwise. The inner
                    // top 1 selects read CLM_SUP_ACCESS without the query filters or an ORDER BY.
                    selectField = "case when count(distinct(EDITABLE))=1 then (select top 1 case when EDITABLE=0 then 0 else 1 end from CLM_SUP_ACCESS) else (select top 1 case when EDITABLE is null then 3 else 2 end from CLM_SUP_ACCESS) end as STATUSTYPE \n";
                    break;
                case SupAccessParam.Fields.GroupClaimCode:
                    selectField = "distinct CLAIM_CODE \n";
                    break;
            }
            return selectField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            SupAccessParam param = (SupAccessParam)iparam;
            
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            if (param.Query.ClaimCode!=null)
            {
                conditions.Add("CLAIM_CODE", param.Query.ClaimCode);
                queries.Add("CLAIM_CODE={0}CLAIM_CODE \n");
            }
            // ExistClaimCode keeps rows with that code when any exist. Otherwise it keeps rows
            // whose CLAIM_CODE is NULL or empty, because isnull maps NULL to ''. It reuses the
            // CLAIM_CODE key, so also setting ClaimCode makes Dictionary.Add throw.
            if (!string.IsNullOrEmpty(param.Query.ExistClaimCode))
            {
                conditions.Add("CLAIM_CODE", param.Query.ExistClaimCode);
                conditions.Add("EXIST_CLAIM_CODE", param.Query.ExistClaimCode);
                queries.Add("(isnull(CLAIM_CODE,'')=(case when (select count(*) from CLM_SUP_ACCESS where CLAIM_CODE={0}CLAIM_CODE)>0 then {0}EXIST_CLAIM_CODE else '' end)) \n");
            }
            // LEVEL is bracketed as in the field list.
            if (param.Query.Level.HasValue)
            {
                conditions.Add("LEVEL", param.Query.Level);
                queries.Add("[LEVEL]={0}LEVEL \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            SupAccessParam param = (SupAccessParam)iparam;
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                // AutoId sorts by AUTOID, which the Default field list does not select. Default
                // sorts by claim code and then level; other values return an empty string.
                case (SupAccessParam.OrderBys.AutoId):
                    orderBy = "AUTOID \n";
                    break;
                case Core.Params.SupAccessParam.OrderBys.Default:
                    orderBy = "CLAIM_CODE,[LEVEL] \n";
                    break;
            }
            return orderBy;
        }

    }
}
