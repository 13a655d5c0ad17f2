/*
 * Reads and maintains rows of the CODE table, mostly those whose CATEGORY_CODE is 'eClaim',
 * through a DbConnect passed by reference to every method. Reads call dbConn.OpenTable and return
 * the named table from dbConn.dbDataSet, or null when that call fails. Writes call
 * dbConn.ExecuteNonQuery and, except Insert, copy dbConn.ErrMsg into ErrMsg on failure. CheckCode
 * relies on GetQuery to find a table's columns and tests whether any of them holds one of the
 * given codes. Several reads and updates include MAP_REF, MAP_REL or PERCENTS only when the
 * matching EClaimSession setting is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Xml.Serialization;
using System.Linq.Expressions;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class CodeSetupAdapter : BaseAdapter
    {
        /// <summary>
        /// Filter values for the list methods; only Category is read here, and a null or empty
        /// Category means no category filter.
        /// </summary>
        public class Query
        {
            public string Code;
            public string Category;
            public string sLongDesc;
            public Query()
            {
            }
        }

        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public OrderBy OrderBy;
            public GroupBy GroupBy;
        }

        public enum OrderBy
        {
            CategoryCode
        }

        /// <summary>
        /// Shared WHERE fragment that is spliced into {0}; each list method clears it first so that
        /// conditions from an earlier call never carry over.
        /// </summary>
        string sWhere;

         #region "List Category"
        public DataTable GetCategory(ref DbUtil.DbConnect dbConn, Parameter prmCodeSetup)
        {
            sWhere = string.Empty;
            Dictionary<string, Object> dict = new Dictionary<string, object>();

            // ID > 0 is a base condition, so every optional filter can be appended with a leading
            // AND. With Category "X" the text becomes WHERE ID > 0 AND CATEGORY =
            // <ParamSyntax>CATEGORY, and dict holds CATEGORY = X.
            string sSql = "SELECT CODE,[DESC],MAPCLAIM,CATEGORY,CATEGORY_CODE,LONG_DESC,ID FROM CODE WHERE ID > 0 {0} ";

            if (!string.IsNullOrEmpty(prmCodeSetup.Query.Category))
            {
                dict.Add("CATEGORY", prmCodeSetup.Query.Category);
                sWhere += " AND CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";
            }

            sSql = string.Format(sSql, sWhere);

            if (!dbConn.OpenTable(sSql, false, "dtCategory", dict))
                return null;
            else return dbConn.dbDataSet.Tables["dtCategory"];

        }
        #endregion

        #region "List CategoryCode"
        public DataTable GetCodeCategory(ref DbUtil.DbConnect dbConn,Parameter prmCodeSetup)
        {
            sWhere = string.Empty;
            Dictionary<string, Object> dict = new Dictionary<string, object>();

            string sSql = "SELECT CODE,[DESC],MAPCLAIM,CATEGORY,CATEGORY_CODE,LONG_DESC,ID,PERCENTS ";

            // The MAP_REF and MAP_REL columns appear only when the session settings SubCategory
            // and ParentChildCode are set, so callers must not expect them otherwise.
            if (!string.IsNullOrEmpty(EClaimSession.SubCategory)) sSql += ",MAP_REF ";
            if (!string.IsNullOrEmpty(EClaimSession.ParentChildCode)) sSql += ",MAP_REL ";

            sSql += "FROM CODE WHERE CATEGORY_CODE='eClaim' {0} ";

            if (!string.IsNullOrEmpty(prmCodeSetup.Query.Category))
            {
                dict.Add("CATEGORY", prmCodeSetup.Query.Category);
                sWhere += " and CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";
            }
            // Without a category the query is narrowed to ID = 0 instead of returning every eClaim
            // code, so an unfiltered call yields only rows whose ID is 0.
            if (string.IsNullOrEmpty(sWhere))
            {
                dict.Add("ID", "0");
                sWhere += " and ID = " + dbConn.ParamSyntax + "ID";
            }

            sSql = string.Format(sSql, sWhere);

            if (!dbConn.OpenTable(sSql, false, "dtCodeCategory", dict))
                return null;
            else
                return dbConn.dbDataSet.Tables["dtCodeCategory"];
        }
        #endregion


        #region "List CodeCategory By Linq"
        public IEnumerable<CodeCategoryItem> GetCodeCategoryItem(ref DbUtil.DbConnect dbConn)
        {
            string sSql = "SELECT CODE,[DESC],MAPCLAIM,CATEGORY,CATEGORY_CODE,LONG_DESC,ID FROM CODE WHERE CATEGORY_CODE='eClaim' ";

            if (!dbConn.OpenTable(sSql, false, "dtCodeCategory"))
                return null;
            else {
                DataTable g = dbConn.dbDataSet.Tables["dtCodeCategory"]; 

                // A failed query and an empty result both give null rather than an empty sequence,
                // so callers must test for null.
                if (g != null && g.Rows.Count > 0)
                {
                    return g.ToCollection<CodeCategoryItem>();

                }
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Builds an OR expression that tests each column of tableName whose catalog type id is in
        /// the listed set against the code list. The code list is inserted verbatim, so callers
        /// pass a list of parameter placeholders. With columns A and B and code "p0,p1" the result
        /// is A in (p0,p1) or B in (p0,p1). The result is empty when the catalog query fails or
        /// finds no columns.
        /// </summary>
        public string GetQuery(ref DbUtil.DbConnect dbConn, string tableName, string code)
        {
            string sSql = string.Empty, sQuery = string.Empty;
            // Doubling single quotes keeps the table name inside the quoted literal of the catalog
            // query; null becomes empty.
            string sTableLiteral = (tableName ?? string.Empty).Replace("'", "''");

            switch (dbConn.DbSource)
            {
                case (enumDbSource.sDbOracle):
                    sSql = "select NAME from SYSTEM.COLUMNS where PARENT='" + sTableLiteral + "' AND FIELD_TYPE in (4,5,8)";
                    break;
                case (enumDbSource.sDbAccess):
                    sSql = "select NAME from SYS.COLUMNS where OBJECT_ID = OBJECT_ID(N'" + sTableLiteral + "') AND SYSTEM_TYPE_ID in (35,99,167,175,231,239)";
                    break;
            }

            if (!dbConn.OpenTable(sSql, false, "dtColumns"))
                return sQuery;
            else{
                DataTable dtCols = dbConn.dbDataSet.Tables["dtColumns"]; 

                if (dtCols != null && dtCols.Rows.Count > 0){
                    foreach (DataRow dr in dtCols.Rows){
                        sQuery += string.IsNullOrEmpty(sQuery) ? dr["NAME"].ToString().Trim() + " in (" + code + ")" :
                            " or " + dr["NAME"].ToString().Trim() + " in (" + code + ")";
                    }
                }

                return sQuery;
            }
        }

        /// <summary>
        /// Returns true when tableName has at least one row in which any column chosen by GetQuery
        /// holds one of the codes. When claimCode is given, the row must also match MEDICAL_CODE. A
        /// null or empty code returns false without querying.
        /// </summary>
        public bool CheckCode(ref DbUtil.DbConnect dbConn, string tableName, string code = null, string claimCode = null)
        {
            string sSql = string.Empty, sQuery = string.Empty;
            Dictionary<string, Object> dict = new Dictionary<string, object>();

            if (!string.IsNullOrEmpty(code))
            {
                string sParams = string.Empty;
                // Each comma-separated item becomes parameter CODE0, CODE1 and so on. One pair of
                // surrounding quotes is stripped and doubled quotes are undone, so "'A', 'B''s'"
                // binds CODE0 = A and CODE1 = B's and passes <ParamSyntax>CODE0,<ParamSyntax>CODE1
                // to GetQuery.
                string[] arrCode = code.Split(',');
                for (int i = 0; i < arrCode.Length; i++)
                {
                    string sItem = arrCode[i].Trim();
                    if (sItem.Length >= 2 && sItem.StartsWith("'") && sItem.EndsWith("'"))
                        sItem = sItem.Substring(1, sItem.Length - 2).Replace("''", "'");
                    dict.Add("CODE" + i, sItem);
                    sParams += (i == 0 ? string.Empty : ",") + dbConn.ParamSyntax + "CODE" + i;
                }
                string sIn = GetQuery(ref dbConn, tableName, sParams);
                if (!string.IsNullOrEmpty(sIn))
                {
                    sQuery += string.IsNullOrEmpty(sQuery) ? " (" + sIn + ")" : " and (" + sIn + ")";
                }
            }
            else return false;

            if(!string.IsNullOrEmpty(claimCode))
            {
                dict.Add("MEDICAL_CODE", claimCode);
                sQuery += string.IsNullOrEmpty(sQuery) ? " MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE" :
                    " and MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE";
            }

            // tableName goes into the FROM clause as given, while the codes and claimCode travel
            // only as parameters.
            sSql = string.Format("select * from {0} where {1}", tableName, sQuery);

            if (!dbConn.OpenTable(sSql, false, "dt", dict))
                return false;
            else
            {
                DataTable dt = dbConn.dbDataSet.Tables["dt"];
                if (dt != null && dt.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }

        }

        #region "Create Category"
        /// <summary>
        /// Adds one code with CATEGORY_CODE fixed to 'eClaim' and LONG_DESC taken from sDesc. The
        /// result of ExecuteNonQuery is returned directly, and ErrMsg is not set here.
        /// </summary>
        public bool Insert(ref DbUtil.DbConnect dbConn,CodeCategoryItem itmCodeCategorySetup)
        {
            Dictionary<string, Object> dict = new Dictionary<string, object>()
            {
                {"CODE", itmCodeCategorySetup.sCode},{"CATEGORY", itmCodeCategorySetup.sCategory},
                {"LONG_DESC", itmCodeCategorySetup.sDesc},{"CATEGORY_CODE","eClaim"}
            };
            
            string sSql = "insert into CODE (CODE,CATEGORY,LONG_DESC,CATEGORY_CODE) values (" + dbConn.ParamSyntax + "CODE," + dbConn.ParamSyntax +
                "CATEGORY," + dbConn.ParamSyntax + "LONG_DESC," + dbConn.ParamSyntax + "CATEGORY_CODE)";

            return dbConn.ExecuteNonQuery(sSql,false,dict);
        }
        #endregion

        #region "Update Code"
        /// <summary>
        /// Sets CATEGORY_CODE and LONG_DESC (from sCatDesc) on every CODE row with the given
        /// CATEGORY, whatever its current category code. The oLog array of a flag, the item and a
        /// label is passed to ExecuteNonQuery along with the statement.
        /// </summary>
        public bool UpdateCode(ref DbUtil.DbConnect dbConn,CodeCategoryItem itmCodeCategorySetup)
        {
            Dictionary<string, Object> dict = new Dictionary<string, object>()
            {
                {"CATEGORY", itmCodeCategorySetup.sCategory},{"LONG_DESC", itmCodeCategorySetup.sCatDesc}
                ,{"CATEGORY_CODE", itmCodeCategorySetup.sCategoryCode}
            };

            string sSql = "update CODE set CATEGORY_CODE = " + dbConn.ParamSyntax + "CATEGORY_CODE,LONG_DESC = " + dbConn.ParamSyntax + "LONG_DESC " +
                " where CATEGORY = " + dbConn.ParamSyntax + "CATEGORY ";

            object[] oLog = new object[] { true, itmCodeCategorySetup, "Merge Category" };

            if (!dbConn.ExecuteNonQuery(sSql,false, dict, oLog))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion

        #region "Update Code Setup"
        /// <summary>
        /// Rewrites the one row selected by Id. The optional parameters added to dict and the
        /// optional SET clauses below test the same three conditions, and they must stay in step.
        /// Otherwise the statement would name a parameter that dict lacks, or dict would carry one
        /// the statement does not use.
        /// </summary>
        public bool Update(ref DbUtil.DbConnect dbConn, CodeCategoryItem itmCodeCategorySetup)
        {
            Dictionary<string, Object> dict = new Dictionary<string, object>()
            {
                {"CODE", itmCodeCategorySetup.sCode},{"DESC", itmCodeCategorySetup.sDesc},{"MAPCLAIM", itmCodeCategorySetup.sMapClaim}
                ,{"CATEGORY", itmCodeCategorySetup.sCategory},{"CATEGORY_CODE", itmCodeCategorySetup.sCategoryCode},{"LONG_DESC", itmCodeCategorySetup.sCatDesc}
                ,{"ID", itmCodeCategorySetup.Id}
            };

            if (!string.IsNullOrEmpty(EClaimSession.SubCategory)) dict.Add("MAP_REF", itmCodeCategorySetup.sMapSubClaim);
            // Contains is a substring test on the ParentChildCode setting: with a setting of
            // "AB,CD", a sMapClaim of "CD" adds MAP_REL.
            if (!string.IsNullOrEmpty(EClaimSession.ParentChildCode) && EClaimSession.ParentChildCode.Contains(itmCodeCategorySetup.sMapClaim))
                dict.Add("MAP_REL", itmCodeCategorySetup.sMapChildCode);

            if (EClaimSession.SubCodeDefaultValue) dict.Add("PERCENTS", itmCodeCategorySetup.dDefault);

            string sSql = "update CODE set CODE = " + dbConn.ParamSyntax + "CODE,[DESC] = " + dbConn.ParamSyntax + "DESC " +
                ",MAPCLAIM = " + dbConn.ParamSyntax + "MAPCLAIM,CATEGORY = " + dbConn.ParamSyntax + "CATEGORY," +
                "CATEGORY_CODE = " + dbConn.ParamSyntax + "CATEGORY_CODE,LONG_DESC = " + dbConn.ParamSyntax + "LONG_DESC";

            if (!string.IsNullOrEmpty(EClaimSession.SubCategory))
                sSql += ",MAP_REF = " + dbConn.ParamSyntax + "MAP_REF";
            if (!string.IsNullOrEmpty(EClaimSession.ParentChildCode) && EClaimSession.ParentChildCode.Contains(itmCodeCategorySetup.sMapClaim))
                sSql += ",MAP_REL = " + dbConn.ParamSyntax + "MAP_REL";
            if (EClaimSession.SubCodeDefaultValue)
                sSql += ",PERCENTS = " + dbConn.ParamSyntax + "PERCENTS";

            sSql += " where ID = " + dbConn.ParamSyntax + "ID";

            object[] oLog = new object[] { true, itmCodeCategorySetup, "Update Code Setup" };

            if (!dbConn.ExecuteNonQuery(sSql,false, dict, oLog))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion

        #region "Update CodeCategory (By Category)"
        /// <summary>
        /// The WHERE clause reuses the CATEGORY parameter that the SET clause assigns, so CATEGORY
        /// keeps its value. Only LONG_DESC changes, on rows matching both the category and the
        /// category code.
        /// </summary>
        public bool UpdateByCategory(ref DbUtil.DbConnect dbConn, CodeCategoryItem itmCodeCategorySetup)
        {
            Dictionary<string, Object> dict = new Dictionary<string, object>()
            {
                {"CATEGORY", itmCodeCategorySetup.sCategory},{"LONG_DESC", itmCodeCategorySetup.sCatDesc}
                ,{"CATEGORY_CODE", itmCodeCategorySetup.sCategoryCode}
            };

            string sSql = "update CODE set CATEGORY = " + dbConn.ParamSyntax + "CATEGORY,LONG_DESC = " + dbConn.ParamSyntax + "LONG_DESC " +
                " where CATEGORY = " + dbConn.ParamSyntax + "CATEGORY AND CATEGORY_CODE = " + dbConn.ParamSyntax + "CATEGORY_CODE ";

            object[] oLog = new object[] { true, itmCodeCategorySetup, "Update Code Header By Cat" };

            if (!dbConn.ExecuteNonQuery(sSql, false, dict, oLog))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion
        
        #region "Delete Code"
        public bool Delete(ref DbUtil.DbConnect dbConn, int id)
        {
            Dictionary<string, Object> dict = new Dictionary<string, object>(){ {"ID", id} };

            string sSql = "DELETE FROM CODE WHERE ID = " + dbConn.ParamSyntax + "ID";

            // The log array carries a new empty item, not the values of the deleted row.
            CodeCategoryItem itmCodeCategorySetup = new CodeCategoryItem();
            object[] oLog = new object[] { true, itmCodeCategorySetup, "Delete Code Category" };

            if (!dbConn.ExecuteNonQuery(sSql,false, dict, oLog))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion

        #region "Delete CodeCategory (By Category)"
        /// <summary>
        /// sCode is bound as CATEGORY, so every 'eClaim' row of that category is removed, however
        /// many there are.
        /// </summary>
        public bool DeleteByCode(ref DbUtil.DbConnect dbConn, string sCode)
        {
            Dictionary<string, Object> dict = new Dictionary<string, object>(){ {"CATEGORY", sCode} };

            string sSql = "DELETE FROM CODE WHERE CATEGORY = " + dbConn.ParamSyntax + "CATEGORY " +
                            "AND CATEGORY_CODE = 'eClaim'";

            CodeCategoryItem itmCodeCategorySetup = new CodeCategoryItem();
            object[] oLog = new object[] { true, itmCodeCategorySetup, "Delete Code" };

            if (!dbConn.ExecuteNonQuery(sSql,false, dict, oLog))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion

    }
}
