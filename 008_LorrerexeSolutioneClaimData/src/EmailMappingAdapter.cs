/*
 * Data access for EMAILMAPPING, which ties a claim code to an email template id. Reads go through
 * OpenTable or ExecuteScalar on the shared DbConnect, and writes go through ExecuteNonQuery with
 * named parameters. Each name is written as dbConn.ParamSyntax followed by a key, so every
 * dictionary key must match the name used in the SQL text. When Delete, DeleteBasedOnCode or
 * Update fails, it copies dbConn.ErrMsg into the adapter's ErrMsg, while the Insert overloads only
 * return the bool. IsEmailMappingFound resolves the claim code through EMAILTEMPLATE rather than
 * through the mapping's own CLAIM_CODE column.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EmailMappingAdapter : BaseAdapter
    {
        #region Email Mapping

        public class Query
        {
        }

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }

        /// <summary>
        /// GetEmailMappingItem
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public IEnumerable<EmailMappingItem> GetEmailMappingItem(ref DbConnect dbConn)
        {
            // The list is sorted by CLAIM_CODE. As with the other list readers, null means either
            // a failed query or zero rows.
            if (!dbConn.OpenTable("SELECT EMAIL_MAPPING_ID,CLAIM_CODE,EMAIL_TEMPLATE_FID \r\n" 
                                  + "FROM EMAILMAPPING ORDER BY CLAIM_CODE", false, "dtMapping")) return null;

                DataTable dtResult = dbConn.dbDataSet.Tables["dtMapping"];
                if (dtResult != null && dtResult.Rows.Count > 0)
                {
                    return dtResult.ToCollection<EmailMappingItem>();
                }
                return null;
        }

        /// <summary>
        /// GetEmailTemplateId
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <returns></returns>
        public int GetEmailTemplateId(ref DbConnect dbConn, string sClaimCode)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            // Only this method trims the code, so " A " matches "A" here but not in
            // DeleteBasedOnCode or IsEmailMappingFound. A null sClaimCode throws on Trim before
            // any query runs.
            dicPars.Add("CLAIM_CODE", sClaimCode.Trim());

            string sQuery = @"SELECT EMAIL_TEMPLATE_FID FROM EMAILMAPPING 
                            WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE";

            #endregion

            // The bool returned by ExecuteScalar is ignored. The method returns whatever is left
            // in iResult, which starts at 0, converted with ToInt.
            double iResult = 0;

            dbConn.ExecuteScalar(sQuery, false, ref iResult, dicPars);

            return iResult.ToInt();
        }

        /// <summary>
        /// Delete
        /// </summary>
        /// <returns></returns>
        public bool Delete(ref DbConnect dbConn, string sId)
        {

            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("EMAIL_MAPPING_ID", sId);

            // sId is bound as a string even though the other methods use an int for this column.
            string sQuery = "DELETE FROM EMAILMAPPING WHERE EMAIL_MAPPING_ID = " + dbConn.ParamSyntax + "EMAIL_MAPPING_ID";

            // This empty item and the label "Delete Email Mapping" go to the longer
            // ExecuteNonQuery overload along with true. DeleteBasedOnCode uses the short form
            // instead.
            EmailMappingItem itmMapping = new EmailMappingItem();
            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars, true, itmMapping, "Delete Email Mapping"))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;

        }

        /// <summary>
        /// DeleteBasedOnCode
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sCode"></param>
        /// <returns></returns>
        public bool DeleteBasedOnCode(ref DbConnect dbConn, string sCode)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("CLAIM_CODE", sCode);

            // Every row with this claim code is removed, whether that is zero, one or many rows.
            string sQuery = "DELETE FROM EMAILMAPPING WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE";
            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="dbConn"></param>
        /// <returns></returns>
        public bool Insert(ref DbConnect dbConn)
        {

            #region Fields/Values

            // This overload sets only EMAIL_TEMPLATE_FID, to null. CLAIM_CODE is not listed, so it
            // takes the table's default for that column.
            string sQuery = "INSERT INTO EMAILMAPPING(EMAIL_TEMPLATE_FID) VALUES (null)";
            #endregion

            return dbConn.ExecuteNonQuery(sQuery, false);
        }

        /// <summary>
        /// Insert
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmMapping"></param>
        /// <returns></returns>
        public bool Insert(ref DbConnect dbConn, EmailMappingItem itmMapping)
        {
            #region Fields/Values

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("CLAIM_CODE", itmMapping.sClaimCode);
            dicPars.Add("EMAIL_TEMPLATE_FID", itmMapping.iEmailTemplateFID);

            // Both values are taken from the item as they are, with no trimming and no check for
            // an existing row with the same code.
            string sQuery = "INSERT INTO EMAILMAPPING(CLAIM_CODE,EMAIL_TEMPLATE_FID) \r\n"
                            + "VALUES (" + dbConn.ParamSyntax + "CLAIM_CODE," + dbConn.ParamSyntax + "EMAIL_TEMPLATE_FID)";
            #endregion

            return dbConn.ExecuteNonQuery(sQuery, false, dicPars);
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="itmEmailMapping"></param>
        /// <returns></returns>
        public bool Update(ref DbConnect dbConn, EmailMappingItem itmEmailMapping)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("CLAIM_CODE", itmEmailMapping.sClaimCode);
            dicPars.Add("EMAIL_TEMPLATE_FID", itmEmailMapping.iEmailTemplateFID);
            dicPars.Add("EMAIL_MAPPING_ID", itmEmailMapping.iEmailMappingID);

            // The statement is built in three pieces. The trailing space after EMAIL_TEMPLATE_FID
            // and the leading space before where keep the clauses apart. Both columns are
            // overwritten on the row whose id is iEmailMappingID.
            string sQuery = "update EMAILMAPPING set " + "CLAIM_CODE" + " = " + dbConn.ParamSyntax + "CLAIM_CODE";
            sQuery = sQuery + ",EMAIL_TEMPLATE_FID" + " = " + dbConn.ParamSyntax + "EMAIL_TEMPLATE_FID ";
                   sQuery = sQuery + " where EMAIL_MAPPING_ID = " + dbConn.ParamSyntax + "EMAIL_MAPPING_ID";
            #endregion

            if (!dbConn.ExecuteNonQuery(sQuery, false, dicPars, true, itmEmailMapping, "Update Email Mapping"))
            { 
                base.ErrMsg = dbConn.ErrMsg;
                return false; 
            }
            return true;
        }

        /// <summary>
        /// IsEmailMappingFound
        /// </summary>
        /// <returns></returns>
        public bool IsEmailMappingFound(ref DbConnect dbConn, string sClaimCode)
        {
            #region Query

            Dictionary<string, object> dicPars = new Dictionary<string, object>();
            dicPars.Add("CLAIM_CODE", sClaimCode);

            // The CASE turns the count into 1 or 0. The subquery compares with =, so it must
            // return at most one template for the code. If it returns none, the comparison is with
            // NULL, the count is 0 and the method returns false.
            string sQuery = @"SELECT CASE WHEN COUNT(*)> 0 THEN 1 ELSE 0 END 
                            FROM EMAILMAPPING 
                            WHERE EMAIL_TEMPLATE_FID = 
                            (SELECT EMAIL_TEMPLATE_ID FROM EMAILTEMPLATE WHERE CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE)";
                   
            #endregion

            double dResult = 0;

            dbConn.ExecuteScalar(sQuery, false, ref dResult, dicPars);

            // Example: a scalar of 1 returns true, and 0 returns false. As in GetEmailTemplateId,
            // a failed ExecuteScalar leaves dResult at 0, which also gives false.
            return dResult > 0;
        }

        #endregion
    }
}
