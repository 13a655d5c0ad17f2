/*
 * Reads and writes claim template rows of the CODE table, mostly those in category 'MED', through
 * a DbConnect the caller passes in by reference. Lookups either load a named table into
 * dbConn.dbDataSet and read it from there, or fetch one value with ExecuteScalar. Failing calls
 * copy dbConn.ErrMsg into the inherited ErrMsg and then return false, null or an empty string. The
 * constant TableName serves both as the table name and as the parameter key for the CODE column.
 * IsCodeChanged compares a row's stored code with a new one, and UpdateCodeChanged carries a
 * renamed code into the tables that refer to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Data access for claim templates kept in the CODE table; it inherits ErrMsg and
    /// GetCombinedSqlString from BaseAdapter.
    /// </summary>
    public class ClaimTemplateAdapter:BaseAdapter
    {
        #region Query
        /// <summary>
        /// Filter values for a template query; Open reads only Id and Category from it.
        /// </summary>
        public class Query
        {
          /// <summary>
          /// Only values above zero add an ID filter in Open.
          /// </summary>
          public int Id;
          public string Code;
          public string TemplateFile;
          public string Description;
          public string MapField;
          public bool IsTransportClaim;
          public bool IncludingPending;
          public bool ProceedExceeded;
          /// <summary>
          /// A null or empty value adds no CATEGORY filter in Open.
          /// </summary>
          public string Category;
        }
        #endregion Query
        #region Parameter
        public class Parameter
        {
          /// <summary>
          /// Created with the Parameter, so Open can read Query fields without a null check.
          /// </summary>
          public Query Query = new Query();
          public Field Field;
          public OrderBy OrderBy;
          public GroupBy GroupBy;
        }
        #endregion Parameter

        #region OrderBy
        public enum OrderBy
        {
          /// <summary>
          /// The only sort option declared here.
          /// </summary>
          CategoryCode = 0
        }
        #endregion OrderBy

        #region Key
        /// <summary>
        /// Used both as the table name in SQL text and as the dictionary key for the CODE
        /// parameter, so the key and the placeholder name always match.
        /// </summary>
        private const string TableName = "CODE";
        #endregion
        #region Open
        /// <summary>
        /// Open CLAIM TEMPLATE
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="prmClmTemplate"></param>
        /// <returns></returns>
        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmClmTemplate)
        {
          // The dictionary keys must match the parameter names placed after ParamSyntax in the
          // filter.
          Dictionary<string, object> dicParam = new Dictionary<string, object>();
          string sFilter = string.Empty;
          if (prmClmTemplate.Query.Id > 0)
          {
            // The first condition starts the WHERE clause and later ones join with AND; with Id 5
            // and Category "MED" the filter reads " where ID = {p}ID and CATEGORY={p}CATEGORY",
            // where {p} is ParamSyntax.
            sFilter += (sFilter.Length > 0) ? " and " : " where ";
            sFilter += "ID = " + dbConn.ParamSyntax + "ID"; 
            dicParam.Add("ID", prmClmTemplate.Query.Id);
          }
          if (!string.IsNullOrEmpty(prmClmTemplate.Query.Category))
          {
            sFilter += (sFilter.Length > 0) ? " and " : " where ";
            sFilter += "CATEGORY=" + dbConn.ParamSyntax + "CATEGORY";
            dicParam.Add("CATEGORY", prmClmTemplate.Query.Category);
          }

          // The slots are columns, table, filter and a trailing clause; the last is filled with an
          // empty string, so rows come back unsorted.
          string sql = "select {0} from {1} {2} {3} ";
          sql = string.Format(sql, "*", TableName, sFilter,"");
          // The result is loaded under the caller's sTableName, and the caller reads it from
          // dbConn.dbDataSet.
          if (!dbConn.OpenTable(sql, sTableName, dicParam))
          {
            ErrMsg = dbConn.ErrMsg;
            return false;
          }
          return true;
        }


        /// <summary>
        /// Get Claim Template
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public DataTable GetClaimTemplate(ref DbConnect dbConn)
        {
          // DESC is selected twice, once under the alias TEMPLATE_DESC, so callers can use either
          // column name; the brackets are needed because DESC is an SQL keyword.
          string sql = "SELECT ID,CODE,TEMPLATE_FILE,[DESC] AS TEMPLATE_DESC,[DESC],MAPFIELD,IS_TRANSPORT_CLAIM,INCLUDE_PENDING,PROCEED_EXCEEDED,CATEGORY\r\n" +
                       "                                  ,FLOW_GROUP,PROCESS_METHOD,METHOD,IS_REQUEST_EXP_FORM,IS_REQUEST_FORM,MAP_REF,MCODE\r\n" +
                       "                                  FROM CODE WHERE CATEGORY ='MED' ORDER BY CODE";
          if (!dbConn.OpenTable(sql, false, "dtClaimTemplate"))
          {
            ErrMsg = dbConn.ErrMsg;
            return null;
          }
          // The table is returned from the connection's shared DataSet, so a later load under the
          // same name replaces what this method returned.
          return dbConn.dbDataSet.Tables["dtClaimTemplate"];
        }

        /// <summary>
        /// sClaimCode must not be null because it is trimmed before it is checked; a blank code
        /// adds no CODE filter, so the scalar comes from the first MED row.
        /// </summary>
        public string GetClaimTemplateFileName(ref DbConnect dbConn, string sClaimCode)
        {
          var dicParam = new Dictionary<string, object>();
          string sql = "SELECT TEMPLATE_FILE FROM CODE WHERE CATEGORY ='MED' ";
          if (!string.IsNullOrEmpty(sClaimCode.Trim()))
          {
            dicParam.Add(TableName, sClaimCode.Trim());
            sql += " AND CODE = " + dbConn.ParamSyntax + TableName;
          }

          string sTemplateFile = string.Empty;
          
          // The parameter dictionary is passed only when a code filter was added.
          if (dicParam.Count > 0)
            dbConn.ExecuteScalar(sql, false, ref sTemplateFile, dicParam);
          else
            dbConn.ExecuteScalar(sql, false, ref sTemplateFile);
          
          // The result of ExecuteScalar is not checked; the value returned is whatever is in
          // sTemplateFile after the call, which starts as an empty string.
          return sTemplateFile;
        }

        /// <summary>
        /// Returns MAP_REF (stored from ClmTemplateItem.Dependency in Update) and follows the same
        /// blank-code and null rules as GetClaimTemplateFileName.
        /// </summary>
        public string GetDependency(ref DbConnect dbConn, string sClaimCode)
        {
          var dicParam = new Dictionary<string, object>();
          string sql = "SELECT MAP_REF FROM CODE WHERE CATEGORY ='MED'";
          if (!string.IsNullOrEmpty(sClaimCode.Trim()))
          {
            dicParam.Add(TableName, sClaimCode.Trim());
            sql += " AND CODE=" + dbConn.ParamSyntax + TableName;
          }

          string sDependency = string.Empty;
          
          if (dicParam.Count > 0)
            dbConn.ExecuteScalar(sql, false, ref sDependency, dicParam);
          else
            dbConn.ExecuteScalar(sql, false, ref sDependency);
          
          return sDependency;
        }
        #endregion Open

        #region Method
        /// <summary>
        /// Only CATEGORY and CODE are written; GetCombinedSqlString builds the column list and the
        /// parameter list from the same dictionary, so both lists come out in the same order.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, ClmTemplateItem itmTemplate)
        {

          Dictionary<string, object> dicParam = new Dictionary<string, object> { 
            {"CATEGORY", itmTemplate.Category},
            {TableName, itmTemplate.Code} };

          string sInsertCols = GetCombinedSqlString(dbConn, Operation.Insert, dicParam);
          string sInsertVals = GetCombinedSqlString(dbConn, Operation.InsertParam, dicParam);    

          string sql = "insert into {0}({1}) values({2})";
          sql = String.Format(sql, TableName, sInsertCols, sInsertVals); 
          // The flag, the item and a description text go to ExecuteNonQuery together with the SQL.
          object[] atrrParam = { true, itmTemplate, "Insert Claim Template" };
          if (!dbConn.ExecuteNonQuery(sql, false, dicParam, atrrParam))
          {
            ErrMsg = dbConn.ErrMsg;
            return false;
          }
          return true;
        }

        public bool Update(ref DbConnect dbConn, ClmTemplateItem itmTemplate)
        {
          // ID and CATEGORY appear in the dictionary only for the WHERE clause; CATEGORY is a
          // match condition and is not changed.
          Dictionary<string, object> dicParam = new Dictionary<string, object>{ 
            {TableName, itmTemplate.Code},
            {"TEMPLATE_FILE",itmTemplate.TemplateFile },
            {"DESC", itmTemplate.Description },
            {"MAPFIELD",itmTemplate.MapField },
            {"MAP_REF", itmTemplate.Dependency },
            {"MCODE",itmTemplate.CompanyCode },
            {"IS_TRANSPORT_CLAIM",itmTemplate.IsTransportClaim },
            {"INCLUDE_PENDING",itmTemplate.IncludingPending },
            {"PROCEED_EXCEEDED",itmTemplate.ProceedExceeded },
            {"CATEGORY", itmTemplate.Category },
            {"ID", itmTemplate.Id }
           
          };
          // The WHERE clause matches on both ID and CATEGORY, so an ID whose row has a different
          // category updates nothing.
          string sql = "update CODE set CODE = " + dbConn.ParamSyntax + "CODE," +
                    "TEMPLATE_FILE= " + dbConn.ParamSyntax + "TEMPLATE_FILE ," +
                    "[DESC]= " + dbConn.ParamSyntax + "DESC ," +
                    "MAPFIELD= " + dbConn.ParamSyntax + "MAPFIELD ," +
                    "MAP_REF= " + dbConn.ParamSyntax + "MAP_REF ," +
                    "MCODE= " + dbConn.ParamSyntax + "MCODE ," +
                    "IS_TRANSPORT_CLAIM= " + dbConn.ParamSyntax + "IS_TRANSPORT_CLAIM ," +
                    "INCLUDE_PENDING= " + dbConn.ParamSyntax + "INCLUDE_PENDING ," +
                    "PROCEED_EXCEEDED= " + dbConn.ParamSyntax + "PROCEED_EXCEEDED " +
                    " where ID = " + dbConn.ParamSyntax + "ID" +
                    " AND CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";
          object[] atrrParam = { true, itmTemplate, "Update Claim Template" };
          if (!dbConn.ExecuteNonQuery(sql, false, dicParam, atrrParam))
          {
            ErrMsg = dbConn.ErrMsg;
            return false;
          }
          return true;
        }


        /// <summary>
        /// Runs only when both codes are non-empty; otherwise it returns true without touching the
        /// database.
        /// </summary>
        public bool UpdateCodeChanged(ref DbConnect dbConn, string sOldCode, string sNewCode)
        {
          if (!string.IsNullOrEmpty(sOldCode) && !string.IsNullOrEmpty(sNewCode))
          {
            Dictionary<string, object> dicParam = new Dictionary<string, object> { 
            {"NEWCODE",sNewCode },
            {"OLDCODE", sOldCode }
          };

            // One batch of twelve statements replaces OLDCODE with NEWCODE in every referencing
            // column, each statement reusing the same two parameters. In CODE itself only MAPCLAIM
            // of 'SUB' rows is changed; the template row's own CODE is written by Update.
            string sql = "UPDATE ADDSETTING SET CODE = " + dbConn.ParamSyntax + "NEWCODE WHERE CODE =" + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE MEDSCH SET CLAIM_CODE = " + dbConn.ParamSyntax + "NEWCODE WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE CODE SET MAPCLAIM = " + dbConn.ParamSyntax + "NEWCODE WHERE MAPCLAIM = " + dbConn.ParamSyntax + "OLDCODE AND CATEGORY = 'SUB';" +
                      "UPDATE ECLAIM_GROUPFIELD SET CLAIM_CODE = " + dbConn.ParamSyntax + "NEWCODE WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE EMAILTEMPLATE SET CLAIM_CODE = " + dbConn.ParamSyntax + "NEWCODE WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE EMAILMAPPING SET CLAIM_CODE =  " + dbConn.ParamSyntax + "NEWCODE WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE GL_MAPPING SET MEDICAL_CODE = " + dbConn.ParamSyntax + "NEWCODE WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE CLM_APP_FLOW_MASTER SET CLAIM_TYPE = " + dbConn.ParamSyntax + "NEWCODE WHERE CLAIM_TYPE = " + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE CLM_APP_FLOW_OVERVIEW SET CLAIM_TYPE = " + dbConn.ParamSyntax + "NEWCODE WHERE CLAIM_TYPE = " + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE CLM_EMAIL_CC_ROUTE SET CLAIM_CODE =" + dbConn.ParamSyntax + "NEWCODE WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE CLM_TRAVEL_REQ_DETAIL SET MEDICAL_CODE = " + dbConn.ParamSyntax + "NEWCODE WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + "OLDCODE;" +
                      "UPDATE ALLOW_JOBLEVEL SET MEDICAL_CODE = " + dbConn.ParamSyntax + "NEWCODE WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + "OLDCODE;";
            // The batch goes in a single ExecuteNonQuery call, and no flag or item array is passed
            // here.
            if (!dbConn.ExecuteNonQuery(sql, false, dicParam))
            {
              ErrMsg = dbConn.ErrMsg;
              return false;
            }
          }
          return true;
        }

        /// <summary>
        /// Deletes by ID alone, without a category check.
        /// </summary>
        public bool Delete(ref DbConnect dbConn,int id)
        {
          var dicAttr = new Dictionary<string, object> { { "ID", id } };

          string sql = "DELETE FROM CODE WHERE ID = " + dbConn.ParamSyntax + "ID;";
          // An empty item fills the item slot of the array passed to ExecuteNonQuery, because only
          // the ID is known here.
          ClmTemplateItem itmTemplate = new ClmTemplateItem();
          object[] oAuAttr = { true, itmTemplate, "Delete Claim Template" };
          if (!dbConn.ExecuteNonQuery(sql, false, dicAttr, oAuAttr))
          {
            ErrMsg = dbConn.ErrMsg;
            return false;
          }
          return true;
        }


    /// <summary>
    /// Get IS_TRANSPORT_CLAIM
    /// </summary>
    /// <param name="dbConn"></param>
    /// <param name="sClaimCode"></param>
    /// <returns></returns>
        public bool GetIsTransportClaim(ref DbConnect dbConn, string sClaimCode)
        {
          Dictionary<string, object> dicParam = new Dictionary<string, object>();

          string sql = "SELECT IS_TRANSPORT_CLAIM FROM CODE WHERE CATEGORY ='MED' ";
          // sClaimCode must not be null; a blank code leaves the query unfiltered, so the first
          // MED row decides the answer.
          if (!string.IsNullOrEmpty(sClaimCode.Trim()))
          {
            dicParam.Add(TableName, sClaimCode.Trim());
            sql += " AND CODE = " + dbConn.ParamSyntax + TableName;
          }

          if (dicParam.Count > 0)
          {
            if (!dbConn.OpenTable(sql, false, "dtIsTransClaim", dicParam))
            {
              ErrMsg = dbConn.ErrMsg;
              return false;
            }
          }
          else
          {
            if (!dbConn.OpenTable(sql, false, "dtIsTransClaim"))
            {
              ErrMsg = dbConn.ErrMsg;
              return false;
            }
          }

          // A failed load returns false, the same as a stored false; check ErrMsg to tell the two
          // apart.
          DataTable dtlIsTransClaim = dbConn.dbDataSet.Tables["dtIsTransClaim"];
          if (dtlIsTransClaim != null && dtlIsTransClaim.Rows.Count > 0)
          {
            string sIsTransClaim = dtlIsTransClaim.Rows[0]["IS_TRANSPORT_CLAIM"].ToString().Trim();
            // Convert.ToBoolean accepts "True" or "False" in any case and throws a FormatException
            // for other text such as "1"; an empty value counts as false.
            return Convert.ToBoolean((!string.IsNullOrEmpty(sIsTransClaim)) ? sIsTransClaim : "false");
          }
          return false;
        }

        /// <summary>
        /// Same flow as GetIsTransportClaim, reading INCLUDE_PENDING into the "dtIncludePending"
        /// table.
        /// </summary>
        public bool GetIncludePending(ref DbConnect dbConn, string sClaimCode)
        {
          Dictionary<string, object> dicParam = new Dictionary<string, object>();

          string sql = "SELECT INCLUDE_PENDING FROM CODE WHERE CATEGORY='MED' ";
          if (!string.IsNullOrEmpty(sClaimCode.Trim()))
          {
            dicParam.Add(TableName, sClaimCode.Trim());
            sql += " AND CODE = " + dbConn.ParamSyntax + TableName;
          }

          if (dicParam.Count > 0)
          {
            if (!dbConn.OpenTable(sql, false, "dtIncludePending", dicParam))
            {
              ErrMsg = dbConn.ErrMsg;
              return false;
            }
          }
          else
          {
            if (!dbConn.OpenTable(sql, false, "dtIncludePending"))
            {
              ErrMsg = dbConn.ErrMsg;
              return false;
            }
          }

          DataTable dtlIncludePending = dbConn.dbDataSet.Tables["dtIncludePending"];
          // The table is read without a null check once OpenTable has succeeded.
          if (dtlIncludePending.Rows.Count > 0)
          {
            string sIncludePending = dtlIncludePending.Rows[0]["INCLUDE_PENDING"].ToString().Trim();
            return Convert.ToBoolean((!string.IsNullOrEmpty(sIncludePending)) ? sIncludePending : "false");
          }
          return false;
        }



    /// <summary>
    /// Get Template File Name
    /// </summary>
    /// <param name="sClaimCode"></param>
    /// <returns></returns>
        public string GetTemplateFileName(ref DbConnect dbConn, string sClaimCode)
        {
          // Always filters on the trimmed code, so a blank code matches only a MED row whose CODE
          // is blank.
          var  dicAttr = new Dictionary<string, object>
                       {
                          {TableName,sClaimCode.Trim()}
                       };

          string sql = "SELECT TEMPLATE_FILE FROM CODE WHERE CATEGORY='MED' AND CODE = " + dbConn.ParamSyntax + TableName;

          string sFileName = string.Empty;          
          // Returns an empty string when ExecuteScalar reports failure; otherwise it returns the
          // fetched file name.
          return dbConn.ExecuteScalar(sql, false, ref sFileName, dicAttr) ? sFileName : string.Empty;
        }

        public DataSet GetTemplateByClaimCode(ref DbConnect dbConn, string sServerMapPath, string sClaimCode)
        {
          DataSet dsl = new DataSet();
          // The path is built by plain string joining: a map path "root" with template file
          // "MEDCLAIM " gives "root/../XML/MEDCLAIM.xml", because trailing spaces are trimmed
          // first.
          string sXmlTemplateFile = sServerMapPath + "/../XML/" + GetClaimTemplateFileName(ref dbConn, sClaimCode.Trim()).TrimEnd() + ".xml";
          FileInfo finfo = new FileInfo(sXmlTemplateFile);
          // When the file is missing, the empty DataSet created above is returned instead of null.
          if (finfo.Exists)
          {
            dsl = new DataSet();
            // ReadXml builds the tables and their columns from the XML content itself.
            dsl.ReadXml(sXmlTemplateFile);
          }
          return dsl;
        }

        /// <summary>
        /// Returns true when the MED row with this ID does not currently have sCode, meaning the
        /// code differs or the ID has no MED row. Run it before Update writes the new code, because
        /// after that the row already matches and the result is false.
        /// </summary>
        public bool IsCodeChanged(ref DbConnect dbConn, int id, string sCode)
        {
          if (!string.IsNullOrEmpty(sCode) && id > 0)
          {
            var dicParam = new Dictionary<string, object> { { "ID", id }, { TableName, sCode } };
            // The CASE turns the count into 1 when no row matches: for ID 7 stored as "DEN" and
            // sCode "DENT" the count is 0, so 1 comes back and the method returns true.
            string sql = "SELECT CASE WHEN COUNT(*) < 1 THEN 1 ELSE 0 END FROM CODE WHERE CATEGORY = 'MED' AND ID =" + dbConn.ParamSyntax + "ID AND CODE = " + dbConn.ParamSyntax + "CODE ";
            int iValue = 0;
            // The result of ExecuteScalar is not checked; iValue starts at 0, and 0 means false.
            dbConn.ExecuteScalar(sql, false, ref iValue, dicParam);
            return iValue > 0;
          }
          // An empty code or an ID of zero or less always returns false without a query.
          return false;
        }
        #endregion Method
    }
}
