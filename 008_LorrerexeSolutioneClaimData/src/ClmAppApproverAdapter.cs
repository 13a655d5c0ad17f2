/*
 * Reads and writes approver rows in the CLM_APP_APPROVER table, and moves an approver's work to a
 * new approver across the approval paths, transaction flows and medical claims. Each method builds
 * SQL text with named placeholders that start with dbConn.ParamSyntax, and puts the values in a
 * dictionary keyed by the same names. It then hands both to DbConnect to open a result table, run
 * a statement or read one scalar. When a call fails, most methods copy dbConn.ErrMsg into
 * base.ErrMsg and return false, so callers read ErrMsg after a false result. The class keeps no
 * state between calls apart from that error text.
 */
namespace Lorrerex.eSolution.eClaim.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Lorrerex.DbUtil;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.eSolution.eClaim.Core;

    public partial class ClmAppApproverAdapter : BaseAdapter
    {
        #region "Nested Classes - For Open, Retrieval"

        /// <summary>
        /// Filter values that Open reads. A zero or empty field adds no condition, so a fresh Query
        /// matches every approver row.
        /// </summary>
        public class Query
        {
            /// <summary>
            /// Filters on ID only when greater than zero.
            /// </summary>
            public int Id;
            public string ApproverCode;
            public string EmpNo;
            /// <summary>
            /// Filters only when greater than zero, so a value of 0 cannot be used to select rows
            /// with alerts turned off.
            /// </summary>
            public int EmailAlert;
            /// <summary>
            /// Joins the EMPLOYEE table to retrieve the employee name of the approver
            /// </summary>
            public bool JoinEmployeeTbl;
        }

        /// <summary>
        /// Bundle passed to Open, which reads only its Query member.
        /// </summary>
        public class Parameter
        {
            /// <summary>
            /// Created by the constructor, so Open can read its fields without a null check.
            /// </summary>
            public ClmAppApproverAdapter.Query Query;
            public ClmAppApproverAdapter.Field Field;
            public ClmAppApproverAdapter.GroupBy GroupBy;
            public ClmAppApproverAdapter.OrderBy OrderBy;

            public Parameter()
            {
                // Field, GroupBy and OrderBy stay unset here, and Open does not need them.
                Query = new Query();
            }
        }

        #endregion

        /// <summary>
        /// Internal members
        /// </summary>
        #region "Internal constants"

        private const string TableName = "CLM_APP_APPROVER";

        #endregion

        /// <summary>
        /// Default (0) is its only member.
        /// </summary>
        public enum Field
        {
            Default = 0,
        }

        /// <summary>
        /// Opens a query table containing AppApprover records.
        /// </summary>
        /// <param name="dbConn">Uses a connection object from client to talk to database.
        /// The connection object is passed by reference and may or
        /// may not open depending on the bConn parameter.</param>
        /// <param name="sTableName">the table name to be returned.</param>
        /// <param name="prmAppApprover">stored the required fields to retrieve data.</param>
        /// <returns>true/false</returns>
        #region "Open"

        public bool Open(ref DbConnect dbConn, string sTableName, ClmAppApproverAdapter.Parameter prmAppApprover)
        {
            // Each filter added below puts a placeholder in the SQL text and a value with the same
            // key here. Both must stay in step for the parameters to bind.
            Dictionary<string, object> prms = new Dictionary<string, object>();
            // Stays empty when no filter applies, so the statement then has no WHERE clause. The
            // first filter added starts it with " where " and each later filter adds " and ".
            string sSqlFilter = string.Empty;

            // Worked example: Id = 5 and EmpNo = "E1" give " where ID=<p>ID and EMP_NO=<p>EMP_NO",
            // where <p> is ParamSyntax. The ID and EMP_NO keys both go into prms.
            if (prmAppApprover.Query.Id > 0)
            {
                sSqlFilter += (sSqlFilter.Length > 0 ? " and " : " where ");
                sSqlFilter += "ID=" + dbConn.ParamSyntax + "ID";
                prms.Add("ID", prmAppApprover.Query.Id);
            }

            // Matches the code exactly as given, with no trimming.
            if (!string.IsNullOrEmpty(prmAppApprover.Query.ApproverCode))
            {
                sSqlFilter += (sSqlFilter.Length > 0 ? " and " : " where ");
                sSqlFilter += "APPROVER_CODE=" + dbConn.ParamSyntax + "APPROVER_CODE";
                prms.Add("APPROVER_CODE", prmAppApprover.Query.ApproverCode);
            }

            if (!string.IsNullOrEmpty(prmAppApprover.Query.EmpNo))
            {
                sSqlFilter += (sSqlFilter.Length > 0 ? " and " : " where ");
                sSqlFilter += "EMP_NO=" + dbConn.ParamSyntax + "EMP_NO";
                prms.Add("EMP_NO", prmAppApprover.Query.EmpNo);
            }

            // Only a positive alert value becomes a condition.
            if (prmAppApprover.Query.EmailAlert > 0)
            {
                sSqlFilter += (sSqlFilter.Length > 0 ? " and " : " where ");
                sSqlFilter += "EMAIL_ALERT=" + dbConn.ParamSyntax + "EMAIL_ALERT";
                prms.Add("EMAIL_ALERT", prmAppApprover.Query.EmailAlert);
            }

            // Without the join, the query selects every column of the approver table, sorted by
            // approver code.
            string sSqlFields = "*";
            string sSqlGroup = " ORDER BY APPROVER_CODE";
            string sSqlTables = string.Empty;

            // The inner join drops approver rows whose EMP_NO has no EMPLOYEE match. The filters
            // above keep unqualified column names.
            if (prmAppApprover.Query.JoinEmployeeTbl)
            {
                string sMainTable = ClmAppApproverAdapter.TableName;
                // Adds three trimmed display columns. For example, code " A01 ", name "Tan " and
                // employee number "E9" give EMP_APPROVER_CODE "A01 - Tan [ E9 ] " and EMP_NO_NAME
                // "Tan [ E9 ] ". The strings are joined with +.
                sSqlFields = sMainTable + @".*,  RTRIM(LTRIM(APPROVER_CODE)) + ' - ' + RTRIM(LTRIM(EMP.EMP_NAME)) + ' [ '+ RTRIM(LTRIM(EMP.EMP_NO)) +' ] ' AS EMP_APPROVER_CODE,
                                           RTRIM(LTRIM(EMP.EMP_NAME)) AS EMP_NAME,
                                           RTRIM(LTRIM(EMP.EMP_NAME)) + ' [ '+ RTRIM(LTRIM(EMP.EMP_NO)) +' ] ' AS EMP_NO_NAME ";

                sSqlTables = sMainTable + " INNER JOIN EMPLOYEE EMP ON EMP.EMP_NO = " + sMainTable + ".EMP_NO ";
                // With the join, rows sort by employee name first and then by approver code.
                sSqlGroup = " ORDER BY EMP.EMP_NAME,APPROVER_CODE ";
            }

            // {1} is the bare table name unless the join built a table expression. {2} is empty or
            // starts with " where". {3} is the ORDER BY clause.
            string sSql = "select {0} from {1} {2} {3}";
            sSql = string.Format(sSql, sSqlFields,
                                       (string.IsNullOrEmpty(sSqlTables) ? ClmAppApproverAdapter.TableName : sSqlTables),
                                       sSqlFilter, sSqlGroup);

            // Loads the rows into a table named sTableName inside dbConn. The prms dictionary
            // supplies the value for each placeholder.
            bool bResult = dbConn.OpenTable(sSql, sTableName, prms);

            if (!bResult)
            {
                base.ErrMsg = dbConn.ErrMsg;
            }

            return bResult;
        }

        #endregion

        /// <summary>
        /// Insert AppApprover record to AppApprover table.
        /// </summary>
        /// <param name="dbConn">pass in by reference such that changes made to this object will be visible outside the scope of this function
        /// database connection object </param>
        /// <param name="bWithTrans">perform transaction.</param>
        /// <param name="itmAppApprover">stored new values to be inserted.</param>
        /// <returns>true/false</returns>
        #region "Insert"

        public bool Insert(ref DbConnect dbConn, bool bWithTrans, ClmAppApproverItem itmAppApprover)
        {
            #region "Construct SQL Statement and Parameters"

            // ID is not in this list, so the insert does not write that column. These three keys
            // give both the column names and the value placeholders.
            Dictionary<string, object> prms = new Dictionary<string, object>
                                             {
                                                 {"APPROVER_CODE", itmAppApprover.Approver_Code},
                                                 {"EMP_NO", itmAppApprover.Emp_No},
                                                 {"EMAIL_ALERT", itmAppApprover.Email_Alert}
                                             };

            // Both calls build from the same unchanged dictionary, so the column list and the
            // placeholder list come out of one set of keys.
            string sSqlFields = base.GetCombinedSqlString(dbConn, Operation.Insert, prms);
            string sSqlParams = base.GetCombinedSqlString(dbConn, Operation.Values, prms);

            string sSql = "insert into {0}({1}) values({2})";
            sSql = string.Format(sSql, ClmAppApproverAdapter.TableName, sSqlFields, sSqlParams);

            #endregion

            // The same dictionary supplies the values that fill the placeholders.
            bool bResult = dbConn.ExecuteNonQuery(sSql, bWithTrans, prms);

            if (!bResult)
            {
                base.ErrMsg = dbConn.ErrMsg;
            }

            return bResult;
        }

        #endregion

        /// <summary>
        /// Update AppApprover record in AppApprover table.
        /// </summary>
        /// <param name="dbConn">pass in by reference such that changes made to this object will be visible outside the scope of this function
        /// database connection object </param>
        /// <param name="bWithTrans">perform transaction.</param>
        /// <param name="itmAppApprover">stored modified values to be updated.</param>
        /// <returns>true/false</returns>
        #region "Update"

        public bool Update(ref DbConnect dbConn, bool bWithTrans, ClmAppApproverItem itmAppApprover)
        {
            #region "Construct SQL Statement and Parameters"

            // These columns are overwritten. ID is kept apart below so that it only selects the
            // row.
            Dictionary<string, object> dicUpdParams = new Dictionary<string, object>()
                                                       {
                                                           {"APPROVER_CODE", itmAppApprover.Approver_Code},
                                                           {"EMP_NO", itmAppApprover.Emp_No},
                                                           {"EMAIL_ALERT", itmAppApprover.Email_Alert}
                                                       };

            // The row is chosen by primary key alone. An Id of 0 matches no row unless the table
            // has one with that ID.
            Dictionary<string, object> dicCondParams = new Dictionary<string, object>()
                                                       {
                                                           {"ID", itmAppApprover.Id}
                                                       };

            string sSqlFields = base.GetCombinedSqlString(dbConn, Operation.Update, dicUpdParams);
            // WhereKey turns the ID entry into the condition text that follows "where".
            string sSqlCond = base.GetCombinedSqlString(dbConn, Operation.WhereKey, dicCondParams);

            string sSql = "update {0} set {1} where {2}";
            sSql = string.Format(sSql, ClmAppApproverAdapter.TableName, sSqlFields, sSqlCond);

            #endregion

            // Merges the SET and WHERE values into one parameter set, so the two dictionaries must
            // not share a key.
            bool bResult = dbConn.ExecuteNonQuery(sSql, bWithTrans, base.GetCombinedDictionary(dicUpdParams, dicCondParams));

            if (!bResult)
            {
                base.ErrMsg = dbConn.ErrMsg;
            }

            return bResult;
        }

        #endregion

        /// <summary>
        /// Update AppApprover.
        /// </summary>
        /// <param name="dbConn">pass in by reference such that changes made to this object will be visible outside the scope of this function
        /// database connection object </param>
        /// <param name="bWithTrans">perform transaction.</param>
        /// <param name="itmAppApprover">stored modified values to be updated.</param>
        /// <returns>true/false</returns>
        #region "Update Approver"

        public bool UpdateApprover(ref DbConnect dbConn, bool bWithTrans, ClmAppApproverItem itmAppApprover)
        {
            #region "Construct SQL Statement and Parameters"

            // APPROVER_CODE here holds the current code, which is used to find the rows to change.
            // The SET clause below takes its value from the EMP_NO parameter.
            Dictionary<string, object> prms = new Dictionary<string, object>
                                    {
                                        {"EMP_NO", itmAppApprover.Emp_No},
                                        {"EMAIL_ALERT", itmAppApprover.Email_Alert},
                                        {"APPROVER_CODE", itmAppApprover.Approver_Code}
                                    };

            // As written, APPROVER_CODE and EMP_NO are both set from the EMP_NO value, and rows
            // are matched on the approver code carried in the item.
            string sSql = ("UPDATE CLM_APP_APPROVER" + " SET" +
                            " APPROVER_CODE = " + dbConn.ParamSyntax + "EMP_NO" + @"
                            ,EMAIL_ALERT = " + dbConn.ParamSyntax + "EMAIL_ALERT" + @"
                            ,EMP_NO =" + dbConn.ParamSyntax + "EMP_NO" + @"
                            WHERE APPROVER_CODE = " + dbConn.ParamSyntax + "APPROVER_CODE");

            // With no positive Id, every row with that approver code is updated. A positive Id
            // limits the update to that one row.
            if (itmAppApprover.Id > 0)
            {
                sSql += (" AND ID = " + dbConn.ParamSyntax + "ID");
                prms.Add("ID", itmAppApprover.Id);
            }

            // Passed to ExecuteNonQuery as an extra argument that holds a flag, the item and a
            // label.
            object[] prmdebug = { true, itmAppApprover, "Update Approver" };

            #endregion

            // The transaction argument is false whatever bWithTrans holds.
            if (!dbConn.ExecuteNonQuery(sSql, false, prms, prmdebug))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        #endregion

        /// <summary>
        /// Update AppApproverNOtify.
        /// </summary>
        /// <param name="dbConn">pass in by reference such that changes made to this object will be visible outside the scope of this function
        /// database connection object </param>
        /// <param name="bWithTrans">perform transaction.</param>
        /// <param name="itmAppApproverNotify">stored modified values to be updated.</param>
        /// <returns>true/false</returns>
        #region "Update Approver"

        public bool UpdateApproverNotify(ref DbConnect dbConn, bool bWithTrans, ClmApproverNotifyItem itmAppApproverNotify)
        {
            #region "Construct SQL Statement and Parameters"

            // One APPROVER_CODE value both filters the rows and is written back into them.
            Dictionary<string, object> prms = new Dictionary<string, object>
                                    {
                                        {"EMP_NO", itmAppApproverNotify.Emp_No},
                                        {"EMAIL_ALERT", itmAppApproverNotify.Email_Alert},
                                        {"APPROVER_CODE", itmAppApproverNotify.Approver_Code}
                                    };

            // Since APPROVER_CODE is set to the value it is matched on, the rows keep their code.
            // Only EMAIL_ALERT and EMP_NO take new values, on every row with that code.
            string sSql = ("UPDATE CLM_APP_APPROVER" + " SET" +
                            " APPROVER_CODE = " + dbConn.ParamSyntax + "APPROVER_CODE" + @"
                            ,EMAIL_ALERT = " + dbConn.ParamSyntax + "EMAIL_ALERT" + @"
                            ,EMP_NO =" + dbConn.ParamSyntax + "EMP_NO" + @"
                            WHERE APPROVER_CODE = " + dbConn.ParamSyntax + "APPROVER_CODE");

            // A label for this statement, passed the same way as in UpdateApprover.
            object[] prmdebug = { true, itmAppApproverNotify, "Update Approver Email Notif" };

            #endregion

            // Also runs with the transaction argument false.
            if (!dbConn.ExecuteNonQuery(sSql, false, prms, prmdebug))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            else
                return true;
        }

        #endregion

        /// <summary>
        /// Writes only the EDITABLE column of the one row whose ID matches. Other columns keep
        /// their values.
        /// </summary>
        public bool UpdateEditable(ref DbConnect dbConn, bool bWithTrans, ClmAppApproverItem itmAppApprover)
        {
            #region "Construct SQL Statement and Parameters"

            // The SET values and the WHERE value sit in separate dictionaries and are merged at
            // execution, as in Update.
            Dictionary<string, object> dicUpdParams = new Dictionary<string, object>()
                                                       {
                                                           {"EDITABLE", itmAppApprover.Editable}
                                                       };

            Dictionary<string, object> dicCondParams = new Dictionary<string, object>()
                                                       {
                                                           {"ID", itmAppApprover.Id}
                                                       };

            string sSqlFields = base.GetCombinedSqlString(dbConn, Operation.Update, dicUpdParams);
            string sSqlCond = base.GetCombinedSqlString(dbConn, Operation.WhereKey, dicCondParams);

            string sSql = "update {0} set {1} where {2}";
            sSql = string.Format(sSql, ClmAppApproverAdapter.TableName, sSqlFields, sSqlCond);

            #endregion

            // Fails like the other updates: ErrMsg is copied and false is returned.
            bool bResult = dbConn.ExecuteNonQuery(sSql, bWithTrans, base.GetCombinedDictionary(dicUpdParams, dicCondParams));

            if (!bResult)
            {
                base.ErrMsg = dbConn.ErrMsg;
            }

            return bResult;
        }

        public bool GlobalUpdateApprover(ref DbConnect dbConn, string sNewApprover, string sOldApprover)
        {
            // Both codes are trimmed, so padded input still matches stored values.
            Dictionary<string, object> dicUpdParams = new Dictionary<string, object>()
                                                       {
                                                           {"NEW_APPROVER", sNewApprover.Trim()},
                                                           {"OLD_APPROVER", sOldApprover.Trim()}
                                                       };

            // Gathers one batch of statements that share the two parameters.
            string sSql = string.Empty;

            // Covers levels 1 to 10 with two UPDATEs each, giving 20 statements. For example, i =
            // 3 adds "UPDATE CLM_APP_PATH SET LEVEL3 = <p>NEW_APPROVER WHERE LEVEL3 =
            // <p>OLD_APPROVER;".
            for (int i = 1; i <= 10; i++)
            {
                // Each statement touches one column, so a path that holds the old code in several
                // levels has each of those levels replaced.
                sSql += "UPDATE CLM_APP_PATH SET LEVEL" + i + " = " + dbConn.ParamSyntax + "NEW_APPROVER " +
                        "WHERE LEVEL" + i + " = " + dbConn.ParamSyntax + "OLD_APPROVER;" + System.Environment.NewLine;

                sSql += "UPDATE CLM_APP_PATH SET STANDIN_LEVEL" + i + " = " + dbConn.ParamSyntax + "NEW_APPROVER " +
                        "WHERE STANDIN_LEVEL" + i + "= " + dbConn.ParamSyntax + "OLD_APPROVER;" + System.Environment.NewLine;
            }

            // The whole batch goes to DbConnect in one call, with the transaction argument false.
            bool bResult = dbConn.ExecuteNonQuery(sSql, false, dicUpdParams);

            if (!bResult)
            {
                base.ErrMsg = dbConn.ErrMsg;
            }

            return bResult;
        }

        /// <summary>
        /// Delete request claim record from AppApprover table.
        /// </summary>
        /// <param name="dbConn">pass in by reference such that changes made to this object will be visible outside the scope of this function
        /// database connection object </param>
        /// <param name="bWithTrans">perform transaction.</param>
        /// <param name="itmAppApprover">stored modified values to be updated.</param>
        /// <returns>true/false</returns>
        #region "Delete"

        public bool Delete(ref DbConnect dbConn, bool bWithTrans, ClmAppApproverItem itmAppApprover)
        {
            // Only fields with values become conditions, so the match can be narrow or broad
            // depending on the item. For example, Id 0 with Approver_Code "A01" deletes every row
            // with that code.
            Dictionary<string, object> dicDelCond = new Dictionary<string, object>();

            #region "Construct SQL Statement and Parameters"

            // Id, approver code and employee number each add an equality condition, joined by
            // WhereKey.
            if (itmAppApprover.Id > 0)
                dicDelCond.Add("ID", itmAppApprover.Id);
            if (!string.IsNullOrEmpty(itmAppApprover.Approver_Code))
                dicDelCond.Add("APPROVER_CODE", itmAppApprover.Approver_Code);
            if (!string.IsNullOrEmpty(itmAppApprover.Emp_No))
                dicDelCond.Add("EMP_NO", itmAppApprover.Emp_No);

            string sSqlCond = base.GetCombinedSqlString(dbConn, Operation.WhereKey, dicDelCond);

            string sSql = "delete from {0} where {1}";
            sSql = string.Format(sSql, ClmAppApproverAdapter.TableName, sSqlCond);

            // The debug argument carries this new, empty item rather than itmAppApprover.
            ClmAppApproverItem prmApprover = new ClmAppApproverItem();

            object[] prmdebug = { true, prmApprover, "Delete Approver" };

            #endregion

            // Runs with the transaction argument false. On failure ErrMsg is copied and false is
            // returned.
            if (!dbConn.ExecuteNonQuery(sSql, false, dicDelCond, prmdebug))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Checks in DB for the existance of a particular approver code.
        /// </summary>
        /// <param name="dbConn">Database connection object.</param>
        /// <param name="sApproverCode">Approver code for review.</param>
        #region "Is ApproverCode Exists"

        public bool IsApproverCodeExists(ref DbConnect dbConn, string sApproverCode)
        {
            // An empty or null code returns false without touching the database.
            if (!string.IsNullOrEmpty(sApproverCode))
            {
                // The code is trimmed before matching, so " A01 " is looked up as "A01".
                Dictionary<string, object> dicQueryData = new Dictionary<string, object>() { { "APPROVER_CODE", sApproverCode.Trim() } };

                // The CASE folds the row count to 0 or 1, so the scalar fits the int read into
                // iResult.
                string sSql = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END \r\n" +
                                "FROM CLM_APP_APPROVER\r\n" +
                                "WHERE APPROVER_CODE = " + dbConn.ParamSyntax + "APPROVER_CODE";

                int iResult = 0;

                // On failure the method returns false, the same result as "not found". Callers
                // tell the two apart through ErrMsg.
                if (!dbConn.ExecuteScalar(sSql, false, ref iResult, dicQueryData))
                {
                    base.ErrMsg = dbConn.ErrMsg;
                    return false;
                }

                if (iResult > 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks an already loaded table instead of the database, for example the one filled by
        /// Open. A null table or an empty code gives false.
        /// </summary>
        public bool IsApproverCodeExists(DataTable dt, string sApproverCode)
        {
            if (dt != null && !string.IsNullOrEmpty(sApproverCode))
            {
                // Doubles each quote so it stays inside the filter literal. For example, O'Neil
                // becomes 'O''Neil'. The code is trimmed first, as in the database version.
                DataView dv = new DataView(dt) { RowFilter = "APPROVER_CODE = '" + sApproverCode.Trim().Replace("'", "''") + "'" };
                return dv.Count > 0;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// EMP_TRANS_FLOW - SUPERVISOR_CODE | IF COMPLETE OR PENDING CLAIM.
        /// </summary>
        /// <param name="dbConn">Database connection object.</param>
        /// <param name="sApproverCode">Approver code.</param>
        /// <param name="sNewApprover">Approver code.</param>
        #region "Global Update Pending Claim"

        public bool GlobalUpdatePendingClaim(ref DbConnect dbConn, string sApproverCode, string sNewApprover)
        {
            // Both codes must be non-empty after trimming, or nothing runs and false is returned.
            // A null argument throws from Trim.
            if (!string.IsNullOrEmpty(sApproverCode.Trim()) && !string.IsNullOrEmpty(sNewApprover.Trim()))
            {
                Dictionary<string, object> dicUpdParams = new Dictionary<string, object>()
                                                           {
                                                               {"NEW_APPROVER", sNewApprover.Trim()},
                                                               {"APPROVER_CODE", sApproverCode.Trim()}
                                                           };

                string sSql = "UPDATE EMP_TRANS_FLOW\r\n" +
                                "SET SUPERVISOR_CODE = " + dbConn.ParamSyntax + "NEW_APPROVER\r\n" +
                                "WHERE APPROVER IS NULL\r\n" +
                                "AND SUPERVISOR_CODE = (SELECT EMP_NO FROM CLM_APP_APPROVER WHERE APPROVER_CODE = " + dbConn.ParamSyntax + "APPROVER_CODE)\r\n" +
                                "AND REC_ID IN \r\n" +
	                            "(\r\n" +
                                "    SELECT ETF.REC_ID FROM EMP_TRANS_FLOW ETF INNER JOIN MEDICAL MED ON ETF.REC_ID = MED.REC_ID\r\n" +
                                "    WHERE MED.CLAIM_APPROVED IS NULL\r\n" +
                                "    AND COALESCE(CAST(MED.STATUS as " + Core.Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0 ) > 0\r\n" +
                                "    AND (ETF.SUPERVISOR_CODE = " + dbConn.ParamSyntax + "APPROVER_CODE OR ETF.STANDIN = " + dbConn.ParamSyntax + "APPROVER_CODE)\r\n" +
	                            ")";

                // The result is returned as is. Unlike most methods here, this one does not copy
                // ErrMsg on failure.
                bool bSuccess = dbConn.ExecuteNonQuery(sSql, false, dicUpdParams);

                return bSuccess;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Medical - CURR_SUPERVISOR_CODE.
        /// </summary>
        /// <param name="dbConn">Database connection object.</param>
        /// <param name="sApproverCode">Approver code.</param>
        /// <param name="sNewApprover">Approver code.</param>
        #region "Global Update Medical"

        public bool GlobalUpdateMedical(ref DbConnect dbConn, string sApproverCode, string sNewApprover)
        {
            // Same precondition as GlobalUpdatePendingClaim: both codes must be non-empty after
            // trimming, and null throws.
            if (!string.IsNullOrEmpty(sApproverCode.Trim()) && !string.IsNullOrEmpty(sNewApprover.Trim()))
            {
                Dictionary<string, object> dicUpdParams = new Dictionary<string, object>()
                                                           {
                                                               {"NEW_APPROVER", sNewApprover.Trim()},
                                                               {"APPROVER_CODE", sApproverCode.Trim()}
                                                           };

                // Moves medical claims from the approver's employee number to the new approver. A
                // claim qualifies when its approval flag is not true or is null, its status as an
                // integer is above 0, and it is currently assigned to that employee number.
                string sSql = "UPDATE MEDICAL\r\n" +
                            "SET CURR_SUPERVISOR_CODE = " + dbConn.ParamSyntax + "NEW_APPROVER\r\n" +
                            "WHERE (CLAIM_APPROVED <> TRUE OR CLAIM_APPROVED IS NULL) \r\n" +
                            "AND COALESCE(CAST(STATUS as " + eClaim.Core.Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0 ) > 0 \r\n" +
                            "AND CURR_SUPERVISOR_CODE = (SELECT EMP_NO FROM CLM_APP_APPROVER WHERE APPROVER_CODE =" + dbConn.ParamSyntax + "APPROVER_CODE) ";

                // Returns the raw result without copying ErrMsg.
                bool bSuccess = dbConn.ExecuteNonQuery(sSql, false, dicUpdParams);

                return bSuccess;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Checks in DB whether the approver code is already used by another stand-in record.
        /// </summary>
        /// <param name="dbConn">Database connection object.</param>
        /// <param name="sApproverCode">Approver code.</param>
        /// <param name="id">Record id to exclude from the check.</param>
        #region "Is Stand In Found"

        public bool IsStandInFound(ref DbConnect dbConn, string sApproverCode, int id)
        {
            if (!string.IsNullOrEmpty(sApproverCode.Trim()))
            {
                Dictionary<string, object> dicQueryData = new Dictionary<string, object>() { { "APPROVER_CODE", sApproverCode } };

                string sSql = "SELECT CASE WHEN COUNT(*)>0 THEN 1 ELSE 0 END \r\n" +
                                "FROM CLM_APP_APPROVER \r\n" +
                                "WHERE APPROVER_CODE = " + dbConn.ParamSyntax + "APPROVER_CODE\r\n" +
                                "AND IS_STANDIN = 1 ";

                // A positive id leaves that record out, so a record being edited does not count
                // against itself. With id 0, every matching row counts.
                if (id > 0)
                {
                    dicQueryData.Add("ID", id);
                    sSql += "AND ID <> " + dbConn.ParamSyntax + "ID";
                }

                // Read as a double. The CASE still yields only 0 or 1.
                double iResult = 0;
                // The returned success flag is not checked, and the answer comes only from
                // iResult.
                dbConn.ExecuteScalar(sSql, false, ref iResult, dicQueryData);

                return iResult > 0;
            }

            return false;
        }

        #endregion

        /// <summary>
        /// Checks whether the approver code is used in any approval path.
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sApproverCode"></param>
        /// <returns></returns>
        #region "Is Approver Using this Approver Code"

        public bool IsApproverUsing(ref DbConnect dbConn, string sApproverCode)
        {
            // The code is not trimmed here, unlike in GlobalUpdateApprover, so padding must match
            // the stored values.
            Dictionary<string, object> prms = new Dictionary<string, object>() { { "APPROVER", sApproverCode } };

            // Tests all 20 path columns, LEVEL1 to LEVEL10 and STANDIN_LEVEL1 to STANDIN_LEVEL10,
            // against one parameter. A path that uses the code at any level counts, and the CASE
            // returns 1.
            string sSql = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END\r\n" +
                            "FROM CLM_APP_PATH\r\n" +
                            " WHERE LEVEL1 = " + dbConn.ParamSyntax + "APPROVER\r\n" +
                            "OR LEVEL2=" + dbConn.ParamSyntax + "APPROVER \r\nOR LEVEL3=" + dbConn.ParamSyntax + "APPROVER\r\nOR LEVEL4 =" + dbConn.ParamSyntax + "APPROVER \r\nOR LEVEL5 = " + dbConn.ParamSyntax + "APPROVER\r\nOR STANDIN_LEVEL1 = " + dbConn.ParamSyntax + "APPROVER\r\nOR STANDIN_LEVEL2 = " + dbConn.ParamSyntax + "APPROVER\r\nOR STANDIN_LEVEL3 = " + dbConn.ParamSyntax + "APPROVER\r\nOR STANDIN_LEVEL4 = " + dbConn.ParamSyntax + "APPROVER\r\nOR STANDIN_LEVEL5 = " + dbConn.ParamSyntax + "APPROVER" +
                            "\r\nOR LEVEL6 = " + dbConn.ParamSyntax + "APPROVER\r\nOR LEVEL7 = " + dbConn.ParamSyntax + "APPROVER\r\nOR LEVEL8 = " + dbConn.ParamSyntax + "APPROVER\r\nOR LEVEL9 = " + dbConn.ParamSyntax + "APPROVER\r\nOR LEVEL10 = " + dbConn.ParamSyntax + "APPROVER" +
                            "\r\nOR STANDIN_LEVEL6 = " + dbConn.ParamSyntax + "APPROVER\r\nOR STANDIN_LEVEL7 = " + dbConn.ParamSyntax + "APPROVER\r\nOR STANDIN_LEVEL8 = " + dbConn.ParamSyntax + "APPROVER\r\nOR STANDIN_LEVEL9 = " + dbConn.ParamSyntax + "APPROVER\r\nOR STANDIN_LEVEL10 = " + dbConn.ParamSyntax + "APPROVER";

            int iResult = 0;

            // A failed query returns false, the same as "not in use", so callers check ErrMsg
            // before treating the approver as unused.
            if (!dbConn.ExecuteScalar(sSql, false, ref iResult, prms))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return (iResult > 0);
        }

        #endregion

        /// <summary>
        /// Returns the query string that selects all approver records.
        /// </summary>
        public string GetApproverQueryString()
        {
            // Returns fixed SQL with no placeholders, matching every approver row that has an ID.
            return "SELECT * FROM CLM_APP_APPROVER WHERE ID IS NOT NULL";
        }


    }
}
