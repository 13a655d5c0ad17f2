/*
 * Maintains tax GL account codes, stored as CODE rows with CATEGORY 'TGL', and keeps the item's
 * CompCode in the MAPCODE column. Get lists the rows ordered by CODE, and CheckAccCode looks for
 * another TGL row with the same MAPCODE. Update, Insert and Delete change rows through the
 * DbConnect passed by reference. Every method that takes an item works on GlIntercoAccCodeItem and
 * reads its Id, AccCode, AccDesc and CompCode.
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

    public class GlTaxAccCodeAdapter : BaseAdapter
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
            // The category is a literal in the SQL, so the dictionary stays empty. Null is
            // returned both when the query fails and when no TGL rows exist.
            var prms = new Dictionary<String, Object>();

            // DESC is a reserved word in SQL, hence the brackets.
            var query = "SELECT ID,[CODE],[DESC],MAPCODE\r\n                            " +
                        "FROM CODE ";
            query += " WHERE CATEGORY = 'TGL'";

            query += " ORDER BY CODE";
            if (!dbConn.OpenTable(query, false, "dtGetGlTaxAccCode", prms))
                return null;

            var dtInOrder = dbConn.dbDataSet.Tables["dtGetGlTaxAccCode"];

            if (dtInOrder != null && dtInOrder.Rows.Count > 0)
            {
                return dtInOrder;
            }


            return null;
        }

        public bool CheckAccCode(ref DbConnect dbConn, GlIntercoAccCodeItem itm)
        {
            // itm.CompCode is compared against MAPCODE. The result is true when another TGL row
            // with a different ID already uses it; for example, rows 3 and 9 both mapped to 'X'
            // make a check of row 3 true. A failed query returns false.
            var prms = new Dictionary<String, Object>();
            prms.Add("ID", itm.Id);
            prms.Add("MAPCODE", itm.CompCode);
            var query = "SELECT ID,[CODE],[DESC],MAPCODE\r\n                            " +
                        "FROM CODE ";
            query += " WHERE CATEGORY = 'TGL'";
            query += " AND MAPCODE = " + dbConn.ParamSyntax + "MAPCODE AND ID <> " + dbConn.ParamSyntax + "ID";
            query += " ORDER BY CODE";
            if (!dbConn.OpenTable(query, false, "dtGetGlTaxAccCode", prms))
                return false;

            var dtInOrder = dbConn.dbDataSet.Tables["dtGetGlTaxAccCode"];

            if (dtInOrder != null && dtInOrder.Rows.Count > 0)
            {
                return true;
            }


            return false;
        }

        /*************************************************************************/
        public bool Update(ref DbConnect dbConn, GlIntercoAccCodeItem itm)
        {
            // Both the ID and the 'TGL' category must match, so an ID from another category
            // changes nothing. CompCode overwrites MAPCODE.
            var prms = new Dictionary<String, Object>();
            prms.Add("ID", itm.Id);
            prms.Add("CODE", itm.AccCode);
            prms.Add("DESC", itm.AccDesc);
            prms.Add("CATEGORY", "TGL");
            prms.Add("MAPCODE", itm.CompCode);

            var query = "update CODE set [CODE] = " + dbConn.ParamSyntax + "CODE"
                        + ",[DESC]= " + dbConn.ParamSyntax + "DESC "
                        + ",MAPCODE = " + dbConn.ParamSyntax + "MAPCODE"
                        + " where ID = " + dbConn.ParamSyntax + "ID"
                        + " and CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";

            var audit = new Object[]{true, itm, "Update GL Tax Account Code"};
            if (!dbConn.ExecuteNonQuery(query, false, prms, audit))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public bool Insert(ref DbConnect dbConn)
        {
            // Adds a TGL row with CODE, DESC and MAPCODE set to empty strings. It passes no audit
            // array and does not set ErrMsg on failure.
            var prms = new Dictionary<String, Object>();
            prms.Add("CATEGORY", "TGL");
            prms.Add("CODE", "");
            prms.Add("DESC", "");
            prms.Add("MAPCODE", "");

            String i = "insert into CODE ([CODE], [DESC], MAPCODE, CATEGORY) values ("
                       + dbConn.ParamSyntax +  "CODE,"
                       + dbConn.ParamSyntax + "DESC,"
                       + dbConn.ParamSyntax + "MAPCODE,"
                       + dbConn.ParamSyntax + "CATEGORY)";

            return dbConn.ExecuteNonQuery(i, false, prms);
        }

        public bool Delete(ref DbConnect dbConn, int id)
        {
            // Matches on ID only, without the TGL condition. The audit entry carries a newly
            // constructed GlIntercoAccCodeItem.
            var prms = new Dictionary<String, Object>();
            prms.Add("ID", id);

            String q = "DELETE FROM CODE WHERE ID = " + dbConn.ParamSyntax + "ID";

            var audit = new GlIntercoAccCodeItem();
            Object[] d = {true, audit, "Delete GL Tax Account Code"};

            if (!dbConn.ExecuteNonQuery(q, false, prms, d))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

    }
}
