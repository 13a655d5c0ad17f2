/*
 * Maps PublicParam onto the [PUBLIC] table: it selects the period, date, description and state
 * columns, filters by ID or date, and orders by ID. The table name is stored with its brackets, so
 * anything reading TableName gets the bracketed form.
 */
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
    public sealed class PublicAdapter : BaseAdapter
    {
        private string _tableName = "[PUBLIC]";

        public PublicAdapter(DbPointer dbPointer)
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
            var param = (PublicParam)iparam;
            // The columns are named explicitly, and DATE and DESC are bracketed as keywords. Other
            // Field values select "*".
            string selectField = "*";

            switch (param.Field)
            {
                case (PublicParam.Fields.Default):
                    selectField = "ID,FINPERIOD,[DATE],[DESC],STATE \n";
                    break;
            }
            return selectField;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            PublicParam param = (PublicParam)iparam;
            
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (param.Query.Date.HasValue)
            {
                // Date is compared by equality against the bound value, not as a range.
                conditions.Add("DATE", param.Query.Date);
                // The DATE column is bracketed here, as in the field list.
                queries.Add("[DATE]={0}DATE \n");
            }

        }

        public override string GetOrderBy(IParam iparam)
        {
            PublicParam param = (PublicParam)iparam;
            // Unmapped OrderBy values return an empty string.
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case (PublicParam.OrderBys.Default):
                    orderBy = "ID \n";
                    break;
            }
            return orderBy;
        }
    }
}
