/*
 * Manages GL account codes, stored as rows of the shared CODE table whose CATEGORY is 'ACC'. Get
 * loads all such rows, ordered by CODE, into the connection's "dt" table and returns it. Update
 * rewrites the editable columns of one row by ID. Insert always writes the category and adds only
 * the optional columns that have values. Delete removes a row by ID alone, without checking its
 * category.
 */
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class GlAccountCodeAdapter : BaseAdapter
    {
        #region Query Parameter  Structure

        public class Query
        {
            public string Category;
        }

        #endregion

        #region Paramter Structure

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }
        #endregion

        /// <summary>
        /// The category filter is fixed in the SQL, so the parameter dictionary stays empty;
        /// returns null with ErrMsg set when the read fails.
        /// </summary>
        public DataTable Get(ref DbConnect dbConn, Parameter prm)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>();
            // DESC is bracketed because it is an SQL keyword.
            string sSql = @"SELECT CATEGORY,ID,CODE,[DESC],MAPCLAIM,N1CLAIM,FLOW_GROUP FROM CODE WHERE CATEGORY='ACC' ORDER BY CODE ";

            if (!dbConn.OpenTable(sSql, false, "dt", dictParams))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dt"];
        }

        /// <summary>
        /// Item fields map to differently named columns: sClaimCode goes to MAPCLAIM, sSubClaim to
        /// N1CLAIM and sPrevAccountCode to FLOW_GROUP. CATEGORY is not changed.
        /// </summary>
        public bool Update(ref DbConnect dbConn, GlAccountCodeItem item)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>()
            {
                {"ID", item.Id},
                {"CODE", item.sCode},
                {"DESC", item.sDesc},
                {"MAPCLAIM", item.sClaimCode},
                {"N1CLAIM", item.sSubClaim},
                {"FLOW_GROUP", item.sPrevAccountCode},
            };

            string sSql = "update CODE set CODE=" + dbConn.ParamSyntax + "CODE"
                        + ", [DESC]=" + dbConn.ParamSyntax + "DESC"
                        + ", MAPCLAIM=" + dbConn.ParamSyntax + "MAPCLAIM"
                        + ", N1CLAIM=" + dbConn.ParamSyntax + "N1CLAIM"
                        + ", FLOW_GROUP=" + dbConn.ParamSyntax + "FLOW_GROUP"
                        + " where ID=" + dbConn.ParamSyntax + "ID";

            object[] ret = new object[3] { true, item, "Update GL Account Code" };
            if (!dbConn.ExecuteNonQuery(sSql, false, dictParams, ret))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each optional column is added only when its value is non-empty, and each fragment starts
        /// with a comma so it follows CATEGORY. For example, with only sCode and sDesc set the
        /// statement becomes "insert into CODE (CATEGORY,CODE,[DESC]) values
        /// (&lt;p&gt;CATEGORY,&lt;p&gt;CODE,&lt;p&gt;DESC)". Returns the connection result without
        /// setting ErrMsg.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, GlAccountCodeItem item)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>
            {
                { "CATEGORY", "ACC" }
            };
            string sFields = string.Empty;
            string sValues = string.Empty;
            if (!string.IsNullOrEmpty(item.sCode))
            {
                dictParams.Add("CODE", item.sCode);
                sFields += ",CODE";
                sValues += "," + dbConn.ParamSyntax + "CODE";
            }
            if (!string.IsNullOrEmpty(item.sDesc))
            {
                dictParams.Add("DESC", item.sDesc);
                sFields += ",[DESC]";
                sValues += "," + dbConn.ParamSyntax + "DESC";
            }
            if (!string.IsNullOrEmpty(item.sClaimCode))
            {
                dictParams.Add("MAPCLAIM", item.sClaimCode);
                sFields += ",MAPCLAIM";
                sValues += "," + dbConn.ParamSyntax + "MAPCLAIM";
            }
            if (!string.IsNullOrEmpty(item.sSubClaim))
            {
                dictParams.Add("N1CLAIM", item.sSubClaim);
                sFields += ",N1CLAIM";
                sValues += "," + dbConn.ParamSyntax + "N1CLAIM";
            }
            if (!string.IsNullOrEmpty(item.sPrevAccountCode))
            {
                dictParams.Add("FLOW_GROUP", item.sPrevAccountCode);
                sFields += ",FLOW_GROUP";
                sValues += "," + dbConn.ParamSyntax + "FLOW_GROUP";
            }

            string sSql = "insert into CODE (CATEGORY{0}) values (" + dbConn.ParamSyntax + "CATEGORY{1})";
            sSql = string.Format(sSql, sFields, sValues);

            return dbConn.ExecuteNonQuery(sSql, false, dictParams);
        }

        /// <summary>
        /// Returns the connection result directly, without copying ErrMsg.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, int id)
        {
            Dictionary<string, object> dictParams = new Dictionary<string, object>()
            {
                {"ID", id}
            };

            string sSql = "DELETE FROM CODE WHERE ID = " + dbConn.ParamSyntax + "ID";
            return dbConn.ExecuteNonQuery(sSql, false, dictParams);
        }
    }
}
