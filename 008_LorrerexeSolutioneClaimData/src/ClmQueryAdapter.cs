/*
 * Reads and maintains rows of the QUERY table, where each row holds one condition (field,
 * operator, value, relation and two status columns) under a shared CODE. Open loads the conditions
 * for one code in ID order, and GetClmQueryItem loads every condition whose code appears in
 * FLOW_QUERY. Insert starts a row with only its code, Update then fills in the condition columns
 * by ID, and Delete removes a row by ID. Every method takes the caller's DbConnect by ref and runs
 * its SQL through it with named parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmQueryAdapter : BaseAdapter
    {
        private const string TableName = "QUERY";

        /// <summary>
        /// Returns null, not an empty sequence, both when the read fails and when no row has this
        /// code, so callers must check for null before enumerating.
        /// </summary>
        public IEnumerable<QueryTableItem> Open(ref DbConnect dbConn, string sCode)
        {
            string sSql = @"SELECT ID,CODE,DESCRIPTION,OP,RELATION,VALUE,FIELD,STATUS,STATUS2 
                            FROM QUERY ";

            // Blank or all-space input is replaced by the two-character text '' and then bound as
            // the parameter value, so a blank code matches only rows whose CODE is literally that
            // text.
            sCode = !string.IsNullOrEmpty(sCode.Trim()) ? sCode : "''";

            Dictionary<string, object> dicParam =
            new Dictionary<string, object>
            {
                {"CODE", sCode.Trim()}
            };


            // ParamSyntax supplies the provider's parameter prefix, and it has to agree with the
            // "CODE" key in dicParam for the value to bind.
            string sWhere = " WHERE CODE = " + dbConn.ParamSyntax + "CODE ";
            sSql += sWhere;

            sSql += " ORDER BY ID ";

            // The result is stored in dbConn.dbDataSet under the name "dtQueryTableItem" and read
            // back by that name on the next line, so the two strings must stay identical.
            if (!dbConn.OpenTable(sSql, false, "dtQueryTableItem", dicParam)) return null;

            DataTable dtQueryTableItem = dbConn.dbDataSet.Tables["dtQueryTableItem"];
            if (dtQueryTableItem != null && dtQueryTableItem.Rows.Count > 0)
            {
                return dtQueryTableItem.ToCollection<QueryTableItem>();
            }
            return null;
        }

        /// <summary>
        /// SELECT * is used here, so the mapping to QueryTableItem depends on QUERY's current
        /// columns; as with Open, null means failure or no rows.
        /// </summary>
        public IEnumerable<QueryTableItem> GetClmQueryItem(ref DbConnect dbConn)
        {
            string sSql = " SELECT * FROM QUERY WHERE CODE IN (SELECT QUERY_CODE FROM FLOW_QUERY) ";

            if (!dbConn.OpenTable(sSql, false, "dtQueryTableItem")) return null;

            DataTable dtQueryTableItem = dbConn.dbDataSet.Tables["dtQueryTableItem"];
            if (dtQueryTableItem != null && dtQueryTableItem.Rows.Count > 0)
            {
                return dtQueryTableItem.ToCollection<QueryTableItem>();
            }
            return null;
        }

        /// <summary>
        /// Only CODE is written and the condition columns are left for Update to set by ID; unlike
        /// Update and Delete, a failure here does not copy dbConn's error into ErrMsg.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, string sCode)
        {

            Dictionary<string, object> dicParam =
            new Dictionary<string, object>
            {
                {"CODE", sCode}
            };

            string sSql = "INSERT INTO QUERY (CODE) values ";
            sSql += "(" + dbConn.ParamSyntax + "CODE)";

            return dbConn.ExecuteNonQuery(sSql, false, dicParam);
        }

        public bool Update(ref DbConnect dbConn, QueryTableItem itmQuery)
        {

            // The column names and item members do not line up by name: STATUS takes sBracket1 and
            // STATUS2 takes sBracket2.
            Dictionary<string, object> dicParam =
            new Dictionary<string, object>
            {
                { "STATUS", itmQuery.sBracket1 },
                { "DESCRIPTION", itmQuery.sDesc },
                { "FIELD", itmQuery.sField },
                { "OP", itmQuery.sOP },
                { "VALUE", itmQuery.sValue },
                { "STATUS2", itmQuery.sBracket2 },
                { "RELATION", itmQuery.sRelation },
                { "ID", itmQuery.Id }

            };

            string sSql = "update Query " +
                            "set DESCRIPTION = " + dbConn.ParamSyntax + "DESCRIPTION," +
                            "STATUS = " + dbConn.ParamSyntax + "STATUS ," +
                            "STATUS2 = " + dbConn.ParamSyntax + "STATUS2 ," +
                            "FIELD = " + dbConn.ParamSyntax + "FIELD ," +
                            "OP = " + dbConn.ParamSyntax + "OP," +
                            "VALUE = " + dbConn.ParamSyntax + "VALUE," +
                            "RELATION = " + dbConn.ParamSyntax + "RELATION " +
                            "where ID = " + dbConn.ParamSyntax + "ID";

            // ExecuteNonQuery also receives true, the item being written and a label; Delete
            // passes an array of the same shape.
            object[] ob = { true, itmQuery, "Update Flow Query" };
            if (!dbConn.ExecuteNonQuery(sSql, false, dicParam, ob))
            {
                // The caller learns why the statement failed only through ErrMsg, which is copied
                // from dbConn here.
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        public bool Delete(ref DbConnect dbConn, string sId)
        {

            Dictionary<string, object> dicParam =
            new Dictionary<string, object>
            {
                {"ID", sId}
            };

            string sSql = "DELETE FROM QUERY WHERE ID = " + dbConn.ParamSyntax + "ID";

            // There is no loaded item for the row being removed, so an empty QueryTableItem fills
            // the item slot in ob.
            QueryTableItem itmQuery = new QueryTableItem();
            object[] ob = { true, itmQuery, "Delete Query" };
            if (!dbConn.ExecuteNonQuery(sSql, false, dicParam, ob))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        #region "class"

        public class Query
        {

        }

        /// <summary>
        /// Only Query gets an instance by default; Field, GroupBy and OrderBy stay null until a
        /// caller assigns them.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }
        #endregion
    }
}
