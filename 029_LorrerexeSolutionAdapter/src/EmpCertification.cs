/*
 * Reads, inserts, updates and deletes EmpCertification rows by building literal SQL text, placing
 * every value between single quotes after SqlEscape doubles any quote inside it. Private generator
 * methods turn the non-empty fields of an EmpCertificationItem into a WHERE condition, a SET list,
 * or matching column and value lists, and the public methods wrap these in the full statement and
 * run it on the caller's DbConnect without a transaction. Open and Delete share the same condition
 * builder, so a given item selects exactly the rows it would delete. Each public method returns
 * false on failure; any exception is swallowed and returns false without touching ErrMsg.
 */
using System;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.Adapter
{
    public class EmpCertification
    {
        /// <summary>
        /// Set when a generator fails, when Delete has no condition, or when the database reports
        /// an error; left as it is when an exception is caught.
        /// </summary>
        protected string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        /// <summary>
        /// The item's ViewTable is used as the column list after SELECT and OrderBy as the ORDER BY
        /// text, both inserted as written; a null OrderBy throws on Trim, which is caught and
        /// returns false.
        /// </summary>
        public bool Open(ref DbConnect dbConn, EmpCertificationItem liEmpCertification, ref DataTable dtEmpLeave)
        {
            try
            {
                string sQuery = "";
                string sViewTable = liEmpCertification.ViewTable;
                string sEmpCertification = "";
                string strOrderBy = "";

                if (liEmpCertification.OrderBy.Trim() != "")
                    strOrderBy = " ORDER BY " + liEmpCertification.OrderBy.Trim();

                if (!GenerateQueryOpen(liEmpCertification, ref sEmpCertification))
                {
                    sErrMsg = "#error : GenerateQueryEmpCertification.";
                    return false;
                }
                else
                {
                    // With no non-empty filter fields the WHERE is left out and every row is
                    // selected.
                    if (sEmpCertification.Trim() != "")
                        sEmpCertification = " WHERE " + sEmpCertification + " ";
                }

                sQuery = "SELECT " + sViewTable +
                         " FROM EmpCertification " +
                         "" + sEmpCertification + " " + strOrderBy;

                bool isSuccess = dbConn.OpenTable(sQuery, ref dtEmpLeave);
                if (!isSuccess) ErrMsg = dbConn.ErrMsg;

                return isSuccess;
            }
            catch { return false; }
        }

        /// <summary>
        /// Inserts one row with only the columns whose item values are non-empty, so empty fields
        /// take whatever the table supplies for them.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, EmpCertificationItem liEmpCertification)
        {
            try
            {
                string sQuery = "";
                string sViewTable = "";
                string sEmpCertification = "";

                if (!GenerateQueryInsert(liEmpCertification, ref sViewTable, ref sEmpCertification))
                {
                    sErrMsg = "#error : GenerateQueryInsertEmpCertification.";
                    return false;
                }
                else
                {
                    // Column and value lists are wrapped in parentheses only when non-empty; an
                    // item with no non-empty fields produces "INSERT INTO EmpCertification  VALUES
                    // ", which the database rejects.
                    if (sViewTable != "")
                        sViewTable = " ( " + sViewTable + " ) ";

                    if (sEmpCertification != "")
                        sEmpCertification = " ( " + sEmpCertification + " ) ";
                }

                sQuery = "INSERT INTO EmpCertification " +
                         "" + sViewTable + " VALUES " + sEmpCertification;

                bool isSuccess = dbConn.ExecuteNonQuery(sQuery, false);
                if (!isSuccess) ErrMsg = dbConn.ErrMsg;

                return isSuccess;
            }
            catch { return false; }
        }

        /// <summary>
        /// Writes the item's non-empty fields to the row whose ID matches; ID itself is never
        /// changed.
        /// </summary>
        public bool Update(ref DbConnect dbConn, EmpCertificationItem liEmpCertification)
        {
            try
            {
                string sQuery = "";
                string sEmpCertification = "";
                string sEmpCertificationWhere = "";

                if (!GenerateQueryUpdate(liEmpCertification, ref sEmpCertification))
                {
                    sErrMsg = "#error : GenerateQueryUpdateEmpCertification.";
                    return false;
                }

                bool isSuccess = true;
                // With an empty ID or nothing to set, no statement runs and true is returned, so
                // success here does not mean a row was changed.
                if ((liEmpCertification.ID != "") && (sEmpCertification != ""))
                {
                    // ID is quoted and escaped, so "A'1" becomes WHERE ID='A''1'.
                    sEmpCertificationWhere = " WHERE ID='" + SqlEscape(liEmpCertification.ID) + "'";

                    sEmpCertification = " " + sEmpCertification + " ";

                    sQuery =
                        "UPDATE EmpCertification " +
                        "SET " + sEmpCertification + " " + sEmpCertificationWhere;

                    isSuccess = dbConn.ExecuteNonQuery(sQuery, false);
                    if (!isSuccess) ErrMsg = dbConn.ErrMsg;
                }

                return isSuccess;
            }
            catch { return false; }
        }

        /// <summary>
        /// Deletes every row matching the same conditions Open would use, so any combination of
        /// EmpNo, ID, codes, status and dates can remove several rows at once.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, EmpCertificationItem liEmpCertification)
        {
            try
            {
                string sQuery = "";

                string sEmpCertification = "";

                if (!GenerateQueryOpen(liEmpCertification, ref sEmpCertification))
                {
                    sErrMsg = "#error : GenerateQueryDeleteEmpCertification.";
                    return false;
                }

                bool isSuccess = true;

                // An item with no non-empty filter fields is refused so that the statement never
                // runs without a WHERE.
                if (sEmpCertification.Trim() == "")
                {
                    sErrMsg = "#error : GenerateQueryDeleteEmpCertification.";
                    return false;
                }

                sEmpCertification = " WHERE " + sEmpCertification + " ";

                sQuery = "DELETE FROM EmpCertification " + sEmpCertification;
                isSuccess = dbConn.ExecuteNonQuery(sQuery, false);
                if (!isSuccess) ErrMsg = dbConn.ErrMsg;

                return isSuccess;
            }
            catch { return false; }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside one quoted literal, for example
        /// O'Neil becomes O''Neil; null is returned unchanged.
        /// </summary>
        private static string SqlEscape(string sValue)
        {
            return sValue == null ? sValue : sValue.Replace("'", "''");
        }

        /// <summary>
        /// Turns a comma list into the inside of a quoted IN list: "A, 'B'" has each part trimmed
        /// of spaces and surrounding quotes, giving A','B, which the caller wraps as ('A','B').
        /// </summary>
        private static string SqlInList(string sValues)
        {
            string[] arrValues = sValues.Split(',');
            for (int i = 0; i < arrValues.Length; i++)
                arrValues[i] = SqlEscape(arrValues[i].Trim().Trim('\''));
            return string.Join("','", arrValues);
        }

        /// <summary>
        /// Joins a condition for each non-empty field with AND; empty or null fields add nothing.
        /// It returns false only if building throws.
        /// </summary>
        private bool GenerateQueryOpen(EmpCertificationItem liEmpCertification, ref string sQuery)
        {
            sQuery = "";
            try
            {
                if (!string.IsNullOrEmpty(liEmpCertification.EmpNo))
                    sQuery = " EMP_NO = '" + SqlEscape(liEmpCertification.EmpNo) + "'";

                if (!string.IsNullOrEmpty(liEmpCertification.ID))
                    sQuery += ((sQuery.Length > 0) ? " AND ID = '" + SqlEscape(liEmpCertification.ID) + "' " : " ID = '" + SqlEscape(liEmpCertification.ID) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.LeaveCode))
                    sQuery += ((sQuery.Length > 0) ? " AND LEAVE_CODE = '" + SqlEscape(liEmpCertification.LeaveCode) + "' " : " LEAVE_CODE = '" + SqlEscape(liEmpCertification.LeaveCode) + "' ");

                // Can be combined with LeaveCode; both conditions then apply together.
                if (!string.IsNullOrEmpty(liEmpCertification.inLeaveCode))
                    sQuery += ((sQuery.Length > 0) ? " AND LEAVE_CODE in ('" + SqlInList(liEmpCertification.inLeaveCode) + "') " : " LEAVE_CODE in ('" + SqlInList(liEmpCertification.inLeaveCode) + "') ");
                if (!string.IsNullOrEmpty(liEmpCertification.Attach))
                    sQuery += ((sQuery.Length > 0) ? " AND ATTACH1 = '" + SqlEscape(liEmpCertification.Attach) + "' " : " ATTACH1 = '" + SqlEscape(liEmpCertification.Attach) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.Status))
                    sQuery += ((sQuery.Length > 0) ? " AND STATUS = '" + SqlEscape(liEmpCertification.Status) + "' " : " STATUS = '" + SqlEscape(liEmpCertification.Status) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.FromDate))
                    sQuery += ((sQuery.Length > 0) ? " AND FROM_DATE = '" + SqlEscape(liEmpCertification.FromDate) + "' " : " FROM_DATE = '" + SqlEscape(liEmpCertification.FromDate) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.ToDate))
                    sQuery += ((sQuery.Length > 0) ? " AND TO_DATE = '" + SqlEscape(liEmpCertification.ToDate) + "' " : " TO_DATE = '" + SqlEscape(liEmpCertification.ToDate) + "' ");
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the comma-separated SET list from non-empty fields, so an update can never clear
        /// a column to empty through this path. AppliedDate and Applier are not part of it, while
        /// Approver and ApprovedDate are.
        /// </summary>
        private bool GenerateQueryUpdate(EmpCertificationItem liEmpCertification, ref string sQuery)
        {
            sQuery = "";
            try
            {
                if (!string.IsNullOrEmpty(liEmpCertification.EmpNo))
                    sQuery = "EMP_NO='" + SqlEscape(liEmpCertification.EmpNo) + "'";

                if (!string.IsNullOrEmpty(liEmpCertification.Attach))
                    sQuery += ((sQuery.Length > 0) ? " , ATTACH1='" + SqlEscape(liEmpCertification.Attach) + "' " : " ATTACH1='" + SqlEscape(liEmpCertification.Attach) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.LeaveCode))
                    sQuery += ((sQuery.Length > 0) ? " , LEAVE_CODE='" + SqlEscape(liEmpCertification.LeaveCode) + "' " : " LEAVE_CODE='" + SqlEscape(liEmpCertification.LeaveCode) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.Remark))
                    sQuery += ((sQuery.Length > 0) ? " , REMARK='" + SqlEscape(liEmpCertification.Remark) + "' " : " REMARK='" + SqlEscape(liEmpCertification.Remark) + "' ");


                if (!string.IsNullOrEmpty(liEmpCertification.Reason))
                    sQuery += ((sQuery.Length > 0) ? " , REASON='" + SqlEscape(liEmpCertification.Reason) + "' " : " REASON='" + SqlEscape(liEmpCertification.Reason) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.Status))
                    sQuery += ((sQuery.Length > 0) ? " , STATUS='" + SqlEscape(liEmpCertification.Status) + "' " : " STATUS='" + SqlEscape(liEmpCertification.Status) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.Approver))
                    sQuery += ((sQuery.Length > 0) ? " , APPROVER='" + SqlEscape(liEmpCertification.Approver) + "' " : " APPROVER='" + SqlEscape(liEmpCertification.Approver) + "' ");
                if (!string.IsNullOrEmpty(liEmpCertification.ApprovedDate))
                    sQuery += ((sQuery.Length > 0) ? " , APPROVED_DATE='" + SqlEscape(liEmpCertification.ApprovedDate) + "' " : " APPROVED_DATE='" + SqlEscape(liEmpCertification.ApprovedDate) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.FromDate))
                    sQuery += ((sQuery.Length > 0) ? " , FROM_DATE='" + SqlEscape(liEmpCertification.FromDate) + "' " : " FROM_DATE='" + SqlEscape(liEmpCertification.FromDate) + "' ");

                if (!string.IsNullOrEmpty(liEmpCertification.ToDate))
                    sQuery += ((sQuery.Length > 0) ? " , TO_DATE='" + SqlEscape(liEmpCertification.ToDate) + "' " : " TO_DATE='" + SqlEscape(liEmpCertification.ToDate) + "' ");
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Builds the column list and the value list in the same order so each value lines up with
        /// its column; sViewTable is not reset here, so the caller must pass it in empty.
        /// </summary>
        private bool GenerateQueryInsert(EmpCertificationItem liEmpCertification, ref string sViewTable, ref string sQuery)
        {
            sQuery = "";
            try
            {
                if (!string.IsNullOrEmpty(liEmpCertification.EmpNo))
                {
                    // EMP_NO is always first when present; for EmpNo "E1" and Status "A" the
                    // result is columns "EMP_NO , STATUS " and values "'E1' , 'A' ".
                    sViewTable = "EMP_NO";
                    sQuery = "'" + SqlEscape(liEmpCertification.EmpNo) + "'";
                }

                if (!string.IsNullOrEmpty(liEmpCertification.LeaveCode))
                {
                    sViewTable += ((sViewTable.Length > 0) ? " , LEAVE_CODE " : " LEAVE_CODE ");
                    sQuery += ((sQuery.Length > 0) ? " , '" + SqlEscape(liEmpCertification.LeaveCode) + "' " : " '" + SqlEscape(liEmpCertification.LeaveCode) + "' ");
                }

                if (!string.IsNullOrEmpty(liEmpCertification.Attach))
                {
                    sViewTable += ((sViewTable.Length > 0) ? " , ATTACH1 " : " ATTACH1 ");
                    sQuery += ((sQuery.Length > 0) ? " , '" + SqlEscape(liEmpCertification.Attach) + "' " : " '" + SqlEscape(liEmpCertification.Attach) + "' ");
                }

                if (!string.IsNullOrEmpty(liEmpCertification.Remark))
                {
                    sViewTable += ((sViewTable.Length > 0) ? " , REMARK " : " REMARK ");
                    sQuery += ((sQuery.Length > 0) ? " , '" + SqlEscape(liEmpCertification.Remark) + "' " : " '" + SqlEscape(liEmpCertification.Remark) + "' ");
                }

                if (!string.IsNullOrEmpty(liEmpCertification.Reason))
                {
                    sViewTable += ((sViewTable.Length > 0) ? " , REASON " : " REASON ");
                    sQuery += ((sQuery.Length > 0) ? " , '" + SqlEscape(liEmpCertification.Reason) + "' " : " '" + SqlEscape(liEmpCertification.Reason) + "' ");
                }

                // AppliedDate and Applier are written only on insert; Approver and ApprovedDate
                // are not part of the insert.
                if (!string.IsNullOrEmpty(liEmpCertification.AppliedDate))
                {
                    sViewTable += ((sViewTable.Length > 0) ? " , APPLIED_DATE " : " APPLIED_DATE ");
                    sQuery += ((sQuery.Length > 0) ? " , '" + SqlEscape(liEmpCertification.AppliedDate) + "' " : " '" + SqlEscape(liEmpCertification.AppliedDate) + "' ");
                }

                if (!string.IsNullOrEmpty(liEmpCertification.Applier))
                {
                    sViewTable += ((sViewTable.Length > 0) ? " , APPLIER " : " APPLIER ");
                    sQuery += ((sQuery.Length > 0) ? " , '" + SqlEscape(liEmpCertification.Applier) + "' " : " '" + SqlEscape(liEmpCertification.Applier) + "' ");
                }

                if (!string.IsNullOrEmpty(liEmpCertification.Status))
                {
                    sViewTable += ((sViewTable.Length > 0) ? " , STATUS " : " STATUS ");
                    sQuery += ((sQuery.Length > 0) ? " , '" + SqlEscape(liEmpCertification.Status) + "' " : " '" + SqlEscape(liEmpCertification.Status) + "' ");
                }
                if (!string.IsNullOrEmpty(liEmpCertification.FromDate))
                {
                    sViewTable += ((sViewTable.Length > 0) ? " , FROM_DATE " : " FROM_DATE ");
                    sQuery += ((sQuery.Length > 0) ? " , '" + SqlEscape(liEmpCertification.FromDate) + "' " : " '" + SqlEscape(liEmpCertification.FromDate) + "' ");
                }

                if (!string.IsNullOrEmpty(liEmpCertification.ToDate))
                {
                    sViewTable += ((sViewTable.Length > 0) ? " , TO_DATE " : " TO_DATE ");
                    sQuery += ((sQuery.Length > 0) ? " , '" + SqlEscape(liEmpCertification.ToDate) + "' " : " '" + SqlEscape(liEmpCertification.ToDate) + "' ");
                }

            }
            catch
            {
                return false;
            }
            return true;
        }

    }
}
