/*
 * Shows and maintains one employee's leave adjustment rows in an editable grid: the page picks an
 * employee, either from a search control or from company, scheme and employee dropdowns, and a
 * leave code filter, then loads the matching rows through AdjustmentAdapter. Adding a row appends
 * a blank row to the loaded table and opens it for editing; updating validates the row, then
 * inserts or updates it depending on whether it has an ID; deleting removes it by ID. After every
 * save or delete, LeaveRecalculation runs for the employee, leave code and year of the leave date,
 * and, when adjustment mail is enabled, an HTML email describing the change goes to the employee.
 * Each database step is wrapped in OpenDB and CloseDB on the shared DbConn, and adapter failures
 * are reported through ErrMsg, lblErrorMsg or a message box. The selected employee is always read
 * through the EmpNo property, so it follows whichever selector is visible.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.Engine.Leave;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Adapter;

namespace Lorrerex.eSolution.eLeave
{
    public partial class  LeaveAdjustment : Lorrerex.eSolution.eLeave.ELeaveBasePage
    {
        /// <summary>
        /// One adapter per page instance, all working through the inherited DbConn that the caller
        /// must open first with OpenDB.
        /// </summary>
        private AdjustmentAdapter  adpAdjustment = new AdjustmentAdapter();
        private CodeAdapter adpCode = new CodeAdapter();
        private LeaveAdapter adpLeave = new LeaveAdapter();
        private EmpAdapter adpEmp = new EmpAdapter();
        /// <summary>
        /// Carries the company, scheme and leave code filter from one adapter call to the next
        /// within a single request; it is a plain field, so it starts empty on every postback and
        /// each handler fills it again before use.
        /// </summary>
        private LeaveClass objLeaveClass = new LeaveClass();
        /// <summary>
        /// Totals of the LVDAY and LVHOUR columns for the rows being bound; they are set before
        /// DataBind so that GetTotalLvDay and GetTotalLvHour return the current sums while the grid
        /// binds.
        /// </summary>
        private double dTotalLvDay = 0,dTotalLvHour=0;        
        /// <summary>
        /// Key under which GetLeaveCodeTable caches the leave code table in ViewState.
        /// </summary>
        private string sViewstateLeaveCodeTable = "ViewstateLeaveCodeTable";

        /// <summary>
        /// Cell positions inside a grid row, used with FindControl to reach the template controls;
        /// they must match the column order of clGridView, and Columns[3], [8] and [9] hidden in
        /// Page_Load are the leave code, approval and remarks cells.
        /// </summary>
        private int iEmpNoIndex = 1,iType=2,iLeaveCodeIndex = 3, iLeaveDateIndex = 4, 
                iExpiredDateIndex = 5, iLvDayIndex = 6, iLvHourIndex = 7,
                iApprovalIndex = 8, iRemarksIndex = 9,iIDIndex=10;
    
        /// <summary>
        /// Sets up the selectors on every request, and on the first request binds the cascade
        /// company, scheme, employee, leave code and then the grid, stopping with ErrMsg set at the
        /// first adapter failure.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // Clears any message left from the previous request so only errors from this request
            // show.
            lblErrorMsg.Text = "";            
           
            // Runs on every request, not only the first, because EmpNo decides between
            // EmployeeList1 and ddlEmp by EmployeeList1.Visible; "1" selects the search control
            // mode and hides the company and scheme rows.
            if (ELeaveSession.EmpSearch == "1")
            {
                trEntpSetup.Visible = false;
                trEntpSetup2.Visible = false;
                EmployeeList1.Visible = true;
                ibtnEmpSearch.Visible = true;
                ddlEmp.Visible = false;
                            
            }
            else
            {
                trEntpSetup.Visible = true;
                trEntpSetup2.Visible = true;
                EmployeeList1.Visible = false;
                ibtnEmpSearch.Visible = false;
                ddlEmp.Visible = true;
            }

            if (!Page.IsPostBack)
            {
                // With no enterprise in the login session, the leave code, approval and remarks
                // columns are hidden.
                if (LoginSession.Enterprise == "")
                {
                    clGridView.Columns[3].Visible = false;
                    clGridView.Columns[8].Visible = false; //clsApproval 
                    clGridView.Columns[9].Visible = false; //clsRemarks 
                }
                
                if (ELeaveSession.EmpSearch != "1")
                {
                    // The adapter sets the visibility and enabled state of the company and scheme
                    // controls, which the steps below test through ddlCompany.Visible,
                    // ddlCompany.Enabled and ddlScheme.Visible.
                    adpLeave.HideUnhideForEnterprise( ref trEntpSetup,ref trEntpSetup2,
                                                        ref lblComp, ref lblScheme, 
                                                        ref ddlCompany,ref ddlScheme);
                }                                
                
                OpenDB();
            
                // The company list is only loaded when the control is both visible and enabled;
                // otherwise it is left empty and Company below reads an empty selection.
                if (ddlCompany.Visible)
                {
                    ddlCompany.Items.Clear();
                    if (ddlCompany.Enabled)
                    {
                        if (!adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany))
                        {
                            ErrMsg = adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }
                        // Starts with the empty-valued item selected, so the scheme and employee
                        // lists below are bound with an empty company.
                        ddlCompany.SelectedValue = "";
                    }
                }

                // The company chosen here feeds BindLeaveScheme, and the scheme chosen next feeds
                // the employee and leave code lists, so this order must be kept.
                objLeaveClass.Company = ddlCompany.SelectedValue;

                if (ddlScheme.Visible)
                {
                    if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }
                }

                objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;

                
                // In search mode, the company and scheme come from the selected employee's own
                // record and override whatever the dropdowns held; if no record is found they keep
                // the dropdown values.
                if (EmployeeList1.Visible)
                {
                    EmployeeList1.BindEmpInfo(ref DbConn);

                    
                    DataTable dtEmpInfo = new DataTable();

                    if (!adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, EmpNo,
                                "COMPANY_CODE,LEAVE_SCHEME", out dtEmpInfo))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }

                    if (dtEmpInfo.Rows.Count > 0)
                    {
                        objLeaveClass.Company = dtEmpInfo.Rows[0]["COMPANY_CODE"].ToString().Trim();
                        objLeaveClass.LeaveScheme = dtEmpInfo.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
                    }

                    dtEmpInfo.Dispose();
                }
                else if (LoginSession.Enterprise == "" && LoginSession.IsSup == "1"
                    && DataUtil.Str.Contains(ELeaveSession.SupAdjust, LoginSession.EmpNo, ','))
                {
                    // The connection is closed while EmployeeAdapter builds the list from the
                    // token and reopened at the end, so BindDDLLeaveCode below runs on an open
                    // connection; the early returns leave it closed.
                    CloseDB();              

                    EmployeeAdapter engEmpAdapter = new EmployeeAdapter();

                    TokenItem objTokenItem = new TokenItem();   
                    adpLeave.GetTokenItem(ref objTokenItem);

                    DataTable dtEmp = new DataTable();

                    if (!engEmpAdapter.GetDefaultEmployeeListByRole(ref dtEmp, objTokenItem))
                    {
                        ErrMsg = engEmpAdapter.ErrMsg;
                        return;
                    }

                    foreach (DataRow drEmp in dtEmp.Rows)
                    {
                        // Adds one dropdown entry per returned employee; a failed add stops
                        // loading the rest of the page without a message.
                        if (!adpLeave.FillDDLEmployee(drEmp["EMP_NO"].ToString().Trim(),
                            drEmp["EMP_ALIAS"].ToString().Trim(),
                            drEmp["EMP_NAME"].ToString().Trim(), ref ddlEmp))
                        {
                            return;
                        }
                    }

                    dtEmp.Dispose();

                    OpenDB();
                }
                else 
                {
                    if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref ddlEmp))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }
                }

                // The session's adjustment leave code setting is passed to BindDDLLeaveCode
                // together with the company and scheme gathered above.
                objLeaveClass.ddlLeaveCode = ELeaveSession.AdjustLvCode;

                if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlCode))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

            	// Binds the grid for the employee and leave code that are selected after the
            	// dropdowns were filled, before the connection is closed.
            	BindData();
                
				CloseDB();
	        }
        }

        /// <summary>
        /// Fills ddlEmp from the full employee table, showing each entry as the name followed by
        /// the employee number in square brackets and keeping the number as the value.
        /// </summary>
        private void BindEmpList()
        {
            DataTable dtEmp = GetEmpTable();
            if (dtEmp != null)
            {
                ddlEmp.Items.Clear();
                foreach (DataRow dr in dtEmp.Rows)
                {
                    ddlEmp.Items.Add(new ListItem(dr["EMP_NAME"].ToString().Trim() + "[" + dr["EMP_NO"].ToString().Trim() + "]", dr["EMP_NO"].ToString().Trim()));
                }
            }
            dtEmp.Dispose();
        }

        /// <summary>
        /// Reloads the adjustment rows for the current EmpNo and LeaveCode and binds them; with no
        /// employee selected the grid is bound to nothing, and the totals then keep their starting
        /// value of 0.
        /// </summary>
        private void BindData()
        {
            string sErrMsg = string.Empty;
            if (EmpNo != "")
            {
                DataTable dtAdjustmentTable = GetAdjustmentTable(ref sErrMsg, EmpNo, LeaveCode);                

                if (dtAdjustmentTable != null && dtAdjustmentTable.Rows.Count > 0)
                {
                    // total day
                    object oLvDay = dtAdjustmentTable.Compute("SUM(LVDAY)", "");
                    // SUM over no rows, or over only null values, returns DBNull, which fails this
                    // check, so the total stays 0; for LVDAY values 1.5, 2.25 and -0.5 the sum is
                    // 3.25, and Math.Round keeps two decimals.
                    if (DataUtil.Misc.IsDouble(oLvDay))
                    {
                        dTotalLvDay = Math.Round(Convert.ToDouble(oLvDay), 2);
                    }

                    // total hour
                    object oLvHour = dtAdjustmentTable.Compute("SUM(LVHOUR)", "");
                    if (DataUtil.Misc.IsDouble(oLvHour))
                    {
                        dTotalLvHour = Math.Round(Convert.ToDouble(oLvHour), 2);
                    }
                }             

                // A load failure is shown, but the grid is still bound to whatever table came
                // back, which may be null.
                if(!string.IsNullOrEmpty(sErrMsg))
                    lblErrorMsg.Text = sErrMsg;
                    
                clGridView.DataSource = dtAdjustmentTable;
                clGridView.DataBind();
               
                dtAdjustmentTable.Dispose();
            }
            else
            {
                clGridView.DataSource = null;
                clGridView.DataBind();
            }
        }

        /// <summary>
        /// Exposes the day total computed by the last BindData or btnAdd_Click call in this
        /// request.
        /// </summary>
        public double GetTotalLvDay()
        {
            return dTotalLvDay;
        }

        /// <summary>
        /// Exposes the hour total computed by the last BindData or btnAdd_Click call in this
        /// request.
        /// </summary>
        public double GetTotalLvHour()
        {
            return dTotalLvHour;
        }

        protected void clGridView_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Leaving edit mode drops any unsaved row added by btnAdd_Click, because BindData
            // reloads only the stored rows.
            clGridView.EditIndex = -1;

            BindData();
        }

        protected void clGridView_RowCommand(object sender, GridViewCommandEventArgs e)
        {
           
        }
        
        /// <summary>
        /// Adjusts each data row as it binds: it fills and preselects the edit dropdowns, turns the
        /// type code into text, and normalises the day and hour numbers.
        /// </summary>
        protected void clGridView_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {  
                #region Leave Code
                // ddlLeaveCode exists only in the row being edited, so this block runs once per
                // bind and is skipped for display rows.
                DropDownList ddlGridLeaveCode = ((e.Row.Cells[iLeaveCodeIndex].FindControl("ddlLeaveCode")) as DropDownList);
                if (ddlGridLeaveCode != null)
                {
                    // The leave code list for the edited row is bound with the same company,
                    // scheme and leave code filter rules as ddlCode in Page_Load, worked out again
                    // because objLeaveClass is empty on a postback.
                    OpenDB();
                    
                    if (EmployeeList1.Visible)
                    {
                        DataTable dtEmpInfo = new DataTable();

                        if (!adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, EmpNo,
                                    "COMPANY_CODE,LEAVE_SCHEME", out dtEmpInfo))
                        {
                            ErrMsg = adpLeave.ErrMsg;
                            CloseDB();
                            return;
                        }

                        if (dtEmpInfo.Rows.Count > 0)
                        {
                            objLeaveClass.Company = dtEmpInfo.Rows[0]["COMPANY_CODE"].ToString().Trim();
                            objLeaveClass.LeaveScheme = dtEmpInfo.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
                        }

                        dtEmpInfo.Dispose();
                    }
                    else
                    {
                        objLeaveClass.Company = ddlCompany.SelectedValue;
                        objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
                    }

                    objLeaveClass.ddlLeaveCode = ELeaveSession.AdjustLvCode;

                    if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlGridLeaveCode))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }

                    CloseDB();

                    Label lblHidLeaveCode = ((e.Row.Cells[iLeaveCodeIndex].FindControl("lblHidLeaveCode")) as Label);
                    // An existing row keeps its stored leave code; when the page filter ddlCode
                    // has a value, the dropdown is locked so the edited row stays within the
                    // filtered code.
                    if (lblHidLeaveCode != null && lblHidLeaveCode.Text.Trim() != "")
                    {
                        if (ddlGridLeaveCode.Items.FindByValue(lblHidLeaveCode.Text.Trim()) != null)
                            ddlGridLeaveCode.Items.FindByValue(lblHidLeaveCode.Text.Trim()).Selected = true;                         

                        if(ddlCode.SelectedValue != "")
                            ddlGridLeaveCode.Enabled = false;
                    }
                    else if (ddlCode.SelectedValue != "")
                    {
                        if (ddlGridLeaveCode.Items.FindByValue(ddlCode.SelectedValue) != null)
                            ddlGridLeaveCode.Items.FindByValue(ddlCode.SelectedValue).Selected = true;

                        ddlGridLeaveCode.Enabled = false;
                    }
                }
                #endregion

                #region Type
                Label grLblType = ((e.Row.Cells[iType].FindControl("lblType")) as Label);
                if (grLblType != null)
                {
                    // Maps the stored type codes to text: 1 becomes Adjustment, 2 becomes B/F and
                    // 3 becomes Forfeit; any other value is shown as stored.
                    if (grLblType.Text.Trim() == "1")
                        grLblType.Text = "Adjustment";

                    if (grLblType.Text.Trim() == "2")
                        grLblType.Text = "B/F";

                    if (grLblType.Text.Trim() == "3")
                        grLblType.Text = "Forfeit";
                }

                // In edit mode, the stored type is kept in the hidden label and preselected in the
                // type dropdown if it is one of its values.
                DropDownList ddlGridType = ((e.Row.Cells[iType].FindControl("ddlType")) as DropDownList);
                if (ddlGridType != null)
                {                   
                    Label lblHidType = ((e.Row.Cells[iType].FindControl("lblHidType")) as Label);
                    if (lblHidType != null)
                    {
                        if (ddlGridType.Items.FindByValue(lblHidType.Text.Trim()) != null)
                            ddlGridType.Items.FindByValue(lblHidType.Text.Trim()).Selected = true;
                    }
                }
                #endregion

                #region Approval
                // Preselects the stored approval value in the edit dropdown in the same way; a
                // value not in the list leaves the dropdown's default.
                DropDownList ddlGridApproval = ((e.Row.Cells[iApprovalIndex].FindControl("ddlApproval")) as DropDownList);
                if (ddlGridApproval != null)
                {
                    Label lblHidApproval = ((e.Row.Cells[iApprovalIndex].FindControl("lblHidApproval")) as Label);
                    if (lblHidApproval != null)
                    {
                        if (ddlGridApproval.Items.FindByValue(lblHidApproval.Text.Trim()) != null)
                            ddlGridApproval.Items.FindByValue(lblHidApproval.Text.Trim()).Selected = true;
                    }
                }
                #endregion

                #region Day / Hour
                Label lblLvDay = ((e.Row.Cells[iLvDayIndex].FindControl("lblLvDay")) as Label);                
                Label lblLvHour = ((e.Row.Cells[iLvHourIndex].FindControl("lblLvHour"))as Label);

                if (lblLvDay != null)
                {
                    // Rewrites a numeric text through double, so "1.50" becomes "1.5"; text that
                    // is not a number is left as it is.
                    if (DataUtil.Misc.IsDouble(lblLvDay.Text))
                        lblLvDay.Text = Convert.ToDouble(lblLvDay.Text).ToString();
                }

                if (lblLvHour != null)
                {
                    if (DataUtil.Misc.IsDouble(lblLvHour.Text))
                        lblLvHour.Text = Convert.ToDouble(lblLvHour.Text).ToString();
                }
                #endregion                
            }
        }

        /// <summary>
        /// Deletes the stored row by the ID in its hidden label; rows without an ID, such as an
        /// unsaved added row, are ignored.
        /// </summary>
        protected void clGridView_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            Label lblID = ((clGridView.Rows[e.RowIndex].Cells[iIDIndex].FindControl("lblID")) as Label);
            if (lblID != null)
            {
                string sID = lblID.Text.Trim();
                if (!string.IsNullOrEmpty(sID))
                {
                    OpenDB();
                    
                    // The row's values are read from the display labels before the delete, because
                    // the recalculation and the email need them and the row is gone afterwards.
                    AdjustmentItem objAdjust = new AdjustmentItem();

                    bool bResult, bResult2;

                    // The row details: the recalculation below takes its leave code and year from
                    // objAdjust, the email (when adjustment mail is enabled) all of them.
                    {
                        objAdjust.EmpNo = EmpNo;

                        Label lblLeaveCode = ((clGridView.Rows[e.RowIndex].Cells[iLeaveCodeIndex].FindControl("lblLeaveCode")) as Label);
                        if (lblLeaveCode != null)
                        {
                            objAdjust.LeaveCode = lblLeaveCode.Text.Trim();
                        }

                        Label lblLeaveDate = ((clGridView.Rows[e.RowIndex].Cells[iLeaveDateIndex].FindControl("lblLeaveDate")) as Label);
                        // When the date text does not parse, LeaveDate keeps the AdjustmentItem
                        // default, and that default's year is what the recalculation below
                        // receives.
                        if (DataUtil.Misc.IsDateTime(lblLeaveDate.Text.Trim()))
                        {
                            objAdjust.LeaveDate = Convert.ToDateTime(lblLeaveDate.Text.Trim());
                        }

                        Label lblExpDate = ((clGridView.Rows[e.RowIndex].Cells[iExpiredDateIndex].FindControl("lblExpiredDate")) as Label);
                        if (DataUtil.Misc.IsDateTime(lblExpDate.Text.Trim()))
                        {
                            objAdjust.ExpiredDate = Convert.ToDateTime(lblExpDate.Text.Trim());
                        }

                        Label lblLvDay = ((clGridView.Rows[e.RowIndex].Cells[iLvDayIndex].FindControl("lblLvDay")) as Label);
                        if (lblLvDay != null && lblLvDay.Text.Trim().Length > 0)
                        {
                            objAdjust.LvDay = Convert.ToDouble(lblLvDay.Text.Trim());
                        }

                        Label lblRemarks = ((clGridView.Rows[e.RowIndex].Cells[iRemarksIndex].FindControl("lblRemarks")) as Label);
                        if (lblRemarks != null && lblRemarks.Text.Trim().Length > 0)
                        {
                            objAdjust.Remarks = lblRemarks.Text.Trim();
                        }
                    }

                    // int.Parse throws on an ID label that is not a whole number.
                    bResult = adpAdjustment.DeleteAdjustmentItem(ref DbConn, int.Parse(sID));
                                        
                    // Recalculation runs for the leave date's year whether or not the delete
                    // succeeded; for a leave date of 15 Mar 2024, the year passed is "2024".
                    adpLeave.LeaveRecalculation(ref DbConn, EmpNo, objAdjust.LeaveCode, objAdjust.LeaveDate.ToString("yyyy"), null);

                    // Defaults to success so that the email result only matters when an email was
                    // actually attempted.
                    bResult2 = true;

                    
                    // The email is sent only after a successful delete and only when the session's
                    // AdjustMail is "1"; it reports the day count but not hours.
                    if (bResult && ELeaveSession.AdjustMail == "1")
                    {
                        bResult2 = SendAdjustEmail(objAdjust.LeaveCode,
                                                objAdjust.LeaveDate.ToString("dd MMM yyyy"),
                                                objAdjust.ExpiredDate.ToString("dd MMM yyyy"),
                                                objAdjust.LvDay.ToString(), 
                                                objAdjust.Remarks, "Deleted");
                    }
                    
                    CloseDB();

                    // The messages are checked from the combined case down to the single failures,
                    // and each one returns before BindData, so the grid keeps its current state
                    // after a failure.
                    if (!bResult && !bResult2)
                    {
                        MsgBox.MsgPrompt(Page, "Failed to delete data and email unable to send." + adpAdjustment.ErrMsg);
                        return;
                    }

                    if (!bResult)
                    {
                        MsgBox.MsgPrompt(Page, "Failed to delete data." + adpAdjustment.ErrMsg);
                        return;
                    }

                    if (!bResult2)
                    {
                        MsgBox.MsgPrompt(Page, "Unabel to send email." + ErrMsg);
                        return;
                    }

                    // operation successful
                    BindData();
                }
            }
        }

        protected void clGridView_RowEditing(object sender, GridViewEditEventArgs e)
        {
            // Editing rebinds from storage, which also drops any unsaved row added earlier.
            clGridView.EditIndex = e.NewEditIndex;

            BindData();
        }

        /// <summary>
        /// Builds an AdjustmentItem from the edit controls of the row, validates it, saves it as an
        /// insert or an update, then recalculates leave and optionally sends mail.
        /// </summary>
        protected void clGridView_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {

            AdjustmentItem objAdjust = new AdjustmentItem();
            
            objAdjust.EmpNo = EmpNo;

            DropDownList ddlGridLeaveCode = ((clGridView.Rows[e.RowIndex].Cells[iLeaveCodeIndex].FindControl("ddlLeaveCode")) as DropDownList);
            if (ddlGridLeaveCode != null)
            {                
                 objAdjust.LeaveCode = ddlGridLeaveCode.SelectedValue;               
            }

            DropDownList ddlGridType = ((clGridView.Rows[e.RowIndex].Cells[iType].FindControl("ddlType")) as DropDownList);
            if (ddlGridType != null)
            {
                objAdjust.Type = ddlGridType.SelectedValue;
            }

            Controls.WebDateChooser wdcLeaveDate = ((clGridView.Rows[e.RowIndex].Cells[iLeaveDateIndex].FindControl("wdcDate")) as Controls.WebDateChooser);
            // A date chooser whose text does not parse leaves the item's date at its default,
            // which the year check below reports as missing.
            if (DataUtil.Misc.IsDateTime(wdcLeaveDate.Text.Trim()))
            {
                objAdjust.LeaveDate = Convert.ToDateTime(wdcLeaveDate.Text.Trim());
            }

            Controls.WebDateChooser wdcExpDate = ((clGridView.Rows[e.RowIndex].Cells[iExpiredDateIndex].FindControl("wdcExpDate")) as Controls.WebDateChooser);
            if (DataUtil.Misc.IsDateTime(wdcExpDate.Text.Trim()))
            {
                objAdjust.ExpiredDate = Convert.ToDateTime(wdcExpDate.Text.Trim());
            }

            TextBox txtLvDay = ((clGridView.Rows[e.RowIndex].Cells[iLvDayIndex].FindControl("txtLvDay")) as TextBox);
            if (txtLvDay != null && txtLvDay.Text.Trim().Length > 0)
            {
                objAdjust.LvDay = Convert.ToDouble(txtLvDay.Text.Trim());
            }

            TextBox txtLvHour = ((clGridView.Rows[e.RowIndex].Cells[iLvHourIndex].FindControl("txtLvHour")) as TextBox);
            if (txtLvHour != null && txtLvHour.Text.Trim().Length > 0)
            {
                objAdjust.LvHour = Convert.ToDouble(txtLvHour.Text.Trim());
            }

            DropDownList ddlGridApproval = ((clGridView.Rows[e.RowIndex].Cells[iApprovalIndex].FindControl("ddlApproval")) as DropDownList);
            if (ddlGridApproval != null)
            {
                objAdjust.Approval = ddlGridApproval.SelectedValue;
            }

            TextBox txtRemarks = ((clGridView.Rows[e.RowIndex].Cells[iRemarksIndex].FindControl("txtRemarks")) as TextBox);
            if (txtRemarks != null && txtRemarks.Text.Trim().Length > 0)
            {
                objAdjust.Remarks = txtRemarks.Text.Trim();
            }
           
            // The balance of a new or changed adjustment starts equal to its day count; hours are
            // not included.
            objAdjust.Balance = objAdjust.LvDay;

            // Checks run in order and only the first failure is shown; the edit row stays open so
            // the user can correct it.
            if (objAdjust.EmpNo == "")
            {
                MsgBox.MsgPrompt(Page, "Please select the employee.");
            }
            else if (objAdjust.LeaveCode == "")
            {
                MsgBox.MsgPrompt(Page, "Please select the leave code.");
            }
            else if (objAdjust.LeaveDate.Year <= 1900)
            {
                MsgBox.MsgPrompt(Page, "Please input the leave date.");
            }
            else if (objAdjust.ExpiredDate.Year <= 1900 && LoginSession.Enterprise == "")
            {
                MsgBox.MsgPrompt(Page, "Please input the expired date.");
            }
            else if (objAdjust.LvDay == 0 && objAdjust.LvHour == 0)
            {
                if (LoginSession.Enterprise == "")
                    MsgBox.MsgPrompt(Page, "Please input the day.");
                else
                    MsgBox.MsgPrompt(Page, "Please input the day / hour.");
            }
            else
            {
                // The hidden ID decides the operation: a row loaded from storage has one and is
                // updated, while a row added by btnAdd_Click has none and is inserted.
                Label lblID = ((clGridView.Rows[e.RowIndex].Cells[iIDIndex].FindControl("lblID")) as Label);
                string sID = string.Empty;
                if (lblID != null && lblID.Text.Trim().Length > 0)
                {                   
                    sID = lblID.Text.Trim();
                }

                // Both start true; bResult2 only changes when the save succeeded and mail is
                // enabled.
                bool bResult = true, bResult2 = true;

                if (!string.IsNullOrEmpty(sID))
                {
                    objAdjust.ID = int.Parse(sID);

                    OpenDB();
                    bResult = adpAdjustment.UpdateAdjustmentItem(ref DbConn, false, objAdjust);

                    if (bResult && ELeaveSession.AdjustMail == "1")
                        bResult2 = SendAdjustEmail(objAdjust.LeaveCode,
                                            objAdjust.LeaveDate.ToString("dd MMM yyyy"),
                                            objAdjust.ExpiredDate.ToString("dd MMM yyyy"),
                                            objAdjust.LvDay.ToString(), objAdjust.Remarks, "Modified");

                    // Recalculation uses the year of the new leave date and runs after the email,
                    // whatever the save result.
                    adpLeave.LeaveRecalculation(ref DbConn, EmpNo, objAdjust.LeaveCode, objAdjust.LeaveDate.ToString("yyyy"), null);                    
                    CloseDB();
                }
                else
                {
                    OpenDB();
                    bResult = adpAdjustment.InsertAdjustmentItem(ref DbConn, false, objAdjust);
                    if (bResult && ELeaveSession.AdjustMail == "1")
                        bResult2 = SendAdjustEmail(objAdjust.LeaveCode,
                                            objAdjust.LeaveDate.ToString("dd MMM yyyy"),
                                            objAdjust.ExpiredDate.ToString("dd MMM yyyy"),
                                            objAdjust.LvDay.ToString(),objAdjust.Remarks, "Added");

                    // Same recalculation for an inserted row, keyed on the employee, the chosen
                    // leave code and the leave date's year.
                    adpLeave.LeaveRecalculation(ref DbConn, EmpNo, objAdjust.LeaveCode, objAdjust.LeaveDate.ToString("yyyy"), null);
                    CloseDB();
                }

                if (!bResult && !bResult2)
                {
                    MsgBox.MsgPrompt(Page, "Failed to save data and email unable to send." + adpAdjustment.ErrMsg);
                }
                else if (!bResult)
                {
                    MsgBox.MsgPrompt(Page, "Failed to save data." + adpAdjustment.ErrMsg);
                }
                else if (!bResult2)
                {
                    MsgBox.MsgPrompt(Page, "Unabel to send email." + ErrMsg);
                }
                else
                {
                    // operation successful
                    clGridView.EditIndex = -1;
                    BindData();
                }
            }
        }

        /// <summary>
        /// Changing the employee or leave code filter cancels any edit and reloads the rows for the
        /// new selection.
        /// </summary>
        protected void ddlEmp_SelectedIndexChanged(object sender, EventArgs e)
        {
            clGridView.EditIndex = -1;
            BindData();           
        }

        protected void ddlCode_SelectedIndexChanged(object sender, EventArgs e)
        {
            clGridView.EditIndex = -1;
            BindData();
        }

        /// <summary>
        /// The employee number comes from whichever selector is visible, so every handler follows
        /// the mode chosen in Page_Load.
        /// </summary>
        private string EmpNo
        {
            get
            {
                if (EmployeeList1.Visible)
                    return EmployeeList1.empNo;
                else
                    return ddlEmp.SelectedValue;
            }
        }

        /// <summary>
        /// The page filter; its value is passed to GetAdjustmentTable, and it locks the grid's
        /// leave code dropdown when set.
        /// </summary>
        private string LeaveCode
        {
            get { return ddlCode.SelectedValue; }
        }

        /// <summary>
        /// Reloads the stored rows, appends an empty row with 0 days and 0 hours, and opens it for
        /// editing; the row has no ID, so RowUpdating inserts it.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            string sErrMsg = string.Empty;
            DataTable dtAdjust = GetAdjustmentTable(ref sErrMsg, EmpNo, LeaveCode);
            if (dtAdjust != null)
            {
                DataRow dr = dtAdjust.NewRow();
                dr["LVDAY"] = 0;
                dr["LVHOUR"] = 0;
                dtAdjust.Rows.Add(dr);
               
                // The appended row is the last one, so with 3 stored rows it gets index 3 and
                // opens in edit mode.
                clGridView.EditIndex = dtAdjust.Rows.Count - 1;

                //show total day
                object oLvDay = dtAdjust.Compute("SUM(LVDAY)", "");
                if (oLvDay != null)
                {
                    dTotalLvDay = Math.Round(Convert.ToDouble(oLvDay), 2);
                }

                //show total hour
                object oLvHour = dtAdjust.Compute("SUM(LVHOUR)", "");
                if (oLvHour != null)
                {
                    dTotalLvHour = Math.Round(Convert.ToDouble(oLvHour), 2);
                }
            }

            if (!string.IsNullOrEmpty(sErrMsg))
                lblErrorMsg.Text = sErrMsg;

            clGridView.DataSource = dtAdjust;
            clGridView.DataBind();
        }

        /// <summary>
        /// Fills a named table into DbConn.dbDataSet for the employee and leave code, with fixed
        /// values for the other filter arguments, and returns that table; a failure is reported
        /// through sErrorMsg.
        /// </summary>
        private DataTable GetAdjustmentTable(ref string sErrorMsg, string sEmpNo, string sLeaveCode)
        {
            string tablename = "AdjustmentTable";
            
            OpenDB();

            bool bResult = adpAdjustment.GetAdjustmentTable(ref DbConn, tablename, sEmpNo, sLeaveCode, "", "4", DateTime.MinValue);

            // The data set is taken before CloseDB so the filled table is kept after the
            // connection closes.
            DataSet dsDB = DbConn.dbDataSet;
            
			CloseDB();

            if (!bResult)
            {
                sErrorMsg = adpAdjustment.ErrMsg;
            }

            // The table indexer returns null when no table of that name was filled, which callers
            // check before using the rows.
            return dsDB.Tables[tablename];
        }

        /// <summary>
        /// Loads the whole employee table through EmpAdapter; the call's result is not checked, so
        /// a failed load shows up as a null table.
        /// </summary>
        private DataTable GetEmpTable()
        {
            string tableName = "EmpTable";

            OpenDB();
            bool bResult = adpEmp.OpenTableEmp(ref DbConn, false, tableName);
            DataSet ds = DbConn.dbDataSet;
            CloseDB();
            return ds.Tables[tableName];
        }

        /// <summary>
        /// Loads the leave code table once and caches it in ViewState, so later postbacks of this
        /// page read the cached copy instead of the database.
        /// </summary>
        private DataTable GetLeaveCodeTable()
        {
            if (ViewState[sViewstateLeaveCodeTable] != null)
            {
                return (ViewState[sViewstateLeaveCodeTable] as DataTable);
            }
            else
            {
                string tableName = "LeaveCodeTable";
                OpenDB();
                bool bResult = adpCode.OpenTableCode(ref DbConn, false, tableName, "LEA");
                DataSet ds = DbConn.dbDataSet;
                CloseDB();
                ViewState[sViewstateLeaveCodeTable] = ds.Tables[tableName];
                return ds.Tables[tableName];
            }
        }

        /// <summary>
        /// Cascades a company change: the scheme list is rebound for the new company, then the
        /// employee and leave code lists for the new company and scheme, and finally the grid for
        /// the new selections.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            objLeaveClass.Company = ddlCompany.SelectedValue;

            if (!adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;

            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref ddlEmp))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            objLeaveClass.ddlLeaveCode = ELeaveSession.AdjustLvCode;

            if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlCode))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            clGridView.EditIndex = -1;
            // BindData runs after the dropdowns are rebound, so it loads rows for the employee and
            // leave code now selected, and it uses its own OpenDB and CloseDB calls.
            BindData();

            CloseDB();
        }

        /// <summary>
        /// Same cascade as a company change, starting after the scheme list, with the company read
        /// again from ddlCompany because objLeaveClass is empty on a postback.
        /// </summary>
        protected void ddlScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();

            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;

            if (!adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref ddlEmp))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            objLeaveClass.ddlLeaveCode = ELeaveSession.AdjustLvCode;

            if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlCode))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            clGridView.EditIndex = -1;
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Builds and sends an HTML notice of an added, modified or deleted adjustment to the
        /// selected employee, logging the send through the mail helper; on any failure it sets
        /// ErrMsg and returns false, and it needs DbConn to be open.
        /// </summary>
        private bool SendAdjustEmail(string sLeaveCode, string sEffective, string sExpired, 
                                     string sDay, string sRemark, string sMode)
        {
            string sSMTPMailIP = string.Empty;
            string sSMTPPORT = string.Empty;
            string sSMTPSSL = string.Empty;
            string sEmail = LoginSession.EmpEmail;
            // Starts as the employee number and is replaced by the address that GetEmpEmail
            // returns.
            string sToEmail = EmpNo; 
            string sCCEmail=string.Empty;
            string sSubject = "Leave adjustment has been " + sMode;
            string sContent=string.Empty;
            string sEmpName = string.Empty;
            string sLvName = string.Empty;

            if (!adpLeave.GetEmpEmail(ref DbConn, ref CrossDbConn, sToEmail, out sToEmail))
            {
                ErrMsg = "Failed to get employee email.";
                return false;
            }

            if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, EmpNo, out sEmpName))
            {
                ErrMsg = "Failed to get employee name.";
                return false;
            }
            
            // The leave code's description is looked up under the "LEA" code type for use in the
            // body text.
            if (!adpLeave.GetCodeDescription(ref DbConn, sLeaveCode, "LEA", "", out sLvName))
            {
                ErrMsg = "Failed to get leave description.";
                return false;
            }                        
             
            //send to hr.           
            if (sMode == "Added")
                sCCEmail = ELeaveSession.HREmail;

            #region Mail Content

            sContent = "<head><style type=text/css>";
            sContent += "body { font-family:Verdana; font-size:" + ELeaveSession.MailFontSize + "; }";
            sContent += "</style></head>";
            sContent += "<body>";

            sContent += "Dear " + sEmpName + ",<br><br>";

            // The opening line depends on sMode; any other mode gets no opening line, only the
            // details that follow.
            if (sMode == "Added")
                sContent += "You have been entitled " + sLvName + " on :<br>";
            else if(sMode=="Modified")
                sContent += "Your " + sLvName + " adjustment have been modified with details :<br>";
            else if (sMode == "Deleted")
                sContent += "Your " + sLvName + " adjustment have been deleted with details :<br>";
            
            sContent += "Effective Date : " + sEffective + "<br>";
            sContent += "Expired Date : " + sExpired + "<br>";
            sContent += "Day : " + sDay + "<br>";

            // The remark is HTML-encoded before being placed in the body; an empty remark leaves
            // the line out.
            if (sRemark.Trim() != "")
                sContent += "Remark : " + HttpUtility.HtmlEncode(sRemark) + "<br>";

            sContent += "<br><br>";
            sContent += "<i>This is a system generated email.</i>";
            sContent += "</body></html>";

            #endregion

            // Only the server address from GetMailServerDomain is used; the port and SSL flag are
            // taken from the session settings below.
            if (!adpLeave.GetMailServerDomain(ref DbConn, ref sSMTPMailIP, ref sSMTPPORT, ref sSMTPSSL))
            {
                ErrMsg = "Failed to get mail server.";
                return false;
            }
                        
            bool enableSSL = false;
            if (ELeaveSession.SMTPSSL == "1")
                enableSSL = true;

            Email.Parameter mailPara = new Lorrerex.WebUtil.Email.Parameter();

            mailPara.MailServerIP = sSMTPMailIP;
            mailPara.MailServerPort = ELeaveSession.SMTPPort;
            mailPara.EnableSSL = enableSSL;
            mailPara.From = sEmail;
            mailPara.To = sToEmail;
            mailPara.CC = sCCEmail;
            mailPara.Subject = sSubject;
            mailPara.Body = sContent;

            // Authentication is turned on for SMTPAuth values "1" and "2", and the login fields
            // are passed through in every case.
            if (ELeaveSession.SMTPAuth == "1" || ELeaveSession.SMTPAuth == "2")
                mailPara.EnableAuthentication = true; 
            else 
                mailPara.EnableAuthentication = false; 

            mailPara.LoginId = ELeaveSession.SMTPAuthID;
            mailPara.LoginName = ELeaveSession.SMTPAuthName;
            mailPara.LoginPwd = ELeaveSession.SMTPAuthPwd;

            mailPara.DbConn = DbConn;
            mailPara.IsSaveLog = true;
            mailPara.Log.Action = "Leave Adjustment";
            mailPara.Log.Trans = sMode;
            mailPara.Log.Category = "eLeave";
            mailPara.Log.EmpNo = EmpNo;
            mailPara.Log.LeaveCode = sLeaveCode;
            // The effective date arrives as "dd MMM yyyy" text and is parsed back and reformatted,
            // so "15 Mar 2024" is logged as "2024-03-15".
            mailPara.Log.StartDate = sEffective.ToDateTime().ToString("yyyy-MM-dd");
            mailPara.Log.IP = Request.ServerVariables["REMOTE_ADDR"];
            
            Email email = new Email();
            if (!email.Send(mailPara))
            {
                ErrMsg = email.ErrMsg;
                return false;
            }

            return true;
        }

        /// <summary>
        /// After an employee is picked through the search control, rebinds the leave code list for
        /// that employee's company and scheme, keeps the previous leave code where it can, and then
        /// refreshes the grid.
        /// </summary>
        protected void btnEmpList_Click(object sender, EventArgs e)
        {
            string sLeaveCode = ddlCode.SelectedValue;
            
            OpenDB();
            
            // Cleared first so that an employee with no record binds the leave code list without a
            // company or scheme.
            objLeaveClass.Company = "";
            objLeaveClass.LeaveScheme = "";

            DataTable dtEmpInfo = new DataTable();

            if (!adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, EmpNo,
                        "COMPANY_CODE,LEAVE_SCHEME", out dtEmpInfo))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            if (dtEmpInfo.Rows.Count > 0)
            {
                objLeaveClass.Company = dtEmpInfo.Rows[0]["COMPANY_CODE"].ToString().Trim();
                objLeaveClass.LeaveScheme = dtEmpInfo.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
            }

            dtEmpInfo.Dispose();


            objLeaveClass.ddlLeaveCode = ELeaveSession.AdjustLvCode;

            if (!adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlCode))
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            // Setting SelectedValue to a value that is not in the new list throws, and the catch
            // then falls back to the first item.
            try
            {
                ddlCode.SelectedValue = sLeaveCode;
            }
            catch
            {
                ddlCode.SelectedIndex = 0;
            }

            CloseDB();

            // Reuses the employee change handler to cancel any edit and rebind the grid for the
            // new employee and leave code.
            ddlEmp_SelectedIndexChanged(sender, e);
        }
    }
}
