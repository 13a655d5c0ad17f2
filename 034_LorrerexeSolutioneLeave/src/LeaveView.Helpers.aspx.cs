/*
 * Handles the leave view grid's row actions. For each row it decides whether approved leave can
 * still be cancelled and who must approve that. It can rewrite a record's supervisor chain, tick
 * rows in bulk, and fill the leave-type and department lists. FillDDLLeaveCode loads the
 * employee's details into labels; lblEntpCategory1 and lblEntpCategory2 then serve as company and
 * leave scheme for the leave-class lookups made through objLeaveClass and adpLeave. Most helpers
 * run on the shared DbConn. On a database or adapter failure they show the error with
 * MsgBox.MsgPrompt, call base.CloseDB and return early. The grid helpers act only on top-level
 * rows and read the colSelect template checkboxes by row index.
 */
using System;
using System.Data;
using System.Web.UI;
using System.Web.UI.WebControls;
using Infragistics.WebUI.UltraWebGrid;
using Lorrerex.DataUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// Decides, for one grid row, whether its leave can still be cancelled and how the
        /// cancellation is approved, and writes the answer into the ref flags. The flags are never
        /// defaulted here: bProceedCancel is only ever cleared and bCancelByAdminOrSA only ever
        /// raised, so the caller supplies the starting values. sMsgCancelFailed keeps growing when
        /// the same string is passed for several rows.
        /// </summary>
        private void GetCancelFlag(UltraGridRow row, DateTime startDate, DateTime endDate, ref bool bApprovalRequired, 
            ref bool bSelfApproval, ref bool bCancelByAdminOrSA, ref bool bProceedCancel, ref string sMsgCancelFailed)
        {
            // dtNow becomes the cut-off date built from the ChckCancelLv rule and stays today when
            // no rule is set. dtNow1 is reset below to the first day of the current month and is
            // used only by the CutOffCnclLv test.
            DateTime dtNow = DateTime.Now.Date;
            DateTime dtNow1 = DateTime.Now.Date;
            // ChckCancelLv holds three '/'-separated parts for day, month and year. A blank or '*'
            // part keeps that part of today, a signed part shifts the date, and a plain integer
            // sets it. Any other part count is ignored and dtNow stays today.
            if (ELeaveSession.ChckCancelLv != "")
            {
                // These start as today's day (int_start), month (int_end) and year, so a skipped
                // part keeps today's value when the date is rebuilt from all three.
                Int32 int_start = Convert.ToInt32(DateTime.Now.Day);
                Int32 int_end = Convert.ToInt32(DateTime.Now.Month);
                Int32 int_year = Convert.ToInt32(DateTime.Now.Year);
                dtNow1 = new DateTime(int_year, int_end, 1);
                String[] arrDate = ELeaveSession.ChckCancelLv.Split('/');
                if (arrDate.Length == 3)
                {
                    for (Int32 i = 0; i < arrDate.Length; i++)
                    {
                        if (arrDate[i].Trim() != "" && arrDate[i].Trim() != "*")
                        {
                            if (arrDate[i].Contains("+") || arrDate[i].Contains("-"))
                            {
                                arrDate[i] = arrDate[i].Replace("+", "");
                                if (Lorrerex.DataUtil.Misc.IsDouble(arrDate[i].Trim()))
                                {
                                    if (i == 0)
                                    {
                                        dtNow = dtNow.AddDays(Convert.ToDouble(arrDate[i].Trim()));
                                        // The shifted date is copied back into the parts so that a
                                        // later absolute part rebuilds from it rather than from
                                        // today.
                                        int_start = Convert.ToInt32(dtNow.Day);
                                        int_end = Convert.ToInt32(dtNow.Month);
                                        int_year = Convert.ToInt32(dtNow.Year);
                                    }
                                    else if (i == 1)
                                    {
                                        dtNow = dtNow.AddMonths(Convert.ToInt32(arrDate[i].Trim()));
                                        int_start = Convert.ToInt32(dtNow.Day);
                                        int_end = Convert.ToInt32(dtNow.Month);
                                        int_year = Convert.ToInt32(dtNow.Year);
                                    }
                                    else if (i == 2)
                                    {
                                        dtNow = dtNow.AddYears(Convert.ToInt32(arrDate[i].Trim()));
                                        int_start = Convert.ToInt32(dtNow.Day);
                                        int_end = Convert.ToInt32(dtNow.Month);
                                        int_year = Convert.ToInt32(dtNow.Year);
                                    }
                                }
                            }
                            else if (Lorrerex.DataUtil.Misc.IsInteger(arrDate[i].Trim()))
                            {
                                // An absolute number replaces only its own component, and the date
                                // is then rebuilt from all three.
                                if (i == 0) int_start = Convert.ToInt32(arrDate[i].Trim());
                                else if (i == 1) int_end = Convert.ToInt32(arrDate[i].Trim());
                                else if (i == 2) int_year = Convert.ToInt32(arrDate[i].Trim());
                                if (int_start >= 31) int_start = 31;
                                if (int_end == 4 || int_end == 6 || int_end == 9 || int_end == 11) { if (int_start > 30) int_start = 30; }
                                else if (int_end == 2)
                                {
                                    if (int_year % 4 == 0) { if (int_start > 29) int_start = 29; }
                                    else { if (int_start > 28) int_start = 28; }
                                }
                                dtNow = new DateTime(int_year, int_end, int_start);
                            }
                        }
                    }
                }
            }
            // Only rows with a blank CANNUID are judged; for any other row the flags and message
            // are left as passed.
            if (row.Cells.FromKey("CANNUID").Text == null || row.Cells.FromKey("CANNUID").Text.ToTrim() == "")
            {
                // The checks apply only to leave already in one of these five statuses; a row in
                // any other status leaves everything unchanged.
                if (row.Cells.FromKey("APRROVED").Text.ToTrim() == "Approved" ||
                    row.Cells.FromKey("APRROVED").Text.ToTrim() == "Recommended" ||
                    row.Cells.FromKey("APRROVED").Text.ToTrim() == "Verified" ||
                    row.Cells.FromKey("APRROVED").Text.ToTrim() == "Endorsed" ||
                    row.Cells.FromKey("APRROVED").Text.ToTrim() == "Finalized")
                {
                    if (ELeaveSession.ChckCancelLv != "")
                    {
                        // With CutOffCnclLv = '1', cancel is blocked when today is past the
                        // cut-off and the leave starts on or before it. It is also blocked, on its
                        // own, when the leave starts before the first of the current month,
                        // because && binds tighter than ||. Example: cut-off on the 5th, today the
                        // 3rd, leave starting last month: blocked by the month test alone.
                        if (ELeaveSession.CutOffCnclLv == "1")
                        {
                            if ((DateTime.Now.Date > dtNow) && (startDate <= dtNow) || startDate < dtNow1) { bProceedCancel = false; }
                        }

                        else
                        {
                            // Without the cut-off switch, any leave starting on or before the
                            // cut-off date is blocked, whatever today is.
                            if (startDate <= dtNow) { bProceedCancel = false; }
                        }

                        if (!bProceedCancel)
                        {
                            // The header is written once, and each blocked row then appends its
                            // own line. '\\n' is the two characters backslash and n, not a
                            // newline. Example: a multi-day AL leave adds '- AL leave on <start> -
                            // <end>.'; the end date appears only when it is later than the start.
                            if (sMsgCancelFailed.Trim() == "") { sMsgCancelFailed = "You are not allowed to cancel : "; }
                            sMsgCancelFailed = sMsgCancelFailed + "\\n- " + row.Cells.FromKey("LEAVE_CODE").Text.ToTrim() + " leave on "
                                + startDate.ToString("dd-MMM-yyyy");
                            if (startDate < endDate) sMsgCancelFailed = sMsgCancelFailed + " - " + endDate.ToString("dd-MMM-yyyy");
                            sMsgCancelFailed = sMsgCancelFailed + ".";
                        }
                    }
                    // Once cancellation is allowed, admin-like users and SA users with SaAutoAppr
                    // cancel directly. Otherwise a row with a supervisor needs approval unless the
                    // user is that supervisor.
                    if (bProceedCancel)
                    {
                        // The 'ADMIN' test ignores case, while the 'ADMINISTRATOR' test is
                        // case-sensitive.
                        if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo == "ADMINISTRATOR" || LoginSession.ELeaveAccess == "admin" ||
                            LoginSession.IsProfileAdmin == "1")
                        { bCancelByAdminOrSA = true; }
                        else if (LoginSession.IsSA == "1" && ELeaveSession.SaAutoAppr == "1" && LoginSession.ELeaveAccess == "sa")
                        { bCancelByAdminOrSA = true; }
                        else if (row.Cells.FromKey("SUPERVISOR_CODE").Text != null && row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim() != "")
                        {
                            bApprovalRequired = true;
                            if (row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim() == LoginSession.EmpNo)
                            {
                                bApprovalRequired = false;
                                bSelfApproval = true;
                            }
                            // With AdvCheckSupCncl = '1', the result above is discarded and only
                            // the last filled supervisor level counts: level 5 if set, else 4, 3,
                            // 2, then the first. The user approves when that level's code equals
                            // their EmpNo or appears in their comma-separated EmpSupGrp. Example:
                            // levels 1 and 2 filled and the user is level 2 gives self approval; a
                            // user at level 1 only still needs approval.
                            if (ELeaveSession.AdvCheckSupCncl == "1")
                            {
                                bApprovalRequired = true;
                                bSelfApproval = false;
                                if (row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp,
                                    row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim(), ',')) { bApprovalRequired = false; bSelfApproval = true; }
                                else if (row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() == "" && (row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim()
                                    == LoginSession.EmpNo || Str.Contains(LoginSession.EmpSupGrp, row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim(), ',')))
                                { bApprovalRequired = false; bSelfApproval = true; }
                                else if (row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() == "" && row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() == ""
                                    && (row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() == LoginSession.EmpNo ||
                                    Str.Contains(LoginSession.EmpSupGrp, row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim(), ','))) { bApprovalRequired = false; bSelfApproval = true; }
                                else if (row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() == "" && row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() == "" &&
                                    row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() == "" 
                                    && (row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() == LoginSession.EmpNo
                                    || Str.Contains(LoginSession.EmpSupGrp, row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim(), ','))) { bApprovalRequired = false; bSelfApproval = true; }
                                else if (row.Cells.FromKey("SUPERVISOR_CODE5").Text.ToTrim() == "" && row.Cells.FromKey("SUPERVISOR_CODE3").Text.ToTrim() == "" &&
                                    row.Cells.FromKey("SUPERVISOR_CODE4").Text.ToTrim() == "" && row.Cells.FromKey("SUPERVISOR_CODE2").Text.ToTrim() == ""
                                    && (row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim() == LoginSession.EmpNo || 
                                    Str.Contains(LoginSession.EmpSupGrp, row.Cells.FromKey("SUPERVISOR_CODE").Text.ToTrim(), ',')))
                                { bApprovalRequired = false; bSelfApproval = true; }
                            }
                        }
                        else if (ELeaveSession.CancelUpdSup == "1") bApprovalRequired = true;
                    }
                }
            }
        }
        /// <summary>
        /// When CancelUpdSup = '1', this fetches the employee's supervisor chain from GetSupervisor
        /// and writes it onto the leave record. It relies on lblEntpCategory1, lblEntpCategory2,
        /// ddlLeaveCode and Selected_Emp already being set.
        /// </summary>
        private void GetCancelUpdSup(UltraGridRow row)
        {
            if (ELeaveSession.CancelUpdSup == "1")
            {
                String sCDO = "";
                string sCDOOn = "";
                DataTable dtLeaveClass = new DataTable();
                Int32 rows = 0;
                objLeaveClass.Company = lblEntpCategory1.Text;
                objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
                objLeaveClass.LeaveCode = row.Cells.FromKey("LEAVE_CODE").Text.ToTrim();
                objLeaveClass.Field = " CUSTOM_FLOW_TYPE,CDOON ";
                // Only CUSTOM_FLOW_TYPE and CDOON are read for the row's leave code. If no class
                // row comes back, both stay blank and the update goes ahead.
                if (!adpLeave.GetDRCode(ref DbConn, ref dtLeaveClass, objLeaveClass, ref rows))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    base.CloseDB();
                    return;
                }
                if (dtLeaveClass.Rows.Count > 0)
                {
                    DataRow drLClass = dtLeaveClass.Rows[0];
                    sCDO = drLClass["CUSTOM_FLOW_TYPE"].ToString().Trim();
                    sCDOOn = drLClass["CDOON"].ToString().Trim();
                }
                // The stored chain is kept unchanged for leave types with CUSTOM_FLOW_TYPE or
                // CDOON set to '1', and for sessions with SelfDefSup or CDOfficer set to '1'.
                if (sCDO == "1" || sCDOOn == "1" || ELeaveSession.SelfDefSup == "1" || ELeaveSession.CDOfficer == "1") { return; }

                String[] tblSup = null;
                objLeaveClass.ddlLeaveCode = ddlLeaveCode.Text.ToTrim();
                objLeaveClass.Page = "LeaveView";
                if (!adpLeave.GetSupervisor(ref DbConn, Selected_Emp, sEntpSubSql, objLeaveClass, out tblSup))
                {
                    MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                    base.CloseDB();
                    return;
                }
                // Single quotes are doubled because the values are placed inside SQL string
                // literals; the + "" turns a null entry into an empty string.
                for (Int32 i = 0; i < tblSup.Length; i++) tblSup[i] = (tblSup[i] + "").Replace("'", "''");
                String sAutoInc = (row.Cells.FromKey("AUTOINC").Text.ToTrim() + "").Replace("'", "''");
                // tblSup is read by position: entries 0 to 4 are the five supervisor codes and 5
                // to 9 the matching STIN values, so at least ten entries are needed.
                String sSQL1 = "SUPERVISOR_CODE = '" + tblSup[0] + "'";
                sSQL1 = sSQL1 + " ,SUPERVISOR_CODE2 = '" + tblSup[1] + "'";
                sSQL1 = sSQL1 + " ,SUPERVISOR_CODE3 = '" + tblSup[2] + "'";
                sSQL1 = sSQL1 + " ,SUPERVISOR_CODE4 = '" + tblSup[3] + "'";
                sSQL1 = sSQL1 + " ,SUPERVISOR_CODE5 = '" + tblSup[4] + "'";
                sSQL1 = sSQL1 + " ,STIN = '" + tblSup[5] + "'";
                sSQL1 = sSQL1 + " ,STIN2 = '" + tblSup[6] + "'";
                sSQL1 = sSQL1 + " ,STIN3 = '" + tblSup[7] + "'";
                sSQL1 = sSQL1 + " ,STIN4 = '" + tblSup[8] + "'";
                sSQL1 = sSQL1 + " ,STIN5 = '" + tblSup[9] + "'";
                // The WHERE clause matches the record by AUTOINC and also any record whose CANNUID
                // holds the same value, so linked rows get the same chain. MODIFIED_DATE receives
                // today's date with no time part.
                String sSQL = "update EMPLEAVE set " + sSQL1 + ",MODIFIED_DATE = '" + DateTime.Now.ToString("yyyy-MM-dd") + "' where AUTOINC = '"
                    + sAutoInc + "' or CANNUID = '" + sAutoInc + "'";
                Boolean result1 = DbConn.ExecuteNonQuery(sSQL, false);
                if (result1 == false) { MsgBox.MsgPrompt(this, DbConn.ErrMsg); base.CloseDB(); return; }
            }
        }
        /// <summary>
        /// Applies the header checkbox to each top-level row: visible rows follow chkAll and hidden
        /// rows are always unchecked, so no hidden row stays ticked. The row index i doubles as the
        /// CellItems index.
        /// </summary>
        protected void chkAllsCheckedChanged(object sender, EventArgs e)
        {
            for (Int32 i = (UltraWebGrid1.Rows.Count - 1); i >= 0; i--)
            {
                if (UltraWebGrid1.Rows[i].Band.Index == 0)
                {
                    Infragistics.WebUI.UltraWebGrid.TemplatedColumn clm = (Infragistics.WebUI.UltraWebGrid.TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect");
                    CellItem itm = (CellItem)clm.CellItems[i];

                    CheckBox chkSelect = itm.FindControl("chkSelect") as CheckBox;
                    if (chkAll.Checked && !UltraWebGrid1.Rows[i].Hidden) chkSelect.Checked = true;
                    else chkSelect.Checked = false;
                }
            }
        }
        /// <summary>
        /// Returns true, after a prompt, when a visible, unticked top-level row exists for the same
        /// employee with the given lieu leave code. Ticked rows are skipped, so once all such rows
        /// are selected the result is false. The scan stops at the first match.
        /// </summary>
        private bool ApproveLieuInPrior(String sEmpNo, String sLieuLeaveCode)
        {
            Boolean bPrior = false;
            String senabled = "";
            for (Int32 i = (UltraWebGrid1.Rows.Count - 1); i >= 0; i--)
            {
                if (UltraWebGrid1.Rows[i].Band.Index == 0 && !UltraWebGrid1.Rows[i].Hidden)
                {
                    Infragistics.WebUI.UltraWebGrid.TemplatedColumn clm = (Infragistics.WebUI.UltraWebGrid.TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect");
                    CellItem itm = (CellItem)clm.CellItems[i];

                    CheckBox chkSelect = itm.FindControl("chkSelect") as CheckBox;
                    senabled = string.Empty;
                    // A row whose checkbox is not found counts as unticked.
                    if (chkSelect != null && chkSelect.Checked) senabled = "true";
                    if (senabled == "true") continue;
                    if (UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim() == sEmpNo &&
                        UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim() == sLieuLeaveCode)
                    { bPrior = true; break; }
                }
            }
            if (bPrior) MsgBox.MsgPrompt(this, "Please approve " + sLieuLeaveCode + " prior than other type of leave!");
            return bPrior;
        }
        private void SendSMSWithSMPP(bool bUnicode, String sRecipient, String sMessage)
        {
        }
        private void SendSMSWithGSM(bool bUnicode, String sRecipient, String sMessage)
        {
        }
        /// <summary>
        /// Sets the reason caption from which reasons are required: 'Reason:' for both, or the
        /// specific caption for one. The row is shown only when trAccessEmp is visible. With
        /// neither switch set, the label and row keep their current state.
        /// </summary>
        private void GetReasonMandatory()
        {
            if (ELeaveSession.CancelReason == "1" && ELeaveSession.WithdrawReason == "1")
            {
                lblReason.Text = "Reason:";
                trReason.Visible = trAccessEmp.Visible;
            }
            else if (ELeaveSession.WithdrawReason == "1")
            {
                lblReason.Text = "Reason For Withdraw:";
                trReason.Visible = trAccessEmp.Visible;
            }
            else if (ELeaveSession.CancelReason == "1")
            {
                lblReason.Text = "Reason For Cancellation:";
                trReason.Visible = trAccessEmp.Visible;
            }
        }
        /// <summary>
        /// Loads the employee's details into labels, then fills ddlLeaveCode with 'ALL' followed by
        /// the leave types this employee may see.
        /// </summary>
        private void FillDDLLeaveCode(string sEmpNo)
        {
            // CatMapField, when set, names the EMPLOYEE column used as the category in place of
            // CATEGORY_CODE.
            String sCatField = "CATEGORY_CODE";
            if (ELeaveSession.CatMapField != "") sCatField = ELeaveSession.CatMapField;
            // bcond is true for everyone except admin-like users when AdmAppBehalf = '1'; while it
            // is true, leave types with ELVFLAG = '1' are left out.
            Boolean bcond = !((LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.ELeaveAccess == "admin" ||
                LoginSession.IsProfileAdmin == "1") && ELeaveSession.AdmAppBehalf == "1");
            // Get employee's info
            String strSQLSelect = "select SEX," + sCatField + ",LEAVE_SCHEME,HIRED_DATE, TERMINATION_DATE,CHANGE_DATE,OLD_LVSCHEME,CONFIRM_ON_DATE, " + ELeaveSession.EntpGrp1Field +
                " as ENTP1, " + ELeaveSession.EntpGrp2Field + " as ENTP2 from EMPLOYEE where EMP_NO = '" + (sEmpNo + "").Replace("'", "''") + "'";
            Boolean result = DbConn.OpenTable(strSQLSelect, "dtEmployee");
            DataTable dt = DbConn.dbDataSet.Tables["dtEmployee"];
            if (!result) { MsgBox.MsgPrompt(this, DbConn.ErrMsg); base.CloseDB(); return; }
            // If no employee row is found, the labels keep their earlier values, and the lookups
            // below use those.
            if (dt.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                lblSex.Text = dr["SEX"].ToString().Trim();
                lblCategory.Text = dr[sCatField].ToString().Trim();
                lblLeaveScheme.Text = dr["LEAVE_SCHEME"].ToString().Trim();
                lblHiredDate.Text = dr["HIRED_DATE"].ToString().Trim();
                lblChangeDate.Text = dr["CHANGE_DATE"].ToString().Trim();
                lblTerminationDate.Text = dr["TERMINATION_DATE"].ToString().Trim();
                lblEntpCategory1.Text = dr["ENTP1"].ToString().Trim();
                lblEntpCategory2.Text = dr["ENTP2"].ToString().Trim();
                lblOldScheme.Text = dr["OLD_LVSCHEME"].ToString().Trim();
                lblConfirmationDate.Text = dr["CONFIRM_ON_DATE"].ToString().Trim();
            }

            DataTable dtLeaveClass = new DataTable();
            Int32 rows = 0;
            // ENTP1 and ENTP2, read above, act as company and leave scheme for the leave-class
            // query.
            objLeaveClass.Company = lblEntpCategory1.Text;
            objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
            objLeaveClass.LeaveCode = "";
            objLeaveClass.Field = " CODE,[DESC],ELVFLAG,FIL,CATEGORY_CODE,PAGE,N2CLAIM ";
            if (!adpLeave.GetDRCode(ref DbConn, ref dtLeaveClass, objLeaveClass, ref rows))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                base.CloseDB();
                return;
            }
            ddlLeaveCode.Items.Clear();
            ListItem liLeaveCode = new ListItem();
            liLeaveCode.Value = "ALL";
            liLeaveCode.Text = "ALL TYPE OF LEAVE";
            ddlLeaveCode.Items.Add(liLeaveCode);
            foreach (DataRow drLClass in dtLeaveClass.Rows)
            {
                Boolean bAdd = true;
                // A type is dropped when ELVFLAG hides it, when FIL limits it to the other sex
                // ('M' or 'F'), or when N2CLAIM names another leave scheme. A blank FIL, sex or
                // N2CLAIM sets no limit.
                if (bcond && drLClass["ELVFLAG"].ToString().Trim() == "1") bAdd = false;
                if (drLClass["FIL"].ToString().Trim() == "M" && lblSex.Text.ToTrim() == "F") bAdd = false;
                if (drLClass["FIL"].ToString().Trim() == "F" && lblSex.Text.ToTrim() == "M") bAdd = false;
                if (drLClass["N2CLAIM"].ToString().Trim() != "")
                {
                    if (drLClass["N2CLAIM"].ToString().Trim() != lblLeaveScheme.Text) bAdd = false;
                }
                // A non-blank CATEGORY_CODE is a comma list, and the type stays only when one
                // entry equals the employee's category exactly as split. Example: 'EXEC,MGR' keeps
                // an employee in 'MGR' and drops one in 'STAFF'.
                if (bAdd && drLClass["CATEGORY_CODE"].ToString().Trim() != "")
                {
                    bAdd = false;
                    String[] aCatCode = drLClass["CATEGORY_CODE"].ToString().Trim().Split(',');
                    for (int i = 0; i < aCatCode.Length; i++)
                    {
                        if (aCatCode[i].Trim() != "")
                        {
                            if (aCatCode[i] == lblCategory.Text) { bAdd = true; break; }
                        }
                    }
                }
                // With LvCodeFilter = '1', a type is also dropped when the employee's entitlement
                // for its leave year sums to zero. GetAnnYearMonth derives that year from the
                // first day of the login year and month, and its out values overwrite strYear and
                // the date range. A type with no EMP_LVTX rows for that year is kept.
                if (bAdd && ELeaveSession.LvCodeFilter == "1")
                {
                    String strYear = LoginSession.Year;
                    String strMonth = LoginSession.Month;
                    String strDateFrom = LoginSession.Year + "-01-01";
                    String strDateTo = LoginSession.Year + "-12-31";
                    DateTime dtLeaveDate = new DateTime(Convert.ToInt16(strYear), Convert.ToInt16(strMonth), 1);
                    String txtLeaveDate = dtLeaveDate.ToString("dd/MM/yyyy");
                    objLeaveClass.lblVarBudget = GetVarBudget(drLClass["CODE"].ToString().Trim());
                    objLeaveClass.lblHiredDate = adpLeave.GetEffectiveHiredDate(drLClass["CODE"].ToString().Trim(), lblOldScheme.Text, lblHiredDate.Text, lblChangeDate.Text).ToShortDateString();
                    objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
                    objLeaveClass.lblChangeDate = lblChangeDate.Text;
                    objLeaveClass.Page = "";
                    if (!adpLeave.GetAnnYearMonth(ref DbConn, drLClass["CODE"].ToString().Trim(), txtLeaveDate, out strYear, out strMonth,
                        out strDateFrom, out strDateTo, objLeaveClass)) { MsgBox.MsgPrompt(this, adpLeave.ErrMsg); base.CloseDB(); return; }

                    DataTable dtBal = new DataTable();
                    strSQLSelect = "select LEAVE_CODE, SUM(TXENTITLE) AS BALANCE from EMP_LVTX where EMPCODE = '" + (sEmpNo + "").Replace("'", "''") + "' and LEAVE_CODE = '" + drLClass["CODE"].ToString().Trim().Replace("'", "''") + "' and YEAR = '" + (strYear + "").Replace("'", "''") + "' GROUP BY LEAVE_CODE";
                    if (!DbConn.OpenTable(strSQLSelect, ref dtBal)) { MsgBox.MsgPrompt(this, DbConn.ErrMsg); base.CloseDB(); return; }
                    if (dtBal.Rows.Count > 0)
                    {
                        // Only a sum of exactly 0 drops the type; any positive or negative balance
                        // keeps it.
                        if (dtBal.Rows[0]["LEAVE_CODE"].ToTrim() == drLClass["CODE"].ToTrim() && dtBal.Rows[0]["BALANCE"].ToDouble() == 0) bAdd = false;
                    }
                    dtBal.Clear();
                    dtBal.Dispose();
                }
                if (bAdd)
                {
                    ListItem liLC = new ListItem();
                    liLC.Value = drLClass["CODE"].ToString().Trim();
                    liLC.Text = drLClass["DESC"].ToString().Trim();
                    ddlLeaveCode.Items.Add(liLC);
                }
            }
        }
        /// <summary>
        /// Fills ddlDept only while it is visible. It starts with a blank entry, then adds each
        /// distinct non-empty department as 'CODE - DESC', ordered by code.
        /// </summary>
        private void FillDDLDepartment()
        {
            if (ddlDept.Visible)
            {
                ddlDept.Items.Clear();
                ddlDept.Items.Add("");
                String strSQLSelect = "select CODE,[DESC] from CODE where CATEGORY = 'DEP' and CODE <> '' and CODE is not null " +
                    "group by CODE,[DESC] order by CODE,[DESC]";
                Boolean result = DbConn.OpenTable(strSQLSelect, "dtCode");
                DataTable dt = DbConn.dbDataSet.Tables["dtCode"];
                if (!result) { MsgBox.MsgPrompt(this, DbConn.ErrMsg); base.CloseDB(); return; }
                foreach (DataRow dr in dt.Rows)
                {
                    ListItem li = new ListItem();
                    li.Value = dr["CODE"].ToString().Trim();
                    li.Text = dr["CODE"].ToString().Trim() + " - " + dr["DESC"].ToString().Trim();
                    ddlDept.Items.Add(li);
                }
            }
        }
        /// <summary>
        /// Searches the cached objLeave list in order. It returns true when any item with this code
        /// has NoStinIn = '1', and false when the code is absent or the cache is empty.
        /// </summary>
        private Boolean GetNoStinInRequired(String sLeaveCode)
        {
            Boolean bResult = false;
            foreach (LeaveAdapter.LeaveItem objItem in objLeave)
            if (objItem.Code == sLeaveCode && objItem.NoStinIn == "1") { bResult = true; break; }
            return bResult;
        }
        /// <summary>
        /// Rebuilds the objLeave cache from the leave-class table for the current company and
        /// scheme labels. The cache is cleared first, so a failed lookup leaves it empty.
        /// </summary>
        private void GetLeaveList()
        {
            objLeave.Clear();
            DataTable dtLeaveClass = new DataTable();
            Int32 rows = 0;
            objLeaveClass.Company = lblEntpCategory1.Text;
            objLeaveClass.LeaveScheme = lblEntpCategory2.Text;
            objLeaveClass.LeaveCode = "";
            objLeaveClass.Field = " CODE,[DESC],VAR_BUDGET,METHOD ";
            if (!adpLeave.GetDRCode(ref DbConn, ref dtLeaveClass, objLeaveClass, ref rows))
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                base.CloseDB();
                return;
            }
            foreach (DataRow drLClass in dtLeaveClass.Rows) objLeave.AddItem(drLClass["CODE"].ToString().Trim(), drLClass["DESC"].ToString().Trim(),
                drLClass["VAR_BUDGET"].ToString().Trim(), drLClass["METHOD"].ToString().Trim());
        }
        /// <summary>
        /// Reads the eLeave setting named after the leave code plus '_decytd' (for 'AL',
        /// 'AL_decytd'). It returns true only when VALUE is '1'; a missing setting or failed query
        /// gives false.
        /// </summary>
        protected Boolean GetLastPeriodEntitlement(String sLeaveCode)
        {
            Boolean sResult = false;
            String sloadAllotment = String.Empty;

            if (adpParameter.OpenTableParameterByParam(ref DbConn, false, "E_SETUP0", "eLeave", sLeaveCode + "_decytd") &&
                DbConn.dbDataSet.Tables["E_SETUP0"].Rows.Count > 0)
                sloadAllotment = DbConn.dbDataSet.Tables["E_SETUP0"].Rows[0]["VALUE"].ToString().Trim();

            if (sloadAllotment == "1") sResult = true;
            return sResult;
        }
        /// <summary>
        /// Rebinding the grid needs an open connection, so BindData runs between OpenDB and
        /// CloseDB.
        /// </summary>
        protected void chkRecommend_CheckedChanged(object sender, EventArgs e)
        {
            base.OpenDB();
            BindData();
            base.CloseDB();
        }
        /// <summary>
        /// Replaces the session record for an employee. It first deletes any SessionId row in this
        /// subcategory held by the employee or carrying this session id, then inserts the new pair
        /// with sParam as MEMO. Deleting first keeps this call from leaving either value on two
        /// rows. It returns false after a prompt if either statement fails.
        /// </summary>
        private Boolean StoreSessionId(String sEmpNo, String sSessionId, String sCategory, String sParam)
        {
            String sSQL = "delete from E_SETUP0 where (PARAM = '" + (sEmpNo + "").Replace("'", "''") + "' or VALUE = '" + (sSessionId + "").Replace("'", "''") + "') and CATEGORY = 'SessionId' and SUB_CATEGORY = '" + (sCategory + "").Replace("'", "''") + "'";
            Boolean result1 = DbConn.ExecuteNonQuery(sSQL, false);
            if (result1 == false) { MsgBox.MsgPrompt(this, DbConn.ErrMsg); base.CloseDB(); return false; }

            sSQL = "insert into E_SETUP0 (PARAM,CATEGORY,SUB_CATEGORY,VALUE,MEMO) values ('" + (sEmpNo + "").Replace("'", "''") + "','SessionId','" + (sCategory + "").Replace("'", "''") + "','" + (sSessionId + "").Replace("'", "''") + "','" + (sParam + "").Replace("'", "''") + "')";
            result1 = DbConn.ExecuteNonQuery(sSQL, false);
            if (result1 == false) { MsgBox.MsgPrompt(this, DbConn.ErrMsg); base.CloseDB(); return false; }

            return true;
        }
        /// <summary>
        /// Packs the single-record labels into the fixed 30-slot array passed to UpdateStatus. The
        /// slots are id, employee, leave code, start and end dates, approve and cancel flags, five
        /// supervisor codes, the reason, fifteen STIN labels, then lblHrRec and lblApproved. Each
        /// value's meaning depends on its slot position.
        /// </summary>
        private void UpdateStatusOnSingleRecord(String sStatus)
        {
            base.OpenDB();

            String[] sParam = new String[30];
            // Every slot starts as an empty string, so UpdateStatus never sees a null entry.
            for (int i = 0; i < 30; i++) sParam[i] = String.Empty;
            sParam[0] = lblId.Text;
            sParam[1] = lblEmpNo.Text;
            sParam[2] = lblLeaveCode.Text;
            sParam[3] = lblStartDate.Text;
            sParam[4] = lblEndDate.Text;
            sParam[5] = lblApproveFlag.Text;
            sParam[6] = lblCancelFlag.Text;
            sParam[7] = lblSupervisorCode.Text;
            sParam[8] = lblSupervisorCode2.Text;
            sParam[9] = lblSupervisorCode3.Text;
            sParam[10] = lblSupervisorCode4.Text;
            sParam[11] = lblSupervisorCode5.Text;
            sParam[12] = txtReason2.Text.ToTrim();
            // stin
            sParam[13] = lblStin1_1.Text;
            // Slots 13 to 17, 18 to 22 and 23 to 27 hold the _1, _2 and _3 label sets, each
            // ordered by level 1 to 5.
            sParam[14] = lblStin2_1.Text;
            sParam[15] = lblStin3_1.Text;
            sParam[16] = lblStin4_1.Text;
            sParam[17] = lblStin5_1.Text;
            sParam[18] = lblStin1_2.Text;
            sParam[19] = lblStin2_2.Text;
            sParam[20] = lblStin3_2.Text;
            sParam[21] = lblStin4_2.Text;
            sParam[22] = lblStin5_2.Text;
            sParam[23] = lblStin1_3.Text;
            sParam[24] = lblStin2_3.Text;
            sParam[25] = lblStin3_3.Text;
            sParam[26] = lblStin4_3.Text;
            sParam[27] = lblStin5_3.Text;
            sParam[28] = lblHrRec.Text;
            sParam[29] = lblApproved.Text;

            if (!UpdateStatus(sStatus, sParam)) return;

            base.CloseDB();
        }
    }
}
