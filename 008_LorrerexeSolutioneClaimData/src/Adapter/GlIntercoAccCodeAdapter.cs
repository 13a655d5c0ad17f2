/*
 * Maintains inter-company GL account codes, kept as rows of the shared CODE table whose CATEGORY
 * is 'IGL'. Get lists these rows ordered by CODE, and CheckAccCode tests whether another row
 * already holds the same company code. Update, Insert and Delete change single rows through the
 * DbConnect passed by reference. Insert adds a row whose text columns are empty strings, and
 * Update writes an item's code, description and company code onto an existing row by ID.
 */
namespace Lorrerex.eSolution.eClaim.Data.Adapter
{

    using System;
    using System.Data;
    using System.Collections.Generic;

    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.eSolution.eClaim.Core;
    using Lorrerex.eSolution.eClaim.Core.DataObject;

    public class GlIntercoAccCodeAdapter : BaseAdapter
    {
        /*************************************************************************/
        public class Query
        {
            public String Id;
        }

        public class Parameter
        {
            public Field Field;

            public GroupBy GroupBy;

            public OrderBy OrderBy;

            public Query Query = new Query();
        }

        /*************************************************************************/
        public DataTable Get(ref DbConnect dbConn)
        {
            // No parameters are needed because the category filter is a literal. A failed query
            // and a query with no rows both return null.
            Dictionary<String, Object> prms = new Dictionary<string, object>();

            // DESC is a reserved word in SQL, so the brackets make it read as a column name.
            var query = "SELECT ID,[CODE],[DESC],COMPANY_CODE\r\n                            " +
                        "FROM CODE ";
            query += " WHERE CATEGORY = 'IGL'";
            
            query += " ORDER BY CODE";
            if (!dbConn.OpenTable(query, false, "dtGetGlIntercoAccCode", prms))
                return null;

            // The rows are read back from the connection's data set under the name given to
            // OpenTable.
            DataTable dtInOrder = dbConn.dbDataSet.Tables["dtGetGlIntercoAccCode"];

            if (dtInOrder != null && dtInOrder.Rows.Count > 0)
            {
                return dtInOrder;
            }


            return null;
        }

        public bool CheckAccCode(ref DbConnect dbConn, GlIntercoAccCodeItem itm)
        {
            // Returns true when some other IGL row, one whose ID differs from itm.Id, already has
            // itm.CompCode as its company code. For example, if rows 5 and 7 both have company
            // 'A', checking item 5 finds row 7 and returns true. A failed query also returns
            // false.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("ID", itm.Id);
            prms.Add("COMPANY_CODE", itm.CompCode);
            var query = "SELECT ID,[CODE],[DESC],COMPANY_CODE\r\n                            " +
                        "FROM CODE ";
            query += " WHERE CATEGORY = 'IGL'";
            query += " AND COMPANY_CODE = " + dbConn.ParamSyntax + "COMPANY_CODE AND ID <> " + dbConn.ParamSyntax + "ID";
            query += " ORDER BY CODE";
            if (!dbConn.OpenTable(query, false, "dtGetGlIntercoAccCode", prms))
                return false;

            DataTable dtInOrder = dbConn.dbDataSet.Tables["dtGetGlIntercoAccCode"];

            if (dtInOrder != null && dtInOrder.Rows.Count > 0)
            {
                return true;
            }


            return false;
        }

        /*************************************************************************/
        public bool Update(ref DbConnect dbConn, GlIntercoAccCodeItem itm)
        {
            // The where clause matches both ID and the 'IGL' category, so an ID that belongs to a
            // row of another category is left untouched.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("ID", itm.Id);
            prms.Add("CODE", itm.AccCode);
            prms.Add("DESC", itm.AccDesc);
            prms.Add("CATEGORY", "IGL");
            prms.Add("COMPANY_CODE", itm.CompCode);

            String q = "update CODE set [CODE] = " + dbConn.ParamSyntax + "CODE"
                       +",[DESC]= " + dbConn.ParamSyntax + "DESC "
                       + ",COMPANY_CODE = " + dbConn.ParamSyntax + "COMPANY_CODE"
                       + " where ID = " + dbConn.ParamSyntax + "ID"
                       + " and CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";

            Object[] audit = new Object[]{true, itm, "Update GL Interco Account Code"};
            if (!dbConn.ExecuteNonQuery(q, false, prms, audit))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public bool Insert(ref DbConnect dbConn)
        {
            // Inserts an IGL row with empty CODE, DESC and COMPANY_CODE. It passes no audit array,
            // returns ExecuteNonQuery's result directly and does not set ErrMsg on failure.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("CATEGORY", "IGL");
            prms.Add("CODE", "");
            prms.Add("DESC", "");
            prms.Add("COMPANY_CODE", "");

            String i = "insert into CODE ([CODE], [DESC], COMPANY_CODE, CATEGORY) values ("
                       + dbConn.ParamSyntax + "CODE,"
                       + dbConn.ParamSyntax + "DESC,"
                       + dbConn.ParamSyntax + "COMPANY_CODE,"
                       + dbConn.ParamSyntax + "CATEGORY)";

            return dbConn.ExecuteNonQuery(i, false, prms);
        }

        public bool Delete(ref DbConnect dbConn, int id)
        {
            // Deletes by ID alone, with no CATEGORY condition. The audit entry holds a newly
            // constructed item.
            Dictionary<String, Object> prms = new Dictionary<string, object>();
            prms.Add("ID", id);

            String q = "DELETE FROM CODE WHERE ID = " + dbConn.ParamSyntax + "ID";

            var audit = new GlIntercoAccCodeItem();
            Object[] d = {true, audit, "Delete GL Interco Account Code"};

            if (!dbConn.ExecuteNonQuery(q, false, prms, d))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

    }
}
