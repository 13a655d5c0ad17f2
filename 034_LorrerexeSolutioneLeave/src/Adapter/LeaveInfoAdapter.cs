/*
 * Reads, inserts, updates and deletes rows of LEAV_TRX from the fields of a LeaveInfoItem,
 * building SQL text and running it through DbConnect. Open and Delete share
 * GenerateQueryLeaveInfoTable, which turns the filled fields into an AND-joined condition. Insert
 * and Update have their own builders, which return a pair of matching column and value lists and a
 * SET list. String fields are quoted after EscapeSql doubles their single quotes. Year, Month, Day
 * and ID go in unquoted, and inEmpCode and inLeaveCode go in exactly as given. An empty field
 * means that column is left out.
 */
using System.Data;
using System.Data.Common;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Class;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    /// <summary>
    /// Holds only the text of the last error; ErrMsg is not reset when a call succeeds.
    /// </summary>
    public class LeaveInfoAdapter
    {

        protected string sErrMsg;

        public string ErrMsg
        {
            get { return sErrMsg; }
            set { sErrMsg = value; }
        }

        #region Lev Trx Method

        /// <summary>
        /// ViewTable becomes the SELECT column list and OrderBy the raw ORDER BY text. With no
        /// filled criteria the WHERE is dropped and the whole table is read. Example: EmpCode "E1"
        /// and Approved "APPROVED" give SELECT … FROM LEAV_TRX WHERE EMPCODE = 'E1' AND (APPROVED =
        /// 'Y' OR APPROVED = 'W').
        /// </summary>
        public bool OpenLeavTrxTable(ref DbConnect dbConn, LeaveInfoItem liLeaveInfoItem, ref DataTable dtLeaveInfo)
        {
            try
            {
                string sSQL = "";
                string sViewTable = liLeaveInfoItem.ViewTable;
                string sQuery = "";
                string sOrderby = "";

                if (!GenerateQueryLeaveInfoTable(liLeaveInfoItem, ref sQuery))
                {
                    sErrMsg = "#error : GenerateQueryLeaveInfoTable.";
                    return false;
                }

                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                if (liLeaveInfoItem.OrderBy != "")
                    sOrderby = " ORDER BY " + liLeaveInfoItem.OrderBy;

                sSQL = "SELECT " + sViewTable + " FROM LEAV_TRX " + sQuery + " " + sOrderby;

                // When OpenTable returns false, the connection's error text is copied to ErrMsg;
                // an exception returns false and leaves ErrMsg unchanged.
                bool blnReturn = dbConn.OpenTable(sSQL, ref dtLeaveInfo);
                if (!blnReturn)
                    ErrMsg = dbConn.ErrMsg;
                return blnReturn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The column list and the value list are built in the same order, so they line up by
        /// position. Example: EmpCode "E1", LeaveCode "AL" and Day "3" give INSERT INTO LEAV_TRX (
        /// EMPCODE , LEAVE_CODE , DAY ) VALUES ( 'E1' , 'AL' , 3 ).
        /// </summary>
        public bool InsertLeavTrxTable(ref DbConnect dbConn, LeaveInfoItem liLeaveInfoItem)
        {
            try
            {
                string sSQL = "";
                string sViewTable = "";
                string sQuery = "";

                if (!GenerateQueryInsertLeaveInfoTable(liLeaveInfoItem, ref sViewTable, ref sQuery))
                {
                    sErrMsg = "#error : GenerateQueryInsertLeaveInfoTable.";
                    return false;
                }

                if (sViewTable != "")
                    sViewTable = " ( " + sViewTable + " ) ";

                if (sQuery != "")
                    sQuery = " ( " + sQuery + " ) ";

                sSQL = "INSERT INTO LEAV_TRX " + sViewTable + " VALUES " + sQuery;

                bool blnReturn = dbConn.ExecuteNonQuery(sSQL, false);
                if (!blnReturn)
                    ErrMsg = dbConn.ErrMsg;
                return blnReturn;
            }
            catch
            {
                return false;
            }
        }

        public bool UpdateLeavTrxTable(ref DbConnect dbConn, LeaveInfoItem liLeaveInfoItem)
        {
            try
            {
                string sSQL = "";

                string sQuery = "";
                string sQuery2 = "";

                if (!GenerateQueryUpdateLeaveInfoTable(liLeaveInfoItem, ref sQuery))
                {
                    sErrMsg = "#error : GenerateQueryUpdateLeaveInfoTable.";
                    return false;
                }

                bool blnReturn = true;

                // The statement runs only when ID is given and at least one column is set;
                // otherwise true is returned and the table is not touched. The builder also writes
                // ID into the SET list, so the matched row keeps its ID. Example: ID "7" and
                // Approved "Y" give UPDATE LEAV_TRX SET APPROVED='Y' , ID=7 WHERE ID=7.
                if (liLeaveInfoItem.ID != "" && sQuery != "")
                {
                    sQuery2 = " WHERE ID=" + liLeaveInfoItem.ID;
                    sQuery = " " + sQuery + " ";

                    sSQL = "UPDATE LEAV_TRX SET " + sQuery + " " + sQuery2;

                    blnReturn = dbConn.ExecuteNonQuery(sSQL, false);
                    if (!blnReturn)
                        ErrMsg = dbConn.ErrMsg;
                }

                return blnReturn;
            }
            catch
            {
                return false;
            }
        }

        public bool DeleteLeavTrxTable(ref DbConnect dbConn, LeaveInfoItem liLeaveInfoItem)
        {
            try
            {
                string sSQL = "";
                string sQuery = "";

                if (!GenerateQueryLeaveInfoTable(liLeaveInfoItem, ref sQuery))
                {
                    sErrMsg = "#error : GenerateQueryLeaveInfoTable.";
                    return false;
                }

                bool blnReturn = true;

                // Delete uses the same filter builder as Open. When no criterion is filled it
                // returns true and deletes nothing, so an empty item cannot empty the table.
                if (sQuery.Trim() == "") return true;
                if (sQuery.Trim() != "")
                    sQuery = " WHERE " + sQuery + " ";

                sSQL = "DELETE FROM LEAV_TRX " + sQuery;

                blnReturn = dbConn.ExecuteNonQuery(sSQL, false);
                if (!blnReturn)
                    ErrMsg = dbConn.ErrMsg;

                return blnReturn;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the fields in a fixed order, and each non-empty one appends a condition joined by
        /// AND. Date must match exactly, while meDate adds a &gt;= bound and leDate a &lt;= bound,
        /// so the two together give a range. Returns false only when an exception is thrown.
        /// </summary>
        private bool GenerateQueryLeaveInfoTable(LeaveInfoItem liLeaveInfoItem, ref string sQuery)
        {
            sQuery = "";

            try
            {
                if (liLeaveInfoItem.EmpCode != "")
                    sQuery = " EMPCODE = '" + EscapeSql(liLeaveInfoItem.EmpCode) + "'";

                // inEmpCode goes inside IN ( ) unchanged, so the caller must pass a complete
                // comma-separated list with its own quotes, such as 'E1','E2'; inLeaveCode works
                // the same way.
                if (liLeaveInfoItem.inEmpCode != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND EMPCODE IN (" + liLeaveInfoItem.inEmpCode + ") " : " EMPCODE IN (" + liLeaveInfoItem.inEmpCode + ") ");

                if (liLeaveInfoItem.LeaveCode != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND LEAVE_CODE='" + EscapeSql(liLeaveInfoItem.LeaveCode) + "' " : " LEAVE_CODE='" + EscapeSql(liLeaveInfoItem.LeaveCode) + "' ");

                if (liLeaveInfoItem.inLeaveCode != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND LEAVE_CODE IN (" + liLeaveInfoItem.inLeaveCode + ") " : " LEAVE_CODE IN (" + liLeaveInfoItem.inLeaveCode + ") ");

                if (liLeaveInfoItem.Date != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND DATE='" + EscapeSql(liLeaveInfoItem.Date) + "' " : " DATE='" + EscapeSql(liLeaveInfoItem.Date) + "' ");

                if (liLeaveInfoItem.meDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND DATE >= '" + EscapeSql(liLeaveInfoItem.meDate) + "' " : " DATE >= '" + EscapeSql(liLeaveInfoItem.meDate) + "' ");

                if (liLeaveInfoItem.leDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND DATE <= '" + EscapeSql(liLeaveInfoItem.leDate) + "' " : " DATE <= '" + EscapeSql(liLeaveInfoItem.leDate) + "' ");

                // APPROVED matches 'Y' or 'W'. NOTAPPROVED excludes both, and under SQL comparison
                // rules it also leaves out rows where APPROVED is NULL. Any other value is matched
                // literally after escaping.
                if (liLeaveInfoItem.Approved != "")
                {
                    //6/6/2011(1.0.0.2) For Reporting Display Item-Approval Status
                    //6/6/2011(1.0.0.3) For Reporting Display Item-Approval Status
                    if (liLeaveInfoItem.Approved == "APPROVED")
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND (APPROVED = 'Y' OR APPROVED = 'W') " : " (APPROVED = 'Y' OR APPROVED = 'W') ");
                    else if (liLeaveInfoItem.Approved == "NOTAPPROVED")
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND APPROVED <> 'Y' AND APPROVED <> 'W' " : " APPROVED <> 'Y' AND APPROVED <> 'W' ");
                    else
                        sQuery = sQuery + (sQuery.Length > 0 ? " AND APPROVED = '" + EscapeSql(liLeaveInfoItem.Approved) + "' " : " APPROVED = '" + EscapeSql(liLeaveInfoItem.Approved) + "' ");
                }

                if (liLeaveInfoItem.Period != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND PERIOD = '" + EscapeSql(liLeaveInfoItem.Period) + "' " : " PERIOD = '" + EscapeSql(liLeaveInfoItem.Period) + "' ");

                // Year, Month, Day and ID are inlined without quotes, so they must be numeric text
                // or the statement will not parse.
                if (liLeaveInfoItem.Year != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND YEAR = " + liLeaveInfoItem.Year + " " : " YEAR = " + liLeaveInfoItem.Year + " ");

                if (liLeaveInfoItem.Month != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND MONTH = " + liLeaveInfoItem.Month + " " : " MONTH = " + liLeaveInfoItem.Month + " ");

                if (liLeaveInfoItem.Day != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND DAY = " + liLeaveInfoItem.Day + " " : " DAY = " + liLeaveInfoItem.Day + " ");

                if (liLeaveInfoItem.ID != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND ID = " + liLeaveInfoItem.ID + " " : " ID = " + liLeaveInfoItem.ID + " ");

                //24/01/2014(OT/Shift for Half Day 2)
                /****** Code Start ******/
                //2/1/2014(4.0.0.2)
                if (liLeaveInfoItem.AMPM != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " AND AM_PM = '" + EscapeSql(liLeaveInfoItem.AMPM) + "' " : " AM_PM = '" + EscapeSql(liLeaveInfoItem.AMPM) + "' ");
                /****** Code End ******/
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the SET list for UpdateLeavTrxTable, adding a comma-joined assignment for each
        /// non-empty field in a fixed order. Approved is stored as given, without the keyword
        /// expansion the filter builder does. Returns false only on an exception.
        /// </summary>
        private bool GenerateQueryUpdateLeaveInfoTable(LeaveInfoItem liLeaveInfoItem, ref string sQuery)
        {
            sQuery = "";

            try
            {
                if (liLeaveInfoItem.EmpCode != "")
                    sQuery = "EMPCODE='" + EscapeSql(liLeaveInfoItem.EmpCode) + "'";

                if (liLeaveInfoItem.LeaveCode != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " ,LEAVE_CODE= '" + EscapeSql(liLeaveInfoItem.LeaveCode) + "' " : " LEAVE_CODE='" + EscapeSql(liLeaveInfoItem.LeaveCode) + "' ");

                if (liLeaveInfoItem.Date != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , DATE='" + EscapeSql(liLeaveInfoItem.Date) + "' " : " DATE='" + EscapeSql(liLeaveInfoItem.Date) + "' ");

                if (liLeaveInfoItem.leDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , DATE <= '" + EscapeSql(liLeaveInfoItem.leDate) + "' " : " DATE <= '" + EscapeSql(liLeaveInfoItem.leDate) + "' ");

                if (liLeaveInfoItem.meDate != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , DATE >= '" + EscapeSql(liLeaveInfoItem.meDate) + "' " : " DATE >= '" + EscapeSql(liLeaveInfoItem.meDate) + "' ");

                if (liLeaveInfoItem.Approved != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , APPROVED='" + EscapeSql(liLeaveInfoItem.Approved) + "' " : " APPROVED='" + EscapeSql(liLeaveInfoItem.Approved) + "' ");

                if (liLeaveInfoItem.Period != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , PERIOD='" + EscapeSql(liLeaveInfoItem.Period) + "' " : " PERIOD='" + EscapeSql(liLeaveInfoItem.Period) + "' ");

                if (liLeaveInfoItem.Year != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , YEAR=" + liLeaveInfoItem.Year + " " : " YEAR=" + liLeaveInfoItem.Year + " ");

                if (liLeaveInfoItem.Month != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , MONTH=" + liLeaveInfoItem.Month + " " : " MONTH=" + liLeaveInfoItem.Month + " ");

                if (liLeaveInfoItem.Day != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , DAY=" + liLeaveInfoItem.Day + " " : " DAY=" + liLeaveInfoItem.Day + " ");

                if (liLeaveInfoItem.ID != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , ID=" + liLeaveInfoItem.ID + " " : " ID=" + liLeaveInfoItem.ID + " ");

                //23/01/2014(OT/Shift for Half Day 1)
                /****** Code Start ******/
                if (liLeaveInfoItem.AMPM != "")
                    sQuery = sQuery + (sQuery.Length > 0 ? " , AM_PM='" + EscapeSql(liLeaveInfoItem.AMPM) + "' " : " AM_PM='" + EscapeSql(liLeaveInfoItem.AMPM) + "' ");
                /****** Code End ******/
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the column list and the value list together for InsertLeavTrxTable. sQuery is
        /// cleared on entry but sViewTable is not, and the EmpCode branch assigns sViewTable
        /// instead of appending to it, so callers must pass it empty. Returns false only on an
        /// exception.
        /// </summary>
        private bool GenerateQueryInsertLeaveInfoTable(LeaveInfoItem liLeaveInfoItem, ref string sViewTable, ref string sQuery)
        {
            sQuery = "";

            try
            {
                if (liLeaveInfoItem.EmpCode != "")
                {
                    sViewTable = "EMPCODE";
                    sQuery = "'" + EscapeSql(liLeaveInfoItem.EmpCode) + "'";
                }

                if (liLeaveInfoItem.LeaveCode != "")
                {
                    sViewTable = sViewTable +
                                 (sViewTable.Length > 0 ? " , LEAVE_CODE " : " LEAVE_CODE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + EscapeSql(liLeaveInfoItem.LeaveCode) + "' " : " '" + EscapeSql(liLeaveInfoItem.LeaveCode) + "' ");
                }

                if (liLeaveInfoItem.Date != "")
                {
                    sViewTable = sViewTable +
                                 (sViewTable.Length > 0 ? " , DATE " : " DATE ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + EscapeSql(liLeaveInfoItem.Date) + "' " : " '" + EscapeSql(liLeaveInfoItem.Date) + "' ");
                }

                if (liLeaveInfoItem.Approved != "")
                {
                    sViewTable = sViewTable +
                                 (sViewTable.Length > 0 ? " , APPROVED " : " APPROVED ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + EscapeSql(liLeaveInfoItem.Approved) + "' " : " '" + EscapeSql(liLeaveInfoItem.Approved) + "' ");
                }

                if (liLeaveInfoItem.Period != "")
                {
                    sViewTable = sViewTable +
                                 (sViewTable.Length > 0 ? " , PERIOD " : " PERIOD ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + EscapeSql(liLeaveInfoItem.Period) + "' " : " '" + EscapeSql(liLeaveInfoItem.Period) + "' ");
                }

                if (liLeaveInfoItem.Year != "")
                {
                    sViewTable = sViewTable +
                                 (sViewTable.Length > 0 ? " , YEAR " : " YEAR ");
                    // Numeric fields go into the value list without quotes, unlike the string
                    // fields around them.
                    sQuery = sQuery + (sQuery.Length > 0 ? " , " + liLeaveInfoItem.Year + " " : " " + liLeaveInfoItem.Year + " ");
                }

                if (liLeaveInfoItem.Month != "")
                {
                    sViewTable = sViewTable +
                                 (sViewTable.Length > 0 ? " , MONTH " : " MONTH ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , " + liLeaveInfoItem.Month + " " : " " + liLeaveInfoItem.Month + " ");
                }

                if (liLeaveInfoItem.Day != "")
                {
                    sViewTable = sViewTable +
                                 (sViewTable.Length > 0 ? " , DAY " : " DAY ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , " + liLeaveInfoItem.Day + " " : " " + liLeaveInfoItem.Day + " ");
                }

                if (liLeaveInfoItem.ID != "")
                {
                    sViewTable = sViewTable +
                                 (sViewTable.Length > 0 ? " , ID " : " ID ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , " + liLeaveInfoItem.ID + " " : " " + liLeaveInfoItem.ID + " ");
                }

                //24/01/2014(OT/Shift for Half Day 2)
                /****** Code Start ******/
                if (liLeaveInfoItem.AMPM != "")
                {
                    sViewTable = sViewTable +
                                 (sViewTable.Length > 0 ? " , AM_PM " : " AM_PM ");
                    sQuery = sQuery + (sQuery.Length > 0 ? " , '" + EscapeSql(liLeaveInfoItem.AMPM) + "' " : " '" + EscapeSql(liLeaveInfoItem.AMPM) + "' ");
                }
                /****** Code End ******/
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Doubles single quotes so a value such as it's becomes it''s and stays inside its
        /// literal. Null is returned as null.
        /// </summary>
        private static string EscapeSql(string sValue)
        {
            return sValue == null ? null : sValue.Replace("'", "''");
        }

        #endregion
    }
}
