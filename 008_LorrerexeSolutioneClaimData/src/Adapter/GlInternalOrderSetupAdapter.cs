/*
 * Maintains GL internal-order mappings as CODE rows, storing an item's sInOrder in CODE, sGlAcc in
 * MAPCODE and sGlCstCtr in DEPARTMENT. Update and Insert write under the CATEGORY taken from
 * EClaimSession.GlCompanyCode. GetGlInOrder filters by whatever category the caller supplies.
 * Every method goes through the DbConnect passed by reference, and only GetGlInOrder and Update
 * copy its error text into ErrMsg.
 */
namespace Lorrerex.eSolution.eClaim.Data.Adapter
{

    using System;
    using System.Collections.Generic;
    using System.Data;

    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.eSolution.eClaim.Core;

    public class GLInternalOrderSetupAdapter : BaseAdapter
    {
        /*************************************************************************/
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

        /*************************************************************************/
        public DataTable GetGlInOrder(ref DbConnect dbConn, Parameter prmGl)
        {
            var prms = new Dictionary<string, object>();

            String query = "SELECT ID,CODE,MAPCODE,DEPARTMENT\r\n                            FROM CODE ";

            // A null or empty Category drops the where clause entirely, so CODE rows of every
            // category are returned.
            if (!string.IsNullOrEmpty(prmGl.Query.Category))
            {
                prms.Add("CATEGORY", prmGl.Query.Category);
                query += " where CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";
            }


            if (!dbConn.OpenTable(query, false, "dtInOrder", prms))
            {
                ErrMsg = dbConn.ErrMsg;
                return null;
            }

            return dbConn.dbDataSet.Tables["dtInOrder"];
        }
        /*************************************************************************/
        public bool Update(ref DbConnect dbConn, GLInternalOrderItem itmInOrder)
        {
            var prms = new Dictionary<string, object>();
            // The category is the session's GL company code rather than a literal. The where
            // clause also checks it, so only rows stored under the current session's code can be
            // updated.
            prms.Add("CATEGORY", EClaimSession.GlCompanyCode);
            prms.Add("CODE", itmInOrder.sInOrder);
            prms.Add("MAPCODE", itmInOrder.sGlAcc);
            prms.Add("DEPARTMENT", itmInOrder.sGlCstCtr);
            prms.Add("ID", itmInOrder.Id);

            String q = "update CODE set CODE = " + dbConn.ParamSyntax + "CODE"
                       + ",MAPCODE = " + dbConn.ParamSyntax + "MAPCODE"
                       + ",DEPARTMENT = " + dbConn.ParamSyntax + "DEPARTMENT"
                       + " where ID = " + dbConn.ParamSyntax + "ID"
                       + " and CATEGORY = " + dbConn.ParamSyntax + "CATEGORY";

            var audit = new Object[] {true, itmInOrder, "Update GL Internal Order"};
            if (!dbConn.ExecuteNonQuery(q, false, prms, audit))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public bool Insert(ref DbConnect dbConn, GLInternalOrderItem itmInOrder)
        {
            var prms = new Dictionary<string, object>();
            prms.Add("CATEGORY", EClaimSession.GlCompanyCode);
            string sColumn = string.Empty;
            string sParam = string.Empty;
            // Only non-empty values become columns, and the skipped ones are left out of the
            // insert. The three blocks append to sColumn and sParam in the same order, which keeps
            // the two lists aligned. Example: sGlAcc "A", an empty sGlCstCtr and sInOrder "B" give
            // the columns CATEGORY, MAPCODE, CODE and matching parameters.
            if (!string.IsNullOrEmpty(itmInOrder.sGlAcc))
            {
                prms.Add("MAPCODE", itmInOrder.sGlAcc);
                sColumn += ",MAPCODE";;
                sParam += "," + dbConn.ParamSyntax + "MAPCODE";
            }

            if (!string.IsNullOrEmpty(itmInOrder.sGlCstCtr))
            {
                prms.Add("DEPARTMENT", itmInOrder.sGlCstCtr);
                sColumn += ",DEPARTMENT";;
                sParam += "," + dbConn.ParamSyntax + "DEPARTMENT";
            }

            if (!string.IsNullOrEmpty(itmInOrder.sInOrder))
            {
                prms.Add("CODE", itmInOrder.sInOrder);
                sColumn += ",CODE";;
                sParam += "," + dbConn.ParamSyntax + "CODE";
            }

            // {0} and {1} receive the lists built above, each already starting with a comma. An
            // item with all three values empty therefore inserts CATEGORY only.
            string query = "insert into CODE (CATEGORY{0}) values ("
                         + dbConn.ParamSyntax + "CATEGORY{1})";
            query = string.Format(query, sColumn, sParam);
            return dbConn.ExecuteNonQuery(query, false, prms);
        }

        public bool Delete(ref DbConnect dbConn, int id)
        {
            // Deletes by ID alone, with no category check and no audit array, and leaves ErrMsg
            // unset on failure.
            var prms = new Dictionary<string, object>();
            prms.Add("ID", id);
            String q = "DELETE FROM CODE WHERE ID = " + dbConn.ParamSyntax + "ID";
            return dbConn.ExecuteNonQuery(q, false, prms);
        }


    }
}
