/*
 * Serves the QUERYHD table, keyed by CODE. The overrides turn a QueryHdParam into a column list,
 * an optional CODE clause and a fixed CODE ordering. Delete builds its own statement and runs it
 * through the helper from DbHelperFactory.Instance.
 */
using System.Collections.Generic;
using Lorrerex.Data.Helpers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class QueryHdAdapter : BaseAdapter
    {
        public override string TableName { get { return "QUERYHD"; } }

        public QueryHdAdapter(DbPointer dbPointer) : base(dbPointer) { }

        /// <summary>
        /// Fields other than the two distinct-code choices keep "*". DESC is bracketed because it
        /// is a keyword.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            QueryHdParam param = (QueryHdParam)iparam;
            string fieldNames = "*";
            switch (param.Field)
            {
                case QueryHdParam.Fields.DistinctCode:
                    fieldNames = "distinct CODE \n";
                    break;
                case QueryHdParam.Fields.DistinctCodeDesc:
                    fieldNames = "distinct CODE,CODE as [DESC] \n";
                    break;
            }
            return fieldNames;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            QueryHdParam param = (QueryHdParam)iparam;
            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
        }
        /// <summary>
        /// Always sorts by CODE; the parameter's own ordering choice is not read.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            QueryHdParam param = (QueryHdParam)iparam;
            string orderBy = "CODE";
            return orderBy;
        }

        #region - Methods ..
        /// <summary>
        /// Delete query
        /// </summary>
        /// <param name="isWithTrans"></param>
        /// <param name="code"></param>
        /// <returns></returns>
        public int Delete(bool isWithTrans, string code)
        {
            // An empty code returns -1, so no delete runs without a where clause. Past this guard
            // the code is always set, so both later checks always pass. The dictionary key carries
            // ParamSyntax to match the marker written into the SQL.
            if (string.IsNullOrEmpty(code))
            {
                return -1;
            }
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(code)) conditions.Add(DbConnToken.ParamSyntax + "CODE", code);

            string sql = "delete from QUERYHD ";
            if (!string.IsNullOrEmpty(code)) sql = sql + " where CODE =" + DbConnToken.ParamSyntax + "CODE";

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var result = dbHelper.ExecuteNonQuery(sql, conditions);
            return result;
        }
        /// <summary>
        /// Get table name
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string GetTableName(string tableName)
        {
            // Falls back to QUERYHD when no name is given.
            string tblName = !string.IsNullOrEmpty(tableName) ? tableName : "QUERYHD";
            return tblName;
        }
        #endregion
    }
}
