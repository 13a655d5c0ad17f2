/*
 * Stores e-mail templates in EMAILTEMPLATE and, on insert, creates their EMAILDISPLAYCOLUMN rows
 * from a grid layout held in a DataSet. Templates are read by id, or by claim code through the
 * EMAILMAPPING table. Both reads load the "dtTemplate" table of the connection's DataSet and map
 * it to EmailTemplateItem objects. After an insert, the new template's id is taken as the highest
 * EMAIL_TEMPLATE_ID, and that id is written into each display column row. Deletes remove a
 * template and its display columns either by id, in two separate calls, or by claim code in one
 * batch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Odbc;
using System.Data;
using System.Web;
using System.Web.UI;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EmailTemplateAdapter : BaseAdapter
    {

        /// <summary>
        /// Loads one template when id is above zero and every template otherwise. A null result
        /// means either a failed query or no rows.
        /// </summary>
        public IEnumerable<EmailTemplateItem> GetEmailTemplateItem(ref DbConnect dbConn, Int32 id)
        {
            string sSQLQuery = @"SELECT EMAIL_TEMPLATE_ID,EMAIL_TEMPLATE_NAME,EMAIL_CONTENT,EMAIL_STYLE_FID,EMAIL_HEADER_FID,CLAIM_CODE
                            FROM EMAILTEMPLATE ";
            
            

            if (id > 0)
            {

                Dictionary<String, Object> diCriteria = new Dictionary<String, Object> 
			    { 
                     {"EMAIL_TEMPLATE_ID",id}                  
			    };

                sSQLQuery = sSQLQuery + @" WHERE EMAIL_TEMPLATE_ID=" + dbConn.ParamSyntax + @"EMAIL_TEMPLATE_ID";

                if (!(dbConn.OpenTable(sSQLQuery, false, "dtTemplate", diCriteria)))
                {
                    return null;
                }
            }
            else
            {
                if(!(dbConn.OpenTable(sSQLQuery, false, "dtTemplate")))
                {
                    return null;
                }
            }


            DataTable tblParam = dbConn.dbDataSet.Tables["dtTemplate"];

            if (tblParam != null && tblParam.Rows.Count > 0)
            {
                return tblParam.ToCollection<EmailTemplateItem>();
            }

            return null;


        }

        /// <summary>
        /// Resolves the claim code through EMAILMAPPING and uses only the single template id that
        /// TOP 1 returns.
        /// </summary>
        public IEnumerable<EmailTemplateItem> GetEmailTemplateItem(ref DbConnect dbConn, String sClaimCode)
        {
            
                Dictionary<String, Object> diCriteria = new Dictionary<String, Object> 
			    { 
                     {"CLAIM_CODE",sClaimCode}                  
			    };

                String sSQLQuery = @"SELECT EMAIL_TEMPLATE_ID,EMAIL_TEMPLATE_NAME,EMAIL_CONTENT,EMAIL_STYLE_FID,EMAIL_HEADER_FID,CLAIM_CODE 
                            FROM EMAILTEMPLATE 
                            WHERE EMAIL_TEMPLATE_ID =
                            (SELECT TOP 1 EMAIL_TEMPLATE_FID FROM EMAILMAPPING WHERE CLAIM_CODE=" + dbConn.ParamSyntax + @"CLAIM_CODE)";


                if (!(dbConn.OpenTable(sSQLQuery, false, "dtTemplate", diCriteria)))
                {
                    return null;
                }

           


            DataTable tblParam = dbConn.dbDataSet.Tables["dtTemplate"];

            if (tblParam != null && tblParam.Rows.Count > 0)
            {
                return tblParam.ToCollection<EmailTemplateItem>();
            }

            return null;


        }

        /// <summary>
        /// Returns the highest EMAIL_TEMPLATE_ID, or 0 when the scalar call fails. The string
        /// result is converted with ToInt.
        /// </summary>
        public Int32 GetTemplateId(ref DbConnect dbConn)
        {
            string strSql = @"SELECT TOP 1 EMAIL_TEMPLATE_ID FROM EMAILTEMPLATE
                            ORDER BY EMAIL_TEMPLATE_ID DESC";

            string strValue = "";

            if (!(dbConn.ExecuteScalar(strSql, false, out strValue)))
            {
                return 0;
            }

            return strValue.ToInt();
        }

        /// <summary>
        /// Inserts a template row, then builds display column rows for it from the first table of
        /// dsTemplate. Returns false if either the template insert or the column batch fails.
        /// Returns true when there is no table or no visible, editable column to add.
        /// </summary>
        public Boolean Insert(ref DbConnect dbConn,String sClaimCode,String sTemplateName,String sContent,String sStyleId,String sHeaderId,
            DataSet dsTemplate)
        {
           
            var diCriteria = new Dictionary<String, Object> 
			{
			 {"EMAIL_TEMPLATE_NAME",sTemplateName},
			 {"EMAIL_CONTENT",sContent},
             {"EMAIL_STYLE_FID",sStyleId},
             {"EMAIL_HEADER_FID",sHeaderId},
             {"CLAIM_CODE",sClaimCode}
			};

            string sSqlInDetails = "INSERT INTO EMAILTEMPLATE (EMAIL_TEMPLATE_NAME,EMAIL_CONTENT,EMAIL_STYLE_FID,EMAIL_HEADER_FID,CLAIM_CODE) ";
            sSqlInDetails = sSqlInDetails + @"VALUES(" + dbConn.ParamSyntax + @"EMAIL_TEMPLATE_NAME," + dbConn.ParamSyntax + @"EMAIL_CONTENT,
                     " + dbConn.ParamSyntax + @"EMAIL_STYLE_FID," + dbConn.ParamSyntax + @"EMAIL_HEADER_FID,
                     " + dbConn.ParamSyntax + @"CLAIM_CODE) ";


            Boolean Result = false;

            if (dbConn.ExecuteNonQuery(sSqlInDetails, false, diCriteria))
            {
               
                var dTemptId = 0.0;
                // The new template's id is taken as the highest id in the table right after the
                // insert. That id becomes EMAIL_TEMPLATE_FID for every column row below.
                string sSQLQuery = "SELECT TOP 1 EMAIL_TEMPLATE_ID FROM EMAILTEMPLATE ORDER BY EMAIL_TEMPLATE_ID DESC";
               
                dbConn.ExecuteScalar(sSQLQuery, false, out dTemptId);

                // dsTemplate must not be null, since Tables is read from it directly.
                if (dsTemplate.Tables.Count > 0)
                {
                    var dtVw = dsTemplate.Tables[0].DefaultView;
                    // The default view is turned back into a table so its rows can be mapped to
                    // ControlProperties.
                    var iptDispCol = dtVw.ToTable().ToCollection<ControlProperties>();


                    // Sorting by ColNum before filtering sets the order in which display order
                    // numbers are assigned below.
                    IEnumerable<ControlProperties> drdDisplay = from edci in iptDispCol
                                     orderby edci.ColNum
                                     select edci;

                   
                    drdDisplay = drdDisplay.Where(itm => itm.Visible == true && itm.Editable == true);

                    if (drdDisplay.Any())
                    {

                        string sParam = string.Empty;
                        string sSql = string.Empty;
                        diCriteria = new Dictionary<String, Object> ();

                        int i = 0;

                        foreach (ControlProperties itmDiCol in drdDisplay)
                        {
                            // Order numbers restart from 1 in ColNum order and ignore gaps.
                            // Columns with ColNum 2, 5 and 9 get DISPLAY_ORDER_NO 1, 2 and 3, with
                            // parameter suffixes 0, 1 and 2.
                            diCriteria.Add("DISPLAY_ORDER_NO" + i, (i + 1));
                            diCriteria.Add("DISPLAY_COLUMN_NAME" + i, itmDiCol.FieldName);
                            diCriteria.Add("DISPLAY_COLUMN_TEXT" + i, itmDiCol.HeaderText);
                            diCriteria.Add("VISIBLE" + i, true.ToDbBoolean().Value);                            
                            // dTemptId is the double read by ExecuteScalar above, and the same
                            // value is bound for every row.
                            diCriteria.Add("EMAIL_TEMPLATE_FID" + i, dTemptId);                            

                            sParam = "INSERT INTO EMAILDISPLAYCOLUMN(DISPLAY_ORDER_NO,DISPLAY_COLUMN_NAME,DISPLAY_COLUMN_TEXT,VISIBLE,EMAIL_TEMPLATE_FID) ";
                            sParam = sParam + @"VALUES (" + dbConn.ParamSyntax + @"DISPLAY_ORDER_NO" + i + "," + dbConn.ParamSyntax + @"DISPLAY_COLUMN_NAME" + i + "," + dbConn.ParamSyntax +
                                          "DISPLAY_COLUMN_TEXT" + i + "," + dbConn.ParamSyntax + "VISIBLE" + i + "," + dbConn.ParamSyntax + @"EMAIL_TEMPLATE_FID" + i + ");";

                            sSql += sParam;


                            i++;
                        }

                        // All column inserts go in one batch. If the batch fails, false is
                        // returned, the template row inserted above stays in the table, and ErrMsg
                        // is not set.
                        if (!dbConn.ExecuteNonQuery(sSql, false, diCriteria))
                        {                          
                            return false;
                        }

                        
                    }
                    
                }

                Result = true;

            }

            return Result;

        }

        /// <summary>
        /// Overwrites the name, content, style, header and claim code of the template whose
        /// EMAIL_TEMPLATE_ID matches the item. On failure, ErrMsg holds the connection's error.
        /// </summary>
        public Boolean Update(ref DbConnect dbConn, EmailTemplateItem itmEmailTemplate)
        {
            var diCriteria = new Dictionary<String, Object> 
			{
				{ "EMAIL_TEMPLATE_NAME", itmEmailTemplate.sEmailTemplateName },
                { "EMAIL_CONTENT", itmEmailTemplate.sEmailContent },
                { "EMAIL_STYLE_FID", itmEmailTemplate.iEmailStyleFID },
                { "EMAIL_HEADER_FID", itmEmailTemplate.iEmailHeaderFid },
                { "CLAIM_CODE", itmEmailTemplate.sClaimCode },               
                { "EMAIL_TEMPLATE_ID", itmEmailTemplate.iEmailTemplateID }
			};

            var sSqlInDetails = "update EMAILTEMPLATE set EMAIL_TEMPLATE_NAME = " + dbConn.ParamSyntax + "EMAIL_TEMPLATE_NAME"
                +",EMAIL_CONTENT= " + dbConn.ParamSyntax + "EMAIL_CONTENT "
                + @",EMAIL_STYLE_FID = " + dbConn.ParamSyntax + "EMAIL_STYLE_FID"
                + @",EMAIL_HEADER_FID = " + dbConn.ParamSyntax + "EMAIL_HEADER_FID"
                + @",CLAIM_CODE = " + dbConn.ParamSyntax + "CLAIM_CODE"
                + @" where EMAIL_TEMPLATE_ID = " + dbConn.ParamSyntax + "EMAIL_TEMPLATE_ID";

            var oArray = new Object[] { true, itmEmailTemplate, "Update Email Template" };
			if (!dbConn.ExecuteNonQuery(sSqlInDetails, false, diCriteria,oArray))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else return true;
        }

        public class Parameter
        {
        
            /// <summary>
            /// Query starts as a new empty instance, while Field, GroupBy and OrderBy keep their
            /// defaults.
            /// </summary>
            public Query Query = new Query();
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

       
        public class Query
        {
        }


        public enum OrderBy
        {
            CategoryCode
        }

        /// <summary>
        /// Deletes the template first, then its display columns. If the template delete fails, the
        /// columns are left in place and false is returned, with ErrMsg holding the error.
        /// </summary>
        public Boolean Delete(ref DbConnect dbConn, Int32 id)
        {
             if (DeleteEmailTemplate(ref dbConn,id))
             {
                 return DeleteEmailDisplayCol(ref dbConn, id);
             }

             return false;
        }

        /// <summary>
        /// Removes only the EMAILTEMPLATE row. Its display columns are removed by
        /// DeleteEmailDisplayCol, which Delete calls only after this method succeeds.
        /// </summary>
        public Boolean DeleteEmailTemplate(ref DbConnect dbConn, Int32 id)
        {
            var diCriteria = new Dictionary<String, Object> 
			{ 
			    { "EMAIL_TEMPLATE_ID", id }
			};

            string sSQLQuery = "DELETE FROM EMAILTEMPLATE WHERE EMAIL_TEMPLATE_ID = "
                + dbConn.ParamSyntax + "EMAIL_TEMPLATE_ID";

            var itm = new EmailTemplateItem();
            var oArray = new Object[] { true, itm, "Delete Email Template" };
            if (!dbConn.ExecuteNonQuery(sSQLQuery, false, diCriteria, oArray))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes, in one statement, every display column tied to the template id.
        /// </summary>
        public Boolean DeleteEmailDisplayCol(ref DbConnect dbConn, Int32 id)
        {
            var diCriteria = new Dictionary<String, Object> 
			{ 
			    { "EMAIL_TEMPLATE_FID", id }
			};

            string sSQLQuery = "DELETE FROM EMAILDISPLAYCOLUMN WHERE EMAIL_TEMPLATE_FID = "
                + dbConn.ParamSyntax + "EMAIL_TEMPLATE_FID";

            var itm = new EmailDisplayColItem();
            var oArray = new Object[] { true, itm, "Delete Email Display Col" };
            if (!dbConn.ExecuteNonQuery(sSQLQuery, false, diCriteria, oArray))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public Boolean DeleteBasedOnCode(ref DbConnect dbConn, String sCode)
        {
            var diCriteria = new Dictionary<String, Object> 
			{ 
			    { "CLAIM_CODE", sCode }
			};

            // Display columns are deleted first because their subquery finds template ids by claim
            // code, and it would match nothing once the templates are gone.
            string sSQLQuery = @"DELETE FROM EMAILDISPLAYCOLUMN WHERE EMAIL_TEMPLATE_FID IN (SELECT EMAIL_TEMPLATE_ID FROM EMAILTEMPLATE WHERE CLAIM_CODE =" + dbConn.ParamSyntax + @"CLAIM_CODE)";
            // Both statements share the single CLAIM_CODE parameter and run as one batch. A
            // failure copies the connection's error into ErrMsg.
            sSQLQuery = sSQLQuery + @";DELETE FROM EMAILTEMPLATE WHERE CLAIM_CODE =" + dbConn.ParamSyntax + @"CLAIM_CODE; ";
            

            if (!dbConn.ExecuteNonQuery(sSQLQuery, false, diCriteria))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }



        /// <summary>
        /// The CASE expression yields 1 when any template has this claim code and 0 otherwise, so
        /// the method returns true exactly when at least one exists.
        /// </summary>
        public Boolean IsEmailTemplateExists(ref DbConnect dbConn, String sClaimCode)
        {
            var diCriteria = new Dictionary<String, Object> 
			{
			 {"CLAIM_CODE",sClaimCode}
			};

            String sSQLQuery = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END 
                            FROM EMAILTEMPLATE WHERE CLAIM_CODE = " + dbConn.ParamSyntax + @"CLAIM_CODE";


            Double dCount = 0;

            dbConn.ExecuteScalar(sSQLQuery, false, out dCount, diCriteria);
            return dCount > 0;
          
        }

   
    }
}
