/*
 * Fills and presets the leave-code drop-down for an employee, reads and saves the employee's
 * approver chain, turns a chosen time range into a day fraction, and builds an alert from a
 * configured message template. The shared adapters and the reused LeaveClass object carry the
 * employee and leave-scheme values into each adapter call. Most methods expect the page's DbConn
 * to be open and call CloseDB themselves before leaving on an error. The event handlers that run
 * their own database work wrap it in OpenDB and CloseDB.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using Infragistics.WebUI.UltraWebGrid;

using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Controls;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveAdd : ELeaveBasePage
    {
        /// <summary>
        /// Adapters are created once per page instance and reused by every method below, so each
        /// call runs against the same DbConn passed by reference.
        /// </summary>
        Lorrerex.Engine.Leave.Adapter.EmpleaveAdapter adpEmpleave = new Lorrerex.Engine.Leave.Adapter.EmpleaveAdapter();
        EmpLvtxAdapter adpEmpLvtx = new EmpLvtxAdapter();
        LeaveTrxAdapter adpLeavTrx = new LeaveTrxAdapter();
        QueryAdapter adpQuery = new QueryAdapter();
        LeaveAdapter adpLeave = new LeaveAdapter();
        /// <summary>
        /// Shared request object whose properties are overwritten before each adapter call, so
        /// values left by one call can reach the next unless they are set again.
        /// </summary>
        LeaveClass objLeaveClass = new LeaveClass();

        /// <summary>
        /// Loads the employee's sex, category, scheme, enterprise groups and nationality into
        /// labels, then adds only the leave codes whose rules match those labels. The label values
        /// are read back later, so they must be filled before the loop runs.
        /// </summary>
        private void FillDDLLeaveCode(string sEmpNo)
        {
            // The category column comes from session configuration and falls back to
            // CATEGORY_CODE, so the same name is used for both the SELECT list and the row lookup
            // below.
            string sCatMapField = "CATEGORY_CODE";
            if (ELeaveSession.CatMapField != "") sCatMapField = ELeaveSession.CatMapField;

            string sSql = "select SEX," + sCatMapField
                                       + ",LEAVE_SCHEME, "
                                       + ELeaveSession.EntpGrp1Field + " as ENTP1, "
                                       + ELeaveSession.EntpGrp2Field + " as ENTP2,"
                                       + "NATIONAL_CODE from EMPLOYEE where EMP_NO = '"
                                       + SqlText(sEmpNo) + "'";
            bool b = DbConn.OpenTable(sSql, "dtEmployee");
            DataTable dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            // When no employee row is found, the labels keep whatever text they already held, and
            // the filtering below uses those values.
            if ( dtEmployee.Rows.Count > 0 )
            {
                DataRow datarow = dtEmployee.Rows[0];
                lblSex.Text = datarow["SEX"].ToString().Trim();
                lblCategory.Text = datarow[sCatMapField.Trim()].ToString().Trim();
                lblLeaveScheme.Text = datarow["LEAVE_SCHEME"].ToString().Trim();
                lblEntpCategory1.Text = datarow["ENTP1"].ToString().Trim();
                lblEntpCategory2.Text = datarow["ENTP2"].ToString().Trim();
                lblNationality.Text = datarow["NATIONAL_CODE"].ToString().Trim();
            }

            /*-- fill ddlLeaveCode --*/
            DataTable dtCode = new DataTable();
            int LookForMode = 0;
            // The first enterprise group is sent as the company and the second as the leave
            // scheme. GetDRCode reports through LookForMode which combination of company and
            // scheme matched.
            objLeaveClass.Company = lblEntpCategory1.Text;
            objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
            objLeaveClass.LeaveCode = "";
            objLeaveClass.Field = " CODE,[DESC],ELVFLAG,FIL,CATEGORY_CODE,PAGE,N2CLAIM,NATIONALITY ";
            if (!adpLeave.GetDRCode(ref DbConn, ref dtCode, objLeaveClass, ref LookForMode))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                CloseDB();
                return;
            }

            // Each mode turns into a company and scheme filter stored in sEntpSubSql. Mode 1
            // matches both values exactly, modes 2 and 3 match one value and require the other to
            // be blank or null, and mode 4 requires both to be blank. Any other mode leaves
            // sEntpSubSql unchanged.
            if (LookForMode == 1) sEntpSubSql = " AND COMPANY_CODE='" + lblEntpCategory1.Text + "' AND LEAVE_SCHEME='" + lblEntpCategory2.Text + "' "; 
            if (LookForMode == 2) sEntpSubSql = " AND COMPANY_CODE='" + lblEntpCategory1.Text + "' AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) "; 
            if (LookForMode == 3) sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND LEAVE_SCHEME='" + lblEntpCategory2.Text + "' "; 
            if (LookForMode == 4) sEntpSubSql = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";

            ddlLeaveCode.Items.Clear();
            // The optional blank entry uses the value @BLANK, so an empty choice can be told apart
            // from a missing one.
            if (ELeaveSession.BlankLvCode == "1")
            {
                ListItem item = new ListItem();
                item.Value = "@BLANK";
                item.Text = "";
                ddlLeaveCode.Items.Add(item);
            }
            // Codes flagged ELVFLAG=1 are hidden by default. They appear only when the user is
            // ADMIN, ADMINISTRATOR, a profile admin or has admin eLeave access, and AdmAppBehalf
            // is also "1".
            bool bAdmAppBehalf = true;
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1" || LoginSession.ELeaveAccess == "admin")
            {
                if (ELeaveSession.AdmAppBehalf == "1") bAdmAppBehalf = false;
            }
            foreach (DataRow row in dtCode.Rows)
            {
                bool bAddLvCode = true;

                // A code is dropped as soon as one rule fails. Later rules can only clear
                // bAddLvCode, with one exception: the category check resets it and sets it again
                // only on a match.
                if (row["ELVFLAG"].ToString().Trim() == "1" && bAdmAppBehalf) bAddLvCode = false;

                // FIL "M" hides the code from female employees and "F" hides it from male
                // employees. Any other value, including blank, puts no limit by sex.
                if (row["FIL"].ToString().Trim() == "M" && lblSex.Text.Trim() == "F") bAddLvCode = false;
                if (row["FIL"].ToString().Trim() == "F" && lblSex.Text.Trim() == "M") bAddLvCode = false;

                // A non-blank N2CLAIM ties the code to exactly one leave scheme, compared with the
                // trimmed scheme label.
                if (row["N2CLAIM"].ToString().Trim() != "") { if (row["N2CLAIM"].ToString().Trim() != lblLeaveScheme.Text) bAddLvCode = false; }

                // CATEGORY_CODE holds a comma-separated list. For example, "A, B" splits into "A"
                // and " B", and each part is compared with the category label as it stands.
                if (bAddLvCode && row["CATEGORY_CODE"].ToString().Trim() != "")
                {
                    bAddLvCode = false;
                    string[] cateCode = row["CATEGORY_CODE"].ToString().Trim().Split(',');
                    for (int i = 0; i < cateCode.Length; i++)
                    {
                        if (cateCode[i].Trim() != "")
                        {
                            if (cateCode[i] == lblCategory.Text) { bAddLvCode = true; break; }
                        }
                    }
                }

                // When LvCodeFilter is "1", a code is also hidden if the employee's summed
                // entitlement for its annual-leave year is exactly zero. Codes with no EMP_LVTX
                // rows for that year stay in the list.
                if (bAddLvCode && ELeaveSession.LvCodeFilter == "1") {
                    string sAnnYear = LoginSession.Year;
                    string sAnnMonth = LoginSession.Month;
                    string sAnnYearStart = LoginSession.Year + "-01-01";
                    string sAnnYearEnd = LoginSession.Year + "-12-31";

                    // The reference date is the first day of the login year and month, passed as
                    // dd/MM/yyyy. For example, 2024 and month 7 give "01/07/2024". Convert.ToInt16
                    // throws if either value is not numeric, and the DateTime constructor throws
                    // if the month is outside 1 to 12.
                    DateTime theDate = new DateTime(Convert.ToInt16(sAnnYear), Convert.ToInt16(sAnnMonth), 1);
                    string theDate_dmy = theDate.ToString("dd/MM/yyyy");

                    objLeaveClass.lblVarBudget = lblVarBudget.Text;
                    // The hire date used is the effective one for this leave code, worked out from
                    // the old scheme, hire date and change date labels.
                    objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(row["CODE"].ToString().Trim(), lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
                    objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                    objLeaveClass.lblChangeDate = lblChangeDate.Text;
                    objLeaveClass.Page = "";
                    // GetAnnYearMonth overwrites the login-based defaults with the annual-leave
                    // year and month that apply to this code, and the SUM query filters on that
                    // year.
                    if (!adpLeave.GetAnnYearMonth(ref DbConn, row["CODE"].ToString().Trim(), theDate_dmy, out sAnnYear, out sAnnMonth, out sAnnYearStart, out sAnnYearEnd, objLeaveClass))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return;
                    }

                    //Return balance leave
                    DataTable dtTxEmpTrx = new DataTable();
                    sSql = @"select EMPCODE,SUM(TXENTITLE) AS BALANCE from EMP_LVTX 
                            where EMPCODE = '" + SqlText(sEmpNo) + "' and LEAVE_CODE = '" + SqlText(row["CODE"].ToString().Trim()) + "' and YEAR = '" + sAnnYear + "' GROUP BY EMPCODE";
                    // If the query fails, the loop stops and returns, so the list keeps only the
                    // codes added before this one.
                    if (!DbConn.OpenTable(sSql, ref dtTxEmpTrx))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                    if (dtTxEmpTrx.Rows.Count > 0)
                    {
                        // The zero test runs only when BALANCE parses as a number. A null sum
                        // leaves the code visible.
                        if (Lorrerex.DataUtil.Misc.IsDouble(dtTxEmpTrx.Rows[0]["BALANCE"]))
                            if (Convert.ToDouble(dtTxEmpTrx.Rows[0]["BALANCE"]) == 0) bAddLvCode = false;
                    }
                    dtTxEmpTrx.Clear();
                    dtTxEmpTrx.Dispose();
                }

                if (bAddLvCode)
                {
                    ListItem item = new ListItem();
                    item.Value = row["CODE"].ToString().Trim();
                    item.Text = row["DESC"].ToString().Trim();
                    ddlLeaveCode.Items.Add(item);
                }
            }

            // Selection priority: a leave_code query-string value comes first; ANNU is used only
            // when both DefLvCode and sLeaveCode are empty; then DefLvCode; then sLeaveCode. A
            // value that is not in the list leaves the default selection, and the next option is
            // not tried.
            if (!String.IsNullOrEmpty(Request.QueryString["leave_code"]))
            {
                if (ddlLeaveCode.Items.FindByValue(Request.QueryString["leave_code"]) != null)
                    ddlLeaveCode.SelectedValue = Request.QueryString["leave_code"];
            }
            else if (String.IsNullOrEmpty(ELeaveSession.DefLvCode) && String.IsNullOrEmpty(sLeaveCode))
            {
                if (ddlLeaveCode.Items.FindByValue("ANNU") != null)
                    ddlLeaveCode.SelectedValue = "ANNU";
            }
            else if (!String.IsNullOrEmpty(ELeaveSession.DefLvCode))
            {
                if (ddlLeaveCode.Items.FindByValue(ELeaveSession.DefLvCode) != null)
                    ddlLeaveCode.SelectedValue = ELeaveSession.DefLvCode;
            }
            else if (!String.IsNullOrEmpty(sLeaveCode))
            {
                if (ddlLeaveCode.Items.FindByValue(sLeaveCode) != null)
                    ddlLeaveCode.SelectedValue = sLeaveCode; 
            }
        }

        /// <summary>
        /// Returns the EMPCOM value from the first row that OpenTableSetup gives back in mode 2 for
        /// the supervisor code. It returns an empty string when no row is found or after reporting
        /// an error.
        /// </summary>
        private string GetCompany(string sSupCode)
        {
            DataTable dtSup = new DataTable();
            string sReturnCompany = string.Empty;

            if (!adpLeave.OpenTableSetup(ref DbConn, sSupCode, ref dtSup, 2))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                CloseDB();
                return string.Empty;
            }

            if (dtSup.Rows.Count > 0)
            {
                DataRow dr = dtSup.Rows[0];
                return dr["EMPCOM"].ToString().Trim();
            }

            return string.Empty;
        }

        /// <summary>
        /// Gives the employee number from whichever selector is visible, the EmployeeList1 control
        /// or the ddlEmployee drop-down, so callers do not need to know which one is shown.
        /// </summary>
        public string Selected_Emp
        {
            get
            {
                if (EmployeeList1.Visible)
                {
                    return EmployeeList1.empNo;
                }
                else
                {
                    return ddlEmployee.SelectedValue;
                }
            }
        }

        /// <summary>
        /// Copies the second checkbox's state onto chkViewDetails and runs that checkbox's handler,
        /// so both checkboxes lead to the same result.
        /// </summary>
        protected void chkViewDetails2_CheckedChanged(object sender, EventArgs e)
        {
            chkViewDetails.Checked = chkViewDetails2.Checked;
            chkViewDetails_CheckedChanged(sender, e);
        }

        /// <summary>
        /// The first approver is always saved, using an empty suffix that maps to SUPERVISOR_CODE.
        /// Approvers 2 to 5 are saved only when their rows are visible, using suffixes that map to
        /// SUPERVISOR_CODE2 to SUPERVISOR_CODE5.
        /// </summary>
        protected void lnkSaveSup_Click(object sender, EventArgs e)
        {
            OpenDB();
            SaveSup(ddlSup1.SelectedValue, Selected_Emp, "");
            if (trSup2.Visible) SaveSup(ddlSup2.SelectedValue, Selected_Emp, "2");
            if (trSup3.Visible) SaveSup(ddlSup3.SelectedValue, Selected_Emp, "3");
            if (trSup4.Visible) SaveSup(ddlSup4.SelectedValue, Selected_Emp, "4");
            if (trSup5.Visible) SaveSup(ddlSup5.SelectedValue, Selected_Emp, "5");
            CloseDB();
            MsgBox.MsgPrompt(this, "The approval flow has been saved.");
        }

        /// <summary>
        /// Writes one approver column for the employee, then records the change in MAILLOG. The
        /// suffix sNo selects both the column name and the logged field label, for example
        /// "Approver3".
        /// </summary>
        private void SaveSup(string sSup, string sEmp, string sNo)
        {
            string sSql = "update EMPLOYEE set SUPERVISOR_CODE" + sNo + " = '" + SqlText(sSup) + "' where EMP_NO = '" + SqlText(sEmp) + "'";
            bool b = DbConn.ExecuteNonQuery(sSql, false);
            if (!b)
            {
                // The "\\n" in the string is a backslash followed by n, not a newline character,
                // and the failed SQL text is shown after it.
                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                CloseDB();
                return;
            }

            // The audit row records the logged-in user, the employee, the new approver code as
            // TO_ADDR, today's date as yyyy-MM-dd, the short local time and the client's
            // REMOTE_ADDR.
            sSql = "insert into MAILLOG (USER_ID,EMP_NO,FIELD,THEDATE,THETIME,FROM_ADDR,TO_ADDR,CATEGORY,CTYPE,TRANS,IP) "
                 + "values ('" + SqlText(LoginSession.EmpNo) + "','" + SqlText(sEmp) + "',"
                 + "'Approver" + sNo + "',"
                 + "'" + DateTime.Now.ToString("yyyy-MM-dd") + "',"
                 + "'" + DateTime.Now.ToShortTimeString() + "',"
                 + "'',"
                 + "'" + SqlText(sSup) + "',"
                 + "'eLeave','Audit','Save Sup',"
                 + "'" + SqlText(Request.ServerVariables["REMOTE_ADDR"]) + "')";
            b = DbConn.ExecuteNonQuery(sSql, false);
            if (!b)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sSql);
                CloseDB();
                return;
            }
        }

        /// <summary>
        /// Converts the chosen start and end times into a fraction of a working day and writes it
        /// to valNoOfDay. It returns false only when the start time is later than the end time.
        /// </summary>
        private bool GetHoursByTimeInOut()
        {
            DateTime dtTiF = new DateTime();
            DateTime dtTiT = new DateTime();

            // SelectTime "1", or a comma list that contains the chosen leave code, reads the
            // time-in and time-out lists. "2" reads the start and end lists. Any other value
            // leaves both times at DateTime's default, so the result is 0.
            if (ELeaveSession.SelectTime == "1" || Str.Contains(ELeaveSession.SelectTime, ddlLeaveCode.SelectedValue, ','))
            {
                dtTiF = Convert.ToDateTime(ddlTimeIn.SelectedValue.Trim());
                dtTiT = Convert.ToDateTime(ddlTimeOut.SelectedValue.Trim());
            }
            else if (ELeaveSession.SelectTime == "2")
            {
                dtTiF = Convert.ToDateTime(ddlStartTime.SelectedValue.Trim());
                dtTiT = Convert.ToDateTime(ddlEndTime.SelectedValue.Trim());
            }

            if (dtTiF > dtTiT) return false;

            TimeSpan ts = dtTiT.Subtract(dtTiF);
            double hh = ts.TotalHours; //in fact, hh return as double only
            // Hours are divided by the hours-per-day label and rounded to three decimals. For
            // example, 09:00 to 13:00 is 4 hours, which gives 0.5 with an 8-hour day. With the
            // label blank, the raw hours are used, and the cap below then limits them to 1.
            if (!String.IsNullOrEmpty(lblHourPerDay.Text))
                hh = Math.Round(hh / Convert.ToDouble(lblHourPerDay.Text), 3);
            // The result is capped at one day, so a range longer than the working day still counts
            // as 1.
            if (hh > 1) hh = 1;
            valNoOfDay.Text = hh.ToString().Trim();
            return true;
        }

        /// <summary>
        /// Recalculates the day fraction straight away and warns when the time-in is later than the
        /// time-out.
        /// </summary>
        protected void ddlTimeIn_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblUnchanged.Text = "";
            if (!GetHoursByTimeInOut())
            {
                MsgBox.MsgPrompt(this, "Please select the correct time range.");
            }
        }

        protected void ddlTimeOut_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblUnchanged.Text = "";
            if (!GetHoursByTimeInOut())
            {
                MsgBox.MsgPrompt(this, "Please select the correct time range.");
            }
        }

        /// <summary>
        /// Changing the start or end time rebinds the whole page inside its own database open and
        /// close, instead of only recalculating the hours.
        /// </summary>
        protected void ddlStartEndTime_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblUnchanged.Text = "";
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void ddlFactor_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblUnchanged.Text = "";
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// When ApplyLvMsg contains its annual-leave placeholder, works out a carry-forward figure
        /// for the selected employee's ANNU leave and shows the filled-in message. It returns false
        /// only after a failed database call; otherwise it returns true, including when no message
        /// is configured.
        /// </summary>
        protected bool ValidateApplyLvMsg()
        {
            if (ELeaveSession.ApplyLvMsg != "" && ELeaveSession.ApplyLvMsg.Contains("<#MIZUHOANNUCLEAR>"))
            {
                string sAnnYear = LoginSession.Year;
                string sAnnMonth = LoginSession.Month;
                string sAnnYearStart = LoginSession.Year + "-01-01";
                string sAnnYearEnd = LoginSession.Year + "-12-31";

                DateTime theDate = new DateTime(Convert.ToInt16(sAnnYear), Convert.ToInt16(sAnnMonth), 1);
                string theDate_dmy = theDate.ToString("dd/MM/yyyy");

                objLeaveClass.lblVarBudget = lblVarBudget.Text;
                objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(ddlLeaveCode.SelectedValue, lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
                objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                objLeaveClass.lblChangeDate = lblChangeDate.Text;
                objLeaveClass.Page = "";
                if (!adpLeave.GetAnnYearMonth(ref DbConn, ddlLeaveCode.SelectedValue.Trim(), theDate_dmy, out sAnnYear, out sAnnMonth, out sAnnYearStart, out sAnnYearEnd, objLeaveClass))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    CloseDB();
                    return false;
                }

                trLvMsg.Visible = true;
                Label lblAlert = new Label();
                lblAlert.ForeColor = System.Drawing.Color.Red;

                // Annual months 1 to 6 read the month-06 EMP_LVTX row and later months read month
                // 12. The choice also sets the month and year wording inserted into the message.
                string sYYYYMM = "06";
                double dbLeaveTotBF = 0;

                if (Convert.ToInt32(sAnnMonth) > 6)
                    sYYYYMM = "12";

                // Schemes CEXE3/6, CNEXE3/6, NONE and EXPAT are excluded, as are employees who
                // left before the first day of the chosen month. In either case no row is returned
                // and the figure stays 0.
                string sSql = @"SELECT EMPLOYEE.EMP_NAME AS EMP_NAME, 
                                EMPLOYEE.LEAVE_SCHEME AS DESCRIPTION, 
                                EMPLOYEE.DEPARTMENT_CODE AS DEPARTMENT_CODE,
                                EMP_LVTX.LEAVE_CODE AS LEAVE_CODE,
                                EMP_LVTX.TXENTITLE AS TXENTITLE, 
                                EMP_LVTX.TXTAKE AS TXTAKE, 
                                EMP_LVTX.TXBALANCE AS TXBALANCE, 
                                EMPENT.BF AS TXBF, 
                                COALESCE(ALLOCATE.CURYR_BF,0) AS TXTOTAL, 
                                CAST(EMP_LVTX.MONTH AS SQL_INTEGER) as TXMONTH 
                                FROM EMPLOYEE 
                                RIGHT JOIN EMP_LVTX ON EMP_LVTX.EMPCODE = EMPLOYEE.EMP_NO AND EMP_LVTX.LEAVE_CODE = 'ANNU' AND EMP_LVTX.YEAR='" + sAnnYear + "' AND EMP_LVTX.MONTH='" + sYYYYMM + "'" +
                                " LEFT JOIN ALLOCATE ON ALLOCATE.CODE=EMPLOYEE.LEAVE_SCHEME AND [FROM]=0 AND [TO]>0 " +
                                "LEFT JOIN EMPENT ON EMPENT.EMPCODE=EMPLOYEE.EMP_NO AND " +
                                " EMPENT.LEAVE_CODE = 'ANNU' AND EMPENT.FIN_PERIOD='" + sAnnYear + "'" +
                                " WHERE (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sAnnYear + "-" + sYYYYMM + "-01') " +
                                " AND EMP_NO ='" + SqlText(Selected_Emp) + "'" +
                                " AND LEAVE_SCHEME NOT IN ('CEXE3/6','CNEXE3/6','NONE','EXPAT') " +
                                " ORDER BY DEPARTMENT_CODE, EMP_NAME";

                DataTable dsLTXBalance = new DataTable();

                if (!DbConn.OpenTable(sSql, ref dsLTXBalance))
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return false;
                }

                if (dsLTXBalance.Rows.Count > 0)
                {
                    DataRow dr = dsLTXBalance.Rows[0];
                    double leavetot = 0;
                    // In the first half the base amount is the EMPENT brought-forward value, with
                    // null read as 0. In the second half it is TXENTITLE.
                    if (Convert.ToInt32(dr["TXMONTH"].ToString()) <= 6)
                        leavetot = Convert.IsDBNull(dr["TXBF"]) ? 0 : Convert.ToDouble(dr["TXBF"].ToString());
                    else
                        leavetot = Convert.ToDouble(dr["TXENTITLE"].ToString());

                    double balance = 0;
                    if (Convert.ToInt32(dr["TXMONTH"].ToString()) <= 6)
                    {
                        // In the first half, a negative balance stays at 0. In the second half it
                        // can go below zero, but the checks below still keep the figure at 0 or
                        // above.
                        if (leavetot - Convert.ToDouble(dr["TXTAKE"].ToString()) < 0)
                        {
                        }
                        else
                            balance = leavetot - Convert.ToDouble(dr["TXTAKE"].ToString());
                    }
                    else
                        balance = leavetot - Convert.ToDouble(dr["TXTAKE"].ToString());

                    if (Convert.ToInt32(dr["TXMONTH"].ToString()) <= 6)
                    {
                        // EA and EACONT schemes always give 0. Otherwise, in the first half the
                        // figure is whatever remains of the base amount after TXTAKE.
                        if (dr["DESCRIPTION"].ToString().Trim() == "EA" || dr["DESCRIPTION"].ToString().Trim() == "EACONT")
                        {
                        }
                        else if (leavetot - Convert.ToDouble(dr["TXTAKE"].ToString()) < 0)
                        {
                        }
                        else
                        {
                            dbLeaveTotBF = leavetot - Convert.ToDouble(dr["TXTAKE"].ToString());
                        }
                    }
                    else
                    {
                        if (dr["DESCRIPTION"].ToString().Trim() == "EA" || dr["DESCRIPTION"].ToString().Trim() == "EACONT")
                        {
                        }
                        else if (dr["DESCRIPTION"].ToString().Trim() == "CONTEXE" || dr["DESCRIPTION"].ToString().Trim() == "EXE")
                        {
                            // In the second half, CONTEXE and EXE keep 10 days out of the balance
                            // and other schemes keep 7. For example, an entitlement of 20 with 8
                            // taken gives a balance of 12, which yields 5 for other schemes and 2
                            // for EXE.
                            if (balance - 10 < 0)
                            { }
                            else
                                dbLeaveTotBF = balance - 10;
                        }
                        else
                        {
                            if (balance - 7 < 0)
                            {
                            }
                            else
                                dbLeaveTotBF = balance - 7;
                        }
                    }
                }

                // The figure is inserted with default double formatting. A second-half result
                // names March of the following year, and a first-half result names September of
                // the same annual year.
                lblAlert.Text = ELeaveSession.ApplyLvMsg.Replace("<#MIZUHOANNUCLEAR>", dbLeaveTotBF.ToString());
                if (sYYYYMM == "12")
                {
                    lblAlert.Text = lblAlert.Text.Replace("<#MIZUHOANNUCLEARMONTH>", "as of March");
                    lblAlert.Text = lblAlert.Text.Replace("<#MIZUHOANNUCLEARYEAR>", Convert.ToString(Convert.ToInt32(sAnnYear) + 1));
                }
                else
                {
                    lblAlert.Text = lblAlert.Text.Replace("<#MIZUHOANNUCLEARMONTH>", "as of Sept");
                    lblAlert.Text = lblAlert.Text.Replace("<#MIZUHOANNUCLEARYEAR>", sAnnYear);
                }

                // The panel is cleared first so that repeated postbacks replace the alert instead
                // of adding another label.
                pnlLvMsg.Controls.Clear();
                pnlLvMsg.Controls.Add(lblAlert);
            }
            return true;
        }

        /// <summary>
        /// For data rows only, shows a single formatted date when the start and end values are
        /// equal, and a "start - end" range otherwise.
        /// </summary>
        protected void gvEmpCcGrp_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                HiddenField StartDate = (HiddenField)e.Row.FindControl("hidStartdate");
                HiddenField EndDate = (HiddenField)e.Row.FindControl("hidEndDate");
                Label lblDate = (Label)e.Row.FindControl("lblDate");

                if (StartDate.Value != EndDate.Value)
                    lblDate.Text = Lorrerex.DataUtil.DateUtil.GetDateStr(StartDate.Value) + " - " + Lorrerex.DataUtil.DateUtil.GetDateStr(EndDate.Value);
                else
                    lblDate.Text = Lorrerex.DataUtil.DateUtil.GetDateStr(StartDate.Value);
            }
        }
    }
}
