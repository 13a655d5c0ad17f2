/*
 * Maintains the GL_MAPPING table. Each row ties a claim type (MEDICAL_CODE) and an optional sub
 * code to account codes, account descriptions, a debit/credit side, a group and tax and code
 * fields. GetGlAccCode returns rows as a raw DataTable, and GetGLAccCode returns them as
 * GLMappingItem objects that are also sorted by GROUP_NAME. GetAllClaimCodeAndSubCode lists every
 * MED claim code in the CODE table together with the SUB codes that point to it. Insert sets only
 * the claim and sub code, Update overwrites every column of one row by ID, and Delete removes a
 * row by ID.
 */
using System;
using System.Collections.Generic;

using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class GLAcctCodeAdapter : BaseAdapter
    {
        #region Data Structure
        public class Query {
      public string Id;
        }

        public class Parameter {
      public Field Field;                      // A comma separated list of fields you wish returned, defaults to all fields in table 
      public GroupBy GroupBy;                  // A comma separated list of fields on which to group the results, defaults to the primary key 
      public OrderBy OrderBy;                  // A comma separated tlist of fields you wish to sort on 
      new public Query Query = new Query();
        }
        #endregion

        #region Members
        private string sWhere;
        #endregion

        #region Methods
        /// <summary>
        /// Returns GL_MAPPING rows in a table named dtGLAccCode, filtered by Query.Id when it is
        /// set. When the query fails it returns null and copies the connection's error text into
        /// ErrMsg. Its column list includes ORDER_NUMBER, which GetGLAccCode does not select.
        /// </summary>
        public DataTable GetGlAccCode(ref DbConnect dbConn, Parameter prmAcctCodeSetup)
        {
            sWhere = string.Empty;  // Inititalised where
            Dictionary<String, Object> parameters = new Dictionary<String, Object>(); 

            // The {0} placeholder receives the WHERE and ORDER BY text built in sWhere through the
            // string.Format call below.
            const string sStmt = @"SELECT ID,MEDICAL_CODE,SUBCODE,CODE,MAPCODE,TAXABLE,FIELD,ACCOUNT_CODE,ACCOUNT_DESC,DR_CR,GROUP_NAME,
                            ACCOUNT_DESC AS ACCOUNT_CODE_DESC,ORDER_NUMBER,ADDITIONAL_ACCT_CODE,COST_CENTRE_CODE,PRODUCT_CODE
                            FROM GL_MAPPING {0}";

            if (!string.IsNullOrEmpty(prmAcctCodeSetup.Query.Id)) {
                parameters.Add("ID", prmAcctCodeSetup.Query.Id);
                sWhere = sWhere + " where ID = " + dbConn.ParamSyntax + "ID";
            }

            // A space is placed before ORDER BY so it stays apart from the preceding clause.
            sWhere += " ORDER BY MEDICAL_CODE,SUBCODE,ACCOUNT_CODE";
            // Without an Id the formatted text is "... FROM GL_MAPPING ORDER BY
            // MEDICAL_CODE,SUBCODE,ACCOUNT_CODE". With an Id, "where ID = <ParamSyntax>ID" sits
            // between the table name and ORDER BY.
            string sqlstr = string.Format(sStmt, sWhere);

            if (!dbConn.OpenTable(sqlstr, false, "dtGLAccCode", parameters)) {
                base.ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtGLAccCode"];
        }

        /// <summary>
        /// Returns every mapping when sId is blank or whitespace, and otherwise the row with that
        /// trimmed ID. It returns null on query failure and also when no rows come back. Unlike
        /// GetGlAccCode it does not set ErrMsg. sId must not be null because Trim is called on it.
        /// </summary>
        public IEnumerable<GLMappingItem> GetGLAccCode(ref DbConnect dbConn, string sId)
        {
            //Member Vars
            Dictionary<String, Object> parameters = new Dictionary<String, Object>();
            const string StrSql = @"SELECT ID,MEDICAL_CODE,CODE,MAPCODE,TAXABLE,SUBCODE,FIELD,ACCOUNT_CODE,ACCOUNT_DESC,DR_CR,GROUP_NAME,
                            ACCOUNT_DESC AS ACCOUNT_CODE_DESC,ADDITIONAL_ACCT_CODE,COST_CENTRE_CODE,PRODUCT_CODE
                            FROM GL_MAPPING ";

            string strSqL = StrSql ;

            if (!string.IsNullOrEmpty(sId.Trim()))
            {
                parameters.Add("ID", sId.Trim());
                strSqL = strSqL + " WHERE ID = " + dbConn.ParamSyntax + "ID ";
            }

            strSqL = strSqL + " ORDER BY MEDICAL_CODE,SUBCODE,GROUP_NAME,ACCOUNT_CODE";

            // The same blank test picks the OpenTable overload. With an ID the parameter
            // dictionary is passed; without one the call leaves it out, because the SQL then
            // contains no placeholder.
            if (!string.IsNullOrEmpty(sId.Trim()))
            {
                if (!dbConn.OpenTable(strSqL, false,"dtGetGLAccCode",parameters))
                {
                    return null;
                }
            }
            else {
                if (!dbConn.OpenTable(strSqL, false,"dtGetGLAccCode"))
                {
                    return null;
                }
            }

            DataTable dtGLAcctCode = dbConn.dbDataSet.Tables["dtGetGLAccCode"];
            if (dtGLAcctCode != null && dtGLAcctCode.Rows.Count > 0)
            {
                return dtGLAcctCode.ToCollection<GLMappingItem>();
            }
            return null;
        }


        /// <summary>
        /// Fills the dataset table named sTableName with two columns, CODE and SUBCLAIM, and
        /// returns whether OpenTable succeeded. For example, MED code A with SUB codes A1 and A2,
        /// plus MED code B with none, yields the rows (A, A1), (A, A2) and (B, ''). UNION also
        /// removes duplicate pairs.
        /// </summary>
        public bool GetAllClaimCodeAndSubCode(ref DbConnect dbConn, string sTableName)
        {
            // The MAPCLAIM IS NOT NULL test matters because in SQL a single NULL inside a NOT IN
            // list makes the condition unknown for every row. That would drop all MED codes that
            // have no sub codes from the second SELECT.
            string SqlStmt = @"SELECT MEDCODE.CODE,SUBC.CODE AS SUBCLAIM
                            FROM CODE MEDCODE INNER JOIN CODE SUBC ON MEDCODE.CODE = SUBC.MAPCLAIM AND SUBC.CATEGORY = 'SUB'
                            AND MEDCODE.CATEGORY = 'MED'
                            UNION
                            SELECT CODE,'' AS SUBCLAIM
                            FROM CODE 
                            WHERE CATEGORY = 'MED' 
                            AND CODE NOT IN (SELECT MAPCLAIM FROM CODE WHERE CATEGORY = 'SUB' AND MAPCLAIM IS NOT NULL)";

            return dbConn.OpenTable(SqlStmt, sTableName);
        }

        /// <summary>
        /// Overwrites every mapping column of the row whose ID equals itmGlMapping.Id with the
        /// item's values. COST_CENTRE_CODE takes the bCstCode member and PRODUCT_CODE takes
        /// bProductCode. On failure the connection's error text goes into ErrMsg and false is
        /// returned.
        /// </summary>
        public bool Update(ref DbConnect dbConn, GLMappingItem itmGlMapping)
        {
            //Member Vars
            Dictionary<String, Object> parameters = new Dictionary<String, Object>{ 
                { "MEDICAL_CODE",itmGlMapping.sClaimType },
                { "SUBCODE",itmGlMapping.sSubCode},
                { "FIELD",itmGlMapping.sField },
                { "ACCOUNT_CODE",itmGlMapping.sAccountCode},
                { "ACCOUNT_DESC", itmGlMapping.sAccountDesc }, 
                { "DR_CR",itmGlMapping.sDrCr },
                { "GROUP_NAME",itmGlMapping.sGroupName},
                { "ORDER_NUMBER",itmGlMapping.sOrderNumber}, 
                { "CODE",itmGlMapping.sCode},
                { "MAPCODE",itmGlMapping.sMapCode}, 
                { "TAXABLE",itmGlMapping.bTaxable },
                { "ADDITIONAL_ACCT_CODE",itmGlMapping.sAddtionalAcctCode},
                { "COST_CENTRE_CODE",itmGlMapping.bCstCode },
                { "PRODUCT_CODE",itmGlMapping.bProductCode }, 
                { "ID",itmGlMapping.Id} 
            };

            // Each placeholder name matches a key in the parameter dictionary above. A column
            // added here also needs a matching dictionary entry, and the reverse holds too.
            string strSql = "update GL_MAPPING set MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE" +
                                          ",SUBCODE= " + dbConn.ParamSyntax + "SUBCODE" +
                                          " ,FIELD = " + dbConn.ParamSyntax + "FIELD" +
                                          ",ACCOUNT_CODE = " + dbConn.ParamSyntax + "ACCOUNT_CODE" +
                                          ",ACCOUNT_DESC = " + dbConn.ParamSyntax + "ACCOUNT_DESC" +
                                          ",DR_CR = " + dbConn.ParamSyntax + "DR_CR" +
                                          ",GROUP_NAME = " + dbConn.ParamSyntax + "GROUP_NAME" +
                                          ",ORDER_NUMBER = " + dbConn.ParamSyntax + "ORDER_NUMBER" +
                                          ",CODE = " + dbConn.ParamSyntax + "CODE" +
                                          ",MAPCODE = " + dbConn.ParamSyntax + "MAPCODE" +
                                          ",TAXABLE = " + dbConn.ParamSyntax + "TAXABLE" +
                                          ",ADDITIONAL_ACCT_CODE = " + dbConn.ParamSyntax + "ADDITIONAL_ACCT_CODE"+
                                          ",COST_CENTRE_CODE = " + dbConn.ParamSyntax + "COST_CENTRE_CODE" +
                                          ",PRODUCT_CODE = " + dbConn.ParamSyntax + "PRODUCT_CODE" +
                                          " where ID = " + dbConn.ParamSyntax + "ID";

            Object[] objHandlers = { true, itmGlMapping, "Update GL Account Code" };

            if (!dbConn.ExecuteNonQuery(strSql, false, parameters, objHandlers))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts a mapping that holds only MEDICAL_CODE, plus SUBCODE when sSubCode is non-empty.
        /// All other columns get whatever the database gives unlisted columns. The result is
        /// ExecuteNonQuery's return value, and ErrMsg is not set here.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, GLMappingItem itmGLMapping)
        {
            //Member Vars
            Dictionary<String, Object> parameters = new Dictionary<String, Object>
            { 
                { "MEDICAL_CODE",itmGLMapping.sClaimType}
            };

            if (!string.IsNullOrEmpty(itmGLMapping.sSubCode))
                parameters.Add("SUBCODE", itmGLMapping.sSubCode);

            string StrSql = "insert into GL_MAPPING (MEDICAL_CODE{0}) values (" + dbConn.ParamSyntax + "MEDICAL_CODE{1})";

            // {0} receives the column name and {1} its placeholder. Both come from the same
            // sSubCode test, so they appear together or not at all. Writing ParamSyntax as P, an
            // sSubCode of "S1" gives "insert into GL_MAPPING (MEDICAL_CODE,SUBCODE) values
            // (PMEDICAL_CODE,PSUBCODE)". An empty sSubCode gives "(MEDICAL_CODE) values
            // (PMEDICAL_CODE)".
            string sqlstmt = string.Format(StrSql, (!string.IsNullOrEmpty(itmGLMapping.sSubCode) ? ",SUBCODE" : ""),
                                           (!string.IsNullOrEmpty(itmGLMapping.sSubCode) ? "," + dbConn.ParamSyntax + "SUBCODE" : ""));

            return dbConn.ExecuteNonQuery(sqlstmt, false,parameters);
        }

        /// <summary>
        /// Deletes the GL_MAPPING row with the given ID and returns whatever ExecuteNonQuery
        /// reports, without copying its error text into ErrMsg.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, int id)
        {
            //Member Vars
            Dictionary<String, Object> parameters = new Dictionary<String, Object>{ { "ID", id } };

            string strSql = "DELETE FROM GL_MAPPING WHERE ID = " + dbConn.ParamSyntax + "ID";
            return dbConn.ExecuteNonQuery(strSql, false,parameters);
        }
        #endregion
    }
}
