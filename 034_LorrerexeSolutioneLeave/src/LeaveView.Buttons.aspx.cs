/*
 * Button handlers for the leave view page. The leave-check handler loads the employee and leave
 * code and runs the leave handler's period, entitlement, transaction and taken-balance steps in
 * order, feeding each step's results to the next. It shows an entitlement summary, then builds a
 * SQL query for approved leave in the date range and binds it to DataGrid1. The two edit handlers
 * scan the UltraWebGrid for checked rows and redirect to an edit page when the row's status, role
 * flags and child-care link allow it. The approve, reject and add handlers pass work to a status
 * updater or to the apply page.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Class;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.Engine.Leave;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.Engine.Leave.Data;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Adapter;

namespace Lorrerex.eSolution.eLeave
{
    public partial class LeaveView : ELeaveBasePage
    {
        /// <summary>
        /// Called on the check-leave action; every lookup failure copies the adapter's or handler's
        /// ErrMsg and returns before anything is added to the page or grid.
        /// </summary>
        protected void btnCheckLeave_Click(object sender, EventArgs e)
        {   
            // Both dates come from hidden fields and are reused below for the check date, the SQL
            // range and the result caption.
            var StartDate = DateUtil.GetDateStr(this.lblChkLvStartDate.Value);
            var EndDate = DateUtil.GetDateStr(this.lblChkLvEndDate.Value);

            Leave_Handler handler = new Leave_Handler();
            LvCodeAdapter lvCodeAdp = new LvCodeAdapter();
            EmployeeAdapter employeeAdp = new EmployeeAdapter();
            EmpEntAdapter empEntAdp = new EmpEntAdapter();

            // Get Token 
            TokenItem tkItem = new TokenItem();
            // Every adapter and handler call below takes this token, so it is filled first.
            adpLeave.GetTokenItem(ref tkItem);

            // Misc.
            MiscItem itemMisc = new MiscItem();
            LvCodeItem itemLvCode = new LvCodeItem();
            EmployeeItem itemEmp = new EmployeeItem();
            List<EmpLvtxItem> listEmpLvtx = new List<EmpLvtxItem>();

            // Get Employee Data
            itemMisc.EmpNo = this.lblChkLvEmpNo.Value;
            // The employee record fetched here supplies EmpNo and DepartmentCode for everything
            // that follows.
            if (!employeeAdp.GetEmployeeData(itemMisc, tkItem, ref itemEmp))
            {
                this.ErrMsg = employeeAdp.ErrMsg;
                return;
            }

            // Get Leave Code
            itemMisc = new MiscItem();
            itemMisc.LeaveCode = this.lblChkLvLeaveCode.Value;
            DataTable dtLvCode = new DataTable();
            // With no matching row, itemLvCode stays an empty new item, and its Code is then
            // passed on as it stands.
            if (!lvCodeAdp.GetEntpQuery(itemMisc, tkItem, itemEmp, ref dtLvCode))
            {
                this.ErrMsg = lvCodeAdp.ErrMsg;
                return;
            }
            if (dtLvCode.Rows.Count > 0)
                itemLvCode = TableConverter.ToClass<LvCodeItem>(dtLvCode);
            dtLvCode.Clear();
            dtLvCode.Dispose();

            string paramFinPeriod = LoginSession.Year;
            string paramCurrentMonth = LoginSession.Month;
            string paramCurrentYearStart = LoginSession.Year + "-01-01";
            string paramCurrentYearEnd = LoginSession.Year + "-12-31";
            // The default check date is the 1st of the session month in the session year, e.g.
            // session month 3 gives the 1st of March. Convert.ToInt16 throws if either session
            // value is not numeric.
            DateTime pCheckDate = new DateTime(Convert.ToInt16(paramFinPeriod), Convert.ToInt16(paramCurrentMonth), 1);

            // A valid start date replaces the default, so the period lookups use the first day
            // being checked.
            if (Lorrerex.DataUtil.Misc.IsDateTime(StartDate))
                pCheckDate = Convert.ToDateTime(StartDate);

            itemMisc = new MiscItem();
            itemMisc.Date = pCheckDate.ToShortDateString();
            // The four period strings are passed by ref and come back set from the check date.
            // Later steps read the updated values, so this call must come first.
            if (!handler.GetYearMonth(ref paramFinPeriod, ref paramCurrentMonth, ref paramCurrentYearStart, ref paramCurrentYearEnd, itemMisc, tkItem, itemLvCode, itemEmp))
            {
                this.ErrMsg = handler.ErrMsg;
                return;
            }

            // Get Entitlement Month
            if (!handler.GetEntMonth(ref paramCurrentMonth, itemMisc, tkItem, itemLvCode, itemEmp))
            {
                this.ErrMsg = handler.ErrMsg;
                return;
            }

            // Get LvtxItem
            if (!handler.GetListItemEmpLvtx(ref listEmpLvtx, itemEmp.EmpNo, itemLvCode.Code, paramFinPeriod))
            {
                this.ErrMsg = handler.ErrMsg;
                return;
            }

            // Get Taken Leave
            double paramTaken = 0f; double paramBlock = 0f;
            itemMisc = new MiscItem();
            
            // A fresh MiscItem carries the date, resolved year and entitlement month into the
            // taken-balance calculation.
            itemMisc.Date = pCheckDate.ToShortDateString();
            itemMisc.Year = paramFinPeriod;
            itemMisc.Month = paramCurrentMonth;
            // paramTaken and paramBlock start at 0 and are filled by ref from the transaction
            // list.
            if (!handler.GetTakenBalance(listEmpLvtx, itemMisc, tkItem, itemLvCode, itemEmp, ref paramTaken, ref paramBlock))
            {
                this.ErrMsg = handler.ErrMsg;
                return;
            }
            
            // Get Balance Query
            Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter paramQuery = new Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Parameter();
            // Selects the entitlement figures for one employee, one leave code and one financial
            // period.
            paramQuery.Field = Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Field.GROUP_ALL;
            paramQuery.Query.EmpNo = itemEmp.EmpNo;
            paramQuery.Query.LeaveCode = itemLvCode.Code;
            paramQuery.Query.FinPeriod = paramFinPeriod;

            DataTable dtEmpEnt = new DataTable();
            if (!empEntAdp.Open(ref dtEmpEnt, paramQuery))
            {
                this.ErrMsg = empEntAdp.ErrMsg;
                return;
            }

            // This sentinel is what GetLblEntInfo receives when no entitlement row comes back;
            // otherwise the first row's AVAIL and CURRENT columns replace it.
            double paramBalance = -999.999;
            double paramAvailable = -999.999;
            if (dtEmpEnt.Rows.Count > 0)
            {
                if (dtEmpEnt.Rows[0]["AVAIL"] != null)
                    paramAvailable = dtEmpEnt.Rows[0]["AVAIL"].ToDouble();
                if (dtEmpEnt.Rows[0]["CURRENT"] != null)
                    paramBalance = dtEmpEnt.Rows[0]["CURRENT"].ToDouble();
            }

            paramQuery = null;
            dtEmpEnt.Clear();
            dtEmpEnt.Dispose();
            string pLblEntInfo = "";
            // Builds the entitlement summary markup from the available, current, taken and blocked
            // figures and the entitlement month.
            if (!handler.GetLblEntInfo(listEmpLvtx, tkItem, paramAvailable, paramBalance, paramTaken, paramBlock, paramCurrentMonth, ref pLblEntInfo))
            {
                this.ErrMsg = handler.ErrMsg;
                return;
            }
            // The summary goes into the panel as a new Label on each click, so it shows only on
            // the page rendered for this postback.
            Label lblTableResult = new Label();
            lblTableResult.Text = pLblEntInfo;
            this.pnlLeaveInfoChkLv.Controls.Add(lblTableResult);

            listEmpLvtx = null;

            string sqlSELECT = "";
            lblCheckLeave.Text = "Result of leave checking on date between " + StartDate + " - " + EndDate;
            // Leave transactions are left-joined to employee names and to the application row for
            // the applied and approved dates. The WHERE clause is appended below, so this string
            // ends with "WHERE ".
            sqlSELECT = "select [DATE] as Date,EMP_NAME as Name,LEAV_TRX.LEAVE_CODE as Leave, LEAV_TRX.DAY as Day, AM_PM as AmPm, EMPLEAVE.SEND_DATE AS [Applied On], EMPLEAVE.APPROVED_DATE AS [Approved On] from LEAV_TRX LEFT join EMPLOYEE on LEAV_TRX.EMPCODE = EMPLOYEE.EMP_NO LEFT JOIN EMPLEAVE ON EMPLEAVE.ID = LEAV_TRX.ID WHERE ";
            // In supervisor mode the rows are those in the date range where the logged-in employee
            // is any of the five supervisor codes, or any code is in the supervisor group. The
            // outer parenthesis opened here is closed with the approval filter.
            if (ELeaveSession.ChkLvBySup == "1")
            {
                sqlSELECT = sqlSELECT + " [DATE] >= '" + SqlEsc(DateUtil.GetAdsDate(StartDate)) + "' and [DATE] <= '" + SqlEsc(DateUtil.GetAdsDate(EndDate)) + "' and ";
                sqlSELECT = sqlSELECT + " ((EMPLEAVE.SUPERVISOR_CODE = '" + SqlEsc(LoginSession.EmpNo) + "' or EMPLEAVE.SUPERVISOR_CODE2 = '" + SqlEsc(LoginSession.EmpNo) + "' or EMPLEAVE.SUPERVISOR_CODE3 = '" + SqlEsc(LoginSession.EmpNo) + "' or EMPLEAVE.SUPERVISOR_CODE4 = '" + SqlEsc(LoginSession.EmpNo) + "' or EMPLEAVE.SUPERVISOR_CODE5 = '" + SqlEsc(LoginSession.EmpNo) + "') ";
                // The group is a comma list turned into a quoted IN list, e.g. A,B becomes 'A','B'
                // after quote-doubling.
                if ((LoginSession.EmpSupGrp != ""))
                    sqlSELECT = sqlSELECT + " or (EMPLEAVE.SUPERVISOR_CODE IN ( '" + SqlEsc(LoginSession.EmpSupGrp).Replace(",", "','") + "' ) or EMPLEAVE.SUPERVISOR_CODE2 IN ( '" + SqlEsc(LoginSession.EmpSupGrp).Replace(",", "','") + "' ) or EMPLEAVE.SUPERVISOR_CODE3 IN ( '" + SqlEsc(LoginSession.EmpSupGrp).Replace(",", "','") + "' ) or EMPLEAVE.SUPERVISOR_CODE4 IN ( '" + SqlEsc(LoginSession.EmpSupGrp).Replace(",", "','") + "' ) or EMPLEAVE.SUPERVISOR_CODE5 IN ( '" + SqlEsc(LoginSession.EmpSupGrp).Replace(",", "','") + "' )) ";
                sqlSELECT = sqlSELECT + ") and APPROVED = 'Y' ";
            }
            else
            {
                // In the default mode the rows are approved leave in the range for the checked
                // employee's department, counting only rows with a positive day or hour value.
                sqlSELECT = sqlSELECT + " [DATE] >= '" + SqlEsc(DateUtil.GetAdsDate(StartDate)) + "' and [DATE] <= '" + SqlEsc(DateUtil.GetAdsDate(EndDate)) + "' and EMPLOYEE.DEPARTMENT_CODE = '" + SqlEsc(itemEmp.DepartmentCode) + "' and APPROVED = 'Y' and (LEAV_TRX.DAY > 0 or LEAV_TRX.HOUR > 0) ";
            }

            // Only admin users on company version 1 get the defined query, the user access query
            // and the company list ANDed on.
            if (LoginSession.CoVersion == "1" && LoginSession.ELeaveAccess == "admin")
            {
                if (!string.IsNullOrEmpty(ELeaveSession.DefineQuery))
                    sqlSELECT = sqlSELECT + " AND " + new QueryAdapter().GetSubQuery(ref DbConn, ELeaveSession.DefineQuery);
                if (!string.IsNullOrEmpty(ELeaveSession.UserACQuery))
                    sqlSELECT = sqlSELECT + " AND " + new QueryAdapter().GetSubQuery(ref DbConn, "PQUERY", ELeaveSession.UserACQuery);

                if (!string.IsNullOrEmpty(ELeaveSession.AccessCompany))
                    sqlSELECT = sqlSELECT + " AND COMPANY_CODE in ('" + SqlEsc(ELeaveSession.AccessCompany).Replace(",", "','") + "')";
            }

            sqlSELECT += " order by [DATE],EMP_NAME";

            // The connection is opened just for the fill below and closed after binding.
            base.OpenDB();

            DataTable dt = new DataTable();
            DbConn.FillTable(sqlSELECT, false, ref dt);
            this.DataGrid1.DataSource = dt;
            this.DataGrid1.DataBind();
            // Items.Count is read after DataBind, so zero means the query returned no rows and the
            // caption gets the no-staff suffix.
            if (this.DataGrid1.Items.Count == 0)
                this.lblCheckLeave.Text += ": There is no staff on leave.";

            base.CloseDB();


            tkItem = null;
            itemEmp = null;
            itemLvCode = null;
            itemMisc = null;
            
            // Queues a client call to PromptAddValue when the page loads after this postback.
            ClientScript.RegisterStartupScript(typeof (LeaveScheme), "On_Load", "<script>PromptAddValue()</script>");

        }

        /// <summary>
        /// Called on the edit-details action: each checked row must be pending, and the leave
        /// code's METHOD decides whether the details edit page opens.
        /// </summary>
        protected void btnEditDetails_Click(object sender, System.EventArgs e)
        {
            string SelectedRecords = string.Empty;

            int iCountSelected = 0;

            // Every row is visited, and a checked one counts toward the selection total.
            // Response.Redirect(string) ends the response, so the first row that passes all checks
            // is the one opened.
            for (int i = 0; i <= this.UltraWebGrid1.Rows.Count - 1; i++)
            {
                // The checkbox sits in a templated column, so it is reached through the column's
                // cell item for the row index rather than through the row.
                Infragistics.WebUI.UltraWebGrid.TemplatedColumn templatedColumn = (Infragistics.WebUI.UltraWebGrid.TemplatedColumn)this.UltraWebGrid1.Columns.FromKey("colSelect");
                Infragistics.WebUI.UltraWebGrid.CellItem cli = (Infragistics.WebUI.UltraWebGrid.CellItem)templatedColumn.CellItems[i];
                CheckBox chk = cli.FindControl("chkSelect") as CheckBox;
                SelectedRecords = string.Empty;
                if ((chk != null) && chk.Checked)
                    SelectedRecords = "true";
                if (SelectedRecords == "true")
                {
                    iCountSelected++;
                    // The column key is spelled APRROVED here and in the main edit handler.
                    if (this.UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Pending")
                    {
                        // One company code takes a different rule: only METHOD "H" codes go on,
                        // and it reads only METHOD.
                        if (LoginSession.Company == "CSPL")
                        {
                            // The connection is opened once for each checked pending row; the only
                            // close on success is at the end of the handler.
                            base.OpenDB();
                            string pLeavSchm = "";
                            DataTable dtEditDetails = new System.Data.DataTable();
                            int pRecCount = 0;
                            objLeaveClass.Company = this.lblEntpCategory1.Text;
                            objLeaveClass.LeaveScheme = this.lblEntpCategory2.Text;
                            objLeaveClass.LeaveCode = this.UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim();

                            objLeaveClass.Field = " METHOD ";
                            if (!adpLeave.GetDRCode(ref DbConn, ref dtEditDetails, objLeaveClass, ref pRecCount))
                            {
                                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                                base.CloseDB();
                                return;
                            }
                            if (dtEditDetails.Rows.Count > 0)
                            {
                                DataRow Row = dtEditDetails.Rows[0];
                                pLeavSchm = Row["METHOD"].ToString();
                            }

                            // A row with a CANNUID value is linked to a child care record and is
                            // refused; an empty one redirects using the AUTOINC id.
                            if (pLeavSchm == "H")
                                if (this.UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text == null ||
                                    this.UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text.ToTrim() == "")
                                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveEditDetails.aspx?modify=1&id=" + this.UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim());
                                else
                                    MsgBox.MsgPrompt(this, "Edit denied! This record has a linkage with child care leave record.");
                            else
                                MsgBox.MsgPrompt(this, "Only ANNUAL leave and CHILD CARE leave are able to edit the details.");
                        }
                        else
                        {
                            base.OpenDB();
                            string pMethod = "";
                            string pDesc = "";
                            DataTable dtEditDetails = new System.Data.DataTable();
                            int pRecCount = 0;
                            objLeaveClass.Company = this.lblEntpCategory1.Text;
                            objLeaveClass.LeaveScheme = this.lblEntpCategory2.Text;
                            objLeaveClass.LeaveCode = this.UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim();

                            // DESC is bracketed because it is a SQL keyword; it is read only to
                            // name the leave in the denial message.
                            objLeaveClass.Field = " METHOD,[DESC] ";
                            if (!adpLeave.GetDRCode(ref DbConn, ref dtEditDetails, objLeaveClass, ref pRecCount))
                            {
                                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                                base.CloseDB();
                                return;
                            }
                            if (dtEditDetails.Rows.Count > 0)
                            {
                                DataRow Row = dtEditDetails.Rows[0];
                                pMethod = Row["METHOD"].ToString().Trim();
                                pDesc = Row["DESC"].ToString().Trim();
                            }

                            // For other companies, codes whose METHOD is "H" are refused here,
                            // which is the reverse of the branch above.
                            if (pMethod == "H")
                            {
                                MsgBox.MsgPrompt(this, "Edit details denied for " + pDesc + " leave because it is in hours unit.");
                                base.CloseDB();
                                return;
                            }

                            if (this.UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text == null ||
                                this.UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text.ToTrim() == "")
                                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveEditDetails.aspx?modify=1&id=" + this.UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim());
                            else
                                MsgBox.MsgPrompt(this, "Edit denied! This record has a linkage with child care leave record.");
                        }
                    }
                    else
                        MsgBox.MsgPrompt(this, "Resubmit is only allowed for " + ELeaveSession.PendingText.ToLower() + " Leave.");
                }
            }
            // The prompt shows only when the grid has rows but none was checked; an empty grid
            // gives no message.
            if ((iCountSelected == 0) && (this.UltraWebGrid1.Rows.Count > 0))
                MsgBox.MsgPrompt(this, "Please select 1 record to change detail.");

            base.CloseDB();

        }

        /// <summary>
        /// Called on the main edit action: a checked row becomes editable if any of four
        /// independent rules grants it, then opens the apply page in edit mode.
        /// </summary>
        protected void btnEditMain_Click(object sender, System.EventArgs e)
        {
            string SelectedRecords = string.Empty;
            bool Editable = false;

            int iCountSelected = 0;
            for (int i = 0; i <= this.UltraWebGrid1.Rows.Count - 1; i++)
            {
                Infragistics.WebUI.UltraWebGrid.TemplatedColumn templatedColumn = (Infragistics.WebUI.UltraWebGrid.TemplatedColumn)this.UltraWebGrid1.Columns.FromKey("colSelect");
                Infragistics.WebUI.UltraWebGrid.CellItem cli = (Infragistics.WebUI.UltraWebGrid.CellItem)templatedColumn.CellItems[i];
                CheckBox chk = cli.FindControl("chkSelect") as CheckBox;

                SelectedRecords = string.Empty;
                if ((chk != null) && chk.Checked)
                    SelectedRecords = "true";

                if (SelectedRecords == "true")
                {
                    iCountSelected++;
                    // Reset per row so one row's permission does not carry over to the next.
                    Editable = false;

                    // With advance edit set to "2", a supervisor may edit a recommended record.
                    if (ELeaveSession.AdvanceEdit == "2")
                    {
                        if (this.UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim() == "Recommended")
                        {
                            if (LoginSession.ELeaveAccess == "sup")
                                Editable = true;
                        }
                    }

                    // Contains rather than equality, so any status text holding "Pending"
                    // qualifies, provided no cancel flag is set.
                    if (this.UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.ToTrim().Contains("Pending"))
                        if (this.UltraWebGrid1.Rows[i].Cells.FromKey("CANCEL_FLAG").Text == null ||
                            this.UltraWebGrid1.Rows[i].Cells.FromKey("CANCEL_FLAG").Text.ToTrim() == "")
                            Editable = true;

                    if (ELeaveSession.EditBySa == "1")
                        if (LoginSession.ELeaveAccess == "sa")
                            Editable = true;

                    // The ADMIN check upper-cases EmpNo, but ADMINISTRATOR is compared exactly.
                    if (ELeaveSession.EditByAdm == "1")
                        if ((LoginSession.EmpNo.ToUpper() == "ADMIN") ||
                           (LoginSession.EmpNo == "ADMINISTRATOR") ||
                           (LoginSession.ELeaveAccess == "admin") ||
                            LoginSession.IsProfileAdmin == "1") 
                            Editable = true;

                    // Even an editable row is refused when linked to a child care record through
                    // CANNUID.
                    if (Editable)
                    {
                        if (this.UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text == null ||
                            this.UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text.ToTrim() == "")
                        {
                            // An approver's edit goes on as supervisor: taken only where the user holds that role (the flags the left menu shows the supervisor's panel by).
                            if (Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve"
                                && (LoginSession.IsSup == "1" || LoginSession.IsLeaveSup == "1" || LoginSession.IsCoverDutyOfficer == "1" || LoginSession.IsHR == "1" || LoginSession.IsAssignSup != ""
                                || LoginSession.IsSwapSup == "1" || ELeaveSession.IsCertSup == "1" || LoginSession.CrossDatabase == "Yes"
                                || (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1") && ELeaveSession.AdmAppBehalf == "1"))
                                LoginSession.ELeaveAccess = "sup";
                            
                            // Redirects to the apply page with the employee, leave code and record
                            // id. Redirect ends the response, so at most one row is opened.
                            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?emp_no=" + this.UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.ToTrim()
                                + "&leave_code=" + this.UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.ToTrim()
                                + "&id=" + this.UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.ToTrim());
                        }
                        else
                            MsgBox.MsgPrompt(this, "Edit denied! This record has a linkage with child care leave record.");
                    }
                    else
                        MsgBox.MsgPrompt(this, "Resubmit is only allowed for " + ELeaveSession.PendingText.ToLower() + " Leave.");
                }
            }

            // The verb in the no-selection prompt defaults to "modify" unless the session supplies
            // another word.
            var varResubmit = "modify";
            if (ELeaveSession.EditMain != "")
                varResubmit = ELeaveSession.EditMain;

            if ((iCountSelected == 0) && (this.UltraWebGrid1.Rows.Count > 0))
                MsgBox.MsgPrompt(this, "Please select 1 record to " + varResubmit + ".");
        }

        protected void btnApprove_Click(object sender, EventArgs e)
        {
            // Approval is passed to the shared status updater with status "Y" and the button's
            // name.
            this.UpdateStatusOnRecords("Y", "btnApprove");  
        }

        protected void btnReject_Click(object sender, EventArgs e)
        {
            // When rejection reasons are required, an empty or blank reason stops the handler
            // before any record changes.
            if (ELeaveSession.RejectReason == "1" && this.txtReason.Text.ToTrim() == "")
            {
                MsgBox.MsgPrompt(this, "Please enter the reason for rejection!");
                return;
            }
            
            this.UpdateStatusOnRecords("N", "btnReject");

            // The reason box is cleared only after the update call returns.
            this.txtReason.Text = "";            
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            // Sets the session page name before leaving, then opens the apply page for the
            // selected employee and the leave code chosen in the dropdown.
            LoginSession.Page = "Apply Leave";
            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?emp_no=" + this.Selected_Emp + "&leave_code=" + this.ddlLeaveCode.SelectedValue.Trim());
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null returns null.
        /// </summary>
        private static string SqlEsc(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
