/*
 * Reads every row of CLMTMPPM through the connection into the table name the caller passes,
 * returning the connection's success flag and copying its ErrMsg when the read fails.
 */
using System;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmtmppmAdapter : BaseAdapter
    {
        #region Query Enum

        public enum Field
        {
            Default
        }

        #endregion

        #region Query Parameter  Structure

        public class Query
        {

        }

        #endregion

        #region Paramter Structure

        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }
        #endregion

        public bool Get(ref DbConnect dbConn, string sTableName)
        {
            string sql = "SELECT * FROM CLMTMPPM";
            bool bRes = dbConn.OpenTable(sql, sTableName);
            if (!bRes)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return bRes;
        }
    }
}
