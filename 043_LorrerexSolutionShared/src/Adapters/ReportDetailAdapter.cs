/*
 * Builds SQL pieces for the REPORTDETAIL table and runs two operations on it directly: a
 * parameterized delete, and a lookup that turns one report's detail rows into a filter expression.
 * GetField, GetQuery and GetOrderBy each cast the incoming param to ReportDetailParam and return
 * fragments for the base adapter to put together. Delete and GetExpession instead write their own
 * SQL and execute it through the helper from DbHelperFactory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

#pragma warning disable CS1591

namespace Lorrerex.Solution.Shared.Adapters
{
    public class ReportDetailAdapter : BaseAdapter
    {
        public ReportDetailAdapter(DbPointer dbPointer) : base(dbPointer)
        {
        }

        public override string TableName => "REPORTDETAIL";

        /// <summary>
        /// Returns a distinct REPORTID when the field is DistinctReportId, and "*" for every other
        /// field choice.
        /// </summary>
        public override string GetField(IParam iparam)
        {
            var param = (ReportDetailParam)iparam;
            const string str = "*";
            switch (param.Field)
            {
                case ReportDetailParam.Fields.DistinctReportId:
                    return "distinct REPORTID \n";
            }
            return str;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (ReportDetailParam)iparam;
            // A ReportId of 0 means no filter, so nothing is added; otherwise the fragment puts a
            // {0} placeholder before REPORTID, the same name as the conditions key.
            if (param.Query.ReportId != 0)
            {
                conditions.Add("REPORTID", param.Query.ReportId);
                queries.Add("REPORTID={0}REPORTID \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (ReportDetailParam)iparam;
            var orderBy = String.Empty;
            switch (param.OrderBy)
            {
                case ReportDetailParam.OrderBys.ReportId:
                    return "REPORTID";
            }
            // An OrderBy value that is not recognized gives an empty string rather than a column.
            return orderBy;
        }

        /// <summary>
        /// Deletes by report, by a comma-separated list of ID values, or by both joined with AND,
        /// and returns the helper's ExecuteNonQuery result; with neither given it returns -1
        /// without touching the database.
        /// </summary>
        public int Delete(bool isWithTrans, int reportId, string arrIds = null)
        {
            if (reportId == 0 && String.IsNullOrEmpty(arrIds))
                return -1;
            var conditions = new Dictionary<string, object>();
            // Here the condition keys carry DbConnToken.ParamSyntax themselves, so they match the
            // placeholders written into this SQL.
            if (reportId != 0) conditions.Add(DbConnToken.ParamSyntax + "REPORTID", reportId);

            string sql = $"delete from {TableName} ";
            if (reportId != 0) sql = sql + " where REPORTID =" + DbConnToken.ParamSyntax + "REPORTID";
            if (!String.IsNullOrEmpty(arrIds))
            {
                // Chooses the connector by looking for an existing where, so the ID list either
                // follows the REPORTID test with and or stands alone after where.
                sql += sql.IndexOf("where", StringComparison.InvariantCultureIgnoreCase) > -1 ? " and " : " where ";
                var ids = arrIds.Split(',');
                var strInBlock = "";
                for (var i = 0; i < ids.Length; i++)
                {
                    var idParam = DbConnToken.ParamSyntax + "ID_" + i.ToString(CultureInfo.InvariantCulture);
                    strInBlock += (i == 0 ? "" : ",") + idParam;
                    int id;
                    // Each piece is trimmed, then bound as an int when it parses and as the
                    // trimmed text otherwise; e.g. "5, x" binds ID_0 to 5 and ID_1 to "x".
                    conditions.Add(idParam, int.TryParse(ids[i].Trim(), out id) ? (object)id : ids[i].Trim());
                }
                sql = sql + " ID in (" + strInBlock + ")";
            }
            IDbHelper helper = DbHelperFactory.Instance(DbConnToken);
            var result = helper.ExecuteNonQuery(sql, conditions);
            return result;
        }

        /// <summary>
        /// Reads, in FIELDID order, the detail rows of the report whose REPORTNAME equals code, and
        /// concatenates one comparison per row. An empty code returns an empty string without
        /// running the query. A non-empty alias becomes an "alias." prefix on each column.
        /// </summary>
        public string GetExpession(string code, string alias = "")
        {
            string strCheck = String.Empty;
            if (!String.IsNullOrEmpty(alias))
                alias += ".";

            if (String.IsNullOrEmpty(code))
                return strCheck;
            var sql = $"select M.REPORTNAME,M.REPORTTYPE,C.REPORTID,C.FIELDID,C.TABLENAME,C.LEFTFLAG,C.COLUMNNAME,C.COLUMNDESCR,C.HEADER,C.OPERATEFLAG,C.FIELDTYPE,C.FIELDVALUE,C.RIGHTFLAG,C.RELTYPE,C.WIDTH from {TableName} C left join REPORTMAIN M on C.REPORTID=M.REPORTID where M.REPORTNAME = {DbConnToken.ParamSyntax}REPORTNAME order by C.FIELDID";
            var para = new Dictionary<string, object> { { DbConnToken.ParamSyntax + "REPORTNAME", code } };
            var helper = DbHelperFactory.Instance(DbConnToken);
            var dt = helper.OpenTable(sql, TableName, para);
            // FLOAT, INT and DECIMAL types, in any case, take no quotes; every other type, an
            // empty one included, has its value wrapped in single quotes.
            Func<string, string> getQuote = field =>
            {
                switch (field.ToUpper())
                {
                    case "FLOAT":
                    case "INT":
                    case "DECIMAL":
                        return "";
                    default:
                        return "'";
                }
            };
            foreach (DataRow row in dt.Rows)
            {
                var reltype = row["RELTYPE"].ToTrim();
                var columnname = row["COLUMNNAME"].ToTrim();
                var operateflag = row["OPERATEFLAG"].ToTrim();
                var fieldvalue = row["FIELDVALUE"].ToTrim();
                var fieldtype = row["FIELDTYPE"].ToTrim();
                var leftflag = row["LEFTFLAG"].ToTrim();
                var rightflag = row["RIGHTFLAG"].ToTrim();
                var quote = getQuote(fieldtype);
                // Only AND or OR survive as connectors; any other value is blanked, so that row
                // adds no joining word.
                if (reltype.ToUpper() != "AND" && reltype.ToUpper() != "OR")
                    reltype = "";

                // For example, alias "T" and a row with LEFTFLAG "(", COLUMNNAME AMT, OPERATEFLAG
                // ">", FIELDVALUE 100, FIELDTYPE INT and RELTYPE AND append " ( T.[AMT] > 100
                // AND".
                strCheck = strCheck + $" {leftflag} {alias}[{columnname}] {operateflag} {quote}{fieldvalue}{quote} {rightflag} {reltype}";
            }
            strCheck = strCheck.Trim();
            // The connector on the last row has nothing after it, so a trailing AND or OR is cut
            // from the finished expression.
            if (strCheck.EndsWith(" AND", StringComparison.OrdinalIgnoreCase))
                strCheck = strCheck.Remove(strCheck.Length - 3);
            else if (strCheck.EndsWith(" OR", StringComparison.OrdinalIgnoreCase))
                strCheck = strCheck.Remove(strCheck.Length - 2);
            return strCheck;
        }

        /// <summary>
        /// Falls back to this adapter's own table when no name is given.
        /// </summary>
        public string GetTableName(string tableName)
        {
            return !String.IsNullOrEmpty(tableName) ? tableName : TableName;
        }
    }
}
