/*
 * Reads, adds and purges rows of the GOTOPASS table, which pairs a session id with an expiry time.
 * Each method builds parameterised SQL against the caller's DbConnect; on failure it copies
 * DbConn.ErrMsg into ErrMsg and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.Adapter
{
    public class GotopassAdapter : BaseAdapter
    {
        private const string TableName = "GOTOPASS";

        /// <summary>
        /// Because Query is a struct, a fresh Query has SessionId null, which Open treats the same
        /// as empty: no filter. Open reads only SessionId.
        /// </summary>
        public struct Query
        {
            public int Id;
            public int nId;
            public string SessionId;
            public DateTime ExpiryTime;
        }

        public enum Field
        {
            Default,
        }

        public enum OrderBy
        {
            Param,
        }

        public class Parameter
        {
            public GotopassAdapter.Field Field;
            public GotopassAdapter.GroupBy GroupBy;
            public GotopassAdapter.OrderBy OrderBy;
            public GotopassAdapter.Query Query = new GotopassAdapter.Query();
            public Parameter() { }
        }

        /// <summary>
        /// Loads SESSION_ID and EXPIRY_TIME into the data set under tableName, sorted by session
        /// id. It loads either the rows for one session or, when SessionId is empty, every row.
        /// </summary>
        public bool Open(ref DbConnect DbConn, string tableName, GotopassAdapter.Parameter prmGotopass)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>();
            string sCriteria = string.Empty;
            if (!string.IsNullOrEmpty(prmGotopass.Query.SessionId))
            {
                prm.Add("SESSION_ID", prmGotopass.Query.SessionId);
                sCriteria += sCriteria.Length > 0 ? " and " : " where ";
                sCriteria += " SESSION_ID=" + DbConn.ParamSyntax + "SESSION_ID";
            }
            string sSort = "order by SESSION_ID asc";
            string strsql = @"select SESSION_ID,EXPIRY_TIME from {0} {1} {2}";
            strsql = string.Format(strsql, TableName, sCriteria, sSort);
            bool ret = DbConn.OpenTable(strsql, tableName, prm);
            if (!ret) ErrMsg = DbConn.ErrMsg;
            return ret;
        }

        public bool Insert(ref DbConnect DbConn, bool bIsWithTrans, GotopassItem itmGotopass)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>(){
                {"SESSION_ID", itmGotopass.SessionId}
                ,{"EXPIRY_TIME", itmGotopass.ExpiryTime}
            };

            // The column list and the value list are both derived from the same dictionary, so
            // adding a column means adding one entry to prm.
            string keys = GetCombinedSqlString(DbConn, Operation.InsertKeys, prm);
            string values = GetCombinedSqlString(DbConn, Operation.InsertValues, prm);

            string strsql = "insert into {0}({1}) values({2})";
            strsql = string.Format(strsql, TableName, keys, values);

            bool ret = DbConn.ExecuteNonQuery(strsql, bIsWithTrans, prm);
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }

        /// <summary>
        /// Removes every row whose EXPIRY_TIME is strictly earlier than expiryTime. For example,
        /// passing 10:00 deletes a row expiring at 09:59 but keeps one expiring at 10:00. The
        /// delete always runs outside a transaction.
        /// </summary>
        public bool Delete(ref DbConnect DbConn, DateTime? expiryTime)
        {
            Dictionary<string, object> prm = new Dictionary<string, object>()
            {
                {"EXPIRY_TIME", expiryTime}
            };

            string strsql = "delete from {0} where EXPIRY_TIME<" + DbConn.ParamSyntax + "EXPIRY_TIME";
            strsql = string.Format(strsql, TableName);

            bool ret = DbConn.ExecuteNonQuery(strsql, false, prm);
            if (!ret)
            {
                ErrMsg = DbConn.ErrMsg;
            }
            return ret;
        }
    }
}
