/*
 * Reads, updates and deletes rows of EMAILDISPLAYCOLUMN, each holding a template's column with an
 * order number, visibility flag and display text, through a DbConnect passed by reference. Reads
 * fill the named table "dtDisCol" in the connection's DataSet and map it to EmailDisplayColItem
 * objects. Writes go through ExecuteNonQuery with named parameters whose prefix comes from
 * ParamSyntax. When a write fails, the connection's error text is copied into ErrMsg and false is
 * returned.
 */
using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.Data;
using System.Web;
using System.Web.UI;

using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class EmailDisplayColumnAdapter : BaseAdapter
    {

        /// <summary>
        /// Returns null both when the query fails and when it yields no rows. An id of zero or less
        /// reads every row in the table.
        /// </summary>
        public IEnumerable<EmailDisplayColItem> GetEmailDisplayColItem(ref DbConnect dbConn, Int32 id)
        {
            string sSQLQuery = @"SELECT DISPLAY_COLUMN_ID,DISPLAY_ORDER_NO,DISPLAY_COLUMN_NAME,DISPLAY_COLUMN_TEXT,VISIBLE,EMAIL_TEMPLATE_FID
                            FROM EMAILDISPLAYCOLUMN ";


            if (id > 0)
            {

                Dictionary<String, Object> diCriteria = new Dictionary<String, Object> 
			    { 
                     {"EMAIL_TEMPLATE_FID",id}                  
			    };

                sSQLQuery = sSQLQuery + @" WHERE EMAIL_TEMPLATE_FID = " + dbConn.ParamSyntax + @"EMAIL_TEMPLATE_FID ";

                // Ordering by DISPLAY_ORDER_NO is added only in this filtered branch, so the
                // unfiltered read keeps whatever order the database returns.
                sSQLQuery += @" ORDER BY DISPLAY_ORDER_NO";

                if (!(dbConn.OpenTable(sSQLQuery, false, "dtDisCol", diCriteria)))
                {
                    return null;
                }
            }
            else
            {
                if (!(dbConn.OpenTable(sSQLQuery, false, "dtDisCol")))
                {
                    return null;
                }
            }


            // The rows are read back from the connection's DataSet under the same table name that
            // was passed to OpenTable.
            DataTable tblParam = dbConn.dbDataSet.Tables["dtDisCol"];

            if (tblParam != null && tblParam.Rows.Count > 0)
            {
                return tblParam.ToCollection<EmailDisplayColItem>();
            }

            return null;


        }

        /// <summary>
        /// All six fields of the item are bound. DISPLAY_COLUMN_ID appears only in the WHERE
        /// clause, so the row's key itself is never changed.
        /// </summary>
        public Boolean Update(ref DbConnect dbConn, EmailDisplayColItem itmEmailDisplayCol)
        {
            var diCriteria = new Dictionary<String, Object> 
			{
				{ "DISPLAY_ORDER_NO", itmEmailDisplayCol.iDisplayColOrder },
                { "VISIBLE", itmEmailDisplayCol.bDisplay },
                { "EMAIL_TEMPLATE_FID", itmEmailDisplayCol.iEmailTemptId }, 
                {  "DISPLAY_COLUMN_ID", itmEmailDisplayCol.iDisplayColId },
                {  "DISPLAY_COLUMN_NAME", itmEmailDisplayCol.sDisplayColName },
                { "DISPLAY_COLUMN_TEXT", itmEmailDisplayCol.sDisplayColText }               
			};

            var sSqlInDetails = "update EMAILDISPLAYCOLUMN set DISPLAY_ORDER_NO = " + dbConn.ParamSyntax + "DISPLAY_ORDER_NO"
                +",VISIBLE= " + dbConn.ParamSyntax + "VISIBLE "
                + @",EMAIL_TEMPLATE_FID = " + dbConn.ParamSyntax + "EMAIL_TEMPLATE_FID"
                + @",DISPLAY_COLUMN_NAME = " + dbConn.ParamSyntax + "DISPLAY_COLUMN_NAME"
                + @",DISPLAY_COLUMN_TEXT = " + dbConn.ParamSyntax + "DISPLAY_COLUMN_TEXT"                
                + @" where DISPLAY_COLUMN_ID = " + dbConn.ParamSyntax + "DISPLAY_COLUMN_ID";

            var oArray = new Object[] { true, itmEmailDisplayCol, "Update Email Display Col" };
			if (!dbConn.ExecuteNonQuery(sSqlInDetails, false, diCriteria,oArray))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else return true;
        }

        /// <summary>
        /// Deletes a single column by its DISPLAY_COLUMN_ID. An empty EmailDisplayColItem fills the
        /// item slot of the argument array handed to ExecuteNonQuery.
        /// </summary>
        public Boolean Delete(ref DbConnect dbConn, Int32 id)
        {
            var diCriteria = new Dictionary<String, Object> 
			{ 
			    { "DISPLAY_COLUMN_ID", id }
			};

            string sSQLQuery = "DELETE FROM EMAILDISPLAYCOLUMN WHERE DISPLAY_COLUMN_ID = "
                + dbConn.ParamSyntax + "DISPLAY_COLUMN_ID";

            var itm = new EmailDisplayColItem();
            var oArray = new Object[] { true, itm, "Delete Email Display Col" };
            if (!dbConn.ExecuteNonQuery(sSQLQuery, false, diCriteria, oArray))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }
      

        public class Parameter
        {
         
            /// <summary>
            /// Query starts as a new empty instance, while Field, GroupBy and OrderBy keep their
            /// default values until they are set.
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

   
    }
}
