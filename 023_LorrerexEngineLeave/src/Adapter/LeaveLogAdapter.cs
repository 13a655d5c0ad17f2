/*
 * Reads, inserts and deletes LEAVE_LOG rows in the same way as the other adapters. GenerateQuery
 * turns the Query members that are set into SQL pieces and a parameter dictionary. Each public
 * method wraps those pieces in a statement and runs it through DbConn between OpenDB and CloseDB,
 * and a failure returns false with a tagged ErrMsg. Open returns every column in no set order.
 * Every Query member is handled the same way for all processes, with no marker values.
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
    public class LeaveLogAdapter : EngineLeavePage
    {
        /// <summary>
        /// Table used by every statement in this class.
        /// </summary>
        private string sTable = "LEAVE_LOG";

        #region USED ENUM
        /// <summary>
        /// Only All exists, and Open does not act on Field.
        /// </summary>
        public enum Field
        {
            All = 0,
        }

        #endregion

        #region USED PARAMETER CLASS

        /// <summary>
        /// A string member takes part when non-empty. Duration and TransId use -999.999 and -999 to
        /// mean "not set", so those exact numbers can never be stored or searched through this
        /// class.
        /// </summary>
        public class Query
        {
            public string EmpNo = string.Empty;
            public string LeaveCode = string.Empty;
            public string LeaveDate = string.Empty;
            public string LeaveUnit = string.Empty;
            public string AmPm = string.Empty;
            public string CreatedDate = string.Empty;
            public string UpdateTsDate = string.Empty;
            public string LoginId = string.Empty;
            public string IpAdd = string.Empty;
            public string Page = string.Empty;
            public string ButtonClick = string.Empty;
            public string Status = string.Empty;
            public string UpdateTsYn = string.Empty;
            /// <summary>
            /// Both the default and the check in GenerateQuery use the same literal, so an
            /// unchanged field compares exactly equal and is skipped.
            /// </summary>
            public double Duration = -999.999;
            public int TransId = -999;
        }

        /// <summary>
        /// Query carries the values; Field and OrderBy travel along but change nothing in Open.
        /// </summary>
        public class Parameter
        {
            public Query Query = new Query();
            public LeaveLogAdapter.Field Field;
            public LeaveLogAdapter.OrderBy OrderBy;
        }

        #endregion

        #region USED FUNCTION

        /// <summary>
        /// Fills dtLeaveLog with the rows that match the Query members that are set.
        /// </summary>
        public bool Open(ref DataTable dtLeaveLog, Parameter prmEmpLvtx)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sViewTable = "", sQuery = "";

                // The argument order sends GenerateQuery's condition text into sViewTable, which
                // becomes the WHERE clause.
                if (!GenerateQuery(DbConn, prmEmpLvtx, "OPEN", ref sQuery, ref sViewTable, ref dnParam))
                { ErrMsg = "error : Generate Query Open " + sTable + ".#AdpLeaveLog0065"; CloseDB(); return false; }

                // With no conditions, no WHERE is added and every row is returned.
                if (sViewTable.Trim() != "") sViewTable = " WHERE " + sViewTable + " ";

                string sField = "*";
                if (prmEmpLvtx.Field != LeaveLogAdapter.Field.All)
                {
                }

                // No sort is applied, so row order is left to the database.
                string sOrderBy = " ";
                string sSql = "select {0} from {1} {2} {3}";

                sSql = string.Format(sSql, sField, sTable, sViewTable, sOrderBy);
                bool bSuccess = DbConn.OpenTable(sSql, ref dtLeaveLog, dnParam);
                if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveLog0091";
                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveLog0099"; CloseDB(); return false;
            }
        }

        /// <summary>
        /// Adds one LEAVE_LOG row built from the Query members that are set.
        /// </summary>
        public bool Insert(Parameter prmEmpLvtx)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sFields = "", sValues = "";

                // The fourth and fifth slots receive the column list and the value list.
                if (!GenerateQuery(DbConn, prmEmpLvtx, "INSERT", ref sFields, ref sValues, ref dnParam))
                { ErrMsg = "error : Generate Query Insert " + sTable + ".#AdpLeaveLog0119"; CloseDB(); return false; }

                // Parentheses are added only around a non-empty list.
                if (sFields != "") sFields = " ( " + sFields + " ) ";
                if (sValues != "") sValues = " ( " + sValues + " ) ";

                string sSql = "INSERT INTO {0} {1} VALUES {2}";
                sSql = string.Format(sSql, sTable, sFields, sValues);
                bool bSuccess = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveLog0136";
                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveLog0145"; CloseDB(); return false;
            }
        }

        /// <summary>
        /// Removes the LEAVE_LOG rows that match conditions built as for Open.
        /// </summary>
        public bool Delete(Parameter prmEmpLvtx)
        {
            try
            {
                OpenDB();
                Dictionary<string, object> dnParam = new Dictionary<string, object>();
                string sSql = "", sQuery = "", sViewTable = "";

                // Passed in declaration order, so the conditions land in sQuery here, unlike in
                // Open.
                if (!GenerateQuery(DbConn, prmEmpLvtx, "OPEN", ref sViewTable, ref sQuery, ref dnParam))
                { ErrMsg = "error : Generate Query Update " + sTable + ".#AdpLeaveLog0164"; CloseDB(); return false; }
                bool bSuccess = true;

                // If no Query member is set, sQuery is empty, no WHERE is added, and the DELETE
                // below applies to every row of LEAVE_LOG.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";
                sSql = "DELETE FROM {0} {1}";
                sSql = string.Format(sSql, sTable, sQuery);
                bSuccess = DbConn.ExecuteNonQuery(sSql, false, dnParam);
                if (!bSuccess) ErrMsg = "error : " + DbConn.ErrMsg + ".#AdpLeaveLog0178";

                CloseDB();
                return bSuccess;
            }
            catch (Exception ex)
            {
                ErrMsg = "error : " + ex.Message + ".#AdpLeaveLog0186"; CloseDB(); return false;
            }
        }

        #endregion

        #region PRIVATE FUNCTION
        /// <summary>
        /// Appends one piece per set Query member, with sProcess choosing conditions for "OPEN" or
        /// field/value text otherwise. Any exception returns false.
        /// </summary>
        private bool GenerateQuery(DbConnect DbConn, Parameter prmEmpLvtx, string sProcess, ref string sViewTable, ref string sQuery, ref Dictionary<string, object> dnParam)
        {
            /*
                sProcess =  OPEN / INSERT / UPDATE
            */
            sQuery = "";
            try
            {
                // In this table the employee column is EMPCODE, not EMP_CODE as in FAMILY.
                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.EmpNo))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "EMPCODE", prmEmpLvtx.Query.EmpNo, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.LeaveCode))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_CODE", prmEmpLvtx.Query.LeaveCode, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.LeaveDate))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_DATE", prmEmpLvtx.Query.LeaveDate, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.LeaveUnit))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LEAVE_UNIT", prmEmpLvtx.Query.LeaveUnit, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.AmPm))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "AMPM", prmEmpLvtx.Query.AmPm, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.CreatedDate))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "CREATED_DATE", prmEmpLvtx.Query.CreatedDate, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.UpdateTsDate))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "UPDATE_TS_DATE", prmEmpLvtx.Query.UpdateTsDate, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.LoginId))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "LOGIN_ID", prmEmpLvtx.Query.LoginId, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.IpAdd))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "IP_ADD", prmEmpLvtx.Query.IpAdd, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.Page))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "PAGE", prmEmpLvtx.Query.Page, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.ButtonClick))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "BUTTON_CLICK", prmEmpLvtx.Query.ButtonClick, sProcess);

                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.Status))
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "STATUS", prmEmpLvtx.Query.Status, sProcess);

                // UPDATE_TS_YN goes through GetLogicalToGenerate. That call does not receive
                // dnParam, so it cannot add this value to the parameter dictionary.
                if (!string.IsNullOrEmpty(prmEmpLvtx.Query.UpdateTsYn))
                    GetLogicalToGenerate(ref DbConn, ref sQuery, ref sViewTable, "UPDATE_TS_YN", prmEmpLvtx.Query.UpdateTsYn, sProcess);

                // Any Duration or TransId other than its sentinel is included, including 0 and
                // negative numbers.
                if (prmEmpLvtx.Query.Duration != -999.999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "DURATION", prmEmpLvtx.Query.Duration, sProcess);

                if (prmEmpLvtx.Query.TransId != -999)
                    GetQueryToGenerate(ref DbConn, ref dnParam, ref sQuery, ref sViewTable, "TRANS_ID", prmEmpLvtx.Query.TransId, sProcess);

            }
            catch { return false; }
            // Returns true whenever no exception was thrown, even if nothing was set.
            return true;
        }
        #endregion

    }
}
