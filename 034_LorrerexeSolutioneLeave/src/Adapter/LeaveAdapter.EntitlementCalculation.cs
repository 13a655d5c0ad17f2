/*
 * Recomputes leave usage for one employee and writes it back to the leave tables.
 * CalculateEntitlementLeaveAdd first resolves a start date and a chain of up to three linked leave
 * codes through their N1CLAIM values. For each month it then sums approved year-to-date units and
 * updates EMP_LVTX for each code in the chain. CalculateOIL rebuilds lieu records from one leave
 * code's transactions and spreads another code's taken amounts across them. The remaining methods
 * check a transaction's dates against the employee's other leave, or read pending and approved
 * amounts. Queries share DbConn and its named dataset tables "dtEmpEnt" and "dtLeavTrx", which are
 * cleared before each refill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eLeave.Class;
using System.Data.SqlClient;
using System.Data;
using Lorrerex.eSolution.Class;
using Lorrerex.DataUtil;
using System.Web.UI.WebControls;
using Lorrerex.Engine.Leave;

namespace Lorrerex.eSolution.eLeave.Adapter
{
    public partial class LeaveAdapter : ELeaveBasePage
    {
        /// <summary>
        /// Returns false as soon as any read or update fails. In that case it first shows
        /// DbConn.ErrMsg (or this.ErrMsg after GetDRCode) and closes the database. Returns true
        /// once all twelve months have been written.
        /// </summary>
        public bool CalculateEntitlementLeaveAdd(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveCode, string sEntpSubSql)
        {
            bool bResult;

            // The lower bound on transaction [DATE] in every LEAV_TRX query below. If no employee
            // row is found, it stays at the current time, so only transactions dated from today
            // onward are counted.
            DateTime saveDateTime = DateTime.Now;

            DataTable dtlEmployee = new DataTable();
            bResult = this.OpenTableEmployee(ref DbConn, sEmpNo, "", ref dtlEmployee, 14);
            if (!bResult)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                this.CloseDB();
                return false;
            }
            if (dtlEmployee.Rows.Count > 0)
            {
                //get the date if old leave scheme or effective of annual leave scheme
                if (dtlEmployee.Rows[0]["HIRED_DATE"].IsDateTime()) saveDateTime = dtlEmployee.Rows[0]["HIRED_DATE"].ToDateTime();
                // Because && binds tighter than ||, CHANGE_DATE replaces HIRED_DATE when it is a
                // date and any of these holds: the code is "ANNU" and UseEffAnnu is not "2";
                // UseEffAnnu is "1" or "3"; or UseEffAnnu is "2" and OLD_LVSCHEME is blank. For
                // example, with UseEffAnnu "2" and a non-blank OLD_LVSCHEME, every term is false,
                // so HIRED_DATE is kept.
                if ((sLeaveCode == "ANNU" && ELeaveSession.UseEffAnnu != "2" || ELeaveSession.UseEffAnnu == "1" ||
                    (ELeaveSession.UseEffAnnu == "2" && string.IsNullOrEmpty(dtlEmployee.Rows[0]["OLD_LVSCHEME"].ToStringTrim())) ||
                    ELeaveSession.UseEffAnnu == "3") && dtlEmployee.Rows[0]["CHANGE_DATE"].IsDateTime())
                    saveDateTime = Convert.ToDateTime(dtlEmployee.Rows[0]["CHANGE_DATE"].ToStringTrim());
            }
            // The employee table is not read again after this point.
            dtlEmployee.Clear();
            dtlEmployee.Dispose();

            bool bAdmin = false;
            DataTable dt = new DataTable();
            // Looks up codes whose N1CLAIM equals the incoming code. If there are any, the first
            // row's CODE becomes sLeaveCode, and all later queries use that code instead of the
            // one passed in.
            bResult = GetDTCode2(ref DbConn, ref dt, "", "", "", " AND N1CLAIM = '" + SqlText(sLeaveCode) + "' ", ref bAdmin);
            if (!bResult)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                this.CloseDB();
                return false;
            }
            if (dt.Rows.Count > 0)
            {
                DataRow r = dt.Rows[0];
                sLeaveCode = r["CODE"].ToString().Trim();
            }

            string sNLeaveCode = "";
            string sNNLeaveCode = "";

            // This aggregate text is placed directly into the SELECT of each LEAV_TRX query.
            // METHOD "W" or "C" counts days only, "H" counts hours only, and any other method or a
            // missing code row adds both.
            string sLvType = "sum(HOUR+DAY)";

            bAdmin = false;
            dt = new DataTable();
            int lRecordCount = 0;
            LeaveClass objLeaveClass = new LeaveClass();
            objLeaveClass.LeaveCode = sLeaveCode;
            objLeaveClass.Field = " METHOD,N1CLAIM ";
            // Reads METHOD and N1CLAIM of the resolved code. Its N1CLAIM becomes sNLeaveCode, the
            // second level of the chain, and an empty value stops the chain at one level.
            bResult = this.GetDRCode(ref DbConn, ref dt, objLeaveClass, ref lRecordCount);
            if (!bResult)
            {
                MsgBox.MsgPrompt(this, this.ErrMsg);
                this.CloseDB();
                return false;
            }
            if (dt.Rows.Count > 0)
            {
                DataRow r = dt.Rows[0];
                sNLeaveCode = r["N1CLAIM"].ToString().Trim();
                if (r["METHOD"].ToString().Trim() == "W" || r["METHOD"].ToString().Trim() == "C") sLvType = "sum(DAY)";
                else if (r["METHOD"].ToString().Trim() == "H") sLvType = "sum(HOUR)";
            }

            // Decides whether TXBALANCE is rewritten as well as TXTAKE. It stays true when there
            // is no EMPENT row. It turns false when FULL and AVAIL are both blank or "0", but a BF
            // that is not blank and not "0" sets it back to true. For example, FULL "0", AVAIL ""
            // and BF "2" gives true.
            bool bBF = true;
            string sSql = "select [FULL],AVAIL,BF from EMPENT where FIN_PERIOD = '"
            + SqlText(sYear) + "' and LEAVE_CODE = '" + SqlText(sLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
            // OpenTable fills a table named "dtEmpEnt" inside DbConn.dbDataSet, so the reference
            // is fetched from the dataset after each call rather than kept from before.
            bResult = DbConn.OpenTable(sSql, "dtEmpEnt");
            DataTable dtEmpEnt = DbConn.dbDataSet.Tables["dtEmpEnt"];
            if (!bResult)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                this.CloseDB();
                return false;
            }
            if (dtEmpEnt.Rows.Count > 0)
            {
                DataRow r = dtEmpEnt.Rows[0];
                if ((r["FULL"].ToString().Trim() == "" || r["FULL"].ToString().Trim() == "0") &&
                    (r["AVAIL"].ToString().Trim() == "" || r["AVAIL"].ToString().Trim() == "0")) bBF = false;
                if (r["BF"].ToString().Trim() != "" && r["BF"].ToString().Trim() != "0") bBF = true;
            }

            // Same rule as bBF for the second and third codes, but without the BF override. Both
            // stay true when the code or its EMPENT row is absent.
            bool bNBF = true;
            bool bNNBF = true;
            if (sNLeaveCode != "")
            {
                sSql = "select [FULL],AVAIL from EMPENT where FIN_PERIOD = '"
                + SqlText(sYear) + "' and LEAVE_CODE = '" + SqlText(sNLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                // Empties the shared named table before it is filled again under the same name.
                dtEmpEnt.Clear();
                bResult = DbConn.OpenTable(sSql, "dtEmpEnt");
                dtEmpEnt = DbConn.dbDataSet.Tables["dtEmpEnt"];
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return false;
                }
                if (dtEmpEnt.Rows.Count > 0)
                {
                    DataRow r = dtEmpEnt.Rows[0];
                    if ((r["FULL"].ToString().Trim() == "" || r["FULL"].ToString().Trim() == "0") &&
                        (r["AVAIL"].ToString().Trim() == "" || r["AVAIL"].ToString().Trim() == "0")) bNBF = false;
                }
                bAdmin = false;
                dt = new DataTable();
                lRecordCount = 0;
                objLeaveClass.LeaveCode = sNLeaveCode;
                objLeaveClass.Field = " METHOD,N1CLAIM ";
                bResult = this.GetDRCode(ref DbConn, ref dt, objLeaveClass, ref lRecordCount);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this, this.ErrMsg);
                    this.CloseDB();
                    return false;
                }
                if (dt.Rows.Count > 0)
                {
                    DataRow r = dt.Rows[0];
                    sNNLeaveCode = r["N1CLAIM"].ToString().Trim();
                    // Clears the third-level code when it points back to the resolved code, so a
                    // two-code loop is not written as a third level.
                    if (sNNLeaveCode == sLeaveCode) sNNLeaveCode = "";
                }

                if (sNNLeaveCode != "")
                {
                    sSql = "select [FULL],AVAIL from EMPENT where FIN_PERIOD = '"
                    + SqlText(sYear) + "' and LEAVE_CODE = '" + SqlText(sNNLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                    dtEmpEnt.Clear();
                    bResult = DbConn.OpenTable(sSql, "dtEmpEnt");
                    dtEmpEnt = DbConn.dbDataSet.Tables["dtEmpEnt"];
                    if (!bResult)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return false;
                    }
                    if (dtEmpEnt.Rows.Count > 0)
                    {
                        DataRow r = dtEmpEnt.Rows[0];
                        if ((r["FULL"].ToString().Trim() == "" || r["FULL"].ToString().Trim() == "0") &&
                            (r["AVAIL"].ToString().Trim() == "" || r["AVAIL"].ToString().Trim() == "0")) bNNBF = false;
                    }
                }
            }

            bAdmin = false;
            dt = new DataTable();
            string sTRXLeaveCode = "";
            // Collects every code whose N1CLAIM is the resolved sLeaveCode, so their units are
            // counted toward it. Note that this may include sLeaveCode itself.
            bResult = GetDTCode2(ref DbConn, ref dt, "", "", "", " AND N1CLAIM = '" + SqlText(sLeaveCode) + "' ", ref bAdmin);
            if (!bResult)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                this.CloseDB();
                return false;
            }
            // Builds a quoted, comma-separated list for a SQL IN clause. For example, rows "AL1"
            // and "AL2" give 'AL1','AL2'.
            foreach (DataRow r1 in dt.Rows)
            {
                if (sTRXLeaveCode == "") sTRXLeaveCode = "'" + SqlText(r1["CODE"].ToString().Trim()) + "'";
                else sTRXLeaveCode = sTRXLeaveCode + ",'" + SqlText(r1["CODE"].ToString().Trim()) + "'";
            }
            dt.Clear();
            dt.Dispose();

            // Each pass i writes month i with the total from month 1 through month i, so each
            // EMP_LVTX month holds a year-to-date figure. For example, i = 3 sums January to
            // March.
            for (int i = 1; i <= 12; i++)
            {
                double dTXBalance = 0;
                double dLvUnit = 0;
                // Approved units of the resolved code itself, on or after saveDateTime, within the
                // months so far.
                sSql = "select " + sLvType + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" +
                    SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE = '"
                    + SqlText(sLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + saveDateTime.ToString("yyyy-MM-dd") + "' ";
                bResult = DbConn.OpenTable(sSql, "dtLeavTrx");
                DataTable dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return false;
                }
                if (dtLeavTrx.Rows.Count > 0)
                {
                    DataRow r = dtLeavTrx.Rows[0];
                    // SUM over no rows returns NULL, which is kept as 0 here.
                    if (r["UNITS"] != System.DBNull.Value) dLvUnit = Convert.ToDouble(r["UNITS"]);
                    dTXBalance = dLvUnit;
                }

                // Adds the units booked under the codes that claim into sLeaveCode. dLvUnit keeps
                // only the code's own units for use at the second level.
                if (sTRXLeaveCode != "")
                {
                    double dLvUnit1 = 0;
                    sSql = "select " + sLvType + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" +
                    SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE in ("
                    + sTRXLeaveCode + ") and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + saveDateTime.ToString("yyyy-MM-dd") + "' ";
                    // Clears the shared "dtLeavTrx" table before it is refilled under the same
                    // name.
                    dtLeavTrx.Clear();
                    bResult = DbConn.OpenTable(sSql, "dtLeavTrx");
                    dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                    if (!bResult)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return false;
                    }
                    if (dtLeavTrx.Rows.Count > 0)
                    {
                        DataRow r = dtLeavTrx.Rows[0];
                        if (r["UNITS"] != System.DBNull.Value) dLvUnit1 = Convert.ToDouble(r["UNITS"]);
                    }
                    dTXBalance = dTXBalance + dLvUnit1;
                }

                string sMonth = i.ToString();
                // Pads the month to two digits, for example 3 becomes "03", because MONTH is
                // compared as a quoted string in the update.
                if (i < 10) sMonth = "0" + sMonth;

                // The balance is entitlement minus taken, both scaled by 1000 and then divided
                // back. For example, TXENTITLE 14 and a taken total of 2.5 give (14000 - 2500) /
                // 1000 = 11.5. When bBF is false, only TXTAKE is written and TXBALANCE is left as
                // it is.
                if (bBF) sSql = "update EMP_LVTX set TXBALANCE = ((TXENTITLE*1000) - " + dTXBalance * 1000 +
                    ")/1000,TXTAKE = " + dTXBalance + " where YEAR = '" + SqlText(sYear) + "' and MONTH = '" + sMonth
                    + "' and LEAVE_CODE = '" + SqlText(sLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                else sSql = "update EMP_LVTX set TXTAKE = " + dTXBalance + " where YEAR = '" + SqlText(sYear) + "' and MONTH = '" + sMonth
                    + "' and LEAVE_CODE = '" + SqlText(sLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";

                bResult = DbConn.ExecuteNonQuery(sSql);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    this.CloseDB();
                    return false;
                }

                // Second level: the N code's monthly total is its own units, plus the resolved
                // code's own units (dLvUnit, without the claiming codes), plus units of other
                // codes that claim into the N code.
                if (sNLeaveCode != "")
                {
                    double dNTXBalance = 0;
                    sSql = "select " + sLvType + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" +
                        SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE = '"
                        + SqlText(sNLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + saveDateTime.ToString("yyyy-MM-dd") + "' ";
                    dtLeavTrx.Clear();
                    bResult = DbConn.OpenTable(sSql, "dtLeavTrx");
                    dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                    if (!bResult)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return false;
                    }
                    if (dtLeavTrx.Rows.Count > 0)
                    {
                        DataRow r = dtLeavTrx.Rows[0];
                        if (r["UNITS"] != System.DBNull.Value) dNTXBalance = Convert.ToDouble(r["UNITS"]);
                    }
                    // Adds only the resolved code's own units. The first-level extras in dLvUnit1
                    // are not carried up.
                    dNTXBalance = dNTXBalance + dLvUnit;

                    // The second-level list is built in its own variable, so the first-level
                    // list in sTRXLeaveCode stays intact for later months.
                    string sNTRXLeaveCode = "";
                    bAdmin = false;
                    dt = new DataTable();
                    // Excludes the resolved code from the claiming codes, because its units were
                    // already added through dLvUnit. This list is rebuilt on every month's pass.
                    bResult = GetDTCode2(ref DbConn, ref dt, "", "", "", " AND N1CLAIM = '" + SqlText(sNLeaveCode) + "' and CODE <> '" + SqlText(sLeaveCode) + "' ", ref bAdmin);
                    if (!bResult)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return false;
                    }
                    foreach (DataRow r1 in dt.Rows)
                    {
                        if (sNTRXLeaveCode == "") sNTRXLeaveCode = "'" + SqlText(r1["CODE"].ToString().Trim()) + "'";
                        else sNTRXLeaveCode = sNTRXLeaveCode + ",'" + SqlText(r1["CODE"].ToString().Trim()) + "'";
                    }
                    if (sNTRXLeaveCode != "")
                    {
                        double dl = 0;
                        sSql = "select " + sLvType + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" +
                        SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE in ("
                        + sNTRXLeaveCode + ") and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + saveDateTime.ToString("yyyy-MM-dd") + "' ";

                        dtLeavTrx.Clear();
                        bResult = DbConn.OpenTable(sSql, "dtLeavTrx");
                        dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                        if (!bResult)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            this.CloseDB();
                            return false;
                        }
                        if (dtLeavTrx.Rows.Count > 0)
                        {
                            DataRow r = dtLeavTrx.Rows[0];
                            if (r["UNITS"] != System.DBNull.Value) dl = Convert.ToDouble(r["UNITS"]);
                        }
                        dNTXBalance = dNTXBalance + dl;
                    }

                    // Same scaled balance formula as the first level, applied to the N code and
                    // gated by bNBF.
                    if (bNBF) sSql = "update EMP_LVTX set TXBALANCE = ((TXENTITLE*1000) - " + dNTXBalance * 1000 +
                    ")/1000 ,TXTAKE = " + dNTXBalance + " where YEAR = '"
                    + SqlText(sYear) + "' and MONTH = '" + sMonth + "' and LEAVE_CODE = '" + SqlText(sNLeaveCode)
                    + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                    else sSql = "update EMP_LVTX set TXTAKE = " + dNTXBalance + " where YEAR = '"
                    + SqlText(sYear) + "' and MONTH = '" + sMonth + "' and LEAVE_CODE = '" + SqlText(sNLeaveCode)
                    + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";

                    bResult = DbConn.ExecuteNonQuery(sSql);
                    if (!bResult)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        this.CloseDB();
                        return false;
                    }

                    // Third level: the NN code's own units plus the complete second-level total,
                    // gated by bNNBF.
                    if (sNNLeaveCode != "")
                    {
                        double dNNTXBalance = 0;
                        sSql = "select " + sLvType + " as UNITS from LEAV_TRX where APPROVED = 'Y' and YEAR = '" +
                            SqlText(sYear) + "' and MONTH >= 1 and MONTH <=" + i + " and LEAVE_CODE = '"
                            + SqlText(sNNLeaveCode) + "' and EMPCODE = '" + SqlText(sEmpNo) + "' and [DATE] >='" + saveDateTime.ToString("yyyy-MM-dd") + "' ";
                        dtLeavTrx.Clear();
                        bResult = DbConn.OpenTable(sSql, "dtLeavTrx");
                        dtLeavTrx = DbConn.dbDataSet.Tables["dtLeavTrx"];
                        if (!bResult)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            this.CloseDB();
                            return false;
                        }
                        if (dtLeavTrx.Rows.Count > 0)
                        {
                            DataRow r = dtLeavTrx.Rows[0];
                            if (r["UNITS"] != System.DBNull.Value) dNNTXBalance = Convert.ToDouble(r["UNITS"]);
                        }
                        // For example, an NN own total of 1 and a second-level total of 3.5 give
                        // TXTAKE 4.5 for the NN code.
                        dNNTXBalance = dNNTXBalance + dNTXBalance;

                        if (bNNBF) sSql = "update EMP_LVTX set TXBALANCE = ((TXENTITLE*1000) - " + dNNTXBalance * 1000 +
                        ")/1000,TXTAKE = " + dNNTXBalance + " where YEAR = '"
                        + SqlText(sYear) + "' and MONTH = '" + sMonth + "' and LEAVE_CODE = '" + SqlText(sNNLeaveCode)
                        + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";
                        else sSql = "update EMP_LVTX set TXTAKE = " + dNNTXBalance + " where YEAR = '"
                        + SqlText(sYear) + "' and MONTH = '" + sMonth + "' and LEAVE_CODE = '" + SqlText(sNNLeaveCode)
                        + "' and EMPCODE = '" + SqlText(sEmpNo) + "'";

                        bResult = DbConn.ExecuteNonQuery(sSql);
                        if (!bResult)
                        {
                            MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                            this.CloseDB();
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal. For example,
        /// a'b becomes a''b, and null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns false straight away on any failed helper call, without a message prompt or
        /// CloseDB, which differs from CalculateEntitlementLeaveAdd. The first phase runs only
        /// under the ROLvCode condition and syncs lieu records. The second phase always allocates
        /// the selected code's transactions against those records.
        /// </summary>
        public bool CalculateOIL(ref DbConnect DbConn, string sEmpNo, string sYear, LeaveClass objLeaveClass)
        {
            DataTable dtLeavTrx = new DataTable();
            bool bResult = false;

            string sYear1 = sYear;
            // The column name handed to every UpdateTableEmpLieu call: hours when the method is
            // "H", otherwise days.
            string sField = "LVDAY";
            if (objLeaveClass.lblMethod == "H")
            {
                sField = "LVHOUR";
            }

            string sTerminationDate = "";
            // Left empty when the termination label does not parse as a date.
            if (objLeaveClass.lblTerminationDate.IsDateTime()) sTerminationDate = objLeaveClass.lblTerminationDate.ToDateTime().ToString("yyyy-MM-dd");

            // sYear1 is the year range used for reading transactions and lieu records. sYear is
            // still what is passed to DeleteTableEmpLieu.
            if (ELeaveSession.OILStartYear != "") sYear1 = ELeaveSession.OILStartYear;
            // Only the first entry of the comma-separated OILLvCode setting is compared with the
            // selected leave code.
            if (objLeaveClass.ROLvCode != "" && !string.IsNullOrEmpty(ELeaveSession.OILLvCode)
                && ELeaveSession.OILLvCode.Split(',')[0] == objLeaveClass.ddlLeaveCode)
            {
                bResult = this.DeleteTableEmpLieu(ref DbConn, sYear, sEmpNo, objLeaveClass.ddlLeaveCode, sYear1, 4);//Calculate OIL
                if (!bResult) return bResult;

                dtLeavTrx.Clear();
                bResult = OpenTableLeavTrx(ref DbConn, sYear1, sTerminationDate, sEmpNo,
                    objLeaveClass.ROLvCode, "", "", ref dtLeavTrx, 23);
                if (!bResult) return bResult;
                // Holds lieu IDs already matched to a transaction. If two transactions share a
                // date and AM/PM, the second cannot reuse the same record and a new one is
                // inserted instead.
                List<string> lstEmpLieuId = new List<string>();
                foreach (DataRow dLvTRX in dtLeavTrx.Rows)
                {
                    if (dLvTRX["DATE"] != null && !string.IsNullOrEmpty(dLvTRX["DATE"].ToString().Trim()))
                    {
                        string sLvDt = DateUtil.GetAdsDate(dLvTRX["DATE"].ToString().Trim());
                        string sEMPLId = string.Empty;
                        string sAMPM = dLvTRX["AM_PM"].ToString().Trim();
                        bool bSameRecord = false;
                        DataTable dtEmpLieu = new DataTable();
                        bResult = OpenTableEmpLieu(ref DbConn, sEmpNo, sLvDt, ref dtEmpLieu, 2, sAMPM);
                        if (!bResult) return bResult;
                        if (dtEmpLieu.Rows.Count > 0)
                        {
                            DataRow rEmpLieu = dtEmpLieu.Rows[0];
                            sEMPLId = rEmpLieu["ID"].ToString().Trim();
                            // A lieu record counts as the same only when DAY and HOUR both equal
                            // LVDAY and LVHOUR, and the ID has not been claimed yet.
                            if (!lstEmpLieuId.Contains(sEMPLId) && (dLvTRX["DAY"].ToDouble() == rEmpLieu["LVDAY"].ToDouble()) && (dLvTRX["HOUR"].ToDouble() == rEmpLieu["LVHOUR"].ToDouble()))
                            {
                                bSameRecord = true;
                                lstEmpLieuId.Add(sEMPLId);
                            }
                        }
                        if (!bSameRecord)
                        {
                            string sDay = "null";
                            // Empty values become the text null. HOUR is kept only for the hour
                            // method, so day-based codes insert a null hour.
                            if (!dLvTRX.IsNull("DAY") && !string.IsNullOrEmpty(dLvTRX["DAY"].ToTrim())) sDay = dLvTRX["DAY"].ToTrim();
                            string sHour = "null";
                            if (!dLvTRX.IsNull("HOUR") && !string.IsNullOrEmpty(dLvTRX["HOUR"].ToTrim()) && objLeaveClass.lblMethod == "H")
                                sHour = dLvTRX["HOUR"].ToTrim();
                            string sDtExpire = "null";
                            if (ELeaveSession.RODayExpire != "")
                            {
                                DateTime dDate = DateUtil.GetDate(dLvTRX["DATE"].ToTrim());
                                dDate = dDate.AddDays(Convert.ToDouble(ELeaveSession.RODayExpire));
                                sDtExpire = dDate.Date.ToString("yyyy-MM-dd");
                            }

                            bResult = this.InsertTableEmpLieu(ref DbConn, sDay, sHour, sAMPM,
                                sEmpNo, sLvDt, sDtExpire, objLeaveClass, 1);
                            if (!bResult) return bResult;
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(sEMPLId))
                            {
                                bResult = this.UpdateTableEmpLieu(ref DbConn, sEMPLId, 0, "", "", sField, 6);
                                if (!bResult) return bResult;
                            }
                        }
                    }
                }
            }

            // Runs for the whole employee and selected code, with amount 0 and sField, before any
            // transaction is allocated in the loop below.
            bResult = this.UpdateTableEmpLieu(ref DbConn, sEmpNo, 0, objLeaveClass.ddlLeaveCode, "", sField, 5);
            if (!bResult) return bResult;
            dtLeavTrx.Clear();
            bResult = OpenTableLeavTrx(ref DbConn, sYear1, sTerminationDate, sEmpNo, objLeaveClass.ddlLeaveCode, "", "", ref dtLeavTrx, 24);
            if (!bResult) return bResult;

            foreach (DataRow dLvTRX in dtLeavTrx.Rows)
            {
                string sDay1 = dLvTRX["DAY"].ToString().Trim();
                string sHour1 = dLvTRX["HOUR"].ToString().Trim();
                string sAMPM1 = dLvTRX["AM_PM"].ToString().Trim();
                string sLvDate = DateUtil.GetDateStr(dLvTRX["DATE"].ToString().Trim());
                string sLvDate2 = DateUtil.GetAdsDate(sLvDate);
                string sDateStr = sLvDate + " " + sAMPM1;

                string sNoOfDayHour = string.Empty;
                // The amount to allocate is HOUR for the hour method when present, otherwise DAY.
                // Rows with neither are skipped.
                if (!string.IsNullOrEmpty(sHour1) && objLeaveClass.lblMethod == "H") sNoOfDayHour = sHour1;
                else if (!string.IsNullOrEmpty(sDay1)) sNoOfDayHour = sDay1;
                if (sNoOfDayHour != "")
                {
                    double dTxTaken1 = Convert.ToDouble(sNoOfDayHour);
                    string sEmpLID = "";
                    double dTxBalance1 = 0;
                    double dTxTaken2 = 0;
                    string sReference = "";
                    // Consumes the transaction's amount across lieu records. A pass that finds a
                    // record with no prior TAKEN updates it, for example through mode 2 or mode 3,
                    // and then subtracts its BALANCE. The loop ends when the remainder drops to 0
                    // or below, or when no record is found. Example: remaining 1.5 and a balance
                    // of 1 gives mode 2 with 1, leaving 0.5. A second balance of 1 then gives mode
                    // 3 with 0.5 and a remainder of -0.5, which exits.
                    while (dTxTaken1 > 0)
                    {
                        DataTable dtEmpLieu = new DataTable();
                        bResult = OpenTableEmpLieu(ref DbConn, sTerminationDate,
                            sEmpNo, sLvDate, sYear1, objLeaveClass.ddlLeaveCode, ref dtEmpLieu, 3);
                        if (!bResult) return bResult;
                        dTxTaken2 = 0;
                        if (dtEmpLieu.Rows.Count > 0)
                        {
                            DataRow rEmpLieu = dtEmpLieu.Rows[0];
                            if (rEmpLieu["TAKEN"].ToString().Trim() != "") dTxTaken2 = Math.Round(Convert.ToDouble(rEmpLieu["TAKEN"].ToString().Trim()), 3);
                        }
                        // For day-based codes when OILAdvCheck is not "1", an amount already
                        // recorded as TAKEN is deducted without updating a record. For example,
                        // remaining 1 with TAKEN 0.5 leaves 0.5 for the next pass.
                        if (dTxTaken2 > 0 && objLeaveClass.lblMethod != "H" && ELeaveSession.OILAdvCheck != "1") //no Advance
                        {
                            dTxTaken1 = Math.Round(dTxTaken1 - dTxTaken2, 3);
                        }
                        else
                        {
                            dtEmpLieu.Clear();
                            bResult = OpenTableEmpLieu(ref DbConn, sTerminationDate,
                                sEmpNo, sLvDate2, sYear1, objLeaveClass.ddlLeaveCode, ref dtEmpLieu, 4);
                            if (!bResult) return bResult;

                            sEmpLID = "";
                            dTxBalance1 = 0;
                            dTxTaken2 = 0;
                            sReference = "";
                            if (dtEmpLieu.Rows.Count > 0)
                            {
                                DataRow rEmpLieu = dtEmpLieu.Rows[0];
                                sEmpLID = rEmpLieu["ID"].ToString().Trim();
                                if (rEmpLieu["BALANCE"].ToString().Trim() != "") dTxBalance1 = Math.Round(Convert.ToDouble(rEmpLieu["BALANCE"].ToString().Trim()), 3);
                                if (rEmpLieu["TAKEN"].ToString().Trim() != "") dTxTaken2 = Math.Round(Convert.ToDouble(rEmpLieu["TAKEN"].ToString().Trim()), 3);
                                sReference = rEmpLieu["REFERENCE"].ToString().Trim();
                            }
                            if (sEmpLID != "")
                            {
                                if (dTxTaken2 > 0)
                                {
                                    // When the record already has TAKEN, the update uses modes 4
                                    // or 7 and passes the record's REFERENCE. Otherwise it uses
                                    // modes 2 or 3 and passes the date and AM/PM text.
                                    if (dTxTaken1 > dTxBalance1) bResult = this.UpdateTableEmpLieu(ref DbConn, sEmpLID, 0, sLvDate, sReference, sField, 4);
                                    else bResult = this.UpdateTableEmpLieu(ref DbConn, sEmpLID, dTxTaken1, sLvDate, sReference, sField, 7);
                                }
                                else
                                {
                                    if (dTxTaken1 > dTxBalance1) bResult = this.UpdateTableEmpLieu(ref DbConn, sEmpLID, dTxBalance1, sDateStr, "", sField, 2);
                                    else bResult = this.UpdateTableEmpLieu(ref DbConn, sEmpLID, dTxTaken1, sDateStr, "", sField, 3);
                                }
                                if (!bResult) return bResult;
                            }
                            else break;

                            // The balance is subtracted even when it exceeds the remainder, so the
                            // remainder can go negative and end the loop.
                            dTxTaken1 = Math.Round(dTxTaken1 - dTxBalance1, 3);
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// For each transaction returned for sId, loads the employee's leave on the same date. The
        /// method fails on the first overlap, with ErrMsg set for the caller to show.
        /// </summary>
        public bool CheckCDOAvailable(ref DbConnect DbConn, string sId, string sEmpNo)
        {
            DataTable dtLeavTrx = new DataTable();
            bool bResult = this.OpenTableLeavTrx(ref DbConn, sId, "", "", "", "", "", ref dtLeavTrx, 18);
            if (!bResult) return bResult;
            foreach (DataRow dDR in dtLeavTrx.Rows)
            {
                double dReturn1 = dDR["DAY"].ToString().Trim() == "" ? 0 : Convert.ToDouble(dDR["DAY"].ToString().Trim());
                double dReturn2 = dDR["HOUR"].ToString().Trim() == "" ? 0 : Convert.ToDouble(dDR["HOUR"].ToString().Trim());
                string sAMPM = dDR["AM_PM"].ToString().Trim();
                string sDate1 = dDR["DATE"].ToString().Trim();
                DataTable dtLvTrx = new DataTable();
                bResult = this.OpenTableLeavTrxEmpLeave(ref DbConn, sEmpNo, DateUtil.GetAdsDate(sDate1), ref dtLvTrx, 1);
                if (!bResult) return bResult;

                foreach (DataRow dDR1 in dtLvTrx.Rows)
                {
                    bool bExist = false;
                    double dLveDay = dDR1["DAY"].ToString().Trim() == "" ? 0 : Convert.ToDouble(dDR1["DAY"].ToString().Trim());
                    double dLveHour = dDR1["HOUR"].ToString().Trim() == "" ? 0 : Convert.ToDouble(dDR1["HOUR"].ToString().Trim());
                    string sLveAMPM = dDR1["AM_PM"].ToString().Trim();
                    // The date in the message comes from the outer sId transaction, which is the
                    // same date the inner rows were fetched for.
                    string sLveDate = DateUtil.GetDateStr(dDR["DATE"].ToString().Trim());
                    // A full day on either side always overlaps. Two half days overlap only when
                    // their AM_PM values match. For example, AM against PM passes, while AM
                    // against AM fails. Other combinations pass.
                    if (dLveDay == 1 || dReturn1 == 1) bExist = true;
                    else if (dReturn1 == 0.5 && dLveDay == 0.5)
                    {
                        if (sAMPM == sLveAMPM) bExist = true;
                    }

                    if (bExist)
                    {
                        ErrMsg = "You already cover the duty of other staff on date " + sLveDate;
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Get No. Of Days or Hours in Pending
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="sYear"></param>
        /// <param name="sEmpNo"></param>
        /// <param name="sLeaveCode"></param>
        /// <param name="sId"></param>
        /// <param name="sCboLeaveCode"></param>
        /// <param name="sUnitType"></param>
        /// <param name="dReturn"></param>
        /// <returns></returns>
        public bool GetNoOfDayHourInPending(ref DbConnect DbConn, string sYear, string sEmpNo, string sLeaveCode,
            string sId, string sCboLeaveCode, string sUnitType, out double dReturn)
        {
            // Only the first returned row is read, and HOUR is read only when DAY is not blank.
            // With no row, or a blank DAY, both values stay 0.
            dReturn = 0;
            DataTable dtLeavTrx = new DataTable();
            bool bResult = OpenTableLeavTrx(ref DbConn, sId, sYear, sEmpNo, sLeaveCode, sCboLeaveCode, "", ref dtLeavTrx, 1);
            if (!bResult) return bResult;
            double i = 0;
            double j = 0;
            if (dtLeavTrx.Rows.Count > 0)
            {
                DataRow rTranaction = dtLeavTrx.Rows[0];
                if (rTranaction["DAY"].ToString().Trim() != "")
                {
                    i = Convert.ToDouble(rTranaction["DAY"].ToString().Trim());
                    if (!string.IsNullOrEmpty(rTranaction["HOUR"].ToString().Trim())) j = Convert.ToDouble(rTranaction["HOUR"].ToString().Trim());
                }
            }

            // Any unit type other than "H" returns the day figure.
            if (sUnitType == "H") dReturn = j;
            else dReturn = i;

            return true;
        }

        /// <summary>
        /// Get No. Of Days or Hours in Approved
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="tokenEleave"></param>
        /// <param name="tokenLogin"></param>
        /// <param name="sYear"></param>
        /// <param name="sEmpNo"></param>
        /// <param name="sLeaveCode"></param>
        /// <param name="sId"></param>
        /// <param name="sCboLeaveCode"></param>
        /// <param name="sUnitType"></param>
        /// <param name="dReturn"></param>
        /// <returns></returns>
        public bool GetNoOfDayHourInApproved(ref DbConnect DbConn, ELeaveToken tokenEleave, LoginToken tokenLogin, string sYear, string sEmpNo, string sLeaveCode,
            string sId, string sCboLeaveCode, string sUnitType, out double dReturn)
        {
            // Same reading as the pending version, with the approved query variant of
            // OpenTableLeavTrx. The two token parameters are not read here.
            dReturn = 0;
            DataTable dtLeavTrx = new DataTable();
            bool bResult = OpenTableLeavTrx(ref DbConn, sId, sYear, sEmpNo, sLeaveCode, sCboLeaveCode, "", ref dtLeavTrx, 2);
            if (!bResult) return bResult;
            double i = 0;
            double j = 0;
            if (dtLeavTrx.Rows.Count > 0)
            {
                DataRow rTranaction = dtLeavTrx.Rows[0];
                if (rTranaction["DAY"].ToString().Trim() != "")
                {
                    i = Convert.ToDouble(rTranaction["DAY"].ToString().Trim());
                    if (!string.IsNullOrEmpty(rTranaction["HOUR"].ToString().Trim())) j = Convert.ToDouble(rTranaction["HOUR"].ToString().Trim());
                }
            }

            if (sUnitType == "H") dReturn = j;
            else dReturn = i;

            return true;
        }

        /// <summary>
        /// Get No. Of Days or Hours in Pending By Counter
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="sEmpNo"></param>
        /// <param name="sLeaveCode"></param>
        /// <param name="sId"></param>
        /// <param name="objLeaveClass"></param>
        /// <param name="dReturn"></param>
        /// <returns></returns>
        public bool GetNoOfDayHourInPendingByCounter(ref DbConnect DbConn, string sEmpNo, string sLeaveCode,
            string sId, LeaveClass objLeaveClass, out double dReturn)
        {
            // Counts rows rather than summing units, and uses LoginSession.Year instead of a year
            // argument.
            dReturn = 0;
            DataTable dtLeavTrx = new DataTable();
            bool bResult = OpenTableLeavTrx(ref DbConn, sId, LoginSession.Year, sEmpNo, sLeaveCode, objLeaveClass.ddlLeaveCode, "", ref dtLeavTrx, 3);
            if (!bResult) return bResult;
            double i = 0;
            double j = 0;
            foreach (DataRow rTranaction in dtLeavTrx.Rows)
            {
                // DayOfWeek.ToString gives the English enum name, such as "Monday", so lblDay must
                // hold that exact form. Rows with a blank DAY are skipped. For example, three
                // Monday rows with DAY values 1, 0.5 and 0 count as 2 days.
                if (Convert.ToDateTime(rTranaction["DATE"].ToString().Trim()).DayOfWeek.ToString() == objLeaveClass.lblDay && rTranaction["DAY"].ToString().Trim() != "")
                {
                    if (Convert.ToDouble(rTranaction["DAY"].ToString().Trim()) > 0) i++;
                    if (!string.IsNullOrEmpty(rTranaction["HOUR"].ToString().Trim())) if (Convert.ToDouble(rTranaction["HOUR"].ToString().Trim()) > 0) j++;
                }
            }

            // The hour count is returned only for the "H" method. A row is counted as an hour when
            // HOUR is greater than 0.
            if (objLeaveClass.lblMethod == "H") dReturn = j;
            else dReturn = i;

            return true;
        }

        /// <summary>
        /// Get No. Of Days or Hours in Approved By Counter
        /// </summary>
        /// <param name="DbConn"></param>
        /// <param name="sEmpNo"></param>
        /// <param name="sLeaveCode"></param>
        /// <param name="sId"></param>
        /// <param name="objLeaveClass"></param>
        /// <param name="dReturn"></param>
        /// <returns></returns>
        public bool GetNoOfDayHourInApprovedByCounter(ref DbConnect DbConn, string sEmpNo, string sLeaveCode,
            string sId, LeaveClass objLeaveClass, out double dReturn)
        {
            // Same counting as the pending version, with the approved query variant of
            // OpenTableLeavTrx.
            dReturn = 0;
            DataTable dtLeavTrx = new DataTable();
            bool bResult = OpenTableLeavTrx(ref DbConn, sId, LoginSession.Year, sEmpNo, sLeaveCode, objLeaveClass.ddlLeaveCode, "", ref dtLeavTrx, 4);
            if (!bResult) return bResult;
            double i = 0;
            double j = 0;
            foreach (DataRow rTranaction in dtLeavTrx.Rows)
            {
                if (Convert.ToDateTime(rTranaction["DATE"].ToString().Trim()).DayOfWeek.ToString() == objLeaveClass.lblDay && rTranaction["DAY"].ToString().Trim() != "")
                {
                    if (Convert.ToDouble(rTranaction["DAY"].ToString().Trim()) > 0) i++;
                    if (!string.IsNullOrEmpty(rTranaction["HOUR"].ToString().Trim())) if (Convert.ToDouble(rTranaction["HOUR"].ToString().Trim()) > 0) j++;
                }
            }

            // Returns the hour count for the "H" method, otherwise the day count.
            if (objLeaveClass.lblMethod == "H") dReturn = j;
            else dReturn = i;

            return true;
        }
    }
}
