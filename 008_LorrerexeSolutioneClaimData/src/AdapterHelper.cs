/*
 * Creates the database adapter that matches the configured source and builds SQL where clauses.
 * InitializeDataAdapter picks an adapter through SwitchDbType, takes the column list from the type
 * of a given object, passes the SQL and table info to the adapter, and returns the first table's
 * default view through dv. JoinQuery turns a list of conditions containing placeholders into one
 * where clause.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class AdapterHelper
    {
        public void InitializeDataAdapter(ref DbConnect dbconn, ref IAdapter dataAdapter, ref DataView dv,
            string[] sPrimaryColumns, string sTableName, object obj, string sSql, params object[] objExcludeColumn)
        {
            SwitchDbType(ref dbconn, ref dataAdapter, dbconn.DbSource);
            TableInfo tblInfo = new TableInfo();
            tblInfo.TableName = sTableName;
            tblInfo.PrimaryColumns = sPrimaryColumns;

            List<string> columns = new List<string>(Helper.GetColumns(obj.GetType()).ToArray());
            // Each exclusion is converted with ToString and trimmed before removal. List.Remove
            // drops only the first matching name and ignores names that are not in the list.
            if (objExcludeColumn != null && objExcludeColumn.Length > 0)
            {
                for (int x = 0; x < objExcludeColumn.Length; x++)
                    columns.Remove(objExcludeColumn[x].ToString().Trim());
            }
            tblInfo.Columns = columns.ToArray();
            dataAdapter.SetAdapter(sSql, tblInfo);
            dv = dataAdapter.DS.Tables[0].DefaultView;
        }

        public static void SwitchDbType(ref DbConnect dbconn, ref IAdapter adp, int iDbSource)
        {
            switch (iDbSource)
            {
                case DBSource.MSSQL:
                    adp = new SqlAdapter(dbconn.dbConn);
                    break;
                case DBSource.Advantage:
                    adp = new AdsAdapter(dbconn.dbConn);
                    break;
                // For any other source, adp is left as passed in, so the caller's adapter keeps
                // its previous value.
                default:
                    break;
            }
        }

        public static string JoinQuery(ref DbConnect dbConn, List<string> queries, string alias = "")
        {
            if (!string.IsNullOrEmpty(alias))
            {
                // Prefixing changes the caller's list in place. For example, alias "t" turns "ID =
                // {0}ID" into "t.ID = {0}ID".
                for (int i = 0; i < queries.Count; i++)
                    queries[i] = string.Format("{0}.{1}", alias, queries[i]);
            }

            // The {0} placeholder in each condition is replaced with ParamSyntax. An empty list
            // yields an empty string rather than a bare " where ".
            return (queries.Any())
                        ? " where " + string.Format(string.Join(" and ", queries.ToArray()), dbConn.ParamSyntax)
                        : "";
        }
    }
}
