/*
 * Reads and edits rows of the CODE table. GetGlCompany lists ID, CODE and MAPCLAIM, optionally for
 * one category. GetGlMapping always lists category PSS rows with N1CLAIM, N2CLAIM and METHOD as
 * well, sorted by CODE, and both getters read the result from dbDataSet under the name "dt".
 * UpdateGlCompany changes only MAPCLAIM, UpdateGlMapping rewrites five columns, Insert adds a PSS
 * row holding only the non-empty fields, and Delete removes a row by ID. The getters and updates
 * copy dbConn.ErrMsg into ErrMsg on failure; Insert and Delete return ExecuteNonQuery's result
 * directly.
 */
using System.Collections.Generic;
using System.Data;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;

using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data.Adapter
{
    public partial class GlCompanyMappingAdapter : BaseAdapter
    {
        /// <summary>
        /// A null or empty Category lists every CODE row; only GetGlCompany reads this field.
        /// </summary>
        public class Query
        {
            public string Category;
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        public DataTable GetGlCompany(ref DbConnect dbConn, Parameter prm)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>();
            string sSQL = "SELECT ID,CODE,MAPCLAIM FROM CODE ";

            if(!string.IsNullOrEmpty(prm.Query.Category))
            {
                htPrm.Add("CATEGORY", prm.Query.Category);
                // The category is bound as a parameter rather than concatenated into the statement
                // text.
                sSQL += " where CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";
            }

            if (dbConn.OpenTable(sSQL, false, "dt", htPrm) == false)
            {
                this.ErrMsg = dbConn.ErrMsg;
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dt"];
        }

        /// <summary>
        /// Ignores prm: the category is fixed in the statement text and htPrm stays empty.
        /// </summary>
        public DataTable GetGlMapping(ref DbConnect dbConn, Parameter prm)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>();
            string sSQL = "SELECT ID,CODE,MAPCLAIM,N1CLAIM,N2CLAIM,METHOD FROM CODE WHERE CATEGORY='PSS' ORDER BY CODE ";

            if (dbConn.OpenTable(sSQL, false, "dt", htPrm) == false)
            {
                this.ErrMsg = dbConn.ErrMsg;
                return null;
            }
            else
                return dbConn.dbDataSet.Tables["dt"];
        }

        /// <summary>
        /// Writes sMapCode into MAPCLAIM of the row with item.Id and leaves CODE, N1CLAIM, N2CLAIM
        /// and METHOD as they are.
        /// </summary>
        public bool UpdateGlCompany(ref DbConnect dbConn, GlCompanyMappingItem item)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() { 
                { "ID",item.Id},
                {"MAPCLAIM",item.sMapCode}
            };

            string sSQL = "update CODE set MAPCLAIM=" + dbConn.ParamSyntax + "MAPCLAIM where ID=" + dbConn.ParamSyntax + "ID";
            object[] aAudit = new object[] { true, item, "Update GL Company Map Code" };

            if (dbConn.ExecuteNonQuery(sSQL, false, htPrm, aAudit) == false)
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Every column is written, empty strings included, whereas Insert skips empty fields;
        /// METHOD takes item.sField.
        /// </summary>
        public bool UpdateGlMapping(ref DbConnect dbConn, GlCompanyMappingItem item)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() { 
                { "CODE",item.sCode},
                {"MAPCLAIM",item.sMapCode},
                {"N1CLAIM",item.sGlAccountCode1},
                {"N2CLAIM",item.sGlAccountCode2},
                {"METHOD",item.sField},
                { "ID",item.Id}
            };

            string sSQL = "update CODE set CODE = " + dbConn.ParamSyntax + "CODE," +
                "MAPCLAIM = " + dbConn.ParamSyntax + "MAPCLAIM," +
                "N1CLAIM = " + dbConn.ParamSyntax + "N1CLAIM," +
                "N2CLAIM = " + dbConn.ParamSyntax + "N2CLAIM, " +
                "METHOD = " + dbConn.ParamSyntax + "METHOD" +
                " where ID = " + dbConn.ParamSyntax + "ID";
        
            object[] aAudit = new object[] { true, item, "Update GL Map Code" };

            if (dbConn.ExecuteNonQuery(sSQL, false, htPrm, aAudit) == false)
            {
                this.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        public bool Insert(ref DbConnect dbConn, GlCompanyMappingItem item)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() { 
                { "CATEGORY",""},
            };

            // Each non-empty field appends its column to slist and its placeholder to slistprm in
            // the same order, keeping columns and values aligned; METHOD is never added.
            string slist = string.Empty, slistprm = string.Empty;

            // CATEGORY is first added as an empty string and then set to PSS, so every inserted
            // row belongs to PSS whatever the item holds.
            htPrm["CATEGORY"] = "PSS";

            if (!string.IsNullOrEmpty(item.sCode))
            {
                htPrm.Add("CODE", item.sCode);
                slist = slist + ",CODE";
                slistprm = slistprm + "," + dbConn.ParamSyntax + "CODE";
            }

            if (!string.IsNullOrEmpty(item.sMapCode))
            {
                htPrm.Add("MAPCLAIM", item.sMapCode);
                slist = slist + ",MAPCLAIM";
                slistprm = slistprm + "," + dbConn.ParamSyntax + "MAPCLAIM";
            }

            if (!string.IsNullOrEmpty(item.sGlAccountCode1))
            {
                htPrm.Add("N1CLAIM", item.sGlAccountCode1);
                slist = slist + ",N1CLAIM";
                slistprm = slistprm + "," + dbConn.ParamSyntax + "N1CLAIM";
            }

            if (!string.IsNullOrEmpty(item.sGlAccountCode2))
            {
                htPrm.Add("N2CLAIM", item.sGlAccountCode2);
                slist = slist + ",N2CLAIM";
                slistprm = slistprm + "," + dbConn.ParamSyntax + "N2CLAIM";
            }

            // With only sCode and sGlAccountCode1 set, this becomes insert into CODE
            // (CATEGORY,CODE,N1CLAIM) values (...CATEGORY,...CODE,...N1CLAIM), each prefixed by
            // ParamSyntax; with all four fields empty, only CATEGORY is inserted.
            string sSQL = "insert into CODE (CATEGORY{0}) values (" + dbConn.ParamSyntax + "CATEGORY{1})";
            sSQL = string.Format(sSQL, slist, slistprm);

            // A failure here leaves ErrMsg as it was.
            return dbConn.ExecuteNonQuery(sSQL, false, htPrm);
        }

        /// <summary>
        /// Deletes by ID alone, so a row of any category can be removed, not only PSS rows.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, int id)
        {
            Dictionary<string, object> htPrm = new Dictionary<string, object>() { {
                "ID",id
            }};

            string sSQL = "DELETE FROM CODE" +
                " WHERE ID = " + dbConn.ParamSyntax + "ID";

            return dbConn.ExecuteNonQuery(sSQL, false, htPrm);
        }
    }
}
