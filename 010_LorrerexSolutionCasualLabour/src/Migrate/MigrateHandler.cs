/*
 * Wraps a MigrateAdapter and builds SQL text for a migration process. Each data method creates a
 * new MigrateAdapter on the inherited DbPointer and forwards the call to it. The read methods
 * catch any exception, store it in the inherited CustomException and return null. The batch,
 * execute and mark methods let exceptions reach the caller. The Prepare methods only build strings
 * from column/value dictionaries, quoting each value through GetSqlValue, and run nothing
 * themselves; their output can be handed to ExecusteSql.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.CasualLabour.Tokens;

#endregion
namespace Lorrerex.Solution.CasualLabour.Migrate
{
    /// <summary>
    /// Holds no state of its own. The connection (DbPointer) and the error slot (CustomException)
    /// both come from BaseHandler, so calls on one instance share them.
    /// </summary>
    public class MigrateHandler : BaseHandler
    {
        #region Constructors and Finalizers

        /// <summary>
        /// Passes only the credential token to the base handler, for callers with no
        /// CasualLabourToken.
        /// </summary>
        public MigrateHandler(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Same as the other constructor, but also hands the CasualLabourToken to the base handler.
        /// </summary>
        public MigrateHandler(CredentialToken credentialToken, CasualLabourToken casualLabourToken)
            : base(credentialToken, casualLabourToken)
        {
        }
        #endregion

        /// <summary>
        /// Runs the given text as is, with no parameters or changes, and returns the adapter's
        /// integer result unchanged. Unlike the read methods, it does not catch exceptions, so a
        /// failure is thrown to the caller and CustomException is not set.
        /// </summary>
        public int ExecusteSql(string query)
        {
            // A fresh adapter is built per call on the handler's DbPointer, so nothing carries
            // over between calls except what that pointer itself holds.
            var adapter = new MigrateAdapter(DbPointer);
            return adapter.ExecusteSql(query);
        }

        #region Public Methods
        /// <summary>
        /// Builds one UPDATE statement from two dictionaries. For values {A:1, B:"x"}, conditions
        /// {ID:5} and table T, it returns " UPDATE T SET [A] = 1, [B] = 'x' WHERE [ID] =5; \n".
        /// Column order follows the dictionaries' enumeration order.
        /// </summary>
        public string PrepareUpdateSql(Dictionary<string, object> values
            , Dictionary<string, object> conditions, string tableName)
        {
            // Both dictionaries must be non-empty, so the method never produces an UPDATE without
            // a WHERE clause. A null dictionary throws here when Count is read.
            if(values.Count > 0 && conditions.Count > 0)
            {
                // Both clauses start empty. The empty check in each loop tells the first pair,
                // which needs no leading separator, from later pairs. After the first pair the
                // clause always starts with "[", so the check is never true again.
                var setClause = "";
                var whereClause = "";
                foreach(var keyValuePair in values)
                {
                    // The first pair starts the SET list. Later pairs are appended after ", ".
                    // Keys are wrapped in square brackets, but the key text itself is not changed.
                    if(string.IsNullOrEmpty(setClause))
                    {
                        setClause = "[" + keyValuePair.Key + "] = " + GetSqlValue(keyValuePair.Value);
                    }
                    else
                    {
                        setClause += ", [" + keyValuePair.Key + "] = " + GetSqlValue(keyValuePair.Value);
                    }
                }
                // Conditions are joined with AND, so a row must match every pair. A null condition
                // value becomes "=null" through GetSqlValue.
                foreach(var keyValuePair in conditions)
                {
                    if(string.IsNullOrEmpty(whereClause))
                    {
                        // No space is written after "=" here, unlike the SET clause. The resulting
                        // SQL still reads the same, for example "[ID] =5".
                        whereClause = "[" + keyValuePair.Key + "] =" + GetSqlValue(keyValuePair.Value);
                    }
                    else
                    {
                        whereClause += " AND [" + keyValuePair.Key + "] =" + GetSqlValue(keyValuePair.Value);
                    }
                }
                // The table name goes in without brackets, so the caller supplies any schema
                // prefix or quoting. The trailing "; \n" lets several generated statements be
                // appended into one batch.
                var updateSql = " UPDATE " + tableName + " SET " + setClause + " WHERE " + whereClause + "; \n";
                return updateSql;
            }
            // Returns an empty string, not null, when either dictionary is empty, so callers can
            // concatenate the result without a null check.
            return "";
        }

        /// <summary>
        /// Builds one DELETE statement whose WHERE clause joins all conditions with AND. For
        /// example, {ID:5} on table T gives " DELETE FROM T WHERE [ID] =5 ; \n".
        /// </summary>
        public string PrepareDeleteSql(Dictionary<string, object> conditions
            , string tableName)
        {
            // An empty conditions dictionary yields "" rather than a DELETE with no filter, so
            // this method never produces a statement that deletes every row.
            if(conditions.Count > 0)
            {
                var whereClause = "";
                foreach(var keyValuePair in conditions)
                {
                    if(string.IsNullOrEmpty(whereClause))
                    {
                        whereClause = "[" + keyValuePair.Key + "] =" + GetSqlValue(keyValuePair.Value);
                    }
                    else
                    {
                        whereClause += " AND [" + keyValuePair.Key + "] =" + GetSqlValue(keyValuePair.Value);
                    }
                }
                // As in the UPDATE case, the table name is used verbatim and the statement ends
                // with a semicolon and newline.
                var deleteSql = " DELETE FROM " + tableName + " WHERE " + whereClause + " ; \n";
                return deleteSql;
            }
            // Returns an empty string when there are no conditions, in line with the other Prepare
            // methods.
            return "";
        }

        /// <summary>
        /// Builds one INSERT statement. For {A:1, B:true} on table T, it returns " INSERT INTO
        /// T([A], [B]) VALUES (1, 1); \n".
        /// </summary>
        public string PrepareInsertSql(Dictionary<string, object> values
            , string tableName)
        {
            // An empty values dictionary yields "", because an INSERT needs at least one column.
            if(values.Count > 0)
            {
                var columns = "";
                var valuesClause = "";
                // Columns and values are appended in the same pass over the dictionary, so the nth
                // column always lines up with the nth value.
                foreach(var keyValuePair in values)
                {
                    if(string.IsNullOrEmpty(columns))
                    {
                        columns = "[" + keyValuePair.Key + "]";
                    }
                    else
                    {
                        columns += ", [" + keyValuePair.Key + "]";
                    }
                    // The first value also uses the empty-string check. GetSqlValue never returns
                    // an empty string, so this check is only true on the first pair.
                    if(string.IsNullOrEmpty(valuesClause))
                    {
                        valuesClause = GetSqlValue(keyValuePair.Value);
                    }
                    else
                    {
                        valuesClause += ", " + GetSqlValue(keyValuePair.Value);
                    }
                }
                // The column list has no space before "(", which SQL accepts after a table name.
                var insertSql = " INSERT INTO " + tableName + "(" + columns + ") VALUES (" + valuesClause + "); \n";
                return insertSql;
            }
            return "";
        }
        /// <summary>
        /// Turns one value into SQL literal text. Null and DBNull become an unquoted null. double,
        /// float and int become plain numbers. DateTime becomes a quoted date, bool becomes 1 or 0,
        /// and anything else becomes a quoted string of its ToString() with each single quote
        /// doubled, so "it's" becomes 'it''s'. Types not listed, such as decimal or long, take this
        /// last path and end up quoted.
        /// </summary>
        private string GetSqlValue(object obj)
        {
            // Both a C# null and DBNull.Value, which can come from a DataRow, are written as the
            // SQL keyword null, without quotes.
            if(obj == null || obj == DBNull.Value)
            {
                return "null";
            }
            else if(obj is double || obj is float || obj is int)
            {
                // The invariant culture keeps "." as the decimal separator whatever the current
                // culture is, so 1.5 is written as 1.5 and not 1,5. The result is not quoted.
                return Convert.ToString(obj, CultureInfo.InvariantCulture);
            }
            else if(obj is DateTime)
            {
                // A value whose time of day is exactly midnight (TotalSeconds is 0) is written as
                // date only, in 'yyyy-MM-dd' form. Any other time adds ' HH:mm:ss' in 24-hour
                // form. Fractions of a second are dropped in both cases.
                return ((DateTime)obj).TimeOfDay.TotalSeconds > 0 ? "'" + ((DateTime)obj).ToString("yyyy-MM-dd HH:mm:ss") + "'" : "'" + ((DateTime)obj).ToString("yyyy-MM-dd") + "'";
            }
            else if(obj is bool)
            {
                // Booleans become 1 and 0, the form a bit column takes.
                return (bool)obj ? "1" : "0";
            }
            else
                return "'" + obj.ToString().Replace("'", "''") + "'";
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Forwards to the adapter with the new id, the old id, and the column that holds the old
        /// id. That column defaults to "ID". The integer result comes straight from the adapter,
        /// and exceptions are not caught.
        /// </summary>
        public int MarkMigrated(string tableName, int newId, int oldId, string oldIdColName = "ID")
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            return migrateClAdapter.MarkMigrated(tableName, newId, oldId, oldIdColName);
        }


        /// <summary>
        /// Like every DataTable getter below, this returns the adapter's table, or null after a
        /// failure. After a null, the caller should read CustomException for the cause.
        /// </summary>
        public DataTable GetTranYear()
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetTranYear();
            }
            catch(Exception ex)
            {
                // The exception is kept in the inherited CustomException and tagged as a
                // MethodException, in place of being thrown.
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                // On failure the result is null. A successful call does not clear CustomException,
                // so an older error can still be there.
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// getAll is passed through unchanged. Its meaning is decided by the adapter.
        /// </summary>
        public DataTable GetOtRate(bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetOtRate(getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Same pattern as GetOtRate: a fresh adapter, the getAll flag passed through, and null
        /// returned on failure.
        /// </summary>
        public DataTable GetOtRateChild(bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetOtRateChild(getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// startDate, endDate and getAll are forwarded as given. This method does not check that
        /// startDate comes before endDate.
        /// </summary>
        public DataTable GetOtEvent(DateTime startDate, DateTime endDate, bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetOtEvent(startDate, endDate, getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Same date-range pattern as GetOtEvent, reading from the adapter's GetOtEventShift.
        /// </summary>
        public DataTable GetOtEventShift(DateTime startDate, DateTime endDate, bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetOtEventShift(startDate, endDate, getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Same date-range pattern as GetOtEvent, reading from the adapter's GetOtRequisition.
        /// </summary>
        public DataTable GetOtRequisition(DateTime startDate, DateTime endDate, bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetOtRequisition(startDate, endDate, getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }
        /// <summary>
        /// Same date-range pattern as GetOtEvent, reading from the adapter's GetOtTrans.
        /// </summary>
        public DataTable GetOtTrans(DateTime startDate, DateTime endDate, bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetOtTrans(startDate, endDate, getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// The batch methods have no try/catch. An adapter exception is thrown to the caller, and
        /// the integer result is returned unchanged.
        /// </summary>
        public int BatchMigrateEvent(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            return migrateClAdapter.BatchMigrateEvent(startDate, endDate);
        }

        /// <summary>
        /// Forwards the date range to the adapter's BatchMigrateEventShift. Any exception is thrown
        /// to the caller, as in BatchMigrateEvent.
        /// </summary>
        public int BatchMigrateEventShift(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            return migrateClAdapter.BatchMigrateEventShift(startDate, endDate);
        }

        /// <summary>
        /// Forwards the date range to the adapter's BatchMigrateRequisition. Any exception is
        /// thrown to the caller.
        /// </summary>
        public int BatchMigrateRequisition(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            return migrateClAdapter.BatchMigrateRequisition(startDate, endDate);
        }

        /// <summary>
        /// Forwards the date range to the adapter's BatchMigrateTransaction. Any exception is
        /// thrown to the caller.
        /// </summary>
        public int BatchMigrateTransaction(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            return migrateClAdapter.BatchMigrateTransaction(startDate, endDate);
        }

        /// <summary>
        /// Reads through the adapter's GetEvents for the given range. It returns null and sets
        /// CustomException on failure.
        /// </summary>
        public DataTable GetEvents(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetEvents(startDate, endDate);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Reads through the adapter's GetEventDetails for the given range, with the same
        /// null-on-failure rule.
        /// </summary>
        public DataTable GetEventDetails(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetEventDetails(startDate, endDate);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Reads through the adapter's GetRequisitions for the given range, with the same
        /// null-on-failure rule.
        /// </summary>
        public DataTable GetRequisitions(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetRequisitions(startDate, endDate);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Reads through the adapter's GetTrans for the given range, with the same null-on-failure
        /// rule.
        /// </summary>
        public DataTable GetTrans(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetTrans(startDate, endDate);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// A separate adapter call from GetTranYear, with the same error handling.
        /// </summary>
        public DataTable GetTranYear2()
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetTranYear2();
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Passes getAll through to the adapter's GetClRate. It returns null and sets
        /// CustomException on failure.
        /// </summary>
        public DataTable GetClRate(bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetClRate(getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Passes getAll through to the adapter's GetClRateDetail, with the same null-on-failure
        /// rule.
        /// </summary>
        public DataTable GetClRateDetail(bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetClRateDetail(getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Forwards the range and getAll to the adapter's GetClEvent, with the same null-on-failure
        /// rule.
        /// </summary>
        public DataTable GetClEvent(DateTime startDate, DateTime endDate, bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetClEvent(startDate, endDate, getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Forwards the range and getAll to the adapter's GetClEventShift, with the same
        /// null-on-failure rule.
        /// </summary>
        public DataTable GetClEventShift(DateTime startDate, DateTime endDate, bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetClEventShift(startDate, endDate, getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Forwards the range and getAll to the adapter's GetClRequisition, with the same
        /// null-on-failure rule.
        /// </summary>
        public DataTable GetClRequisition(DateTime startDate, DateTime endDate, bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetClRequisition(startDate, endDate, getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }
        /// <summary>
        /// Forwards the range and getAll to the adapter's GetClTrans, with the same null-on-failure
        /// rule.
        /// </summary>
        public DataTable GetClTrans(DateTime startDate, DateTime endDate, bool getAll)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetClTrans(startDate, endDate, getAll);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Takes no filter and returns whatever the adapter's GetClApproval returns, or null after
        /// an exception.
        /// </summary>
        public DataTable GetClApproval()
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetClApproval();
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Forwards to the adapter's BatchMigrateEvent2. It does not catch exceptions, unlike the
        /// DataTable getters.
        /// </summary>
        public int BatchMigrateEvent2(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            return migrateClAdapter.BatchMigrateEvent2(startDate, endDate);
        }

        /// <summary>
        /// Forwards to the adapter's BatchMigrateEventShift2. Exceptions are thrown to the caller.
        /// </summary>
        public int BatchMigrateEventShift2(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            return migrateClAdapter.BatchMigrateEventShift2(startDate, endDate);
        }

        /// <summary>
        /// Forwards to the adapter's BatchMigrateRequisition2. Exceptions are thrown to the caller.
        /// </summary>
        public int BatchMigrateRequisition2(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            return migrateClAdapter.BatchMigrateRequisition2(startDate, endDate);
        }

        /// <summary>
        /// Forwards to the adapter's BatchMigrateTransaction2. Exceptions are thrown to the caller.
        /// </summary>
        public int BatchMigrateTransaction2(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            return migrateClAdapter.BatchMigrateTransaction2(startDate, endDate);
        }

        /// <summary>
        /// Reads through the adapter's GetEvents2 for the given range. It returns null and sets
        /// CustomException on failure.
        /// </summary>
        public DataTable GetEvents2(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetEvents2(startDate, endDate);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Reads through the adapter's GetEventDetails2 for the given range, with the same
        /// null-on-failure rule.
        /// </summary>
        public DataTable GetEventDetails2(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetEventDetails2(startDate, endDate);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Reads through the adapter's GetRequisitions2 for the given range, with the same
        /// null-on-failure rule.
        /// </summary>
        public DataTable GetRequisitions2(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetRequisitions2(startDate, endDate);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }

        /// <summary>
        /// Reads through the adapter's GetTrans2 for the given range. It returns null and sets
        /// CustomException on failure, like every getter in this class.
        /// </summary>
        public DataTable GetTrans2(DateTime startDate, DateTime endDate)
        {
            var migrateClAdapter = new MigrateAdapter(DbPointer);
            DataTable dataTable;
            try
            {
                dataTable = migrateClAdapter.GetTrans2(startDate, endDate);
            }
            catch(Exception ex)
            {
                CustomException = new CustomException { Exception = ex, ExceptionType = ExceptionType.MethodException };
                return null;
            }
            return dataTable;
        }
        #endregion

    }
}
