/*
 * Reads and updates the cost-centre rows of the shared CODE table, meaning rows with CATEGORY
 * 'CST' and a non-empty CODE. GetGlcst returns a raw DataTable that can be narrowed by ID and by a
 * description text to exclude. GetGlCst and GetAllGlCst return GLCSTCodeItem sequences. Update
 * writes one row back by ID. Every method works on the caller's open DbConnect, builds
 * placeholders with its ParamSyntax prefix, and reads results back from dbConn.dbDataSet under the
 * table name it gave to OpenTable. The sWhere field holds filter text only for the length of one
 * GetGlcst call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class GLCSTCodeSetupAdapter : BaseAdapter
    {
        #region Data Structure
        /// <summary>
        /// Filter values for GetGlcst, which reads Id from it.
        /// </summary>
        public class Query {
      public string Id;
      public string sCode;
        }

        public enum OrderBy {
      sCode
        }

        public class Parameter {
      public Field Field;                           // A comma separated list of fields you wish returned, defaults to all fields in table 
      public GroupBy GroupBy;                       // A comma separated list of fields on which to group the results, defaults to the primary key 
      public OrderBy OrderBy;                       // A comma separated tlist of fields you wish to sort on 
      new public Query Query = new Query();
        }
        #endregion

        #region Members
        private string sWhere;
        #endregion

        #region Methods

        /// <summary>
        /// Returns the CST rows in a dataset table named dtGetGLCST, or null when OpenTable fails.
        /// ErrMsg is not set on that path, so the error text stays on dbConn.
        /// </summary>
        public DataTable GetGlcst(ref DbConnect dbConn, Parameter prmCstCodeSetup, string sIgnorePrefixCode)
        {
            sWhere = string.Empty;  // Inititalised where
            Dictionary<String, Object> parameters = new Dictionary<String, Object>(); 

            // The {0} placeholder receives the ID filter built in sWhere through the String.Format call below.
            string StrSql = @"SELECT ID,CODE,MAPCODE FROM CODE WHERE CATEGORY ='CST' AND (CODE IS NOT NULL AND CODE <>'') {0} ";

            if (!string.IsNullOrEmpty(prmCstCodeSetup.Query.Id)) {
                parameters.Add("ID", prmCstCodeSetup.Query.Id);
                sWhere = sWhere + " and ID = " + dbConn.ParamSyntax + "ID ";
            }

            // The text is wrapped in % wildcards, so a row is dropped when its DESC contains the
            // text anywhere, not only at the start. For example, "ENG" removes both "ENG-01" and
            // "X ENG". The clause is appended after the {0} placeholder, so once formatted the ID
            // filter comes first and this one follows it.
            if (!string.IsNullOrEmpty(sIgnorePrefixCode))
            {
                // Remove Faculty Prefix from display
                parameters.Add("IGNORE_PREFIX", "%" + sIgnorePrefixCode + "%");
                StrSql = StrSql + " AND [DESC] NOT LIKE " + dbConn.ParamSyntax + "IGNORE_PREFIX ";
            }

            // ORDER BY has no leading space of its own and relies on the trailing space that the
            // base text and each filter end with. With Id "7" and no prefix, the text ends "...
            // and ID = <ParamSyntax>ID ORDER BY CODE".
            string sqlstr = String.Format(StrSql, sWhere);
            sqlstr += "ORDER BY CODE";

            if (!dbConn.OpenTable(sqlstr, false, "dtGetGLCST", parameters)) {
                return null;
            }
            return dbConn.dbDataSet.Tables["dtGetGLCST"];
        }

        /// <summary>
        /// Returns the matching rows as GLCSTCodeItem objects. It returns null both when the query
        /// fails and when no row matches, so the return value alone does not tell these apart. sId
        /// must not be null because Trim is called on it. A blank or whitespace-only sId returns
        /// every CST row.
        /// </summary>
        public IEnumerable<GLCSTCodeItem> GetGlCst(ref DbConnect dbConn, string sId)
        {
            //Member Vars
            Dictionary<String, Object> parameters = new Dictionary<String, Object>();
            const string StrSql = @"SELECT ID,CODE,MAPCODE FROM CODE WHERE CATEGORY = 'CST' AND (CODE IS NOT NULL AND CODE <>'') ";

            string strSqL = StrSql ;

            if (!string.IsNullOrEmpty(sId.Trim()))
            {
                parameters.Add("ID", sId.Trim());
                strSqL = strSqL + " AND ID = " + dbConn.ParamSyntax + "ID ";
            }

            strSqL = strSqL + " ORDER BY CODE ";

            if (!dbConn.OpenTable(strSqL, false, "dtGLCSTData", parameters)) return null;

            DataTable dtGLCstCode = dbConn.dbDataSet.Tables["dtGLCSTData"];
            if (dtGLCstCode != null && dtGLCstCode.Rows.Count > 0)
            {
                return dtGLCstCode.ToCollection<GLCSTCodeItem>();
            }
            return null;
        }

        /// <summary>
        /// Differs from GetGlCst in three ways: it has no ID filter, it also requires a non-empty
        /// MAPCODE, and it selects CATEGORY too. It returns null on failure or when there are no
        /// rows. The parameter dictionary is passed empty.
        /// </summary>
        public IEnumerable<GLCSTCodeItem> GetAllGlCst(ref DbConnect dbConn)
        {
            Dictionary<String, Object> parameters = new Dictionary<String, Object>();

            if (!dbConn.OpenTable("SELECT ID,CODE,MAPCODE,CATEGORY FROM CODE WHERE CATEGORY = 'CST' AND (CODE IS NOT NULL AND CODE <>'') AND (MAPCODE IS NOT NULL AND MAPCODE <>'') ORDER BY CODE", false,
                                    "dtGlCstData", parameters)) return null;

            DataTable dtGLCstCode = dbConn.dbDataSet.Tables["dtGlCstData"];
            if (dtGLCstCode != null && dtGLCstCode.Rows.Count > 0)
            {
                return dtGLCstCode.ToCollection<GLCSTCodeItem>();
            }
            return null;
        }

        /// <summary>
        /// Writes the item's sCode into MAPCODE and its sCostCentre into CODE on the row whose ID
        /// is sID, and sets CATEGORY back to 'CST'. objHandlers passes true, the item and an action
        /// label on to ExecuteNonQuery. On failure the connection's error text is copied into
        /// ErrMsg and false is returned.
        /// </summary>
        public bool Update(ref DbConnect dbConn, GLCSTCodeItem itmGlCstCode)
        {
            //Member Vars
            Dictionary<String, Object> parameters = new Dictionary<String, Object>{ 
                { "MAPCODE",itmGlCstCode.sCode },
                { "CODE",itmGlCstCode.sCostCentre},
                { "CATEGORY",  "CST"},
                { "ID",itmGlCstCode.sID} 
            };

            string strSql = "update CODE set MAPCODE = " + dbConn.ParamSyntax + "MAPCODE" +
                                          ",CODE= " + dbConn.ParamSyntax + "CODE" +
                                          " ,CATEGORY = " + dbConn.ParamSyntax + "CATEGORY" +                                         
                                          " where ID = " + dbConn.ParamSyntax + "ID";

            Object[] objHandlers = { true, itmGlCstCode, "Update GL Cst Code" };

            if (!dbConn.ExecuteNonQuery(strSql, false, parameters, objHandlers))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        #endregion
    }
}
