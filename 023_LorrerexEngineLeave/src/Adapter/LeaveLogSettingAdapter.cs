/*
 * Reads and maintains LEAVE_LOG_SETTING rows through the same flow as the other adapters.
 * GenerateQuery builds SQL pieces from the Query members that are set, and each public method
 * wraps them in a statement and runs it between OpenDB and CloseDB. Open can limit the result to
 * the LOG column, and Update targets one row by ID. When reading, the mApproverLevel filter also
 * lets through rows whose approver level is "-". A failure returns false with a tagged ErrMsg.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Lorrerex.DataUtil;
using Lorrerex.DbUtil;

namespace Lorrerex.Engine.Leave.Adapter
{
    public class LeaveLogSettingAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table used by every statement in this class.
        /// </summary>
        private string sTable = "LEAVE_LOG_SETTING";

        #region USED ENUM
        /// <summary>
        /// Log limits Open's result to the LOG column.
        /// </summary>
        public enum Field
        {
            All = 0,
            Log = 1,
        }

        #endregion

        #region USED PARAMETER CLASS

        /// <summary>
        /// Id takes part when non-zero and strings when non-empty. Log uses -999 to mean "not set",
        /// so 0 is a real value or filter.
        /// </summary>
        public class Query
        {
            public int Id;
            public string Status = string.Empty;
            public string Action = string.Empty;
            public int Log = -999;
            public string ApproverLevel = string.Empty;
            public string mApproverLevel = string.Empty;
        }

        public class Parameter
        {
            public Query Query = new Query();
            public LeaveLogSettingAdapter.Field Field;
            public LeaveLogSettingAdapter.OrderBy OrderBy;
        }

        #endregion

        #region USED FUNCTION

        /// <summary>
        /// Fills dtLeaveLogSetting with the rows that match the Query members that are set.
        /// </summary>
        public bool Open(ref DataTable dtLeaveLogSetting, Parameter prmLeaveLogSetting)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sViewTable = "", sQuery = "";

                // The argument order sends GenerateQuery's condition text into sViewTable, which
                // becomes the WHERE clause.
                if (!GenerateQuery(DbConn, prmLeaveLogSetting, "OPEN", ref sQuery, ref sViewTable, ref dnParam))
                { ErrMsg = "error : Generate Query Open " + sTable + ".#AdpLeaveLogSetting0057"; CloseDB(); return false; }

                // With no conditions, no WHERE is added and every row is returned.
                if (sViewTable.Trim() != "") sViewTable = " WHERE " + sViewTable + " ";

                string sField = "*";
                if (prmLeaveLogSetting.Field != LeaveLogSettingAdapter.Field.All)
                {
                    switch (prmLeaveLogSetting.Field)
                    {
                        case LeaveLogSettingAdapter.Field.Log: sField = "LOG"; break;
                    }
                }

                // No sort is applied, so row order is left to the database.
                string sOrderBy = " ";
                string sSql = "select {0} from {1} {2} {3}";

                sSql = string.Format(sSql, sField, sTable, sViewTable, sOrderBy);
                bool bSuccess = DbConn.OpenTable(sSql, ref dtLeaveLogSetting, dnParam);
                if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveLogSetting0089";
                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveLogSetting0097"; CloseDB(); return false;
            }
        }

        /// <summary>
        /// Adds one row. Id and mApproverLevel add nothing here, because GenerateQuery uses them
        /// only for "OPEN".
        /// </summary>
        public bool Insert(Parameter prmLeaveLogSetting)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sFields = "", sValues = "";

                // The fourth and fifth slots receive the column list and the value list.
                if (!GenerateQuery(DbConn, prmLeaveLogSetting, "INSERT", ref sFields, ref sValues, ref dnParam))
                { ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpLeaveLogSetting0117"; CloseDB(); return false; }

                if (sFields != "") sFields = " ( " + sFields + " ) ";
                if (sValues != "") sValues = " ( " + sValues + " ) ";

                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                sSql = string.Format(sSql, sTable, sFields, sValues);
                bool bSuccess = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveLogSetting0134";
                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveLogSetting0142"; CloseDB(); return false;
            }
        }

        /// <summary>
        /// Changes the row whose ID equals Query.Id, using the other Query members that are set.
        /// </summary>
        public bool Update(Parameter prmLeaveLogSetting)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sSql = "", sQuery = "", sViewTable = "", sFields ="";

                if (!GenerateQuery(DbConn, prmLeaveLogSetting, "UPDATE", ref sFields, ref sQuery, ref dnParam))
                { ErrMsg = "error : Generate Query Update " + sTable + ".#AdpLeaveLogSetting0163"; CloseDB(); return false; }

                bool bSuccess = true;

                // If Id is 0 or nothing is to be set, no statement runs and true is returned. Id 3
                // with Log 1 gives "UPDATE LEAVE_LOG_SETTING SET  <assignments>   WHERE ID=3".
                if ((prmLeaveLogSetting.Query.Id != 0 ) && sQuery != "")
                {
                    sViewTable = " WHERE ID=" + prmLeaveLogSetting.Query.Id.ToString();
                    sQuery = " " + sQuery + " ";
                    sSql = "UPDATE {0} SET {1} {2}";
                    sSql = string.Format(sSql, sTable, sQuery, sViewTable);
                    bSuccess = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                    if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveLogSetting0180";
                }

                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveLogSetting0188"; CloseDB(); return false;
            }
        }

        /// <summary>
        /// Removes rows using conditions built as for Open.
        /// </summary>
        public bool Delete(Parameter prmLeaveLogSetting)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sSql = "", sQuery = "", sViewTable = "";

                if (!GenerateQuery(DbConn, prmLeaveLogSetting, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                { ErrMsg = "#error : Generate Query Delete " + sTable + ".#AdpLeaveLogSetting0208"; CloseDB(); return false; }
                bool bSuccess = true;

                // There is no empty check here: if no Query member is set, no WHERE is added and
                // the DELETE applies to every row of the table.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                sSql = "DELETE FROM {0} {1}";
                sSql = string.Format(sSql, sTable, sQuery);
                bSuccess = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveLogSetting0222";

                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveLogSetting0230"; CloseDB(); return false;
            }
        }

        #endregion

        #region PRIVATE FUNCTION
        /// <summary>
        /// Maps each given Query value to its column. ApproverLevel maps to APPROVER_LEVEL, and
        /// the mApproverLevel filter compares APPROVER_LEVEL too.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmLeaveLogSetting, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            /*
                sProcess =  OPEN / INSERT / UPDATE
            */
            sQuery = "";
            // Any exception inside this block returns false, and the caller then writes its own
            // ErrMsg.
            try
            {
                // Id becomes an ID condition only for "OPEN"; Update uses it separately as the
                // key.
                if (prmLeaveLogSetting.Query.Id  != 0)
                { if (sProcess == "OPEN") GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ID", prmLeaveLogSetting.Query.Id, sProcess); }

                if (!string.IsNullOrEmpty(prmLeaveLogSetting.Query.Status))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STATUS", prmLeaveLogSetting.Query.Status, sProcess);

                if (!string.IsNullOrEmpty(prmLeaveLogSetting.Query.Action))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "ACTION", prmLeaveLogSetting.Query.Action, sProcess);

                if (!string.IsNullOrEmpty(prmLeaveLogSetting.Query.ApproverLevel))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "APPROVER_LEVEL", prmLeaveLogSetting.Query.ApproverLevel, sProcess);

                if (!string.IsNullOrEmpty(prmLeaveLogSetting.Query.mApproverLevel))
                {
                    // For Open only, a value X matches rows whose APPROVER_LEVEL is X or '-'. The
                    // value is placed in the SQL text, so single quotes are doubled. Other
                    // processes ignore it.
                    if (sProcess == "OPEN")
                    {
                        sQuery += (sQuery.Length > 0 ? " AND " : " ");
                        sQuery += "(APPROVER_LEVEL='" + prmLeaveLogSetting.Query.mApproverLevel.Replace("'", "''") + "' OR APPROVER_LEVEL='-')";
                    }
                }

                // Any Log other than -999 is included, so 0 filters or stores 0.
                if (prmLeaveLogSetting.Query.Log != -999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LOG", prmLeaveLogSetting.Query.Log, sProcess);
            }
            catch { return false; }
            // Returns true whenever no exception was thrown, even if no member was set.
            return true;
        }

        #endregion

    }
}
