/*
 * Reads and writes rows of the CLM_APP_CATEGORY table through a DbConnect passed by reference.
 * Open builds a filtered select and loads the result via OpenTable. Insert, Update and Delete map
 * a ClmAppCategoryItem onto named parameters, and the base class's GetCombinedSqlString renders
 * those keys into SQL fragments. Each of those three runs its statement with ExecuteNonQuery under
 * the caller's bWithTrans choice. Every method returns the DbConnect success flag and, on failure,
 * copies the connection's ErrMsg into this adapter's ErrMsg.
 */
namespace Lorrerex.eSolution.eClaim.Data
{
    using System;
    using System.Collections.Generic;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.eClaim.Core;

    public class ClmAppCategoryAdapter : BaseAdapter
    {
        /// <summary>
        /// Filter values for Open. An Id of 0 or less, or a null or empty FlowCategoryCode, puts no
        /// condition on that column. FlowCategoryDesc is never read by Open.
        /// </summary>
        public class Query
        {
            public int Id = 0;
            public string FlowCategoryCode;
            public string FlowCategoryDesc;
        }

        public class Parameter
        {
            /// <summary>
            /// Open reads only this Query part; Field, GroupBy and OrderBy are not consulted by any
            /// method in this class.
            /// </summary>
            public ClmAppCategoryAdapter.Query Query = new ClmAppCategoryAdapter.Query();

            public new ClmAppCategoryAdapter.Field Field;
            public new ClmAppCategoryAdapter.GroupBy GroupBy;
            public ClmAppCategoryAdapter.OrderBy OrderBy;
        }

        public enum Field
        {
            Default
        }

        private const string TableName = "CLM_APP_CATEGORY";

        /// <summary>
        /// Open the given table by specifying where conditions in ClmAppCategoryAdapter.Parameter
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="prmAppCategory"></param>
        /// <returns></returns>
        public Boolean Open(ref DbConnect dbConn, string sTableName, ClmAppCategoryAdapter.Parameter prmAppCategory)
        {
            var parameters = new Dictionary<string, object>();

            var where = string.Empty;

            // Each active filter adds " where " if it is the first and " and " otherwise, and it
            // adds a parameter under the same name as its placeholder. With Id 5 and a code set,
            // the clause reads " where ID=" + ParamSyntax + "ID and FLOW_CATEGORY_CODE=" +
            // ParamSyntax + "FLOW_CATEGORY_CODE".
            if (prmAppCategory.Query.Id > 0)
            {
                // where
                where += where.Length > 0 ? " and " : " where ";
                where += "ID=" + dbConn.ParamSyntax + "ID";
                parameters.Add("ID", prmAppCategory.Query.Id);
            }

            if (!string.IsNullOrEmpty(prmAppCategory.Query.FlowCategoryCode))
            {
                where += where.Length > 0 ? " and " : " where ";
                where += "FLOW_CATEGORY_CODE=" + dbConn.ParamSyntax + "FLOW_CATEGORY_CODE";
                parameters.Add("FLOW_CATEGORY_CODE", prmAppCategory.Query.FlowCategoryCode);
            }



            var sql = "select * from {0} {1} {2}";

            // The third slot is left empty, so no ORDER BY is added, and with no filters every row
            // is selected. sTableName is only handed to OpenTable; the database table read is
            // always CLM_APP_CATEGORY.
            sql = String.Format(sql, TableName, where, "");

            // open table adapter
            var ret = dbConn.OpenTable(
                sql,
                sTableName,
                parameters);

            if (!ret) { this.ErrMsg = dbConn.ErrMsg; }

            return ret;
        }

        /// <summary>
        /// Insert a row in ClmAppCategoryItem
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="itmAppCat"></param>
        /// <returns></returns>
        public Boolean Insert(ref DbConnect dbConn, bool bWithTrans, ClmAppCategoryItem itmAppCat)
        {
            // The item's Code and Description go to FLOW_CATEGORY_CODE and FLOW_CATEGORY_DESC.
            // Both the column list and the value list are generated from this one dictionary's
            // keys.
            var parameters = new Dictionary<string, object>
            {
                { "FLOW_CATEGORY_CODE", itmAppCat.Code },
                { "FLOW_CATEGORY_DESC", itmAppCat.Description }
            };

            // Insert
            var fields = this.GetCombinedSqlString(dbConn, Operation.Fields, parameters);
            var values = this.GetCombinedSqlString(dbConn, Operation.Values, parameters);

            var sql = "insert into {0}({1}) values({2})";

            sql = String.Format(sql, TableName, fields, values);
            // execute insert
            var ret = dbConn.ExecuteNonQuery(sql,
                                   bWithTrans,
                                   parameters);

            if (!ret) { this.ErrMsg = dbConn.ErrMsg; }

            return ret;
        }

        /// <summary>
        /// Update a row in ClmAppCategoryItem
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="itmAppCat"></param>
        /// <returns></returns>
        public Boolean Update(ref DbConnect dbConn, bool bWithTrans, ClmAppCategoryItem itmAppCat)
        {
            var parameters = new Dictionary<string, object>
                                 {
                                     { "FLOW_CATEGORY_CODE", itmAppCat.Code },
                                     { "FLOW_CATEGORY_DESC", itmAppCat.Description }
                                 };


            // The ID is kept in a separate dictionary so it feeds only the WHERE clause and not
            // the SET list. The two dictionaries are merged for execution so that every
            // placeholder has a value. An Id that matches no row updates nothing.
            var parms = new Dictionary<string, object> { { "ID", itmAppCat.Id } };

            var values = this.GetCombinedSqlString(dbConn, Operation.Update, parameters);
            var where = this.GetCombinedSqlString(dbConn, Operation.Constraint, parms);

            // Update
            var sql = "update {0} set {1} where {2}";

            sql = String.Format(sql, TableName, values, where);

            var ret = dbConn.ExecuteNonQuery(sql,
                                   bWithTrans,
                                   GetCombinedDictionary(parameters, parms));

            if (!ret) { this.ErrMsg = dbConn.ErrMsg; }

            return ret;
        }

        /// <summary>
        /// Delete a row in ClmAppCategoryItem
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="itmAppCat"></param>
        /// <returns></returns>
        public Boolean Delete(ref DbConnect dbConn, bool bWithTrans, ClmAppCategoryItem itmAppCat)
        {
            var parameters = new Dictionary<string, object>();

            // Only an Id above 0 and a non-empty Code become constraint keys, so either one or
            // both can pick out the rows to delete.
            if(itmAppCat.Id > 0) parameters.Add("ID", itmAppCat.Id);

            if(!string.IsNullOrEmpty(itmAppCat.Code)) parameters.Add("FLOW_CATEGORY_CODE", itmAppCat.Code);

            var where = this.GetCombinedSqlString(dbConn, Operation.Constraint, parameters);

            // Delete
            var sql = "delete from {0} where {1}";

            sql = String.Format(sql, TableName, where);

            var ret = dbConn.ExecuteNonQuery(sql,
                                   bWithTrans,
                                   parameters);

            if (!ret) { this.ErrMsg = dbConn.ErrMsg; }

            return ret;
        }

    }
}
