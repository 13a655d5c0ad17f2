/*
 * Reads, adds, changes and removes rows of LV_EMP_PROMOTE by turning the fields of a PromoteItem
 * into SQL text and running it on the caller's DbConnect. Open and Delete share an AND-joined
 * filter from GenerateQueryOpen, which can test EFFECTIVE_DATE for equality or against an upper
 * and a lower bound. Insert pairs column and value lists from GenerateQueryInsert, and Update
 * writes a SET list keyed on ID. Empty strings mark fields to leave out, text has its quotes
 * doubled by SqlValue, and ID is normalised by SqlNumber. Each public method returns a bool and
 * puts the reason in ErrMsg when it has one.
 */
using System;

using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Globalization;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    /// <summary>
    /// Keeps only the last error text between calls; the connection is passed in with each call.
    /// </summary>
    public class PromoteAdapter
    {
        #region Method

        protected string sErrMsg;
        public string ErrMsg
        {
            get
            {
                return sErrMsg;
            }
            set
            {
                sErrMsg = value;
            }
        }

        /// <summary>
        /// Selects the ViewTable columns from LV_EMP_PROMOTE into dtEmpEnt, filtered and ordered
        /// from liPromote. ViewTable and OrderBy go into the text unchanged, so each must already
        /// be valid SQL.
        /// </summary>
        public bool Open(ref DbConnect dbConn, PromoteItem liPromote, ref DataTable dtEmpEnt)
        {
            try
            {
                string sDbView = "";
                string sViewTable = liPromote.ViewTable;
                string sQuery = "";
                string sOrderBy = liPromote.OrderBy;
                if (this.GenerateQueryOpen(liPromote, ref sQuery) == false)
                {
                    sErrMsg = "#error : GenerateQueryPromote.";
                    return false;
                }
                // When no field is set there is no WHERE clause, so every row is returned.
                if (sQuery.Trim() != "") sQuery = " WHERE " + sQuery + " ";

                if (sOrderBy != "")
                    sOrderBy = " ORDER BY " + sOrderBy;

                sDbView = "SELECT " + sViewTable + " FROM LV_EMP_PROMOTE " + sQuery + " " + sOrderBy;
                if (dbConn.OpenTable(sDbView, ref dtEmpEnt) == false)
                {
                    this.ErrMsg = dbConn.ErrMsg;
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool Insert(ref DbConnect dbConn, PromoteItem liPromote)
        {
            try
            {
                string sDbView = "";
                string sViewTable = "";
                string sQuery = "";
                if (this.GenerateQueryInsert(liPromote, ref sViewTable, ref sQuery) == false)
                {
                    sErrMsg = "#error : GenerateQueryInsertPromote.";
                    return false;
                }
                if (sViewTable != "") sViewTable = " ( " + sViewTable + " ) ";
                if (sQuery != "") sQuery = " ( " + sQuery + " ) ";
                sDbView = "INSERT INTO LV_EMP_PROMOTE " + sViewTable + " VALUES " + sQuery;
                if (dbConn.ExecuteNonQuery(sDbView, false) == false)
                {
                    this.ErrMsg = dbConn.ErrMsg;
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the row whose ID equals liPromote.ID; without an ID nothing runs and the method
        /// returns true. With ID "3" and LeaveScheme "A" the text is, spacing aside, UPDATE
        /// LV_EMP_PROMOTE SET LEAVE_SCHEME='A' , ID=3 WHERE ID=3.
        /// </summary>
        public bool Update(ref DbConnect dbConn, PromoteItem liPromote)
        {
            try
            {
                string sDbView = "";
                string sViewTable = "";
                string sQuery = "";
                if (this.GenerateQueryUpdate(liPromote, ref sViewTable) == false)
                {
                    sErrMsg = "#error : GenerateQueryUpdatePromote.";
                    return false;
                }

                bool isSuccess = true;
                if ((liPromote.ID != "") && (sViewTable != ""))
                {
                    sQuery = " WHERE ID=" + SqlNumber(liPromote.ID);
                    sViewTable = " " + sViewTable + " ";
                    sDbView = "UPDATE LV_EMP_PROMOTE SET " + sViewTable + " " + sQuery;
                    isSuccess = dbConn.ExecuteNonQuery(sDbView, false);
                    if (!isSuccess)
                        ErrMsg = dbConn.ErrMsg;
                }

                return isSuccess;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes all rows matching the Open filter, and with nothing set it skips the statement
        /// and returns true. The bound fields count here too, so leEffectiveDate alone deletes
        /// every row whose EFFECTIVE_DATE compares &lt;= to it.
        /// </summary>
        public bool Delete(ref DbConnect dbConn, PromoteItem liPromote)
        {
            try
            {
                string sDbView = "";
                string sQuery = "";
                if (this.GenerateQueryOpen(liPromote, ref sQuery) == false)
                {
                    sErrMsg = "#error : GenerateQueryPromote.";
                    return false;
                }

                bool isSuccess = true;
                if (sQuery.Trim() != "")
                {
                    sQuery = " WHERE " + sQuery + " ";
                    sDbView = "DELETE FROM LV_EMP_PROMOTE " + sQuery;
                    isSuccess = dbConn.ExecuteNonQuery(sDbView, false);
                    if (!isSuccess)
                        ErrMsg = dbConn.ErrMsg;
                }

                return isSuccess;
            }
            catch
            {
                return false;
            }
        }

        // private method

        private static string SqlValue(string sValue)
        {
            // Doubles single quotes so the value stays inside its quoted literal; null is returned
            // as null.
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        private static string SqlNumber(string sValue)
        {
            // Parses with the invariant culture and prints the number back out, so " 3 " gives 3;
            // non-numeric or null input throws.
            return decimal.Parse(sValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// EffectiveDate matches exactly, while leEffectiveDate and geEffectiveDate add &lt;= and
        /// &gt;= bounds, and setting both bounds gives a range. For example, ge "a" with le "b"
        /// yields EFFECTIVE_DATE &lt;= 'b' AND EFFECTIVE_DATE &gt;= 'a'. The method returns false
        /// only when an exception is thrown, such as a non-numeric ID.
        /// </summary>
        private bool GenerateQueryOpen(PromoteItem liPromote, ref string sQuery)
        {
            sQuery = "";
            try
            {
                // The employee value is matched against the EMPCODE column.
                if (liPromote.EmpNo != "")
                    sQuery = " EMPCODE = '" + SqlValue(liPromote.EmpNo) + "'";
                if (liPromote.LeaveScheme != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND LEAVE_SCHEME='" + SqlValue(liPromote.LeaveScheme) + "' " : " LEAVE_SCHEME='" + SqlValue(liPromote.LeaveScheme) + "' ");
                if (liPromote.EffectiveDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND EFFECTIVE_DATE = '" + SqlValue(liPromote.EffectiveDate) + "' " : " EFFECTIVE_DATE = '" + SqlValue(liPromote.EffectiveDate) + "' ");
                if (liPromote.leEffectiveDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND EFFECTIVE_DATE <= '" + SqlValue(liPromote.leEffectiveDate) + "' " : " EFFECTIVE_DATE <= '" + SqlValue(liPromote.leEffectiveDate) + "' ");
                if (liPromote.geEffectiveDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND EFFECTIVE_DATE >= '" + SqlValue(liPromote.geEffectiveDate) + "' " : " EFFECTIVE_DATE >= '" + SqlValue(liPromote.geEffectiveDate) + "' ");
                if (liPromote.ID != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND ID = " + SqlNumber(liPromote.ID) + " " : " ID = " + SqlNumber(liPromote.ID) + " ");
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Only EmpNo, LeaveScheme, EffectiveDate and ID can be written this way; the two bound
        /// fields are used only for filtering.
        /// </summary>
        private bool GenerateQueryUpdate(PromoteItem liPromote, ref string sQuery)
        {
            sQuery = "";
            try
            {
                if (liPromote.EmpNo != "")
                    sQuery = "EMPCODE='" + SqlValue(liPromote.EmpNo) + "'";
                if (liPromote.LeaveScheme != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,LEAVE_SCHEME= '" + SqlValue(liPromote.LeaveScheme) + "' " : " LEAVE_SCHEME='" + SqlValue(liPromote.LeaveScheme) + "' ");
                if (liPromote.EffectiveDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , EFFECTIVE_DATE='" + SqlValue(liPromote.EffectiveDate) + "' " : " EFFECTIVE_DATE='" + SqlValue(liPromote.EffectiveDate) + "' ");
                // A set ID always lands in the SET list, so Update's check for a non-empty list
                // holds whenever an ID is given.
                if (liPromote.ID != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , ID=" + SqlNumber(liPromote.ID) + " " : " ID=" + SqlNumber(liPromote.ID) + " ");
            }
            catch
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Appends each non-empty field's column and value in the same branch so the two lists stay
        /// aligned. Only sQuery is reset, so the caller must pass an empty sViewTable.
        /// </summary>
        private bool GenerateQueryInsert(PromoteItem liPromote, ref string sViewTable, ref string sQuery)
        {
            sQuery = "";
            try
            {
                if (liPromote.EmpNo != "")
                {
                    sViewTable = "EMPCODE";
                    sQuery = "'" + SqlValue(liPromote.EmpNo) + "'";
                }
                if (liPromote.LeaveScheme != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , LEAVE_SCHEME " : " LEAVE_SCHEME ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(liPromote.LeaveScheme) + "' " : " '" + SqlValue(liPromote.LeaveScheme) + "' ");
                }
                if (liPromote.EffectiveDate != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , EFFECTIVE_DATE " : " EFFECTIVE_DATE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + SqlValue(liPromote.EffectiveDate) + "' " : " '" + SqlValue(liPromote.EffectiveDate) + "' ");
                }
                if (liPromote.ID != "")
                {
                    sViewTable = sViewTable + (sViewTable.Length > 0 ? " , ID " : " ID ");
                    // ID is inserted unquoted, as a number.
                    sQuery = sQuery + (sQuery.Length > 0 ? " , " + SqlNumber(liPromote.ID) + " " : " " + SqlNumber(liPromote.ID) + " ");
                }
            }
            catch
            {
                // A SqlNumber failure lands here after ID's column name was already added, so the
                // two lists differ; Insert then returns false without using them.
                return false;
            }

            return true;
        }

        #endregion
    }
}
