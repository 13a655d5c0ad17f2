/*
 * Reads and deletes rows of the QUERY table, where rows sharing a CODE hold the pieces that
 * GetExpession joins into one text in ID order. The overrides turn a QueryParam into a column
 * list, where clauses with matching conditions entries, and an ordering. Delete and GetExpession
 * instead build complete SQL themselves. They prefix their dictionary keys with
 * DbConnToken.ParamSyntax and run the statement through the helper returned by
 * DbHelperFactory.Instance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class QueryAdapter : BaseAdapter
    {
        public override string TableName { get { return "QUERY"; } }

        public QueryAdapter(DbPointer dbPointer):base(dbPointer){}

        /// <summary>
        /// Basic lists every column GetExpession reads. The DistinctCode choices return each code
        /// once, and the second also aliases it as DESC, which is bracketed because DESC is a
        /// keyword.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            QueryParam queryParam = (QueryParam)iparam;
            string fieldNames = "*";
            switch (queryParam.Field)
            {
                case QueryParam.Fields.DistinctCode:
                    fieldNames = "distinct CODE \n";
                    break;
                case QueryParam.Fields.DistinctCodeDesc:
                    fieldNames = "distinct CODE,CODE as [DESC] \n";
                    break;
                case QueryParam.Fields.Basic:
                    fieldNames = "CODE,ID,RELATION,FIELD,OP,VALUE,TYPE,STATUS,STATUS2 \n";
                    break;
            }
            return fieldNames;
        }

        /// <summary>
        /// InCode builds one numbered parameter per entry. For ["A","B"] it adds CODE_0 and CODE_1
        /// to conditions and the clause CODE in (PCODE_0,PCODE_1), where P is ParamSyntax written
        /// out directly rather than through the {0} marker. A null or empty InCode adds nothing.
        /// </summary>
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            QueryParam queryParam = (QueryParam)iparam;
            if (!string.IsNullOrEmpty(queryParam.Query.Code))
            {
                conditions.Add("CODE", queryParam.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }
            if ((queryParam.Query.InCode != null) && (queryParam.Query.InCode.Count > 0))
            {
                string temp = "";
                for (int i = 0; i < queryParam.Query.InCode.Count; i++)
                {
                    if (temp.Equals("")) temp = DbConnToken.ParamSyntax + "CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    else temp = temp + "," + DbConnToken.ParamSyntax + "CODE_" + i.ToString(CultureInfo.InvariantCulture);
                    conditions.Add("CODE_" + i.ToString(CultureInfo.InvariantCulture), queryParam.Query.InCode[i].ToTrim());
                }
                queries.Add("CODE in (" + temp + ")  \n");
            }
        }
        /// <summary>
        /// Defaults to ID; only OrderBys.Code sorts by CODE instead.
        /// </summary>
        public override string GetOrderBy(IParam iparam)
        {
            QueryParam queryParam = (QueryParam)iparam;

            string orderBy = "ID";
            switch (queryParam.OrderBy)
            {
                case QueryParam.OrderBys.Code:
                    orderBy = "CODE";
                    break;
            }
            return orderBy;
        }
        #region - Methods ..
        /// <summary>
        /// Delete query
        /// </summary>
        /// <param name="isWithTrans"></param>
        /// <param name="code"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public int Delete(bool isWithTrans, string code, string ids = null)
        {
            // With neither a code nor ids there is no where clause to build, so the method returns
            // -1 without running an unfiltered delete.
            if (string.IsNullOrEmpty(code) && string.IsNullOrEmpty(ids))
            {
                return -1;
            }
            Dictionary<string, object> conditions = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(code)) conditions.Add(DbConnToken.ParamSyntax + "CODE", code);

            string sql = "delete from QUERY ";
            if (!string.IsNullOrEmpty(code)) sql = sql + " where CODE =" + DbConnToken.ParamSyntax + "CODE";
            if (!string.IsNullOrEmpty(ids))
            {
                // The IndexOf check chooses " and " when the CODE clause is already present.
                // Example, with P standing for ParamSyntax: code "Q1" and ids "3, 5" give delete
                // from QUERY where CODE =PCODE and ID in (PID_0,PID_1), with ID_0 = "3" and ID_1 =
                // "5" after Trim.
                sql += sql.IndexOf("where", StringComparison.InvariantCultureIgnoreCase) > -1 ? " and " : " where ";
                string[] idList = ids.Split(',');
                string temp = "";
                for (int i = 0; i < idList.Length; i++)
                {
                    string paramName = DbConnToken.ParamSyntax + "ID_" + i.ToString(CultureInfo.InvariantCulture);
                    temp = temp.Equals("") ? paramName : temp + "," + paramName;
                    conditions.Add(paramName, idList[i].Trim());
                }
                sql = sql + " ID in (" + temp + ")";
            }

            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            var result = dbHelper.ExecuteNonQuery(sql, conditions);
            return result;
        }
        /// <summary>
        /// Returns an empty string for a null or empty code, and also when the code has no rows.
        /// </summary>
        public string GetExpession(string queryCode)
        {
            if (string.IsNullOrEmpty(queryCode)) return string.Empty;
            string sql = string.Format("select CODE,ID,RELATION,FIELD,OP,VALUE,TYPE,STATUS,STATUS2 from {0} where CODE = {1}CODE order by ID", TableName, DbConnToken.ParamSyntax);
            Dictionary<string, object> conditions = new Dictionary<string, object>() { { DbConnToken.ParamSyntax + "CODE", queryCode } };
            var dbHelper = DbHelperFactory.Instance(DbConnToken);
            DataTable dt = dbHelper.OpenTable(sql, "temp", conditions);
            string text = string.Empty;
            string suffix = string.Empty;
            foreach (DataRow dr in dt.Rows)
            {
                string relation = dr["RELATION"].ToTrim();
                string field = dr["FIELD"].ToTrim();
                string op = dr["OP"].ToTrim();
                string value = dr["VALUE"].ToTrim();
                string type = dr["TYPE"].ToTrim();
                string status = dr["STATUS"].ToTrim();
                string status2 = dr["STATUS2"].ToTrim();
                // TYPE "A" wraps VALUE in single quotes; any other type leaves it bare. For
                // example, a row with FIELD AGE, OP >, VALUE 30, TYPE N, RELATION AND and empty
                // STATUS and STATUS2 adds AGE > 30 AND, separated by spaces.
                string cSuffix = type == "A" ? "'" : "";

                // Each row is appended to the text, so all rows appear in ID order in the
                // result.
                text += string.Format(" {0} {1} {2} {3} {4} {5} {6} {7}",
                    status, field, op, cSuffix, value, cSuffix, status2, relation);
            }
            return text;
        }
        /// <summary>
        /// Get table name
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public string GetTableName(string tableName)
        {
            // Falls back to QUERY when no name is given.
            string tblName = !string.IsNullOrEmpty(tableName) ? tableName : "QUERY";
            return tblName;
        }
        #endregion
    }
}
