/*
 * Handles the postback events of the leave application page. Changing the leave code, employee,
 * half-day choice or dates re-derives which remark rows are visible and then calls BindData to
 * recompute the page. Most of these handlers open the database connection first and close it at
 * the end. The cancel buttons either delete a freshly created draft from LEAV_TRX and EMPLEAVE or
 * redirect back to the entry page, while Proceed and Acknowledge reuse the save handler. The
 * overlap helpers total pending ('c') or approved ('Y') leave for a year and test whether a new
 * day or hour application clashes with other leave recorded on the same date, building every SQL
 * statement as a string shaped by SqlText and SqlNumber.
 */
#region Using Directives

using System;
using System.Web.UI;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Infragistics.WebUI.UltraWebGrid;
using Infragistics.WebUI.WebSchedule;

using Lorrerex.DbUtil;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.Engine.Leave;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.eLeave.Adapter;

#endregion

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveAdd : ELeaveBasePage
    {
        /// <summary>
        /// Rebuilds the remark controls for the newly chosen leave code and rebinds the page.
        /// Remark options apply only when the session's RemarkOptLvCd equals the selected code and
        /// both RemarkOption and RemarkOptMth are non-empty. Otherwise the option rows are hidden
        /// and the plain remarks row follows HidRemarks.
        /// </summary>
        protected void ddlLeaveCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            // A HidReference of "2" resets ddlType to "Local" on every change; the employee and
            // date handlers do the same.
            if (ELeaveSession.HidReference == "2")
            {
                this.ddlType.SelectedValue = "Local";
            }
            lblUnchanged.Text = "";
            // Marks that an input changed; the employee and start-date handlers set the same flag.
            lblValueChange.Text = "1";
            chkViewDetails.Checked = false;
            if (ELeaveSession.RemarkOptLvCd == ddlLeaveCode.SelectedValue && ELeaveSession.RemarkOption != ""
                && ELeaveSession.RemarkOptMth != "")
            {
                // Everything is hidden and both lists are emptied first, so only the branch chosen
                // below shows its rows and no items from a previous leave code remain.
                trRemarkOption.Visible = false;
                trDescription.Visible = false;
                trTimeReason.Visible = false;
                ddlRemarkOption.Items.Clear();
                ddlTimeReason.Items.Clear();
                lbRemarkDesc.Text = "";
                
                // RemarkOption "1" means the user picks from the 'ROP' category of the code table.
                // Any other non-empty value is itself a comma-separated list of time reasons.
                if (ELeaveSession.RemarkOption == "1")
                {
                    trRemarkOption.Visible = true;
                    trDescription.Visible = true;
                    DataTable dtRemarkOption = new DataTable();
                    string sSQLRemarkOption = "Select APY_MSG , [DESC] from code where CATEGORY='ROP' ORDER BY APY_MSG";
                    // On a query error the message is shown and the connection is closed before
                    // leaving, so BindData is skipped for this postback.
                    if (!DbConn.OpenTable(sSQLRemarkOption, ref dtRemarkOption))
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    // The placeholder has an empty value, so an unchosen list posts "". Each ROP
                    // row then adds its trimmed APY_MSG as both text and value, in APY_MSG order.
                    ddlRemarkOption.Items.Add(new ListItem("-Please Select-", ""));
                    foreach (DataRow rRemarkOption in dtRemarkOption.Rows)
                        ddlRemarkOption.Items.Add(rRemarkOption["APY_MSG"].ToString().Trim());
                    dtRemarkOption.Clear();
                    dtRemarkOption.Dispose();

                }
                else 
                {
                    trTimeReason.Visible = true;
                    // Each comma-separated piece becomes one item, untrimmed. For example "A,B"
                    // gives "A" and "B", "A, B" gives "A" and " B", and a trailing comma adds an
                    // empty item.
                    string[] sTimeReason = ELeaveSession.RemarkOption.Split(',');

                    for (int i = 0; i < sTimeReason.Length; i++)
                        ddlTimeReason.Items.Add(sTimeReason[i]);
                }

                // Method "2" hides the free-text remarks row for this leave code, whichever kind
                // of option list is used.
                if (ELeaveSession.RemarkOptMth == "2")
                {
                    this.trRemarks.Visible = false;
                }
            }
            else
            {
                trRemarkOption.Visible = false;
                trDescription.Visible = false;
                trTimeReason.Visible = false;

                // Without a remark option, the free-text remarks row is shown unless the
                // HidRemarks setting is "1".
                if (ELeaveSession.HidRemarks == "1")
                    this.trRemarks.Visible = false;
                else
                    this.trRemarks.Visible = true;
            }
            
            BindData();
            // A hidPrompt value starting with "%" is shown without that prefix and then emptied,
            // so it is not shown again on the next postback. For example, "%abc" is displayed as
            // "abc".
            if (hidPrompt.Value.StartsWith("%"))
            {
                MsgBox.MsgPrompt(this, hidPrompt.Value.Substring(1));
                hidPrompt.Value = "";
            }
            

            CloseDB();
        }

        /// <summary>
        /// Refreshes the leave code list and, for privileged users, the five supervisor lists for
        /// the newly selected employee, then rebinds.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            if (ELeaveSession.HidReference == "2")
            {
                this.ddlType.SelectedValue = "Local";
            }

            this.lblValueChange.Text = "1";
            lblUnchanged.Text = "";
            // The current leave code is kept in sLeaveCode before FillDDLLeaveCode rebuilds the
            // list for Selected_Emp.
            sLeaveCode = this.ddlLeaveCode.SelectedValue;
            this.FillDDLLeaveCode(this.Selected_Emp); ;
            // Supervisor lists are refilled only in these cases: entry or admin eLeave access,
            // system administrator, profile administrator, SupAppBehalf "1", or an employee number
            // of ADMIN or ADMINISTRATOR in any letter case.
            if ((LoginSession.ELeaveAccess == "entry" || LoginSession.IsSA == "1" || ELeaveSession.SupAppBehalf == "1" || LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1") || LoginSession.ELeaveAccess == "admin")
            {
                // Levels 1 to 5 are filled in order, each from its own supervisor list label. The
                // first failure returns at once, skipping the later levels, BindData and CloseDB.
                if (!FillDDLSup("1", ref ddlSup1, this.lblSupervisorList.Text)) return;
                if (!FillDDLSup("2", ref ddlSup2, this.lblSupervisorList2.Text)) return;
                if (!FillDDLSup("3", ref ddlSup3, this.lblSupervisorList3.Text)) return;
                if (!FillDDLSup("4", ref ddlSup4, this.lblSupervisorList4.Text)) return;
                if (!FillDDLSup("5", ref ddlSup5, this.lblSupervisorList5.Text)) return;
            }
            BindData();
            CloseDB();
        }


        /// <summary>
        /// Runs the full employee-change handling, so the list button and the employee dropdown
        /// behave the same.
        /// </summary>
        protected void btnEmpList_Click(object sender, EventArgs e)
        {
            ddlEmployee_SelectedIndexChanged(sender, e);
        }


        /// <summary>
        /// Index 0 is the unselected half-day entry. It forces a single-day range by copying the
        /// start date into the end date before rebinding.
        /// </summary>
        protected void ddlAMPM_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            lblUnchanged.Text = "";
            if (this.ddlAMPM.SelectedIndex == 0)
            {//the 'Selected' no value
                this.wdcEndDate.Value = this.wdcStartDate.Value;
            }
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Only the 'ROP' list mode (RemarkOption "1") reacts here. Choosing "Other" shows the
        /// free-text remarks. Any choice clears earlier remarks text and shows the option's
        /// description fetched through adpLeave.
        /// </summary>
        protected void ddlRemarkOption_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ELeaveSession.RemarkOption == "1")
            {
                if (ddlRemarkOption.SelectedValue == "Other")
                    trRemarks.Visible = true;
                else
                    trRemarks.Visible = false;

                trDescription.Visible = true;
                this.txtRemarks.Value = "";
                this.lbRemarkDesc.Text = this.adpLeave.GetRemarkOptionDescription(this.ddlRemarkOption.SelectedValue);
            }
        }

        protected void lnkSetupEmpGrp_Click(object sender, EventArgs e)
        {
            // Builds the path from the solution name given by PathUtil, so the setup page is
            // reached from the site root.
            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/EmpCcSetup2.aspx");
        }

        #region Webdatechooser
        /// <summary>
        /// A date text of "NULL", in any case, aborts with a message before the database is opened.
        /// Otherwise the remark rows are rebuilt much as in the leave code handler, except that
        /// ddlRemarkOption keeps its items and current selection.
        /// </summary>
        private void wdcStartDate_ValueChanged(object sender, Infragistics.WebUI.WebSchedule.WebDateChooser.WebDateChooserEventArgs e)
        {
            if (this.wdcStartDate.Text.ToUpper() == "NULL")
            {
                MsgBox.MsgPrompt(this, "Start date can't be null.");
                return;
            }
            else
            {
                if (ELeaveSession.HidReference == "2")
                {
                    this.ddlType.SelectedValue = "Local";
                }
                OpenDB();
                this.lblValueChange.Text = "1";
                lblUnchanged.Text = "";

                // Same gate as in the leave code handler: the session's remark settings must
                // belong to the selected leave code.
                if (ELeaveSession.RemarkOptLvCd == ddlLeaveCode.SelectedValue && ELeaveSession.RemarkOption != ""
                    && ELeaveSession.RemarkOptMth != "")
                {
                    trRemarkOption.Visible = false;
                    trDescription.Visible = false;
                    trTimeReason.Visible = false;
                    ddlTimeReason.Items.Clear();

                    // Here RemarkOptMth "2" hides the remarks row first. The option "1" branch
                    // below may then show it again when "Other" is selected.
                    if (ELeaveSession.RemarkOptMth == "2")
                    {
                        this.trRemarks.Visible = false;
                    }

                    if (ELeaveSession.RemarkOption == "1")
                    {
                        trRemarkOption.Visible = true;
                        trDescription.Visible = true;
                        if (ddlRemarkOption.SelectedValue == "Other")
                            trRemarks.Visible = true;
                        else
                            trRemarks.Visible = false;

                        trDescription.Visible = true;
                        this.txtRemarks.Value = "";
                        this.lbRemarkDesc.Text = this.adpLeave.GetRemarkOptionDescription(this.ddlRemarkOption.SelectedValue);
                    }
                    else 
                    {
                        // Only ddlTimeReason was cleared above, so it is rebuilt from RemarkOption
                        // on every date change.
                        trTimeReason.Visible = true;
                        string[] sTimeReason = ELeaveSession.RemarkOption.Split(',');

                        for (int i = 0; i < sTimeReason.Length; i++)
                            ddlTimeReason.Items.Add(sTimeReason[i]);
                    }
                }
                else
                {
                    trRemarkOption.Visible = false;
                    trDescription.Visible = false;
                    trTimeReason.Visible = false;

                    if (ELeaveSession.HidRemarks == "1")
                        this.trRemarks.Visible = false;
                    else
                        this.trRemarks.Visible = true;
                }

                // When AjaxRefresh is "1" or "2", nothing more happens: the end date keeps its
                // value and nothing is rebound. Otherwise the end date is reset to the start date,
                // making a one-day range until the user changes it, and BindData recomputes.
                if (ELeaveSession.AjaxRefresh == "1" || ELeaveSession.AjaxRefresh == "2")
                {
                 
                }
                else
                {
                    this.wdcEndDate.Value = this.wdcStartDate.Value;

                    BindData();
                }

                CloseDB();
            }
        }

        /// <summary>
        /// Mirrors the start date handler for the end date. It does not set lblValueChange, copies
        /// no date, and rebinds unless AjaxRefresh is "1" or "2".
        /// </summary>
        private void wdcEndDate_ValueChanged(object sender, Infragistics.WebUI.WebSchedule.WebDateChooser.WebDateChooserEventArgs e)
        {
            if (this.wdcEndDate.Text.ToUpper() == "NULL")
            {
                MsgBox.MsgPrompt(this, "End date can't be null.");
                return;
            }
            else
            {
                if (ELeaveSession.HidReference == "2")
                {
                    this.ddlType.SelectedValue = "Local";
                }
                OpenDB();
                lblUnchanged.Text = "";

                if (ELeaveSession.RemarkOptLvCd == ddlLeaveCode.SelectedValue && ELeaveSession.RemarkOption != ""
                    && ELeaveSession.RemarkOptMth != "")
                {
                    trRemarkOption.Visible = false;
                    trDescription.Visible = false;
                    trTimeReason.Visible = false;
                    ddlTimeReason.Items.Clear();

                    if (ELeaveSession.RemarkOptMth == "2")
                    {
                        this.trRemarks.Visible = false;
                    }

                    if (ELeaveSession.RemarkOption == "1")
                    {
                        trRemarkOption.Visible = true;
                        trDescription.Visible = true;
                        if (ddlRemarkOption.SelectedValue == "Other")
                            trRemarks.Visible = true;
                        else
                            trRemarks.Visible = false;

                        trDescription.Visible = true;
                        this.txtRemarks.Value = "";
                        this.lbRemarkDesc.Text = this.adpLeave.GetRemarkOptionDescription(this.ddlRemarkOption.SelectedValue);
                    }
                    else
                    {
                        trTimeReason.Visible = true;
                        string[] sTimeReason = ELeaveSession.RemarkOption.Split(',');

                        for (int i = 0; i < sTimeReason.Length; i++)
                            ddlTimeReason.Items.Add(sTimeReason[i]);
                    }
                }
                else
                {
                    trRemarkOption.Visible = false;
                    trDescription.Visible = false;
                    trTimeReason.Visible = false;

                    if (ELeaveSession.HidRemarks == "1")
                        this.trRemarks.Visible = false;
                    else
                        this.trRemarks.Visible = true;
                }

                if (ELeaveSession.AjaxRefresh == "1" || ELeaveSession.AjaxRefresh == "2")
                {
                 
                }
                else
                {
                    BindData();
                }

                CloseDB();
            }
        }

        #endregion //Webdatechooser

        #region CheckBox

        /// <summary>
        /// Rebinds first, then labels the submit button by the box state: ticked gives "Go to
        /// Details" and unticked gives "Submit".
        /// </summary>
        protected void chkViewDetails_CheckedChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            if (((CheckBox)sender).Checked)
                btnSubmit.Text = "Go to Details";
            else
                btnSubmit.Text = "Submit";
            CloseDB();
        }
        #endregion //CheckBox

        #region Buttons

        /// <summary>
        /// Passes btnSubmit rather than the clicked button as sender, so btnSave_Click runs as if
        /// Submit had been pressed.
        /// </summary>
        protected void btnProceed_Click(object sender, EventArgs e)
        {
            this.btnSave_Click(btnSubmit, e);
        }

        /// <summary>
        /// Has three exits. A request with new=1 deletes the draft created for this page. One with
        /// a non-empty oid reloads the entry page for the current leave code and lblID. Anything
        /// else opens a blank entry page.
        /// </summary>
        protected void btnCancel2_Click(object sender, EventArgs e)
        {
            // if page is from EN Tool - end to end ess
            if (Request["new"] != null && Request["new"] == "1")
            {
                OpenDB();

                // Removes transaction rows whose ID or CANNUID equals lblID; SqlNumber turns a
                // non-numeric label into NULL. LEAV_TRX is cleared before EMPLEAVE, and a failure
                // here returns before EMPLEAVE is touched.
                string query = "delete from LEAV_TRX where ID = " + SqlNumber(this.lblID.Text) + " or CANNUID = " + SqlNumber(this.lblID.Text);
                bool bResult = DbConn.ExecuteNonQuery(query, false);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // EMPLEAVE is matched on AUTOINC rather than ID, with the same CANNUID condition.
                query = "delete from EMPLEAVE where AUTOINC = " + SqlNumber(this.lblID.Text) + " or CANNUID = " + SqlNumber(this.lblID.Text);
                bResult = DbConn.ExecuteNonQuery(query, false);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                CloseDB();
                Response.Redirect("LeaveAdd.aspx");
            }
            else if (!string.IsNullOrEmpty(Request["oid"]))
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?leave_code=" + this.ddlLeaveCode.SelectedValue.Trim() + "&id=" + this.lblID.Text);
            }
            else
                Response.Redirect("LeaveAdd.aspx");
        }

        /// <summary>
        /// Like btnProceed_Click, this submits through the save handler with btnSubmit as sender.
        /// </summary>
        protected void btnAcknowledge_Click(object sender, EventArgs e)
        {
            this.btnSave_Click(btnSubmit, e);
        }

        /// <summary>
        /// Same three exits and delete order as btnCancel2_Click.
        /// </summary>
        protected void btnCancel3_Click(object sender, EventArgs e)
        {
            // if page is from EN Tool - end to end ess
            if (Request["new"] != null && Request["new"] == "1")
            {
                OpenDB();

                string query = "delete from LEAV_TRX where ID = " + SqlNumber(this.lblID.Text) + " or CANNUID = " + SqlNumber(this.lblID.Text);
                bool bResult = DbConn.ExecuteNonQuery(query, false);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                query = "delete from EMPLEAVE where AUTOINC = " + SqlNumber(this.lblID.Text) + " or CANNUID = " + SqlNumber(this.lblID.Text);
                bResult = DbConn.ExecuteNonQuery(query, false);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                CloseDB();
                Response.Redirect("LeaveAdd.aspx");
            }
            else if (!string.IsNullOrEmpty(Request["oid"]))
            {
                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?leave_code=" + this.ddlLeaveCode.SelectedValue.Trim() + "&id=" + this.lblID.Text);
            }
            else
                Response.Redirect("LeaveAdd.aspx");
        }

        #endregion //Buttons

        #region Miscelleneous

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal; null
        /// becomes "". For example, O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Trims and parses the value as a 64-bit integer and writes a number back in canonical
        /// form. Anything else, such as null, empty, "12a" or a value beyond the long range,
        /// becomes the literal NULL. For example, " 0042 " gives "42".
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            return long.TryParse((value ?? "").Trim(), out number) ? number.ToString() : "NULL";
        }

        private void SendSMSWithSMPP(bool bUnicode, string sRecipient, string sMessage)
        {
        }

        private void SendSMSWithGSM(bool bUnicode, string sRecipient, string sMessage)
        {
        }

        #region CheckOverlaps
        /// <summary>
        /// Sums DAY and HOUR of pending leave (APPROVED = 'c') for the employee and leave code. It
        /// returns the hours when sUnitType is "H" and the days otherwise.
        /// </summary>
        private double GetNoOfDayHourInPending(string sYear, string sEmpNo, string sLeaveCode, string sId, string sUnitType)
        {
            string adhSQL = " and YEAR = " + SqlNumber(sYear);

            // Leave codes listed in the comma-separated CalYearLv setting are counted over the
            // calendar year of LoginSession.Year instead of by the YEAR column. The test uses the
            // dropdown's code, not the sLeaveCode argument.
            if (DataUtil.Str.Contains(ELeaveSession.CalYearLv, ddlLeaveCode.SelectedValue.Trim(), ','))
                adhSQL = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

            string sSQLLeLvTime = "select sum(DAY) as DAY, sum(HOUR) as HOUR from LEAV_TRX where APPROVED = "
                + "'" + 'c' + "'" + " and EMPCODE = " + "'" + SqlText(sEmpNo) + "'" + " and LEAVE_CODE = " + "'" + SqlText(sLeaveCode) + "'" + adhSQL;
            // A non-empty sId leaves that record out, so an edited application is not counted
            // against itself.
            if (sId != "")
                sSQLLeLvTime = sSQLLeLvTime + " and ID <> " + SqlNumber(sId);
            // Results land in the shared DbConn data set under the name dtLeavTrx, the same name
            // the approved total uses.
            bool bResult = DbConn.OpenTable(sSQLLeLvTime, "dtLeavTrx");
            DataTable dt = DbConn.dbDataSet.Tables["dtLeavTrx"];
            if (!bResult)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
            }
            double dDay = 0;
            double dHour = 0;
            // The aggregate yields one row. With no matching records both sums are null, which
            // ToString renders as empty, so the totals stay 0. HOUR is read only when DAY has a
            // value.
            if (dt.Rows.Count > 0)
            {
                DataRow r = dt.Rows[0];
                if (r["DAY"].ToString().Trim() != "")
                {
                    dDay = Convert.ToDouble(r["DAY"].ToString().Trim());
                    if (!String.IsNullOrEmpty(r["HOUR"].ToString().Trim()))//Day&Empty Hours
                        dHour = Convert.ToDouble(r["HOUR"].ToString().Trim());
                }
            }
            if (sUnitType == "H")
                return dHour;
            else
                return dDay;
        }

        /// <summary>
        /// Same calculation as the pending total, but for approved leave (APPROVED = 'Y'), with the
        /// same year rule and self-exclusion by sId.
        /// </summary>
        private double GetNoOfDayHourInApproved(string sYear, string sEmpNo, string sLeaveCode, string sId, string sUnitType)
        {
            string adhSQL = " and YEAR = " + SqlNumber(sYear);
            if (DataUtil.Str.Contains(ELeaveSession.CalYearLv, ddlLeaveCode.SelectedValue.Trim(), ','))
                adhSQL = " and [DATE] >= '" + LoginSession.Year + "-01-01' and [DATE] <= '" + LoginSession.Year + "-12-31'";

            string sSQLLeLvTime = "select sum(DAY) as DAY, sum(HOUR) as HOUR from LEAV_TRX where APPROVED = "
                + "'" + 'Y' + "'" + " and EMPCODE = " + "'" + SqlText(sEmpNo) + "'" + " and LEAVE_CODE = " + "'" + SqlText(sLeaveCode) + "'" + adhSQL;
            if (sId != "")
                sSQLLeLvTime = sSQLLeLvTime + " and ID <> " + SqlNumber(sId);
            bool bResult = DbConn.OpenTable(sSQLLeLvTime, "dtLeavTrx");
            DataTable dt = DbConn.dbDataSet.Tables["dtLeavTrx"];
            if (!bResult)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
            }
            double dDay = 0;
            double dHour = 0;
            if (dt.Rows.Count > 0)
            {
                DataRow r = dt.Rows[0];
                if (!String.IsNullOrEmpty(r["DAY"].ToString().Trim()))//Day&Empty Hours
                {
                    dDay = Convert.ToDouble(r["DAY"].ToString().Trim());
                    if (!String.IsNullOrEmpty(r["HOUR"].ToString().Trim()))
                        dHour = Convert.ToDouble(r["HOUR"].ToString().Trim());
                }
            }
            if (sUnitType == "H")
                return dHour;
            else
                return dDay;
        }

        #region Multi_Work_Days_For_Sun_Ph
        /// <summary>
        /// Checks whether leave already recorded on sDate for Selected_Emp leaves room for the
        /// current request of dDay1 days or dHour1 hours. Returns true when a clash was found and
        /// shown to the user. Returns false both when there is room and after showing a database or
        /// adapter error.
        /// </summary>
        private bool CheckDupOnDiffLeave(string sDate, string sId, double dDay1, double dHour1, double workDay)
        {
            string sql = string.Empty;
            bool bResult = false;
            // First deletes any LEAV_TRX row with this ID that has no EMPLEAVE row, so a leftover
            // transaction of this application is not counted as other leave.
            if (sId != "")
            {
                sql = "delete from LEAV_TRX where ID not in (select ID from EMPLEAVE where ID = " + SqlNumber(sId) + ") and ID = " + SqlNumber(sId);
                bResult = DbConn.ExecuteNonQuery(sql, false);
                if (!bResult)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    return false;
                }
            }

            // Gathers other leave on the same date, joined to 'LEA' codes that have no scheme or
            // company, which supplies each record's description and METHOD. Records with status W,
            // N or Z are ignored.
            sql = "select LEAV_TRX.LEAVE_CODE,CODE.[DESC],LEAV_TRX.DAY,LEAV_TRX.HOUR,LEAV_TRX.AM_PM,CODE.METHOD " +
                  "from LEAV_TRX,CODE where CODE.CATEGORY = 'LEA' AND (CODE.LEAVE_SCHEME IS NULL OR CODE.LEAVE_SCHEME='') " +
                  " AND (CODE.COMPANY_CODE IS NULL OR CODE.COMPANY_CODE='') " +
                  "and CODE.CODE = LEAV_TRX.LEAVE_CODE and EMPCODE = '" + SqlText(Selected_Emp) + "' and DATE = " +
                  "'" + DateUtil.GetAdsDate(sDate) + "' and APPROVED NOT IN ('W','N','Z')";
            if (sId != "")
                sql = sql + " and LEAV_TRX.ID <> " + SqlNumber(sId);
            bResult = DbConn.OpenTable(sql, "dtLeavTrx_Code");
            DataTable dt = DbConn.dbDataSet.Tables["dtLeavTrx_Code"];
            if (!bResult)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                return false;
            }
            double dDay = 0;
            double dHour = 0;
            string sLeCd = "";
            string sLeCdDesc = "";
            string sMtd = "";
            string sAM_PM = "";
            if (dt.Rows.Count > 0)
            {
                // Totals are taken over all rows first. Each per-row check below compares against
                // the whole day's usage, while the code, description, half-day and method come
                // from the row in hand.
                foreach (DataRow r in dt.Rows)
                {
                    if (r["HOUR"].ToString().Trim() != "")
                        dHour += Convert.ToDouble(r["HOUR"].ToString().Trim());
                    if (r["DAY"].ToString().Trim() != "")
                        dDay += Convert.ToDouble(r["DAY"].ToString().Trim());//The "total" day or hour only record with same application date
                }

                foreach (DataRow r in dt.Rows)
                {
                    sLeCd = r["LEAVE_CODE"].ToString().Trim();
                    if (r["DESC"].ToString().Trim() != "")
                        sLeCdDesc = r["DESC"].ToString().Trim(); ;
                    sAM_PM = r["AM_PM"].ToString().Trim();
                    sMtd = r["METHOD"].ToString().Trim();

                    // The day length starts from workDay but is replaced by CheckWorkDay's result
                    // and, when positive, by CheckSftMapDay's. Half of it is the half-day size;
                    // for example, a shift day of 1 gives dwrkDay 1 and dwrkDay1 0.5.
                    double dwrkDay = workDay;
                    double dwrkDay1 = workDay / 2;

                    double dPledge = 0;
                    // objLeaveClass carries the page state that CheckWorkDay is given; lblDay is
                    // set to "Saturday" here.
                    objLeaveClass.lblID = lblID.Text;
                    objLeaveClass.lblDay = "Saturday";
                    objLeaveClass.ddlLeaveCode = ddlLeaveCode.SelectedValue.Trim();
                    objLeaveClass.lblMethod = lblMethod.Text;
                    objLeaveClass.lblSelected = lblSelected.Text;
                    if (!adpLeave.CheckWorkDay(ref DbConn, sDate, Selected_Emp, objLeaveClass, out dPledge))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    dwrkDay = dPledge;
                    dwrkDay1 = dPledge / 2;

                    double dwrkDay2 = 0;//Only can submit 1 leave code a day, no issue using dwrkDay2 to replace dwrkDay1.
                    // The shift map is looked up with the existing row's leave code, falling back
                    // to the selected code when the row has none.
                    if (sLeCd != "")
                        bResult = adpLeave.CheckSftMapDay(ref DbConn, Selected_Emp, sLeCd.Trim(), Convert.ToDateTime(sDate), objLeaveClass, out dwrkDay2);
                    else
                        bResult = adpLeave.CheckSftMapDay(ref DbConn, Selected_Emp, ddlLeaveCode.SelectedValue.Trim(), Convert.ToDateTime(sDate), objLeaveClass, out dwrkDay2);
                    if (!bResult)
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        return false;
                    }
                    if (dwrkDay2 > 0)
                    {
                        dwrkDay = dwrkDay2;
                        dwrkDay1 = Math.Round(dwrkDay2 / 2, 2);
                    }

                    // Methods "W" and "C" count by day and "H" counts by hour. With HrDayConflict
                    // "1", a day request meeting an hour record on the same date, or the reverse,
                    // is always a clash.
                    if (ELeaveSession.HrDayConflict == "1" && ((sMtd == "H" && (lblMethod.Text == "W" || lblMethod.Text == "C"))
                        || ((sMtd == "W" || sMtd == "C") && lblMethod.Text == "H")))
                    {
                        MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate);
                        return true;
                    }
                    // With LinkPGrpSft "1", a mix of day and hour records is judged against the
                    // shift's day length.
                    if (ELeaveSession.LinkPGrpSft == "1")
                    {
                        if (sMtd == "H" && (lblMethod.Text == "W" || lblMethod.Text == "C"))//Frontend Day Check
                        { //apply by day into db
                            // A full-day request meets existing hours, or a day request meets an
                            // existing non-half-day record, so either is a clash.
                            if (dHour > 0 && (dDay1 == dwrkDay))
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }

                            //Cek if user already applied a dy and then apply hour
                            if (sAM_PM == "" && dDay > 0 && dDay1 > 0)
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }


                            // A half-day request that matches an existing half-day on the same
                            // AM/PM is a clash. When a shift day length was found, any overlap on
                            // the same AM/PM is a clash.
                            if (sAM_PM != "" && dDay1 == dwrkDay1)
                            {
                                if (ddlAMPM.Text.Trim() == sAM_PM)
                                {
                                    MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                    return true;
                                }
                            }
                            if (sAM_PM != "" && dwrkDay2 > 0)
                            {
                                if (ddlAMPM.Text.Trim() == sAM_PM)
                                {
                                    MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                    return true;
                                }
                            }
                        }

                        if (lblMethod.Text == "H" && (sMtd == "W" || sMtd == "C"))
                        { //if apply by day previously, then have to block the hr applying
                            if (dDay == dwrkDay)//Frontend Day Check
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }
                            else//Change to else statement,as the rule is 1 leave code only cover 1 leave duration regardless x:xxampm.
                            {
                                dDay1 = 0;
                            }
                        }
                    }

                    // For a day request, new and existing days together may not exceed the day
                    // length. For example, with dwrkDay 1 and dDay 0.5, a request of 1 gives 1.5
                    // and clashes. A request of 0.5 passes here but then meets the AM/PM test
                    // below.
                    if (lblMethod.Text == "W" || lblMethod.Text == "C")
                    {
                        if (dDay1 + dDay > dwrkDay)
                        {
                            MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                            return true;
                        }
                        //Check with applied in leave page 
                        if (dDay1 == dwrkDay1 && dDay == dwrkDay1)
                        {
                            if (ddlAMPM.Text.Trim() == sAM_PM)
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }
                        }
                        if (sAM_PM != "" && dwrkDay2 > 0)
                        {
                            if (ddlAMPM.Text.Trim() == sAM_PM)
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }
                        }

                        // Existing hours against a day request use a cap of MaxHrPerDay, or 8 when
                        // unset. With cap 8: 8 hours recorded is a clash, and 5 hours (over 4)
                        // with a half or full day is a clash. Exactly 4 hours with exactly a half
                        // day passes.
                        if (sMtd == "H")
                        {//work by day + leave by hr
                            double sdDay = ELeaveSession.MaxHrPerDay != "" ? ELeaveSession.MaxHrPerDay.ToInt() : 8;
                            if (dHour >= sdDay)
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }

                            if (dHour < sdDay &&
                                ((dHour > sdDay / 2 && dDay1 >= dwrkDay1) ||
                                (dHour >= sdDay / 2 && dDay1 > dwrkDay1)))
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }
                        }

                    }

                    // For an hour request without linked shifts, an existing full day blocks it,
                    // and a half-day record allows at most half the hour cap. With cap 8 and day
                    // length 1, 0.5 day recorded plus 5 hours requested clashes, while 0.5 day
                    // plus 4 hours passes.
                    if (lblMethod.Text == "H" && ELeaveSession.LinkPGrpSft != "1")
                    {
                        double sdDay = ELeaveSession.MaxHrPerDay != "" ? ELeaveSession.MaxHrPerDay.ToInt() : 8;
                        if (sMtd == "W" || sMtd == "C")
                        {
                            if (dDay >= dwrkDay)
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }
                            //count in dwrkDay1 as same day
                            if (dDay < dwrkDay &&
                                ((dDay > dwrkDay1 && dHour1 >= sdDay / 2) ||
                                (dDay >= dwrkDay1 && dHour1 > sdDay / 2)))
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }
                        }

                        if (dHour1 > sdDay / 2 && dDay == dwrkDay1)
                        {
                            MsgBox.MsgPrompt(this, "You have already applied for " + dwrkDay1.ToString() + " day " + sLeCdDesc + " leave on " + sDate + ", please apply less than " + sdDay / 2 + " hours for " + ddlLeaveCode.SelectedValue + ".");
                            return true;
                        }

                        // When MaxHrPerDay is set, existing hours plus the hours in ddlHour must
                        // stay within it. For example, with cap 8, 6 hours recorded and 3
                        // requested make 9 and clash.
                        if (ELeaveSession.MaxHrPerDay != "" && ELeaveSession.LinkPGrpSft != "1")
                        {
                            if ((dHour + Convert.ToDouble(ddlHour.Text.Trim()))
                                <= Convert.ToDouble(ELeaveSession.MaxHrPerDay))
                            {
                            }
                            else
                            {
                                MsgBox.MsgPrompt(this, "The total hours applied on date " + sDate + " exceed " + ELeaveSession.MaxHrPerDay + " hours.");
                                return true;
                            }
                        }
                    }


                    // An empty method is checked like a day request, without the hour rules.
                    if (lblMethod.Text == "")//Weird to have method = "" 
                    {
                        if (dDay1 + dDay > dwrkDay)
                        {
                            MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                            return true;
                        }
                        if (dDay1 == dwrkDay1 && dDay == dwrkDay1)
                        {
                            if (ddlAMPM.Text.Trim() == sAM_PM)
                            {
                                MsgBox.MsgPrompt(this, "You have already applied for " + sLeCdDesc + " on " + sDate + ".");
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached when no row clashed or there were no rows, so the request fits on this date.
            return false;
        }

        #endregion
        #endregion
        #endregion //Miscellaneous
    }
}
