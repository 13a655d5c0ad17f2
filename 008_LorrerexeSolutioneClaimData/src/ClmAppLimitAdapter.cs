/*
 * Maintains the CLM_APP_LIMIT table, whose rows hold a LIMIT_FROM to LIMIT_TO range and an
 * ORDERING value, through a DbConnect passed by reference. Open loads a filtered result sorted by
 * range via OpenTable. Insert, Update and Delete turn a ClmAppLimitItem into named parameters that
 * the base class's GetCombinedSqlString renders into SQL, and Insert also returns the new row's
 * ID. IsLimitRecordExists and GetClaimId each come in two forms for an exact LIMIT_FROM/LIMIT_TO
 * pair: one queries the database, and the other searches a DataTable the caller has already
 * filled, such as one loaded by Open.
 */
namespace Lorrerex.eSolution.eClaim.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.eClaim.Core;

    public class ClmAppLimitAdapter : BaseAdapter
    {
        /// <summary>
        /// Filters for Open. Any value of 0 or less leaves its column unfiltered, so a default
        /// Query returns the whole table.
        /// </summary>
        public class Query
        {
            public int Id = 0;
            public Double LimitFrom = 0.0;
            public Double LimitTo = 0.0;
            public int Ordering = 0;
        }

        public class Parameter
        {
            /// <summary>
            /// Open reads only this Query part; Field, GroupBy and OrderBy are not consulted by any
            /// method here.
            /// </summary>
            public ClmAppLimitAdapter.Query Query = new ClmAppLimitAdapter.Query();

            public new ClmAppLimitAdapter.Field Field;
            public new ClmAppLimitAdapter.GroupBy GroupBy;
            public ClmAppLimitAdapter.OrderBy OrderBy;
        }


        public enum Field
        {
            Default
        }

        readonly string TableName = "CLM_APP_LIMIT";

        #region Open

        /// <summary>
        /// Open the given table by specifying where conditions in ClmAppLimitAdapter.Parameter
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTableName"></param>
        /// <param name="prmAppCategory"></param>
        /// <returns></returns>
        public Boolean Open(ref DbConnect dbConn, string sTableName, ClmAppLimitAdapter.Parameter prmAppCategory)
        {
            var parameters = new Dictionary<string, object>();

            var where = string.Empty;


            // Filters are added in a fixed order (ID, LIMIT_FROM, LIMIT_TO, ORDERING), the first
            // with " where " and the rest with " and ". The double bounds are compared with exact
            // equality, so a LimitFrom of 1000.0 matches only a stored 1000.0, not a nearby value.
            if (prmAppCategory.Query.Id > 0)
            {
                // where
                where += where.Length > 0 ? " and " : " where ";
                where += "ID=" + dbConn.ParamSyntax + "ID";
                parameters.Add("ID", prmAppCategory.Query.Id);
            }

            if (prmAppCategory.Query.LimitFrom > 0)
            {
                where += where.Length > 0 ? " and " : " where ";
                where += "LIMIT_FROM=" + dbConn.ParamSyntax + "LIMIT_FROM";
                parameters.Add("LIMIT_FROM", prmAppCategory.Query.LimitFrom);
            }

            if (prmAppCategory.Query.LimitTo > 0)
            {
                where += where.Length > 0 ? " and " : " where ";
                where += "LIMIT_TO=" + dbConn.ParamSyntax + "LIMIT_TO";
                parameters.Add("LIMIT_TO", prmAppCategory.Query.LimitTo);
            }

            if (prmAppCategory.Query.Ordering > 0)
            {
                where += where.Length > 0 ? " and " : " where ";
                where += "ORDERING=" + dbConn.ParamSyntax + "ORDERING";
                parameters.Add("ORDERING", prmAppCategory.Query.Ordering);
            }

            string selectFields = "*" ;


            // Rows always come back sorted by LIMIT_FROM and then LIMIT_TO, whatever filters
            // apply, so a caller walking the result sees the ranges in ascending order.
            string orderBy = " ORDER BY LIMIT_FROM,LIMIT_TO";

            var sql = "select " + selectFields + " from {0} {1} {2}";

            // With only LimitFrom 500 set, the statement becomes "select * from CLM_APP_LIMIT
            // where LIMIT_FROM=" + ParamSyntax + "LIMIT_FROM ORDER BY LIMIT_FROM,LIMIT_TO".
            // sTableName is only passed on to OpenTable.
            sql = String.Format(sql, TableName, where, orderBy);

            // open table adapter
            var ret = dbConn.OpenTable(
                sql,
                sTableName,
                parameters);

            if (!ret) { this.ErrMsg = dbConn.ErrMsg; }

            return ret;
        }

        #endregion Open

        #region Insert
        /// <summary>
        /// Insert a row in ClmAppLimit
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="itmAppLimit"></param>
        /// <returns></returns>
        public Int32 Insert(ref DbConnect dbConn, bool bWithTrans, ClmAppLimitItem itmAppLimit)
        {
            // All three columns are always written, including an Order of 0. The column list and
            // the placeholders both come from these keys.
            var parameters = new Dictionary<string, object>
            {
                { "LIMIT_FROM", itmAppLimit.Limit_From },
                { "LIMIT_TO", itmAppLimit.Limit_To },
                { "ORDERING", itmAppLimit.Order }
            };

            // Insert
            var fields = this.GetCombinedSqlString(dbConn, Operation.Fields, parameters);
            var values = this.GetCombinedSqlString(dbConn, Operation.Values, parameters);

            // grab the new id
            var sql = "insert into {0}({1}) values({2});" +
                              "SELECT LASTAUTOINC(STATEMENT) FROM system.iota;";

            // The batch runs the insert and then selects the auto-increment value generated by
            // that statement. As a result, the single value ExecuteScalar reads back is the new
            // row's ID.
            sql = String.Format(sql, TableName, fields, values);

            Object bDone = null;
            // execute insert
            var ret = dbConn.ExecuteScalar(sql,
                                   bWithTrans,
                                   ref bDone,
                                   parameters);

            // The success flag only decides whether ErrMsg is set. Unlike the other writers, this
            // method returns the ID converted from bDone, not a Boolean.
            if (!ret) { this.ErrMsg = dbConn.ErrMsg; }

            return bDone.ToInt32();
        }
        #endregion Insert

        #region Update

        /// <summary>
        /// update a row in ClmAppLimit
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="itmAppLimit"></param>
        /// <returns></returns>
        public Boolean Update(ref DbConnect dbConn, bool bWithTrans, ClmAppLimitItem itmAppLimit)
        {
            var parameters = new Dictionary<string, object>
                                 {
                                     { "LIMIT_FROM", itmAppLimit.Limit_From },
                                     { "LIMIT_TO", itmAppLimit.Limit_To },
                                     { "ORDERING", itmAppLimit.Order }
                                 };


            // The ID sits in its own dictionary so it forms only the WHERE clause. Merging both
            // dictionaries for execution supplies values for the SET and WHERE placeholders
            // together.
            var parms = new Dictionary<string, object> { { "ID", itmAppLimit.Id } };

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
        #endregion Update

        #region Delete
        /// <summary>
        /// Delete a row in ClmAppLimit
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="bWithTrans"></param>
        /// <param name="itmAppLimit"></param>
        /// <returns></returns>
        public Boolean Delete(ref DbConnect dbConn, bool bWithTrans, ClmAppLimitItem itmAppLimit)
        {
            var parameters = new Dictionary<string, object>();

            // Id, Limit_From and Limit_To each join the constraint only when above 0. Order is
            // never used, so two rows that differ only in ORDERING cannot be told apart here.
            if (itmAppLimit.Id > 0) parameters.Add("ID", itmAppLimit.Id);

            if (itmAppLimit.Limit_From > 0) parameters.Add("LIMIT_FROM", itmAppLimit.Limit_From);

            if (itmAppLimit.Limit_To > 0) parameters.Add("LIMIT_TO", itmAppLimit.Limit_To);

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
        #endregion Delete

        #region IsLimitRecordExists
        /// <summary>
        /// Identifies if the Limit From and Limit To is already set in Limit Set up or not
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dLimitFrom"></param>
        /// <param name="dLimitTo"></param>
        /// <returns></returns>
        public Boolean IsLimitRecordExists(ref DbConnect dbConn, double dLimitFrom, double dLimitTo)
        {
            var parameters = new Dictionary<string, object> { 
                                                                { "LIMIT_FROM", dLimitFrom },
                                                                { "LIMIT_TO", dLimitTo }
                                                            };

            // The CASE reduces the count to 1 or 0, so the answer does not depend on how many
            // duplicates exist. For a stored 1000 to 5000 range, asking for 1000 and 5000 yields 1
            // and true, while asking for 1000 and 5000.5 yields 0.
            var apsql = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END 
                                FROM CLM_APP_LIMIT
                                WHERE LIMIT_FROM = " + dbConn.ParamSyntax + @"LIMIT_FROM
                                AND LIMIT_TO = " + dbConn.ParamSyntax + "LIMIT_TO";

            // The scalar is read into a Double that starts at 0, and the method reports true only
            // when it is above 0.
            var iCount = (Double)0;

            dbConn.ExecuteScalar(apsql, false, ref iCount, parameters);

            return iCount > 0;
        }

        #region IsLimitRecordExists from a filled datatable
        /// <summary>
        /// Identifies if the Limit From and Limit To is already set in Limit Set up or not from a datatable which is already filled
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dLimitFrom"></param>
        /// <param name="dLimitTo"></param>
        /// <returns></returns>
        public Boolean IsLimitRecordExists(DataTable dt, double dLimitFrom, double dLimitTo)
        {
            // A null table gives false, and an empty table yields no rows, which also gives false.
            // Field<Double> casts each cell, so both columns must hold doubles, and a DBNull cell
            // throws rather than being skipped.
            if (dt != null)
            {
                // Both bounds must match exactly, and Any stops at the first row that matches.
                var filteredRow = from dtlimit in dt.AsEnumerable()
                                where dtlimit.Field<Double>("LIMIT_FROM") == dLimitFrom && dtlimit.Field<Double>("LIMIT_TO") == dLimitTo
                                select dtlimit;

                return filteredRow.Any();
            }

            return false;
        }
        #endregion IsLimitRecordExists from a filled datatable
        #endregion IsLimitRecordExists

        #region GetClaimId
        /// <summary>
        /// Returns the Limit Id based on the limit from and limit to based on the dbconnection
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="dLimitFrom"></param>
        /// <param name="dLimitTo"></param>
        /// <returns></returns>
        public int GetClaimId(ref DbConnect dbConn, double dLimitFrom, double dLimitTo)
        {
            var parameters = new Dictionary<string, object> { 
                                                                { "LIMIT_FROM", dLimitFrom },
                                                                { "LIMIT_TO", dLimitTo }
                                                            };

            // Selects the ID for the exact LIMIT_FROM/LIMIT_TO pair; IsLimitRecordExists answers
            // the same question as yes or no.
            var apsql = @"SELECT ID 
                            FROM CLM_APP_LIMIT
                            WHERE LIMIT_FROM = " + dbConn.ParamSyntax + @"LIMIT_FROM
                            AND LIMIT_TO = " + dbConn.ParamSyntax + "LIMIT_TO";

            // The result starts at 0, the same value the DataTable overload returns when nothing
            // matches.
            var iLimitId = 0;

            dbConn.ExecuteScalar(apsql, 
                                false,
                                ref iLimitId, 
                                parameters);

            return iLimitId;
        }

        #region GetClaimId from a filled datatable
        /// <summary>
        /// Returns the Limit Id based on the limit from and limit to based on the datatable
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="dLimitFrom"></param>
        /// <param name="dLimitTo"></param>
        /// <returns></returns>
        public int GetClaimId(DataTable dt, double dLimitFrom, double dLimitTo)
        {
            // A null or empty table returns 0 at once. This is the same value returned when no row
            // matches, so a caller cannot tell these cases apart.
            if (dt != null && dt.Rows.Count > 0)
            {
                var filteredRow = from dtlimit in dt.AsEnumerable()
                                  where dtlimit.Field<Double>("LIMIT_FROM") == dLimitFrom && dtlimit.Field<Double>("LIMIT_TO") == dLimitTo
                                  select dtlimit;

                // The query is deferred, so Any and First each evaluate it. First returns the
                // earliest matching row in table order, so with duplicate ranges the row loaded
                // first wins. Example: with rows (ID 3, 0 to 1000) and (ID 7, 1000 to 5000),
                // asking for 1000 and 5000 returns 7.
                if (filteredRow.Any())
                {
                    return filteredRow.First().Field<int>("ID");
                }
            }

            return 0;
        }
        #endregion GetClaimId from a filled datatable
        #endregion GetClaimId
    }
}
