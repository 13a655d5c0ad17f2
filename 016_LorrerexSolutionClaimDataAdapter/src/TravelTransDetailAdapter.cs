/*
 * Maps TravelTransDetailParam onto TRV_TRANS_DTL for ID filtering and ordering. It also adds Get,
 * which builds its own select on the same table by transaction number and record id. Get reads
 * TableName, so a changed table name applies there as well.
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
    public sealed class TravelTransDetailAdapter : BaseAdapter
    {
        private string _tableName = "TRV_TRANS_DTL";

        public TravelTransDetailAdapter(DbPointer dbPointer)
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

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            TravelTransDetailParam param = (TravelTransDetailParam)iparam;
            
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            TravelTransDetailParam param = (TravelTransDetailParam)iparam;
            string orderBy = string.Empty;
            switch (param.OrderBy)
            {
                case (TravelTransDetailParam.OrderBys.Default):
                    orderBy = "ID \n";
                    break;
            }
            return orderBy;
        }

        /// <summary>
        /// Returns the DataTable from Open, named by tableName (null by default). With neither
        /// transNo nor recordId set, no filter is added and every row is read.
        /// </summary>
        public System.Data.DataTable Get(string[] fields, string transNo, string recordId, string category, string tableName = null)
        {
            // A null or empty fields array selects CLM.*; otherwise the names are joined, so
            // ["TRANS_NO","AMOUNT"] gives "TRANS_NO,AMOUNT". The table is aliased CLM, so names
            // may be qualified with it.
            string getDtlField = (fields != null && fields.Length > 0) ? string.Join(",", fields) + " \n" : "CLM.* \n";
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            List<string> queries = new List<string>();
            // With a category, an extra SORT_NO1 column looks up the TRV_SETTING sort number for
            // each row's SUBCODE under that claim code. Its parameter marker is written with
            // DbConnToken.ParamSyntax directly, since it goes into the select list rather than
            // through queries.
            if (!string.IsNullOrEmpty(category))
            {
                conditions.Add("CATEGORY", category);
                getDtlField += ",(select SORT_NO from TRV_SETTING where CLM.SUBCODE=SUB_CLAIM AND CLAIM_CODE=" + DbConnToken.ParamSyntax + "CATEGORY) AS SORT_NO1 \n";
            }
            if (!string.IsNullOrEmpty(transNo))
            {
                conditions.Add("TRANS_NO", transNo);
                queries.Add("TRANS_NO={0}TRANS_NO \n");
            }
            if (!string.IsNullOrEmpty(recordId))
            {
                conditions.Add("REC_ID", recordId);
                queries.Add("REC_ID={0}REC_ID \n");
            }

            // Rows are always sorted by SORT_NO, then SUBCODE, then REC_ID; SORT_NO1 is not part
            // of the ordering.
            string strSql = string.Format("select {0} from {1} CLM {2} {3}", getDtlField, TableName, JoinQuery(queries, ""), "order by SORT_NO,SUBCODE,REC_ID \n");
            return this.Open(strSql, tableName, conditions);
        }
    }
}
