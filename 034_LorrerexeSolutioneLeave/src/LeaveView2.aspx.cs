/*
 * Code-behind for a leave listing page. It shows leave applications in a two-band grid: band 0
 * holds one row per application and band 1 holds its day-by-day detail rows. From that grid
 * employees, supervisors, entry users and administrators withdraw, cancel, approve, reject,
 * authorise or edit applications. Page_Load reads the token and config items on every request; on
 * the first request only, InitializeLayout sets rows, buttons and columns by access role and the
 * "trans" query value, then BindData_OnPostBack fills the filter dropdowns and BindData loads the
 * entitlement summary and the grid. DataBind raises the grid's layout and row events, which read
 * sPage and the dropdown values that BindData has just set. Button handlers walk the checked rows,
 * build items through AssignItem, hand them to the leave handler and then rebind through the
 * parameterless BindData.
 */
#region Using

using System;
using System.Web; 
using System.Data;
using System.Data.SqlClient;
using System.Security;
using System.Collections.Generic;
using System.Globalization;
using System.Configuration;

using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;



using Infragistics.WebUI.Shared;
using Infragistics.WebUI.UltraWebGrid;


using AjaxControlToolkit;

using Lorrerex.DataUtil;
using Lorrerex.WebUtil;

using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Controls;

using Lorrerex.Engine.Leave;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Data;
using Lorrerex.Engine.Leave.Adapter;

using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.eLeave.Adapter;
using TemplatedColumn = Infragistics.WebUI.UltraWebGrid.TemplatedColumn;
using UltraGridRow = Infragistics.WebUI.UltraWebGrid.UltraGridRow;

#endregion

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// Every failure path records its text in the inherited ErrMsg and then returns false or exits
    /// the handler. Nothing here rethrows, so a caller learns of a failure only from the boolean
    /// result or from ErrMsg.
    /// </summary>
    public class LeaveView2 : ELeaveBasePage 
    {
        /// <summary>
        /// Typed dataset whose empleave and leav_trx tables are filled in place by BindData just
        /// before the grid's DataBind. It is created in InitializeComponent, so it exists before
        /// any binding runs.
        /// </summary>
        protected Lorrerex.eSolution.eLeave.DataSet1 dataSet11;

        #region "Code Behind Class"

        //Private Data Member Declaration Area
        private Control_Handler hdlrControl = new Control_Handler();
        /// <summary>
        /// One handler instance serves the whole request. Whenever one of its calls returns false,
        /// its ErrMsg is copied to the page's ErrMsg.
        /// </summary>
        private Leave_Handler hdlrLeave = new Leave_Handler();
        /// <summary>
        /// Adapter instances live as long as the page object, which is one request. Each is reused
        /// for every query of its kind; the one exception is btnCheckLeave_Click, which creates its
        /// own.
        /// </summary>
        private LvCodeAdapter adpCode = new LvCodeAdapter();
        private EmployeeAdapter adpEmployee = new EmployeeAdapter();
        private LeaveAdapter adpLeave = new LeaveAdapter();
        private SetupAdapter adpSetup = new SetupAdapter();
        private EmpEntAdapter adpEmpEnt = new EmpEntAdapter();
        private EmpleaveAdapter adpEmpleave = new EmpleaveAdapter();
        private LeaveTrxAdapter adpLeavTrx = new LeaveTrxAdapter();
        private FamilyAdapter adpFamily = new FamilyAdapter();

        /// <summary>
        /// Filled by Page_Load on every request, postbacks included, because the processing calls
        /// in the button handlers take it as an argument.
        /// </summary>
        private ConfigItem itmConfig = new ConfigItem();
        /// <summary>
        /// Filled by Page_Load on every request and passed to almost every adapter and handler
        /// call. btnCheckLeave_Click declares a local of the same name that hides this field.
        /// </summary>
        private TokenItem itmToken = new TokenItem();

        /// <summary>
        /// Starts with zero rows on each request. It is passed by reference to
        /// GetAndSetEmpDataTo2DArray for each authoriser and supervisor cell, so whatever that call
        /// stores stays available to the later rows of the same binding.
        /// </summary>
        private string[,] EmpData = new string[0, 2];
        /// <summary>
        /// Together with StatusOnLeave, passed by reference to SetSightViewLeaveRecord for every
        /// band-0 row when the page runs in Approve mode. Both start empty on each request.
        /// </summary>
        private string[] EmpOnLeave = new string[0];
        private bool[] StatusOnLeave = new bool[0];
        /// <summary>
        /// Set to itmCode.Page by BindData when one leave code is selected, and to "" otherwise.
        /// The grid layout and row handlers read it during DataBind: "2" or "3" reveals the
        /// overseas and hospital columns and turns on the country lookup.
        /// </summary>
        private string sPage;

        //([Protected Component Declaration Here    
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Hidden when the approval page runs in popup mode (PopupAppr "1" or "2").
        /// </summary>
        protected System.Web.UI.UserControl ucSiteMapBar;

        /// <summary>
        /// Its visibility decides whether BindData_OnPostBack fills the employee, leave code and
        /// status filters. It is hidden in the Approve and Authorise views.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableRow trEmpInfo; //V1.6
        protected System.Web.UI.WebControls.Panel pnlEmpInfo; //V1.6
        protected System.Web.UI.WebControls.Label lblEmployee; //V1.6
        protected System.Web.UI.WebControls.DropDownList ddlEmployee; //V1.6
        /// <summary>
        /// Shown only to supervisors on the "old" style. Its selected index is written back to
        /// LoginSession.IndirectView, which then picks the employee list source.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlIndirect; //V1.6
        protected System.Web.UI.WebControls.Label lblLeave; //V1.6
        /// <summary>
        /// Always offers "ALL" as its first item (value "ALL"). Selecting any other code switches
        /// BindData into the entitlement recalculation path.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlLeaveCode; //V1.6
        //V1.6S
        protected System.Web.UI.WebControls.Label lblStatus;
        /// <summary>
        /// Filled by FillDdlStatus. Each item uses its display text as its value, and that value is
        /// passed to GetViewLeave as the status filter.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        //V1.6E

        protected System.Web.UI.HtmlControls.HtmlTableRow trLeaveInfo; //V1.6
        /// <summary>
        /// Receives a Label holding the entitlement text built by GetLblEntInfo, but only when a
        /// single leave code is selected.
        /// </summary>
        protected System.Web.UI.WebControls.Panel pnlLeaveInfo; //V1.6

        protected System.Web.UI.HtmlControls.HtmlTableRow trMsg; //V1.6
        protected System.Web.UI.WebControls.Label lblMsg; //V1.6

        /// <summary>
        /// Its visibility decides whether the approval status filter and the department filter are
        /// filled.
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlTableRow trApproval; //V1.6
        protected System.Web.UI.WebControls.Panel pnlApproval; //V1.6
        //V1.6S
        protected System.Web.UI.WebControls.Label lblStatusAppr;
        /// <summary>
        /// Filled by FillDdlStatusToApprove. The item texts come from configuration, but the values
        /// are fixed keys such as "Pending" or "VerifiedCancel", and those keys go to
        /// GetApproveRejectLeave.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlStatusAppr;

        protected System.Web.UI.WebControls.Label lblDept;
        /// <summary>
        /// Shown only in the Approve view when ViewLvByDept is "1". Its blank first item leaves the
        /// department filter empty.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlDept;
        //V1.6E
        protected Lorrerex.eSolution.Controls.UltraWebGrid UltraWebGrid1;

        protected System.Web.UI.HtmlControls.HtmlTableRow trReason; //V1.6
        protected System.Web.UI.WebControls.Label lblReason; //V1.6
        /// <summary>
        /// AssignItem copies its trimmed text into itmMisc.Reason for every approve, reject,
        /// authorise, withdraw and cancel call.
        /// </summary>
        protected System.Web.UI.WebControls.TextBox txtReason; //V1.6

        protected System.Web.UI.HtmlControls.HtmlTableRow trAccessEmp; //V1.6
        /// <summary>
        /// Buttons for the applicant side. They all sit in trAccessEmp, so hiding that row hides
        /// all of them at once.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnAdd; //V1.6
        protected System.Web.UI.WebControls.Button btnEditMain; //V1.6
        protected System.Web.UI.WebControls.Button btnEditDetails; //V1.6
        protected System.Web.UI.WebControls.Button btnDelete; //V1.6
        protected System.Web.UI.WebControls.Button btnCancel; //V1.6

        protected System.Web.UI.HtmlControls.HtmlTableRow trAccessSup; //V1.6
        /// <summary>
        /// Buttons for the approver side. They all sit in trAccessSup.
        /// </summary>
        protected System.Web.UI.WebControls.Button btnAuthorise; //V1.6
        protected System.Web.UI.WebControls.Button btnUnAuthorise; //V1.6
        protected System.Web.UI.WebControls.Button btnApprove; //V1.6
        protected System.Web.UI.WebControls.Button btnReject; //V1.6
        protected System.Web.UI.WebControls.Button btnEditMainbySup; //V1.6
        protected System.Web.UI.WebControls.Button btnEditDetailsBySup; //V1.6

        protected System.Web.UI.HtmlControls.HtmlTableRow trLegend; //V1.6
        
        //V1.9S
        protected System.Web.UI.WebControls.HiddenField lblChkLvEmpNo; 
        /// <summary>
        /// Hidden fields read by btnCheckLeave_Click as the employee number, leave code and start
        /// and end dates. The grid's check button passes the same four row values to the client
        /// function PassItem.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField lblChkLvLeaveCode; 
        protected System.Web.UI.WebControls.HiddenField lblChkLvStartDate; 
        protected System.Web.UI.WebControls.HiddenField lblChkLvEndDate; 
        protected System.Web.UI.WebControls.Label Label2; 
        protected System.Web.UI.WebControls.ImageButton imgClose; 
        /// <summary>
        /// Receives the entitlement label built by btnCheckLeave_Click.
        /// </summary>
        protected System.Web.UI.WebControls.Panel pnlLeaveInfoChkLv; 
        protected System.Web.UI.WebControls.Label lblCheckLeave; 
        /// <summary>
        /// Lists the staff on leave found by btnCheckLeave_Click. Its ItemDataBound handler
        /// reformats three of its date cells.
        /// </summary>
        protected System.Web.UI.WebControls.DataGrid DataGrid1; 
        //V1.9E 
        
        override protected void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            // InitializeComponent runs before base.OnInit, so the grid and DataGrid1 event
            // handlers are attached before any later page stage can bind data.
            base.OnInit(e);
        }
		
        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataSet11 = new DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
            this.UltraWebGrid1.InitializeLayout += new Infragistics.WebUI.UltraWebGrid.InitializeLayoutEventHandler(this.UltraWebGrid1_InitializeLayout);
            this.UltraWebGrid1.InitializeRow += new Infragistics.WebUI.UltraWebGrid.InitializeRowEventHandler(this.UltraWebGrid1_InitializeRow);
            this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound); //V1.9
            // 
            // dataSet11
            // 
            this.dataSet11.DataSetName = "DataSet1";
            this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();

        }
        #endregion

        #region "Page Event"

        /// <summary>
        /// Runs on every request. The token and config items must be fetched even on postbacks
        /// because the button handlers pass them on. Layout and binding run only on the first
        /// request; postbacks rely on view state to restore controls and grid rows.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            //Put user code to initialize the page here
            EmployeeItem itmEmployee = new EmployeeItem();
            LvCodeItem itmCode = new LvCodeItem();

            // Fills the token item by reference; every lookup on the page passes it along.
            adpLeave.GetTokenItem(ref itmToken);
            adpLeave.GetConfigItem(ref itmConfig); //V1.7

            // Layout runs first because the binding steps test the visibility of trEmpInfo,
            // trApproval and ddlDept, which InitializeLayout sets.
            if (!IsPostBack) //V1.6
            {
                InitializeLayout();
                // Despite its name, this runs only on the first request. It loads the employee and
                // leave code items by reference, so the BindData call below reuses them without
                // querying again. A false result stops binding, leaving ErrMsg set.
                if (!BindData_OnPostBack(ref itmEmployee, ref itmCode)) return;
                if (!BindData(itmEmployee, itmCode)) return;
            }
        }

        /// <summary>
        /// Applies role and query-string rules first and the global "1" hide flags and caption
        /// overrides last. The late flags can only hide buttons, so a button hidden by a role rule
        /// never reappears here.
        /// </summary>
        private void InitializeLayout()
        {
            // A configured heading replaces the label text; the Approve branch below later
            // rewrites words inside it.
            if (ELeaveSession.LblLvViewHead != "")
                lblMsg.Text = ELeaveSession.LblLvViewHead; //V1.6

            // Paging turns on only for a positive integer. For example, "15" enables paging with
            // 15 rows per page, while "0" or a non-numeric value leaves the pager as the markup
            // declares it.
            if (ELeaveSession.ViewLvPaging != "")
            {
                if (Lorrerex.DataUtil.Misc.IsInteger(ELeaveSession.ViewLvPaging))
                    if (Convert.ToInt32(ELeaveSession.ViewLvPaging) > 0)
                    {
                        UltraWebGrid1.DisplayLayout.Pager.AllowPaging = true;
                        UltraWebGrid1.DisplayLayout.Pager.PageSize = Convert.ToInt32(ELeaveSession.ViewLvPaging);
                    }
            }

            //V1.6S
            if (LoginSession.Style == "old" && LoginSession.ELeaveAccess == "sup")
            {
                ddlIndirect.Visible = true;
                // Convert.ToInt16 needs IndirectView to be a numeric string.
                // ddlIndirect_SelectedIndexChanged stores the index in exactly that form.
                ddlIndirect.SelectedIndex = Convert.ToInt16(LoginSession.IndirectView);
            }
            //V1.6E

            if (Request.QueryString["trans"] != null && !String.IsNullOrEmpty(Request.QueryString["trans"])) //V1.6
                if (Request.QueryString["trans"] == "Approve") //V1.6
                {
                    //V1.9S
                    if (LoginSession.IsHR == "1")
                    {
                        LoginSession.Module = "HR Approval";
                        // String.Replace is case-sensitive, so only the lower-case word
                        // "supervisor" in the heading changes.
                        lblMsg.Text = lblMsg.Text.Replace("supervisor", "HR");
                    }
                    else if (LoginSession.IsCoverDutyOfficer == "1")
                    {
                        // When IsPayrollSup is "T", nothing is changed, so such a cover-duty
                        // officer keeps the supervisor module, wording and button text.
                        if (LoginSession.IsPayrollSup == "T")
                        {
                        }
                        else
                        {
                            LoginSession.Module = "Cover Duty";
                            LoginSession.Page = "Leave Acknowledgement";

                            // Lower-case "approve" and capitalised "Approve" both need a Replace
                            // call, because the replacement is case-sensitive. For example,
                            // "Approve the supervisor list" becomes "Acknowledge the cover duty
                            // list".
                            lblMsg.Text = lblMsg.Text.Replace("supervisor", "cover duty");
                            lblMsg.Text = lblMsg.Text.Replace("approve", "acknowledge");
                            lblMsg.Text = lblMsg.Text.Replace("Approve", "Acknowledge");

                            btnApprove.Text = "Acknowledge";

                        } 

                    } //V1.9E

                    //V1.6S
                    if (ELeaveSession.ViewLvByDept == "1")
                        ddlDept.Visible = true;
                    //V1.6E
                } //V1.6

            if (ELeaveSession.ViewLvLegend == "1") //V1.6
                trLegend.Visible = true; //V1.6

            // Colons are stripped from the configured reference label. For example, "Ref No:"
            // becomes the caption "Ref No".
            if (ELeaveSession.LBLRefNoText != "") //V1.6
                UltraWebGrid1.Columns.FromKey("REFERENCE").Header.Caption = ELeaveSession.LBLRefNoText.Replace(":", ""); //V1.6

            // For employees, the reason row and the approver buttons are hidden first.
            // GetReasonMandatory may then show the reason row again, because trAccessEmp is still
            // visible at this point.
            if (LoginSession.ELeaveAccess == "emp") //V1.6
            {
                trReason.Visible = false; //V1.6
                trAccessSup.Visible = false; //V1.6
                GetReasonMandatory(); //V1.6

                // In Authorise mode an employee gets only the authorise and unauthorise buttons.
                // The filter row is hidden and the approval filter row is shown.
                if (Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Authorise") //V1.6S
                {
                    trAccessEmp.Visible = false;
                    btnAuthorise.Visible = true;
                    btnUnAuthorise.Visible = true;
                    btnApprove.Visible = false;
                    btnReject.Visible = false;
                    btnEditMainbySup.Visible = false;
                    btnEditDetailsBySup.Visible = false;
                    trReason.Visible = false;
                    trEmpInfo.Visible = false;
                    trApproval.Visible = true;
                } //V1.6E

                //V1.9
                if (LoginSession.EmpNo.ToUpper() != "ADMIN" && LoginSession.EmpNo.ToUpper() != "ADMINISTRATOR" && LoginSession.IsProfileAdmin != "1")
                {
                    if (ELeaveSession.HidCancel == "2" || ELeaveSession.HidCancel == "3") //V1.6  
                        btnCancel.Visible = false; //V1.6
                    if (ELeaveSession.HidWthdrw == "2" || ELeaveSession.HidWthdrw == "3") //V1.6  
                        btnDelete.Visible = false; //V1.6
                    if (ELeaveSession.HidEditMain == "2" || ELeaveSession.HidEditMain == "3") //V1.6  
                        btnEditMain.Visible = false; //V1.6
                    if (ELeaveSession.HidEditDtl == "2" || ELeaveSession.HidEditDtl == "3") //V1.6  
                        btnEditDetails.Visible = false; //V1.6
                } 
            }
            else if (LoginSession.ELeaveAccess == "sup")
            {
                // Supervisors never see the applicant buttons.
                trAccessEmp.Visible = false;

                if (Request.QueryString["trans"] == null)
                {
                    // With no trans value, a supervisor is only viewing, and SupViewLvAcc "1" also
                    // removes adding and main editing.
                    if (ELeaveSession.SupViewLvAcc == "1")
                    {
                        btnAdd.Visible = false;
                        btnEditMain.Visible = false;
                    }
                }

                if (Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve")
                {
                    trEmpInfo.Visible = false;
                    trApproval.Visible = true;
                    trMsg.Visible = true;

                    //V1.6S 
                    UltraWebGrid1.Columns.FromKey("CHECKLV2").Hidden = false;

                    // A link to one application (lvid) hides the bulk approval controls and the
                    // heading. The row handler keeps that application's row visible.
                    if (!String.IsNullOrEmpty(Request.QueryString["lvid"]))
                    {
                        trAccessSup.Visible = false;
                        trReason.Visible = false;
                        lblMsg.Visible = false;
                    }


                    //Popup Appr: 0=Normal Appr, 1=Popup Appr Apply, 2=Popup Appr Approved 
                    if (ELeaveSession.PopupAppr == "1" || ELeaveSession.PopupAppr == "2")
                    {
                        // The column's text comes from PopupHeader for the caption and from
                        // PopupBtnText as NullText, which is shown in cells that have no value.
                        UltraWebGrid1.Columns.FromKey("VIEWDET").Hidden = false;

                        ucSiteMapBar.Visible = false;

                        if (ELeaveSession.PopupHeader != "")
                            UltraWebGrid1.Columns.FromKey("VIEWDET").Header.Caption = ELeaveSession.PopupHeader;

                        if (ELeaveSession.PopupBtnText != "")
                            UltraWebGrid1.Columns.FromKey("VIEWDET").NullText = ELeaveSession.PopupBtnText;

                        // Mode "2" shows results only: no selection column, no approver buttons
                        // and no reason box.
                        if (ELeaveSession.PopupAppr == "2")
                        {
                            UltraWebGrid1.Columns.FromKey("colSelect").Hidden = true;
                            trAccessSup.Visible = false;
                            trReason.Visible = false;
                        }
                    }

                    // The department column appears for administrators, for profile admins, or
                    // whenever ShowDeptAppr is "1". When a mapping field is configured, the header
                    // and footer keys switch to that field name and the caption to its
                    // description; otherwise the default key and caption are written.
                    if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1" || ELeaveSession.ShowDeptAppr == "1")
                    {
                        string sTitle = "Department";

                        UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Hidden = false;

                        if (LoginSession.DeptMapField != "")
                        {
                            UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Header.Key = LoginSession.DeptMapField;
                            UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Footer.Key = LoginSession.DeptMapField;

                            if (LoginSession.DeptMapDesc != "")
                            {
                                UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Header.Caption = LoginSession.DeptMapDesc.ToString();
                                sTitle = LoginSession.DeptMapDesc;
                            } 
                        }
                        else
                        {
                            UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Header.Key = "DEPARTMENT_CODE";
                            UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Footer.Key = "DEPARTMENT_CODE";
                            UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Header.Caption = "Department Code";
                            sTitle = "Department Code";
                        }
                    }

                    //V1.6E

                }
                else
                {
                    // A supervisor who is not approving gets a plain view with the entitlement
                    // panel. GetReasonMandatory leaves the reason row hidden here because
                    // trAccessEmp was hidden above.
                    trReason.Visible = false;
                    trApproval.Visible = false;
                    trAccessSup.Visible = false;
                    trLeaveInfo.Visible = true;
                    GetReasonMandatory();
                }
            }
            else if (LoginSession.ELeaveAccess == "entry")  //V1.6
            {
                // Entry users keep the applicant buttons but lose the approver row. Here only the
                // "3" hide values apply, unlike the employee branch where "2" also applies.
                trReason.Visible = false; 
                trAccessSup.Visible = false;
                GetReasonMandatory();

                if (ELeaveSession.HidCancel == "3") //V1.6  
                    btnCancel.Visible = false; //V1.6
                if (ELeaveSession.HidWthdrw == "3") //V1.6  
                    btnDelete.Visible = false; //V1.6
                if (ELeaveSession.HidEditMain == "3") //V1.6  
                    btnEditMain.Visible = false; //V1.6
                if (ELeaveSession.HidEditDtl == "3") //V1.6  
                    btnEditDetails.Visible = false; //V1.6
            } //V1.6
            else if (LoginSession.ELeaveAccess == "sa")
            {
                // System admin users follow the same Approve layout as supervisors, except that
                // the department column is always shown.
                trAccessEmp.Visible = false;

                if (Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve")
                {
                    trEmpInfo.Visible = false;
                    trApproval.Visible = true;
                    trMsg.Visible = true;

                    UltraWebGrid1.Columns.FromKey("CHECKLV2").Hidden = false; //V1.6S

                    string sTitle = "Department";
                    UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Hidden = false;

                    if (LoginSession.DeptMapField != "")
                    {
                        UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Header.Key = LoginSession.DeptMapField;
                        UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Footer.Key = LoginSession.DeptMapField;

                        if (LoginSession.DeptMapDesc != "")
                        {
                            UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Header.Caption = LoginSession.DeptMapDesc.ToString();
                            sTitle = LoginSession.DeptMapDesc;
                        } 
                    }
                    else
                    {
                        UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Header.Key = "DEPARTMENT_CODE";
                        UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Footer.Key = "DEPARTMENT_CODE";
                        UltraWebGrid1.Columns.FromKey("DEPARTMENT_CODE").Header.Caption = "Department Code";
                        sTitle = "Department Code";
                    }
                }
                else
                {
                    trReason.Visible = false; //V1.6

                    // EditBySa "1" keeps the approver row but hides every approver button except
                    // the supervisor's main edit, which btnEditMain_Click then honours for "sa"
                    // users.
                    if (ELeaveSession.EditBySa == "1")
                    {
                        btnAuthorise.Visible = false;
                        btnUnAuthorise.Visible = false;
                        btnApprove.Visible = false;
                        btnReject.Visible = false;
                        btnEditDetailsBySup.Visible = false;
                    }
                    else //V1.6E
                        trAccessSup.Visible = false;

                    GetReasonMandatory();
                }
            }

            // Hiding the AM/PM selection or the detail grid also removes both detail-edit buttons,
            // whatever the role.
            if (ELeaveSession.HidAmPm == "1" || ELeaveSession.HidDtlGrid == "1") //V1.6
            {
                btnEditDetails.Visible = false; //V1.6
                btnEditDetailsBySup.Visible = false; //V1.6
            }

            //V1.6S
            if (ELeaveSession.HidEditMain == "1")
                btnEditMain.Visible = false;
            if (ELeaveSession.HidEditDtl == "1")
                btnEditDetails.Visible = false;
            if (ELeaveSession.HidEditMainSup == "1")
                btnEditMainbySup.Visible = false;
            if (ELeaveSession.HidEditDtlSup == "1")
                btnEditDetailsBySup.Visible = false;
            if (ELeaveSession.HidCancel == "1")
                btnCancel.Visible = false;
            if (ELeaveSession.HidWthdrw == "1")
                btnDelete.Visible = false;

            // A non-empty configured text renames the button. btnEditMain_Click also uses EditMain
            // as the verb in its selection prompt.
            if (ELeaveSession.EditMain != "")
                btnEditMain.Text = ELeaveSession.EditMain;
            if (ELeaveSession.EditMainSup != "")
                btnEditMainbySup.Text = ELeaveSession.EditMainSup;
            if (ELeaveSession.EditDtl != "")
                btnEditDetails.Text = ELeaveSession.EditDtl;
            if (ELeaveSession.EditDtlSup != "")
                btnEditDetailsBySup.Text = ELeaveSession.EditDtlSup;

            // Any non-empty value shows the employee code column. FillDdlEmployee receives the
            // same setting.
            if (ELeaveSession.LvShowEmpNo != "")
                UltraWebGrid1.Columns.FromKey("EMPCODE").Hidden = false;
            //V1.6E
        }

        /// <summary>
        /// Fills the filters and loads itmEmployee and itmCode for the first binding. Only the
        /// visible filter rows are filled, so the Approve and Authorise views skip the employee and
        /// leave code part.
        /// </summary>
        private bool BindData_OnPostBack(ref EmployeeItem itmEmployee, ref LvCodeItem itmCode)
        {
            if (trEmpInfo.Visible) //30Aug2010
            {
                ddlEmployee.Items.Clear();
                DataTable dtbEmployee = new DataTable();
                //V1.6S

                //V1.9
                if (LoginSession.IndirectView == "1" || LoginSession.IndirectView == "2" || LoginSession.IndirectView=="3" )
                {
                    if (!adpEmployee.GetIndirectViewEmployeeList(ref dtbEmployee, itmToken))
                    {
                        this.ErrMsg = adpEmployee.ErrMsg;
                        return false;
                    }
                }
                else if (ELeaveSession.ViewLvFilter == "1" && LoginSession.ELeaveAccess == "emp")
                {
                    if (!adpEmployee.GetViewLvFilterEmployeeList(ref dtbEmployee, itmToken))
                    {
                        this.ErrMsg = adpEmployee.ErrMsg;
                        return false;
                    }
                }
                else
                {
                    if (!adpEmployee.GetDefaultEmployeeListByRole(ref dtbEmployee, itmToken))
                    {
                        this.ErrMsg = adpEmployee.ErrMsg;
                        return false;
                    }
                }
                //V1.6E
                //V1.8
                foreach (DataRow dtrEmployee in dtbEmployee.Rows)
                {
                    // Every employee is allowed unless a supervisor's list is checked per
                    // employee, which happens only when StinLvlCal is "1".
                    bool bAccess = true;

                    if (LoginSession.ELeaveAccess == "sup" && ELeaveSession.StinLvlCal == "1") //V1.8
                    {
                        if (!hdlrLeave.CheckEmployeeAccessForSup(dtrEmployee, itmToken, ref bAccess))
                        {
                            this.ErrMsg = hdlrLeave.ErrMsg;
                            return false;
                        }
                    }
                    if (bAccess)
                    {
                        string sTempEmpNo = string.Empty;
                        string sTempEmpDesc = string.Empty;
                        // FillDdlEmployee produces the value and display text for one row.
                        // ELeaveSession.LvShowEmpNo is passed along with it.
                        if (!hdlrControl.FillDdlEmployee(dtrEmployee, "EMP_NO", ELeaveSession.LvShowEmpNo, ref sTempEmpNo, ref sTempEmpDesc))
                        {
                            this.ErrMsg = hdlrControl.ErrMsg;
                            return false;
                        }
                        ddlEmployee.Items.Add(new ListItem(sTempEmpDesc, sTempEmpNo));
                    }
                }

                // Selection precedence: the logged-in employee first, then ddlemp_no, then emp_no,
                // and the last match wins. For example, when the user is E1 and the URL carries
                // emp_no=E2, E2 is selected if it appears in the list.
                if (ddlEmployee.Items.FindByValue(LoginSession.EmpNo) != null) //06Oct2010
                    ddlEmployee.SelectedValue = LoginSession.EmpNo;

                if (ddlEmployee.Items.FindByValue(Request.QueryString["ddlemp_no"]) != null)
                    ddlEmployee.SelectedValue = Request.QueryString["ddlemp_no"];

                if (ddlEmployee.Items.FindByValue(Request.QueryString["emp_no"]) != null)
                    ddlEmployee.SelectedValue = Request.QueryString["emp_no"];

                dtbEmployee.Clear();
                dtbEmployee.Dispose();

                // The leave code list is built for the employee item as it stands now; the
                // employee data itself is loaded further down.
                if (!FillDDLLeaveCode(itmEmployee)) return false;

                // "ALL" is always present because FillDDLLeaveCode adds it first, so this fallback
                // always finds its value.
                if (ddlLeaveCode.Items.FindByValue(Request.QueryString["leave_code"]) != null)
                    ddlLeaveCode.SelectedValue = Request.QueryString["leave_code"];
                else
                    ddlLeaveCode.SelectedValue = "ALL";

                FillDdlStatus(); //V1.6S

                //Get Employee Entitlement Setting
                MiscItem itmMisc = new MiscItem();
                // Loads the full employee record for the selected employee into the caller's
                // itmEmployee.
                itmMisc.EmpNo = ddlEmployee.SelectedValue;
                if (!adpEmployee.GetEmployeeData(itmMisc, itmToken, ref itmEmployee))
                {
                    this.ErrMsg = adpEmployee.ErrMsg;
                    return false;
                }

                //Get LeaveCode
                itmMisc.LeaveCode = ddlLeaveCode.SelectedValue;
                DataTable dtbLeaveCode = new DataTable();
                if (!adpCode.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref dtbLeaveCode))
                {
                    this.ErrMsg = adpCode.ErrMsg;
                    return false;
                }
                if (dtbLeaveCode.Rows.Count > 0) itmCode = TableConverter.ToClass<LvCodeItem>(dtbLeaveCode);
                dtbLeaveCode.Clear();
                dtbLeaveCode.Dispose();
                itmMisc = null;
            }
            // Approval filters are filled only in the views that show them, and the department
            // list only when InitializeLayout made it visible.
            if (trApproval.Visible) //30Aug2010
            {
                FillDdlStatusToApprove(); //V1.6S
                if (ddlDept.Visible)
                    if (!FillDDLDepartment()) return false; //V1.6
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the employee and leave code items from the current dropdowns and rebinds.
        /// Action handlers and filter changes call it because view state does not carry these items
        /// across postbacks.
        /// </summary>
        private bool BindData()
        {
            EmployeeItem itmEmployee = new EmployeeItem();

            //Get Employee Entitlement Setting
            MiscItem itmMisc = new MiscItem();
            itmMisc.EmpNo = ddlEmployee.SelectedValue;
            if (!adpEmployee.GetEmployeeData(itmMisc, itmToken, ref itmEmployee))
            {
                this.ErrMsg = adpEmployee.ErrMsg;
                return false;
            }

            //Get LeaveCode Setting
            LvCodeItem itmCode = new LvCodeItem();
            // A fresh MiscItem is used so that the leave code query carries no employee number.
            itmMisc = new MiscItem();
            itmMisc.LeaveCode = ddlLeaveCode.SelectedValue;
            DataTable dtbLeaveCode = new DataTable();
            if (!adpCode.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref dtbLeaveCode))
            {
                this.ErrMsg = adpCode.ErrMsg;
                return false;
            }
            // With no matching row, itmCode stays a new empty item.
            if (dtbLeaveCode.Rows.Count > 0) itmCode = TableConverter.ToClass<LvCodeItem>(dtbLeaveCode);
            dtbLeaveCode.Clear();
            dtbLeaveCode.Dispose();

            if (!BindData(itmEmployee, itmCode)) return false;
            return true;
        }

        /// <summary>
        /// Overload used when the caller already holds the employee item, as after an employee
        /// change. Only the leave code settings are looked up here.
        /// </summary>
        private bool BindData(EmployeeItem itmEmployee)
        {
            MiscItem itmMisc = new MiscItem();
            LvCodeItem itmCode = new LvCodeItem();

            itmMisc.LeaveCode = ddlLeaveCode.SelectedValue;

            DataTable dtbLeaveCode = new DataTable();
            if (!adpCode.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref dtbLeaveCode))
            {
                this.ErrMsg = adpCode.ErrMsg;
                return false;
            }
            if (dtbLeaveCode.Rows.Count > 0) itmCode = TableConverter.ToClass<LvCodeItem>(dtbLeaveCode);
            dtbLeaveCode.Clear();
            dtbLeaveCode.Dispose();

            if (!BindData(itmEmployee, itmCode)) return false;
            return true;
        }

        /// <summary>
        /// Builds the two adapter parameter objects and then loads and binds the grid. In the
        /// Approve, Reject and Authorise views the parameters come from the approval filters;
        /// otherwise from the history filters, after refreshing entitlement when one leave code is
        /// selected. It returns false on the first failing step, leaving ErrMsg set.
        /// </summary>
        private bool BindData(EmployeeItem itmEmployee, LvCodeItem itmCode)
        {
            // The panel row starts hidden and sPage empty, so a later "ALL" selection clears the
            // summary and the overseas columns left by an earlier single code.
            trLeaveInfo.Visible = false;
            sPage = "";

            EmpleaveAdapter.Parameter empleaveParameter = new EmpleaveAdapter.Parameter();
            LeaveTrxAdapter.Parameter leavtrxParameter = new LeaveTrxAdapter.Parameter();
            MiscItem itmMisc = new MiscItem();

            // In the approver views the grid lists other employees' applications, so the name
            // column is shown at a fixed width of 200.
            if (Request.QueryString["trans"] != null &&
                (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Reject" || Request.QueryString["trans"] == "Authorise"))
            {
                //V1.6S
                UltraWebGrid1.Columns.FromKey("EMP_NAME").Hidden = false;
                UltraWebGrid1.Columns.FromKey("EMP_NAME").Width = 200;

                itmMisc.Department = ddlDept.SelectedValue;
                itmMisc.Status = ddlStatusAppr.SelectedValue;

                if (Request.QueryString["trans"] != null)
                    itmMisc.QRtrans = Request.QueryString["trans"];
                if (Request.QueryString["lvid"] != null)
                    itmMisc.QRlvid = Request.QueryString["lvid"];

                // Fills both parameter objects by reference from the department, approval status,
                // trans and lvid values.
                if (!hdlrLeave.GetApproveRejectLeave(itmToken, itmMisc, ref empleaveParameter, ref leavtrxParameter))
                {
                    this.ErrMsg = hdlrLeave.ErrMsg;
                    return false;
                }
                //V1.6E
            }
            else
            {
                //V1.6S
                string sYear = LoginSession.Year;
                string sMonth = LoginSession.Month;
                string sFirstDayOfYear = LoginSession.Year + "-01-01";
                string sLastDayOfYear = LoginSession.Year + "-12-31";

                // Entitlement work runs only for a specific code. With "ALL" it is skipped and
                // only the history query below runs.
                if (ddlLeaveCode.SelectedValue.Trim() != "ALL")
                {
                    sPage = itmCode.Page;

                    // The first day of the session month. Convert.ToInt16 throws if the session
                    // year or month is not numeric.
                    DateTime dtStartDate = new DateTime(Convert.ToInt16(sYear), Convert.ToInt16(sMonth), 1);
                    itmMisc = new MiscItem();
                    itmMisc.Date = dtStartDate.ToShortDateString();
                    // Takes year, month and both range ends by reference, so the history query
                    // further down uses whatever it settles on.
                    if (!hdlrLeave.GetYearMonth(ref sYear, ref sMonth, ref sFirstDayOfYear, ref sLastDayOfYear,
                            itmMisc, itmToken, itmCode, itmEmployee))
                    {
                        this.ErrMsg = hdlrLeave.ErrMsg;
                        return false;
                    }

                    // Runs before the recalculation, which then works on the year GetYearMonth
                    // chose.
                    if (!hdlrLeave.DeleteDirtyRecord(itmEmployee, sYear))
                    {
                        this.ErrMsg = hdlrLeave.ErrMsg;
                        return false;
                    }

                    // A non-empty SetEntpLvl selects LeaveRecalculation; otherwise
                    // CalculateEntitlement runs. Exactly one of the two runs.
                    if (ELeaveSession.SetEntpLvl != "")
                    {
                        if (!hdlrLeave.LeaveRecalculation(itmToken, itmCode, itmEmployee, sYear))
                        {
                            this.ErrMsg = hdlrLeave.ErrMsg;
                            return false;
                        }
                    }
                    else
                    {
                        if (!hdlrLeave.CalculateEntitlement(itmToken, itmCode, itmEmployee, sYear))
                        {
                            this.ErrMsg = hdlrLeave.ErrMsg;
                            return false;
                        }
                    }

                    // OILLvCode is a comma list. When the selected code equals ROLvCode, the first
                    // code in the OIL list is loaded and calculated instead. When the selected
                    // code is itself in the OIL list, it is calculated directly. For example, with
                    // OILLvCode "A,B" and ROLvCode "R", selecting R calculates code A, and
                    // selecting B calculates B.
                    if (ELeaveSession.OILLvCode != "" && ELeaveSession.ROLvCode != "" && ddlLeaveCode.SelectedValue.Trim() == ELeaveSession.ROLvCode)
                    {
                        itmMisc = new MiscItem();
                        itmMisc.LeaveCode = Lorrerex.DataUtil.Str.GetItemBySplit(ELeaveSession.OILLvCode, ',', 0);
                        LvCodeItem itmOIL = new LvCodeItem();
                        DataTable dtbOIL = new DataTable();
                        if (!adpCode.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref dtbOIL))
                        {
                            this.ErrMsg = adpCode.ErrMsg;
                            return false;
                        }

                        if (dtbOIL.Rows.Count > 0)
                            itmOIL = TableConverter.ToClass<LvCodeItem>(dtbOIL);
                        dtbOIL.Clear();
                        dtbOIL.Dispose();

                        if (!hdlrLeave.CalculateOIL(itmToken, itmOIL, itmEmployee, sYear))
                        {
                            this.ErrMsg = hdlrLeave.ErrMsg;
                            return false;
                        }
                        // itmMisc still holds the OIL leave code item here, and GetEntMonth below
                        // receives it.
                        itmOIL = null;
                    }
                    else if (ELeaveSession.OILLvCode != "" && Lorrerex.DataUtil.Str.Contains(ELeaveSession.OILLvCode, ddlLeaveCode.SelectedValue.Trim(), ','))
                    {
                        if (!hdlrLeave.CalculateOIL(itmToken, itmCode, itmEmployee, sYear))
                        {
                            this.ErrMsg = hdlrLeave.ErrMsg;
                            return false;
                        }
                    }

                    // Rewrites sMonth by reference; the taken balance and the summary label then
                    // use that month.
                    if (!hdlrLeave.GetEntMonth(ref sMonth,
                            itmMisc, itmToken, itmCode, itmEmployee))
                    {
                        this.ErrMsg = hdlrLeave.ErrMsg;
                        return false;
                    }

                    List<EmpLvtxItem> lEmpLvtxItem = new List<EmpLvtxItem>();
                    // Loads the employee's transactions for this code and year; both the balance
                    // calculation and the label use the list.
                    if (!hdlrLeave.GetListItemEmpLvtx(ref lEmpLvtxItem, itmEmployee.EmpNo, itmCode.Code, sYear))
                    {
                        this.ErrMsg = hdlrLeave.ErrMsg;
                        return false;
                    }
                    // All four values start at -999.999. dCurrent and dAvail keep that value when
                    // no entitlement row exists for the employee, code and year.
                    double dTotalTaken = -999.999;
                    double dALTotalTaken = -999.999;
                    double dAvail = -999.999;
                    double dCurrent = -999.999;
                    itmMisc = new MiscItem();
                    itmMisc.Date = dtStartDate.ToShortDateString();
                    itmMisc.Year = sYear;
                    itmMisc.Month = sMonth;
                    // Fills both taken totals by reference from the transaction list and the date,
                    // year and month in itmMisc.
                    if (!hdlrLeave.GetTakenBalance(lEmpLvtxItem, itmMisc, itmToken, itmCode, itmEmployee, ref dTotalTaken, ref dALTotalTaken))
                    {
                        this.ErrMsg = hdlrLeave.ErrMsg;
                        return false;
                    }

                    //EmpEnt Available & Current Entitlement
                    EmpEntAdapter.Parameter empentParameter = new EmpEntAdapter.Parameter();
                    // Looks up the stored entitlement for one employee, leave code and financial
                    // year. Only the first returned row is read.
                    empentParameter.Field = Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Field.All;
                    empentParameter.Query.EmpNo = itmEmployee.EmpNo;
                    empentParameter.Query.LeaveCode = itmCode.Code;
                    empentParameter.Query.FinPeriod = sYear;

                    DataTable dtbEmpEnt = new DataTable();
                    if (!adpEmpEnt.Open(ref dtbEmpEnt, empentParameter))
                    {
                        this.ErrMsg = adpEmpEnt.ErrMsg;
                        return false;
                    }
                    if (dtbEmpEnt.Rows.Count > 0)
                    {
                        if (dtbEmpEnt.Rows[0]["AVAIL"] != null)
                            dCurrent = Lorrerex.eSolution.Class.Extensions.ToDouble(dtbEmpEnt.Rows[0]["AVAIL"]);
                        if (dtbEmpEnt.Rows[0]["CURRENT"] != null)
                            dAvail = Lorrerex.eSolution.Class.Extensions.ToDouble(dtbEmpEnt.Rows[0]["CURRENT"]);
                    }
                    empentParameter = null;
                    dtbEmpEnt.Clear();
                    dtbEmpEnt.Dispose();
                    //V1.6E

                    string sOveralLvInfo = "";
                    // Builds the summary text from the transaction list, the four figures and the
                    // month; it is then added to the panel as a new Label.
                    if (!hdlrLeave.GetLblEntInfo(lEmpLvtxItem, itmToken, dCurrent, dAvail, dTotalTaken, dALTotalTaken, sMonth, ref sOveralLvInfo))
                    {
                        this.ErrMsg = hdlrLeave.ErrMsg;
                        return false;
                    }

                    Label lbl = new Label();
                    lbl.Text = sOveralLvInfo;
                    pnlLeaveInfo.Controls.Add(lbl);
                    trLeaveInfo.Visible = true;

                    lEmpLvtxItem = null;
                }
                //V1.6E

                //Leave History
                itmMisc = new MiscItem();
                // The history query filters by status text, the year range, possibly adjusted
                // above, and the leave code, where "ALL" is passed unchanged.
                itmMisc.Status = ddlStatus.SelectedValue; //V1.6
                itmMisc.FirstDateOfYear = sFirstDayOfYear;
                itmMisc.LastDateOfYear = sLastDayOfYear;
                itmMisc.LeaveCode = ddlLeaveCode.SelectedValue;
                if (!hdlrLeave.GetViewLeave(itmToken, itmEmployee, itmMisc, ref empleaveParameter, ref leavtrxParameter))
                {
                    this.ErrMsg = hdlrLeave.ErrMsg;
                    return false;
                }
            }

            //UltraWebGrid1 - DataBinding            
            try
            {

                // Fills the dataset's empleave table in place; the grid is bound after both tables
                // are loaded.
                DataTable dtbEmpleave = dataSet11.empleave;
                if (!adpEmpleave.Open(ref dtbEmpleave, empleaveParameter))
                {
                    this.ErrMsg = adpEmpleave.ErrMsg;
                    return false;
                }

                DataTable dtbLeavTrx = dataSet11.leav_trx;
                // HidSubGrid "1" skips loading the detail table, so parent rows have no child rows
                // and detail-level actions have nothing to select.
                if (ELeaveSession.HidSubGrid != "1")
                {
                    if (!adpLeavTrx.Open(ref dtbLeavTrx, leavtrxParameter))
                    {
                        this.ErrMsg = adpLeavTrx.ErrMsg;
                        return false;
                    }
                }

                // DataBind raises UltraWebGrid1_InitializeLayout and UltraWebGrid1_InitializeRow,
                // so sPage and the dropdown values must already be final at this point.
                UltraWebGrid1.DataBind();

                // Child checkboxes become editable only under parents with more than one detail
                // row. For example, a parent with 3 days gets editable day boxes, while a
                // single-day application is handled through its parent box.
                if (ELeaveSession.CancelLvDtl == "1" || ELeaveSession.ApprLvDtl == "1")
                {
                    for (int m = 0; m < UltraWebGrid1.Rows.Count; m++)
                    {
                        if (UltraWebGrid1.Rows[m].HasChildRows)
                        {
                            // Counts the parent's child rows; only counts above 1 reach the loop
                            // below.
                            int iCount = 0;
                            foreach (UltraGridRow rowchild in UltraWebGrid1.Rows[m].Rows)
                            {
                                iCount = iCount + 1;
                            }
                            if (iCount > 1)
                            {
                                foreach (UltraGridRow rowchild in UltraWebGrid1.Rows[m].Rows)
                                {
                                    // In the Approve view, the children of a parent are enabled
                                    // only when ApprLvDtl is "1" and the parent's _APRROVED cell
                                    // reads "Y" or "1". In that view the row handler has already
                                    // written into that cell the value returned by
                                    // SetSightViewLeaveRecord.
                                    if (Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve")
                                    {
                                        if (ELeaveSession.ApprLvDtl == "1")
                                        {
                                            if (UltraWebGrid1.Rows[m].Cells.FromKey("_APRROVED").Text == "Y" || UltraWebGrid1.Rows[m].Cells.FromKey("_APRROVED").Text == "1")
                                                rowchild.Cells.FromKey("colSelect").AllowEditing = AllowEditing.Yes;
                                        }
                                    }
                                    else
                                    {
                                        if (ELeaveSession.CancelLvDtl == "1")
                                            rowchild.Cells.FromKey("colSelect").AllowEditing = AllowEditing.Yes;
                                    }



                                }
                            }
                        }

                    }
                }


            }
            catch (Exception ex)
            {
                // The message is built from the exception text, then the inner exception's full
                // text if there is one, then a fixed tag.
                this.ErrMsg = ex.Message;

                if (ex.InnerException != null)
                    this.ErrMsg += ex.InnerException.ToString();

                this.ErrMsg += ".#LvView00634";

                return false;
            }
            return true;
        }

        /// <summary>
        /// Picks the reason label from the two flags: both on gives "Reason:", otherwise the
        /// withdraw or the cancel wording. The reason row copies trAccessEmp's visibility, so it
        /// appears only when the applicant buttons do. With neither flag set, the label and the row
        /// are left untouched.
        /// </summary>
        private void GetReasonMandatory()
        {

            if (ELeaveSession.CancelReason == "1" && ELeaveSession.WithdrawReason == "1")
            {
                lblReason.Text = "Reason:";
                trReason.Visible = trAccessEmp.Visible;
            }
            else
            {
                if (ELeaveSession.WithdrawReason == "1")
                {
                    lblReason.Text = "Reason For Withdraw:";
                    trReason.Visible = trAccessEmp.Visible;
                }
                else
                {
                    if (ELeaveSession.CancelReason == "1")
                    {
                        lblReason.Text = "Reason For Cancellation:";
                        trReason.Visible = trAccessEmp.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the leave code list: "ALL" first, then each code that the handler judges
        /// applicable to this employee. An empty MiscItem asks GetEntpQuery for every code.
        /// </summary>
        private bool FillDDLLeaveCode(EmployeeItem itmEmployee)
        {
            ddlLeaveCode.Items.Clear();

            ListItem list = new ListItem();
            list.Value = "ALL";
            list.Text = "ALL TYPE OF LEAVE";
            ddlLeaveCode.Items.Add(list);

            MiscItem itmLeaveCode = new MiscItem();
            DataTable dtbLeaveCode = new DataTable();
            if (!adpCode.GetEntpQuery(itmLeaveCode, itmToken, itmEmployee, ref dtbLeaveCode))
            {
                this.ErrMsg = adpCode.ErrMsg;
                return false;
            }

            foreach (DataRow dtrLeaveCode in dtbLeaveCode.Rows)
            {
                bool isApplicable = true;
                if (!hdlrLeave.CheckApplicableLeaveForEmployee(dtrLeaveCode, itmEmployee, ref isApplicable))
                {
                    this.ErrMsg = hdlrLeave.ErrMsg;
                    return false;
                }
                if (isApplicable)
                {
                    string sTempCode = string.Empty;
                    string sTempCodeDesc = string.Empty;

                    // FillDdlCode builds the value and display text from the CODE and DESC
                    // columns; LvShowCode is passed along.
                    if (!hdlrControl.FillDdlCode(dtrLeaveCode, "CODE", "DESC", ELeaveSession.LvShowCode, ref sTempCode, ref sTempCodeDesc))
                    {
                        this.ErrMsg = hdlrControl.ErrMsg;
                        return false;
                    }

                    ddlLeaveCode.Items.Add(new ListItem(sTempCodeDesc, sTempCode));
                }
            }
            itmLeaveCode = null;
            dtbLeaveCode.Clear();
            dtbLeaveCode.Dispose();
            return true;
        }

        /// <summary>
        /// The department list starts with a blank item, whose value "" leaves the approval query
        /// unfiltered. The remaining items are rows of category "DEP" whose code is not null, in
        /// ascending code order.
        /// </summary>
        private bool FillDDLDepartment() //V1.6
        {
            ddlDept.Items.Clear();
            ddlDept.Items.Add("");

            LvCodeAdapter.Parameter parameter = new LvCodeAdapter.Parameter();
            parameter.Field = Lorrerex.Engine.Leave.Adapter.LvCodeAdapter.Field.Desc;
            parameter.OrderBy = LvCodeAdapter.OrderBy.CODE_ASC;
            parameter.Query.Category = "DEP";
            parameter.Query.Code = "NOTNULL";

            DataTable dtbLvCode = new DataTable();
            if (!adpCode.Open(ref dtbLvCode, parameter))
            {
                this.ErrMsg = adpCode.ErrMsg;
                return false;
            }

            foreach (DataRow dtrLvCode in dtbLvCode.Rows)
            {
                string sTempCode = string.Empty;
                string sTempCodeDesc = string.Empty;

                if (!hdlrControl.FillDdlCode(dtrLvCode, "CODE", "DESC", ELeaveSession.LvShowCode, ref sTempCode, ref sTempCodeDesc))
                {
                    this.ErrMsg = hdlrControl.ErrMsg;
                    return false;
                }

                ddlDept.Items.Add(new ListItem(sTempCodeDesc, sTempCode));
            }

            parameter = null;
            dtbLvCode.Clear();
            dtbLvCode.Dispose();
            return true;
        }

        //V1.6S
        private void FillDdlStatus()
        {
            ddlStatus.Items.Clear();
            ddlStatus.Items.Add("All");
            ddlStatus.Items.Add(ELeaveSession.PendingText);
            if (ELeaveSession.OneLvlStatus == "1") // Approver Level Checking, 1 Supervisor, 2 Supervisor
            {
            }
            else
            {
                ddlStatus.Items.Add(ELeaveSession.RecommendText);
                ddlStatus.Items.Add(ELeaveSession.VerifyText);
                if (ELeaveSession.HidColSup4 == "" || ELeaveSession.HidColSup4 == "0") ddlStatus.Items.Add(ELeaveSession.AcceptText);
                if (ELeaveSession.HidColSup5 == "" || ELeaveSession.HidColSup5 == "0") ddlStatus.Items.Add(ELeaveSession.FinalText);
            }

            ddlStatus.Items.Add("Approved");
            ddlStatus.Items.Add("Rejected");
            ddlStatus.Items.Add("Cancelled");
        }

        /// <summary>
        /// Same level rules as FillDdlStatus, but the values are fixed keys. Every approval stage
        /// appears twice, once for new applications and once "for Cancelation", and a final
        /// pending-withdrawal entry is always added.
        /// </summary>
        private void FillDdlStatusToApprove()
        {
            ddlStatusAppr.Items.Clear();
            ddlStatusAppr.Items.Add("All");
            ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.PendingText, "Pending"));
            if (ELeaveSession.OneLvlStatus == "1") // Approver Level Checking, 1 Supervisor, 2 Supervisor
            {
            }
            else
            {
                ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.RecommendText, "Recommended"));
                ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.VerifyText, "Verified"));
                if (ELeaveSession.HidColSup4 == "" || ELeaveSession.HidColSup4 == "0") ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.AcceptText, "Endorsed"));
                if (ELeaveSession.HidColSup5 == "" || ELeaveSession.HidColSup5 == "0") ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.FinalText, "Finalized"));
            }

            ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.PendingText + " for Cancelation", "PendingCancel"));
            if (ELeaveSession.OneLvlStatus == "1") // Approver Level Checking, 1 Supervisor, 2 Supervisor
            {
            }
            else
            {
                ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.RecommendText + " for Cancelation", "RecommendedCancel"));
                ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.VerifyText + " for Cancelation", "VerifiedCancel"));
                if (ELeaveSession.HidColSup4 == "" || ELeaveSession.HidColSup4 == "0") ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.AcceptText + " for Cancelation", "EndorsedCancel"));
                if (ELeaveSession.HidColSup5 == "" || ELeaveSession.HidColSup5 == "0") ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.FinalText + " for Cancelation", "FinalizedCancel"));
            }

            ddlStatusAppr.Items.Add(new ListItem(ELeaveSession.PendingText + " for withdrawal", "PendingWithdraw"));
        }
        //V1.6E

        private bool ValidateProcess(string sStatus, string btnClick)
        {
            bool bAllFalse = true;
            int iCountSelected = 0; //V1.2
            // The scan runs from the last row up, matching the order ProcessApproveReject uses.
            for (int m = (UltraWebGrid1.Rows.Count - 1); m >= 0; m--)
            {
                if (UltraWebGrid1.Rows[m].Band.Index == 0)
                {
                    TemplatedColumn col = ((TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect"));
                    // The template cell is fetched by the row's position, so the column's cell
                    // items must line up with the grid's top-level rows.
                    CellItem item = (CellItem)col.CellItems[m];
                    CheckBox chkSelect = item.FindControl("chkSelect") as CheckBox;


                    if (chkSelect != null && chkSelect.Checked)
                    {
                        bAllFalse = false;
                        iCountSelected = iCountSelected + 1;

                        if (ELeaveSession.NoSelfProcess == "1")
                        {
                            if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[m].Cells.FromKey("EMPCODE").Text))
                                if (LoginSession.EmpNo == UltraWebGrid1.Rows[m].Cells.FromKey("EMPCODE").Text.Trim())
                                {
                                    this.ErrMsg = "You are not allowed to process your own application.";
                                    return false;
                                }
                        }
                        else
                        {
                            if (iCountSelected >= 2) //V1.2
                                break; //V1.2
                        }
                    }
                    else
                    {
                        if (UltraWebGrid1.Rows[m].HasChildRows)
                        {
                            Boolean bAllChildFalse = false; //V1.2
                            foreach (UltraGridRow rowchild in UltraWebGrid1.Rows[m].Rows)
                            {
                                // Detail-row selection is read as cell text; only the exact text
                                // "true" counts as ticked.
                                if (rowchild.Cells.FromKey("colSelect").GetText() == "true")
                                {
                                    bAllFalse = false;
                                    bAllChildFalse = true; //V1.2 
                                    break;
                                }
                            }
                            if (bAllChildFalse) //V1.2
                            {
                                iCountSelected = iCountSelected + 1; //V1.2
                                if (ELeaveSession.NoSelfProcess == "1")
                                {
                                    if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[m].Cells.FromKey("EMPCODE").Text))
                                        if (LoginSession.EmpNo == UltraWebGrid1.Rows[m].Cells.FromKey("EMPCODE").Text.Trim())
                                        {
                                            this.ErrMsg = "You are not allowed to process your own application.";
                                            return false;
                                        }
                                }
                                else
                                {
                                    if (iCountSelected >= 2) //V1.2
                                        break; //V1.2
                                }
                            }
                        }
                    }
                }
            }

            // The verb comes from the status code. For example, "N" gives "No record is selected
            // for reject, please tick the checkbox!"; "U" matches none of the cases and leaves the
            // verb blank.
            if (bAllFalse)
            {
                string sLower = "";
                if (sStatus == "Y")
                    sLower = "approve";
                else if (sStatus == "N")
                    sLower = "reject";
                else if (sStatus == "A")
                    sLower = "authorise";

                this.ErrMsg = "No record is selected for " + sLower + ", please tick the checkbox!";
                return false;
            }
            else
            {
                // Reject1By1 "1" limits a rejection to one application. Two or more selected
                // parents, counted by either route above, fail the check.
                if (ELeaveSession.Reject1By1 == "1" && sStatus == "N")
                {
                    if (iCountSelected >= 2)
                    {
                        this.ErrMsg = "You are not allowed to reject multiple records in one time.";
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns false when a visible parent row that is not ticked belongs to the same employee
        /// and carries the given lieu leave code; otherwise true. Hidden rows and ticked rows are
        /// ignored.
        /// </summary>
        private bool ApproveLieuInPrior(string sEmpNo, string sLieuLeaveCode)
        {
            for (int m = (UltraWebGrid1.Rows.Count - 1); m >= 0; m--)
            {
                if ((UltraWebGrid1.Rows[m].Band.Index == 0) && (!UltraWebGrid1.Rows[m].Hidden))
                {
                    TemplatedColumn col = ((TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect"));
                    CellItem item = (CellItem)col.CellItems[m];
                    CheckBox chkSelect = item.FindControl("chkSelect") as CheckBox;

                    if (chkSelect != null && chkSelect.Checked)
                    { }
                    else
                    {
                        if ((UltraWebGrid1.Rows[m].Cells.FromKey("EMPCODE").Text.Trim() == sEmpNo) &&
                            (UltraWebGrid1.Rows[m].Cells.FromKey("LEAVE_CODE").Text.Trim() == sLieuLeaveCode))
                            return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Approves, rejects or authorises the selection, depending on sStatus. Rows are handled
        /// from the bottom up: a ticked parent is processed as a whole application, and otherwise a
        /// parent with any ticked child is processed as a detail operation. Rows processed before a
        /// failure remain processed, and in that case the method returns without rebinding.
        /// </summary>
        private bool ProcessApproveReject(string sStatus, string btnClick)
        {
            if (!ValidateProcess(sStatus, btnClick))
                return false;
            else
            {

                //Parameter Declaration
                EmployeeItem itmEmployee = null;
                LvCodeItem itmCode = null;
                MiscItem itmMisc = null;

                //Process in selected row
                for (int m = (UltraWebGrid1.Rows.Count - 1); m >= 0; m--)
                {
                    if (UltraWebGrid1.Rows[m].Band.Index == 0)
                    {
                        TemplatedColumn col = ((TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect"));
                        CellItem item = (CellItem)col.CellItems[m];
                        CheckBox chkSelect = item.FindControl("chkSelect") as CheckBox;

                        #region 'Process Parent'
                        if (chkSelect != null && chkSelect.Checked)
                        {
                            #region "Process Parent line"
                            //Item Assignment
                            if (!AssignItem(ref itmEmployee, ref itmCode, ref itmMisc, m, sStatus, btnClick))
                                return false;

                            if (!hdlrLeave.ProcessOtherLeaveHeader(itmCode, itmEmployee, itmToken, itmConfig, itmMisc))
                            {
                                this.ErrMsg = hdlrLeave.ErrMsg;
                                return false;
                            }
                            #endregion ""Process Parent line"

                        }
                        #endregion 'Process Parent'
                        #region 'Process Details'
                        else
                        {
                            if (UltraWebGrid1.Rows[m].HasChildRows)
                            {
                                // Every child row goes into the list, including unticked ones,
                                // each carrying its id, date, AM/PM value, day amount and ticked
                                // flag.
                                LeavTrxItemList lLeavTrxItem = new LeavTrxItemList();

                                Boolean bAllChildFalse = false;
                                foreach (UltraGridRow rowchild in UltraWebGrid1.Rows[m].Rows)
                                {
                                    bool bGridChecked = false;
                                    if (rowchild.Cells.FromKey("colSelect").GetText() == "true")
                                    {
                                        bAllChildFalse = true;
                                        bGridChecked = true;
                                    }
                                    lLeavTrxItem.AddItem(Lorrerex.eSolution.Class.Extensions.ToInt(rowchild.Cells.FromKey("AUTOINC").Text),
                                                        rowchild.Cells.FromKey("DATE").Text,
                                                        rowchild.Cells.FromKey("AM_PM").Text,
                                                        Lorrerex.eSolution.Class.Extensions.ToDouble(rowchild.Cells.FromKey("DAY").Text),
                                                        bGridChecked);
                                }


                                if (bAllChildFalse)
                                {
                                    //Item Assignment
                                    if (!AssignItem(ref itmEmployee, ref itmCode, ref itmMisc, m, sStatus, btnClick))
                                        return false;
                                    if (!hdlrLeave.ProcessOtherLeaveDetail(itmCode, itmEmployee, itmToken, itmConfig, itmMisc, lLeavTrxItem))
                                    {
                                        this.ErrMsg = hdlrLeave.ErrMsg;
                                        return false;
                                    }
                                }

                            }

                        }
                        #endregion 'Process Details'
                    }

                    // Cleared after every row so that no item built for one application reaches
                    // the next.
                    itmEmployee = null;
                    itmCode = null;
                    itmMisc = null;
                }

                //Final Check
                BindData();
                return true;
            }
        }

        /// <summary>
        /// Builds the employee, leave code and misc items for grid row i. Blank cells leave the
        /// matching fields unset. Dates and the day amount are copied only when they parse, and the
        /// record id only when AUTOINC is an integer. Any exception becomes a tagged ErrMsg and a
        /// false result.
        /// </summary>
        private bool AssignItem(ref EmployeeItem itmEmployee, ref LvCodeItem itmCode, ref MiscItem itmMisc,
            int i, string sStatus, string btnClick)
        {
            try
            {
                //Get Employee
                itmEmployee = new EmployeeItem();
                itmMisc = new MiscItem();
                itmMisc.EmpNo = UltraWebGrid1.Rows[i].Cells.FromKey("EMPCODE").Text.Trim();
                if (!adpEmployee.GetEmployeeData(itmMisc, itmToken, ref itmEmployee))
                {
                    this.ErrMsg = adpEmployee.ErrMsg;
                    return false;
                }

                //Get LeaveCode
                itmCode = new LvCodeItem();
                // A new MiscItem replaces the one used for the employee lookup, so the returned
                // itmMisc carries no EmpNo field set here.
                itmMisc = new MiscItem();
                itmMisc.LeaveCode = UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.Trim();
                DataTable dtbLeaveCode = new DataTable();
                if (!adpCode.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref dtbLeaveCode))
                {
                    this.ErrMsg = adpCode.ErrMsg;
                    return false;
                }
                if (dtbLeaveCode.Rows.Count > 0) itmCode = TableConverter.ToClass<LvCodeItem>(dtbLeaveCode);
                dtbLeaveCode.Clear();
                dtbLeaveCode.Dispose();

                // A 4 x 5 table. Row 0 holds the five supervisor codes; rows 1 to 3 hold the STIN,
                // _2 and _3 column groups, each with five columns in order.
                itmMisc.SupList = new string[4, 5];

                if (Lorrerex.DataUtil.Misc.IsInteger(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text))
                    itmMisc.ID = Convert.ToInt32(UltraWebGrid1.Rows[i].Cells.FromKey("AUTOINC").Text.Trim());

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE").Text))
                    itmMisc.SupList[0, 0] = UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE2").Text))
                    itmMisc.SupList[0, 1] = UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE2").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE3").Text))
                    itmMisc.SupList[0, 2] = UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE3").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE4").Text))
                    itmMisc.SupList[0, 3] = UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE4").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE5").Text))
                    itmMisc.SupList[0, 4] = UltraWebGrid1.Rows[i].Cells.FromKey("SUPERVISOR_CODE5").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN").Text))
                    itmMisc.SupList[1, 0] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN2").Text))
                    itmMisc.SupList[1, 1] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN2").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN3").Text))
                    itmMisc.SupList[1, 2] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN3").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN4").Text))
                    itmMisc.SupList[1, 3] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN4").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN5").Text))
                    itmMisc.SupList[1, 4] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN5").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN_2").Text))
                    itmMisc.SupList[2, 0] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN_2").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN2_2").Text))
                    itmMisc.SupList[2, 1] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN2_2").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN3_2").Text))
                    itmMisc.SupList[2, 2] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN3_2").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN4_2").Text))
                    itmMisc.SupList[2, 3] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN4_2").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN5_2").Text))
                    itmMisc.SupList[2, 4] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN5_2").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN_3").Text))
                    itmMisc.SupList[3, 0] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN_3").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN2_3").Text))
                    itmMisc.SupList[3, 1] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN2_3").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN3_3").Text))
                    itmMisc.SupList[3, 2] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN3_3").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN4_3").Text))
                    itmMisc.SupList[3, 3] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN4_3").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("STIN5_3").Text))
                    itmMisc.SupList[3, 4] = UltraWebGrid1.Rows[i].Cells.FromKey("STIN5_3").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text))
                    itmMisc.CAnnuID = UltraWebGrid1.Rows[i].Cells.FromKey("CANNUID").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("HR_RECOMMEND").Text))
                    itmMisc.HrRecommend = UltraWebGrid1.Rows[i].Cells.FromKey("HR_RECOMMEND").Text.Trim();
                //V1.6S
                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("CANCEL_FLAG").Text))
                    itmMisc.CancelFlag = UltraWebGrid1.Rows[i].Cells.FromKey("CANCEL_FLAG").Text.Trim();

                // After binding, these status cells hold what UltraWebGrid1_InitializeRow wrote
                // into them, so in the Approve view _APRROVED carries the value from
                // SetSightViewLeaveRecord and APRROVED carries a status word rather than a code.
                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED").Text))
                    itmMisc._Approved = UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED_").Text))
                    itmMisc._Approved_ = UltraWebGrid1.Rows[i].Cells.FromKey("_APRROVED_").Text.Trim();

                if (!String.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text))
                    itmMisc.Approved = UltraWebGrid1.Rows[i].Cells.FromKey("APRROVED").Text.Trim();


                // Only a parseable start date fills both StartDate and the Date string; the string
                // keeps the cell's own text format.
                if (Lorrerex.DataUtil.Misc.IsDateTime(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text))
                {
                    itmMisc.StartDate = Convert.ToDateTime(UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text.Trim());
                    itmMisc.Date = UltraWebGrid1.Rows[i].Cells.FromKey("START_DATE").Text.Trim();
                }
                if (Lorrerex.DataUtil.Misc.IsDateTime(UltraWebGrid1.Rows[i].Cells.FromKey("END_DATE").Text))
                    itmMisc.EndDate = Convert.ToDateTime(UltraWebGrid1.Rows[i].Cells.FromKey("END_DATE").Text.Trim());
                if (Lorrerex.DataUtil.Misc.IsDouble(UltraWebGrid1.Rows[i].Cells.FromKey("DAY").Text))
                    itmMisc.Day = Convert.ToDouble(UltraWebGrid1.Rows[i].Cells.FromKey("DAY").Text.Trim());
                //V1.6E
                itmMisc.Reason = txtReason.Text.Trim();

                //V1.5
                if (ELeaveSession.ApprLieuPrior != "")
                {
                    if (ELeaveSession.ApprLieuPrior != itmCode.Code)
                        itmMisc.ApproveLieuInPrior = ApproveLieuInPrior(itmEmployee.EmpNo, ELeaveSession.ApprLieuPrior);
                }

                // The application's physical path and the client's remote address are passed along
                // with the status code and the button name.
                itmMisc.ApplPhysicalPath = Request.ServerVariables["APPL_PHYSICAL_PATH"];
                itmMisc.IpAddress = Request.ServerVariables["REMOTE_ADDR"];
                itmMisc.Status = sStatus;
                itmMisc.Button = btnClick;
            }
                #region Catch
            catch (Exception ex)
            {
                this.ErrMsg = "Assign Item. #lvview01312." + "\\nError: " + ex.Message;
                return false;
            }

            #endregion
            return true;
        }
        #endregion

        #region "Eventhandling For UltraWebGrid1"

        /// <summary>
        /// Runs during DataBind. It moves, shows, hides, captions and aligns columns according to
        /// session settings, the trans query value, the access role, the selected leave code and
        /// sPage.
        /// </summary>
        private void UltraWebGrid1_InitializeLayout(object sender, LayoutEventArgs e)
        {
            if (ELeaveSession.ReasonPos != "")
                e.Layout.Bands[0].Columns.FromKey("REMARKS").Move(Convert.ToInt16(ELeaveSession.ReasonPos)); 

            if (ELeaveSession.AttachPos != "")
                e.Layout.Bands[0].Columns.FromKey("VIEWATT").Move(Convert.ToInt16(ELeaveSession.AttachPos)); 

            if (ELeaveSession.TravelPos != "")
                e.Layout.Bands[0].Columns.FromKey("VIEWTRAVEL").Move(Convert.ToInt16(ELeaveSession.TravelPos)); 

            if (ELeaveSession.ViewFormPos != "")
                e.Layout.Bands[0].Columns.FromKey("VIEWFORM").Move(Convert.ToInt16(ELeaveSession.ViewFormPos)); 


            //V1.6S
            if (ELeaveSession.TravelLvCode != "" && Lorrerex.DataUtil.Str.Contains(ddlLeaveCode.SelectedValue, ELeaveSession.TravelLvCode, ','))
            {
                if(ELeaveSession.TravelForm=="1")
                {
                }
                else
                    e.Layout.Bands[0].Columns.FromKey("FAMILYACCOMPANIED").Hidden = false;

                e.Layout.Bands[0].Columns.FromKey("VIEWTRAVEL").Hidden = false; 
            }
            else
                e.Layout.Bands[0].Columns.FromKey("VIEWTRAVEL").Hidden = true;

            // ViewAttach "1" swaps the plain attachment column for the anchor column that the row
            // handler fills with a link.
            if (ELeaveSession.ViewAttach == "1")
            {
                e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
                e.Layout.Bands[0].Columns.FromKey("VIEWATT2").Hidden = false;
            }

            if (ELeaveSession.ViewForm == "1")
            {
                e.Layout.Bands[0].Columns.FromKey("VIEWFORM").Hidden = false;
            }




            // Every HidCol setting below follows the same scheme. "1" always hides the column; "2"
            // hides it in the Approve and Authorise views; "3" hides it outside those views; "4"
            // or "5" hide it outside those views for supervisors or for employees only. For
            // example, "4" hides the column for a supervisor browsing history but shows it to the
            // same supervisor when approving.
            if (ELeaveSession.HidColChkLv == "1")
                e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
            else if (ELeaveSession.HidColChkLv == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColChkLv == "3")
                    e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
                else if (ELeaveSession.HidColChkLv == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
                else if (ELeaveSession.HidColChkLv == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("CHECKLV2").Hidden = true;
            }

            // First supervisor column, same hide scheme.
            if (ELeaveSession.HidColSup1 == "1")
                e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
            else if (ELeaveSession.HidColSup1 == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve"  && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColSup1 == "3")
                    e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup1 == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup1 == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Hidden = true;
            }

            // Second supervisor column, same hide scheme.
            if (ELeaveSession.HidColSup2 == "1")
                e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
            else if (ELeaveSession.HidColSup2 == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColSup2 == "3")
                    e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup2 == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup2 == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Hidden = true;
            }

            // Third supervisor column, same hide scheme.
            if (ELeaveSession.HidColSup3 == "1")
                e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
            else if (ELeaveSession.HidColSup3 == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColSup3 == "3")
                    e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup3 == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup3 == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Hidden = true;
            }

            // The fourth supervisor column's flag also decides whether FillDdlStatus and
            // FillDdlStatusToApprove offer the accept stage ("" or "0" offers it).
            if (ELeaveSession.HidColSup4 == "1")
                e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
            else if (ELeaveSession.HidColSup4 == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColSup4 == "3")
                    e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup4 == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup4 == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Hidden = true;
            }

            // The fifth supervisor column's flag likewise decides whether the final stage is
            // offered in both status lists.
            if (ELeaveSession.HidColSup5 == "1")
                e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
            else if (ELeaveSession.HidColSup5 == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColSup5 == "3")
                    e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup5 == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
                else if (ELeaveSession.HidColSup5 == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Hidden = true;
            }

            // Application date column, same hide scheme.
            if (ELeaveSession.HidColAppDate == "1")
                e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
            else if (ELeaveSession.HidColAppDate == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColAppDate == "3")
                    e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
                else if (ELeaveSession.HidColAppDate == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
                else if (ELeaveSession.HidColAppDate == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("SEND_DATE").Hidden = true;
            }

            // Approval date column, same hide scheme.
            if (ELeaveSession.HidColApprDate == "1")
                e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
            else if (ELeaveSession.HidColApprDate == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColApprDate == "3")
                    e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
                else if (ELeaveSession.HidColApprDate == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
                else if (ELeaveSession.HidColApprDate == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").Hidden = true;
            }

            // Reference column, same hide scheme; its caption may already have been renamed by
            // InitializeLayout.
            if (ELeaveSession.HidColRef == "1")
                e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
            else if (ELeaveSession.HidColRef == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColRef == "3")
                    e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
                else if (ELeaveSession.HidColRef == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
                else if (ELeaveSession.HidColRef == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("REFERENCE").Hidden = true;
            }

            // Remarks column, same hide scheme. The row handler HTML-encodes these cells whether
            // or not they are shown.
            if (ELeaveSession.HidColRemark == "1")
                e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
            else if (ELeaveSession.HidColRemark == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColRemark == "3")
                    e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
                else if (ELeaveSession.HidColRemark == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
                else if (ELeaveSession.HidColRemark == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("REMARKS").Hidden = true;
            }
            //V1.8
            if (ELeaveSession.HidColRemark2 == "1")
                e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
            else if (ELeaveSession.HidColRemark2 == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColRemark2 == "3")
                    e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
                else if (ELeaveSession.HidColRemark2 == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
                else if (ELeaveSession.HidColRemark2 == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("REMARKS2").Hidden = true;
            }
            // Day amount column, same hide scheme.
            if (ELeaveSession.HidColDay == "1")
                e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
            else if (ELeaveSession.HidColDay == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColDay == "3")
                    e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
                else if (ELeaveSession.HidColDay == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
                else if (ELeaveSession.HidColDay == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("DAY").Hidden = true;
            }

            // AM/PM column, same hide scheme.
            if (ELeaveSession.HidColAmPm == "1")
                e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
            else if (ELeaveSession.HidColAmPm == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColAmPm == "3")
                    e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
                else if (ELeaveSession.HidColAmPm == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
                else if (ELeaveSession.HidColAmPm == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("AMPM").Hidden = true;
            }

            // Plain attachment column, same hide scheme; the row handler writes "-" into it when a
            // row has no attachment.
            if (ELeaveSession.HidColAttch == "1")
                e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
            else if (ELeaveSession.HidColAttch == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColAttch == "3")
                    e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
                else if (ELeaveSession.HidColAttch == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
                else if (ELeaveSession.HidColAttch == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("VIEWATT").Hidden = true;
            }

            // Start date column, same hide scheme.
            if (ELeaveSession.HidColStrDate == "1")
                e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
            else if (ELeaveSession.HidColStrDate == "2" &&
                    (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColStrDate == "3")
                    e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
                else if (ELeaveSession.HidColStrDate == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
                else if (ELeaveSession.HidColStrDate == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("START_DATE").Hidden = true;
            }

            // End date column, same hide scheme.
            if (ELeaveSession.HidColEndDate == "1")
                e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
            else if (ELeaveSession.HidColEndDate == "2" &&
                 (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColEndDate == "3")
                    e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
                else if (ELeaveSession.HidColEndDate == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
                else if (ELeaveSession.HidColEndDate == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("END_DATE").Hidden = true;
            }

            // Hiding the selection column leaves nothing to tick, so every action button then
            // reports that no record is selected.
            if (ELeaveSession.HidColSel == "1")
                e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
            else if (ELeaveSession.HidColSel == "2" &&
                  (Request.QueryString["trans"] != null && (Request.QueryString["trans"] == "Approve" || Request.QueryString["trans"] == "Authorise")))
                e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
            else if (Request.QueryString["trans"] != "Approve" && Request.QueryString["trans"] != "Authorise")
            {
                if (ELeaveSession.HidColSel == "3")
                    e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
                else if (ELeaveSession.HidColSel == "4" && LoginSession.ELeaveAccess == "sup")
                    e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
                else if (ELeaveSession.HidColSel == "5" && LoginSession.ELeaveAccess == "emp")
                    e.Layout.Bands[0].Columns.FromKey("colSelect").Hidden = true;
            }

            // Authorisation columns appear only when authorisation is enabled; the row handler
            // fills the authoriser name.
            if (ELeaveSession.AuthoriseLv == "1")
            {
                e.Layout.Bands[0].Columns.FromKey("AUTHORISED").Hidden = false;
                e.Layout.Bands[0].Columns.FromKey("AUTHORISER_NAME").Hidden = false;
            }
            //end V1.6E

            if (ELeaveSession.ColRemarksText != "") //V1.6
                e.Layout.Bands[0].Columns.FromKey("REMARKS").Header.Caption = ELeaveSession.ColRemarksText; //V1.6

            if (ELeaveSession.ColSup1Text != "") //V1.6
                e.Layout.Bands[0].Columns.FromKey("SUP1_NAME").Header.Caption = ELeaveSession.ColSup1Text; //V1.6

            if (ELeaveSession.ColSup2Text != "") //V1.6
                e.Layout.Bands[0].Columns.FromKey("SUP2_NAME").Header.Caption = ELeaveSession.ColSup2Text; //V1.6

            if (ELeaveSession.ColSup3Text != "") //V1.6
                e.Layout.Bands[0].Columns.FromKey("SUP3_NAME").Header.Caption = ELeaveSession.ColSup3Text; //V1.6

            if (ELeaveSession.ColSup4Text != "") //V1.6
                e.Layout.Bands[0].Columns.FromKey("SUP4_NAME").Header.Caption = ELeaveSession.ColSup4Text; //V1.6

            if (ELeaveSession.ColSup5Text != "") //V1.6
                e.Layout.Bands[0].Columns.FromKey("SUP5_NAME").Header.Caption = ELeaveSession.ColSup5Text; //V1.6

            if (ELeaveSession.ColAuthText != "") //V1.6
                e.Layout.Bands[0].Columns.FromKey("AUTHORISER_NAME").Header.Caption = ELeaveSession.ColAuthText; //V1.6

            // The relation column is shown for "CHILDLVE", "COMP" or the configured child-limit
            // code. The first two also get the captions "Child" and "Relation"; the configured
            // code keeps its existing caption.
            if (ddlLeaveCode.SelectedValue.Trim() == "CHILDLVE" || (ddlLeaveCode.SelectedValue.Trim() == ELeaveSession.ChildMaxDayLv) || ddlLeaveCode.SelectedValue.Trim() == "COMP")
            {
                e.Layout.Bands[0].Columns.FromKey("MATE").Hidden = false;

                if (ddlLeaveCode.SelectedValue.Trim() == "CHILDLVE")
                    e.Layout.Bands[0].Columns.FromKey("MATE").Header.Caption = "Child";
                else if (ddlLeaveCode.SelectedValue.Trim() == "COMP")
                    e.Layout.Bands[0].Columns.FromKey("MATE").Header.Caption = "Relation";

            }
            else
            {
                //V1.8
                if (ELeaveSession.ShowRelation == "1")
                {
                    e.Layout.Bands[0].Columns.FromKey("MATE").Hidden = false;
                    e.Layout.Bands[0].Columns.FromKey("MATE").Header.Caption = "Child/Relation";
                }
                else
                    e.Layout.Bands[0].Columns.FromKey("MATE").Hidden = true;
            }
            //V1.6S

            if (sPage == "2" || sPage == "3")
            {
                e.Layout.Bands[0].Columns.FromKey("OVERSEAS").Hidden = false;
                e.Layout.Bands[0].Columns.FromKey("COUNTRY").Hidden = false;
                e.Layout.Bands[0].Columns.FromKey("CTY_REMARKS").Hidden = false;
                e.Layout.Bands[0].Columns.FromKey("HOSPITAL").Hidden = false;
                e.Layout.Bands[0].Columns.FromKey("PATIENTS").Hidden = false;
            }
            else
            {
                e.Layout.Bands[0].Columns.FromKey("OVERSEAS").Hidden = true;
                e.Layout.Bands[0].Columns.FromKey("COUNTRY").Hidden = true;
                e.Layout.Bands[0].Columns.FromKey("CTY_REMARKS").Hidden = true;
                e.Layout.Bands[0].Columns.FromKey("HOSPITAL").Hidden = true;
                e.Layout.Bands[0].Columns.FromKey("PATIENTS").Hidden = true;
            }

            // The hour column is shown or hidden in both bands together.
            if (ELeaveSession.HidHour == "1")
            {
                e.Layout.Bands[0].Columns.FromKey("HOUR").Hidden = true;
                e.Layout.Bands[1].Columns.FromKey("HOUR").Hidden = true;
            }
            else
            {
                e.Layout.Bands[0].Columns.FromKey("HOUR").Hidden = false;
                e.Layout.Bands[1].Columns.FromKey("HOUR").Hidden = false;
            }

            //V1.6E

            if (ELeaveSession.AlgnColDay == "1")
                e.Layout.Bands[0].Columns.FromKey("DAY").CellStyle.HorizontalAlign = HorizontalAlign.Left;
            else if (ELeaveSession.AlgnColDay == "2")
                e.Layout.Bands[0].Columns.FromKey("DAY").CellStyle.HorizontalAlign = HorizontalAlign.Center;
            else if (ELeaveSession.AlgnColDay == "3")
                e.Layout.Bands[0].Columns.FromKey("DAY").CellStyle.HorizontalAlign = HorizontalAlign.Right;
            else if (ELeaveSession.AlgnColDay == "4")
                e.Layout.Bands[0].Columns.FromKey("DAY").CellStyle.HorizontalAlign = HorizontalAlign.Justify;

            if (ELeaveSession.AlgnColAmpm == "1")
                e.Layout.Bands[0].Columns.FromKey("AMPM").CellStyle.HorizontalAlign = HorizontalAlign.Left;
            else if (ELeaveSession.AlgnColAmpm == "2")
                e.Layout.Bands[0].Columns.FromKey("AMPM").CellStyle.HorizontalAlign = HorizontalAlign.Center;
            else if (ELeaveSession.AlgnColAmpm == "3")
                e.Layout.Bands[0].Columns.FromKey("AMPM").CellStyle.HorizontalAlign = HorizontalAlign.Right;
            else if (ELeaveSession.AlgnColAmpm == "4")
                e.Layout.Bands[0].Columns.FromKey("AMPM").CellStyle.HorizontalAlign = HorizontalAlign.Justify;

            if (ELeaveSession.AlgnColAppDate == "1")
                e.Layout.Bands[0].Columns.FromKey("SEND_DATE").CellStyle.HorizontalAlign = HorizontalAlign.Left;
            else if (ELeaveSession.AlgnColAppDate == "2")
                e.Layout.Bands[0].Columns.FromKey("SEND_DATE").CellStyle.HorizontalAlign = HorizontalAlign.Center;
            else if (ELeaveSession.AlgnColAppDate == "3")
                e.Layout.Bands[0].Columns.FromKey("SEND_DATE").CellStyle.HorizontalAlign = HorizontalAlign.Right;
            else if (ELeaveSession.AlgnColAppDate == "4")
                e.Layout.Bands[0].Columns.FromKey("SEND_DATE").CellStyle.HorizontalAlign = HorizontalAlign.Justify;

            if (ELeaveSession.AlgnColApprDate == "1")
                e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").CellStyle.HorizontalAlign = HorizontalAlign.Left;
            else if (ELeaveSession.AlgnColApprDate == "2")
                e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").CellStyle.HorizontalAlign = HorizontalAlign.Center;
            else if (ELeaveSession.AlgnColApprDate == "3")
                e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").CellStyle.HorizontalAlign = HorizontalAlign.Right;
            else if (ELeaveSession.AlgnColApprDate == "4")
                e.Layout.Bands[0].Columns.FromKey("APPROVED_DATE").CellStyle.HorizontalAlign = HorizontalAlign.Justify;

            //V1.4
            if (ELeaveSession.ViewLvFrzCol != "")
            {
                e.Layout.UseFixedHeaders = true;
                for (int i = Convert.ToInt32(ELeaveSession.ViewLvFrzCol); i >= 0; i--)
                    e.Layout.Bands[0].Columns[i].Header.Fixed = true;


                for (int i = 0; i < e.Layout.Bands[1].Columns.Count; i++)
                    e.Layout.Bands[1].Columns[i].Header.Fixed = true;
            }
            // Formatting each data column that will display
            for (int i = 0; i <= e.Layout.Bands[1].Columns.Count - 1; i++)
            {
                if (e.Layout.Bands[1].Columns[i].Key == "LEAVE_CODE")
                {
                    e.Layout.Bands[1].Columns[i].HeaderText = "Leave Code";
                }
                else if (e.Layout.Bands[1].Columns[i].Key == "DATE")
                {
                    e.Layout.Bands[1].Columns[i].HeaderText = "Leave Date";

                    // Detail dates are shown day first, for example 05/03/... for the 5th of
                    // March.
                    e.Layout.Bands[1].Columns[i].Format = "dd/MM/yyyy";
                }
                else if (e.Layout.Bands[1].Columns[i].Key == "DAY")
                {
                    e.Layout.Bands[1].Columns[i].HeaderText = "Day";
                    e.Layout.Bands[1].Columns[i].Width = Unit.Pixel(50); //V1.6
                }
                else if (e.Layout.Bands[1].Columns[i].Key == "HOUR" && !e.Layout.Bands[1].Columns.FromKey("HOUR").Hidden) //V1.6
                {
                    e.Layout.Bands[1].Columns[i].HeaderText = "Hour"; //V1.6
                    e.Layout.Bands[1].Columns[i].Width = Unit.Pixel(50); //V1.6
                }
                else if (e.Layout.Bands[1].Columns[i].Key == "AM_PM")
                {
                    e.Layout.Bands[1].Columns[i].HeaderText = "Am/Pm";
                    e.Layout.Bands[1].Columns[i].Width = Unit.Pixel(60); //V1.0

                }
                else if (e.Layout.Bands[1].Columns[i].Key == "colSelect")
                {
                    //V1.6 
                    if (ELeaveSession.CancelLvDtl == "1")
                        e.Layout.Bands[1].Columns[i].Hidden = false;
                }
                else
                    e.Layout.Bands[1].Columns[i].Hidden = true;
            }
        }

        /// <summary>
        /// Runs once per bound row and works only on band 0. It translates status codes into words,
        /// then looks up the leave description, employee name, department description and, when
        /// needed, family and country names; it also builds attachment links, supervisor names and
        /// the check-leave button script. Each lookup costs a query per row, and a failed lookup
        /// ends the row's processing, leaving ErrMsg set.
        /// </summary>
        private void UltraWebGrid1_InitializeRow(object sender, RowEventArgs e)
        {
            if (e.Row.Band.Index == 0)
            {
                // The raw codes are read before any cell text is rewritten, so the branches below
                // test the original values.
                string sAPRROVED = e.Row.Cells.FromKey("APRROVED").Text; //V1.6
                string sHR_RECOMMEND = e.Row.Cells.FromKey("HR_RECOMMEND").Text; //V1.6
                string sAUTHORISED = e.Row.Cells.FromKey("AUTHORISED").Text; //V1.6

                // For child leave, the MATE cell holds an IC or passport number, which is replaced
                // with the matching family member's name for that employee. If no family row
                // matches, the number stays.
                if (e.Row.Cells.FromKey("LEAVE_CODE").Text == "CHILDLVE" && e.Row.Cells.FromKey("MATE").Text != null)
                {
                    FamilyAdapter.Parameter familyParameter = new FamilyAdapter.Parameter();
                    familyParameter.Field = Lorrerex.Engine.Leave.Adapter.FamilyAdapter.Field.IcPassportNum;
                    familyParameter.Query.IcPassportNum = e.Row.Cells.FromKey("MATE").Text.Trim();
                    familyParameter.Query.EmpNo = e.Row.Cells.FromKey("EMPCODE").Text.Trim();

                    DataTable dtbFamily = new DataTable();
                    if (!adpFamily.Open(ref dtbFamily, familyParameter))
                    {
                        this.ErrMsg = adpCode.ErrMsg;
                        return;
                    }
                    if (dtbFamily.Rows.Count > 0)
                        e.Row.Cells.FromKey("MATE").Text = dtbFamily.Rows[0]["NAME"].ToString().Trim();

                    familyParameter = null;
                    dtbFamily.Clear();
                    dtbFamily.Dispose();
                }

                // "Y" reads as "Approved" unless a cancellation flag is set, in which case
                // HR_RECOMMEND "0" to "4" gives the cancellation stage. For example, "Y" with a
                // cancel flag and HR_RECOMMEND "2" shows "Verified For Cancellation". STATUS
                // receives the same text.
                if (sAPRROVED == "Y") 
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Approved";
                    if (e.Row.Cells.FromKey("CANCEL_FLAG").Text != null && e.Row.Cells.FromKey("CANCEL_FLAG").Text.Trim() != "") //V1.6S
                    {
                        if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.Trim() == "0")
                            e.Row.Cells.FromKey("APRROVED").Text = "Pending For Cancellation";
                        else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.Trim() == "1")
                            e.Row.Cells.FromKey("APRROVED").Text = "Recommended For Cancellation";
                        else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.Trim() == "2")
                            e.Row.Cells.FromKey("APRROVED").Text = "Verified For Cancellation";
                        else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.Trim() == "3")
                            e.Row.Cells.FromKey("APRROVED").Text = "Endorsed For Cancellation";
                        else if (e.Row.Cells.FromKey("HR_RECOMMEND").Text.Trim() == "4")
                            e.Row.Cells.FromKey("APRROVED").Text = "Finalized For Cancellation";
                    }//V1.6E
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text; //V1.6S
                }
                //V1.6S
                if (sAPRROVED == "X" && e.Row.Cells.FromKey("CANCEL_FLAG").Text == "0")
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Pending For Withdrawal";
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text;
                }
                else if (sAPRROVED == "N")
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Rejected";
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text;
                }
                else if (sAPRROVED == "Z")
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Cancelled";
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text;
                }
                else if (sAPRROVED == "W")
                {
                    e.Row.Cells.FromKey("APRROVED").Text = "Imported";
                    e.Row.Cells.FromKey("STATUS").Text = e.Row.Cells.FromKey("APRROVED").Text;
                }
                else if (sAPRROVED == null || sAPRROVED.Trim() == "")
                {
                    if (sHR_RECOMMEND == "0")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Pending";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.PendingText;
                    }
                    else if (sHR_RECOMMEND == "1")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Recommended";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.RecommendText;
                    }
                    else if (sHR_RECOMMEND == "2")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Verified";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.VerifyText;
                    }
                    else if (sHR_RECOMMEND == "3")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Endorsed";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.AcceptText;
                    }
                    else if (sHR_RECOMMEND == "4")
                    {
                        e.Row.Cells.FromKey("APRROVED").Text = "Finalized";
                        e.Row.Cells.FromKey("STATUS").Text = ELeaveSession.FinalText;
                    } //V1.6E
                }

                //Add Description
                EmployeeItem itmEmployee = new EmployeeItem();
                LvCodeItem itmCode = new LvCodeItem();

                MiscItem itmMisc = new MiscItem();
                // Uses the row's own employee and leave code, because in the approver views each
                // row can belong to a different employee.
                itmMisc.EmpNo = e.Row.Cells.FromKey("EMPCODE").Text;
                if (!adpEmployee.GetEmployeeData(itmMisc, itmToken, ref itmEmployee))
                {
                    this.ErrMsg = adpEmployee.ErrMsg;
                }
                else
                {
                    itmMisc.LeaveCode = e.Row.Cells.FromKey("LEAVE_CODE").Text;
                    DataTable dtbLeaveCode = new DataTable();
                    if (!adpCode.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref dtbLeaveCode))
                    {
                        this.ErrMsg = adpCode.ErrMsg;
                    }
                    else
                    {
                        if (dtbLeaveCode.Rows.Count > 0) itmCode = TableConverter.ToClass<LvCodeItem>(dtbLeaveCode);
                        dtbLeaveCode.Clear();
                        dtbLeaveCode.Dispose();

                        //V1.8 
                        if (itmCode != null)
                        {
                            e.Row.Cells.FromKey("LEAVE_DESC").Text = itmCode.Desc;
                            // ShowUrgent "1" appends "(UL)" to the description of rows whose
                            // ISURGENT cell reads "True"; for example "Annual" becomes
                            // "Annual(UL)".
                            if (ELeaveSession.ShowUrgent == "1" && e.Row.Cells.FromKey("ISURGENT").Text == "True")
                            {
                                e.Row.Cells.FromKey("LEAVE_DESC").Text = e.Row.Cells.FromKey("LEAVE_DESC").Text + "(UL)";
                            }
                        }
                        LvCodeAdapter.Parameter lvCodeParameter = new LvCodeAdapter.Parameter();

                        // For page "2" or "3", the country code is replaced by its "NAT"
                        // description. Single quotes are doubled before the code is used as the
                        // query value.
                        if (sPage == "2" || sPage == "3")
                        {
                            string sCountry = e.Row.Cells.FromKey("COUNTRY").Text;
                            if (!string.IsNullOrEmpty(sCountry))
                            {
                                sCountry = sCountry.Trim().Replace("'", "''");
                                lvCodeParameter.Field = LvCodeAdapter.Field.Desc;
                                lvCodeParameter.Query.Code = sCountry;
                                lvCodeParameter.Query.Category = "NAT";


                                DataTable dtbLvCode = new DataTable();
                                if (!adpCode.Open(ref dtbLvCode, lvCodeParameter))
                                {
                                    this.ErrMsg = adpCode.ErrMsg;
                                    return;
                                }
                                if (dtbLvCode.Rows.Count > 0)
                                {
                                    e.Row.Cells.FromKey("COUNTRY").Text = dtbLvCode.Rows[0]["DESC"].ToString().Trim();
                                }
                                lvCodeParameter = null;
                                dtbLvCode.Clear();
                                dtbLvCode.Dispose();
                            }
                        }
                        //V1.8
                        e.Row.Cells.FromKey("EMP_NAME").Text = hdlrLeave.ShowEmpName(itmToken, itmEmployee); //V1.6S

                        // The department description comes from the employee's mapped department
                        // field in the category named by the token's DeptMapKey. Everything after
                        // this lookup runs only when it succeeds.
                        LvCodeAdapter.Parameter parameter = new LvCodeAdapter.Parameter();
                        parameter.Field = LvCodeAdapter.Field.Desc;
                        parameter.Query.Code = itmEmployee.DeptMapField;
                        parameter.Query.Category = itmToken.DeptMapKey;

                        DataTable dtbLvCode2 = new DataTable();
                        if (!adpCode.Open(ref dtbLvCode2, parameter))
                        {
                            this.ErrMsg = adpCode.ErrMsg;
                        }
                        else
                        {
                            if (dtbLvCode2.Rows.Count > 0) e.Row.Cells.FromKey("DEPARTMENT_CODE").Text = dtbLvCode2.Rows[0]["DESC"].ToString().Trim();
                            parameter = null;
                            dtbLvCode2.Clear();
                            dtbLvCode2.Dispose();

                            #region "V1.8-21 Jun-Escape Single Quote"
                            // Remarks and reference text are HTML-encoded by Str.GetHTMLEncoded
                            // before display.
                            e.Row.Cells.FromKey("REMARKS").Text = Lorrerex.DataUtil.Str.GetHTMLEncoded(e.Row.Cells.FromKey("REMARKS").Text);
                            e.Row.Cells.FromKey("REFERENCE").Text = Lorrerex.DataUtil.Str.GetHTMLEncoded(e.Row.Cells.FromKey("REFERENCE").Text);
                            #endregion

                            // The authoriser code becomes a name through
                            // GetAndSetEmpDataTo2DArray, which also receives EmpData by reference.
                            if (!String.IsNullOrEmpty(e.Row.Cells.FromKey("AUTHORISER").Text))
                                e.Row.Cells.FromKey("AUTHORISER_NAME").Text = hdlrLeave.GetAndSetEmpDataTo2DArray(ref EmpData, e.Row.Cells.FromKey("AUTHORISER").Text, itmToken);


                            // The anchor lives in the VIEWATT2 template column and is found by the
                            // row's index.
                            HtmlAnchor aAttach = ((CellItem)((TemplatedColumn)UltraWebGrid1.Columns.FromKey("VIEWATT2")).CellItems[e.Row.Index]).FindControl("aAttach") as HtmlAnchor;

                            // Without an attachment, both attachment columns show "-" and the
                            // anchor is disabled.
                            if (string.IsNullOrEmpty(e.Row.Cells.FromKey("ATTACHMENT1").Text))
                            {
                                e.Row.Cells.FromKey("VIEWATT").Text = "-"; //V1.6 

                                aAttach.Disabled = true;
                                aAttach.InnerText = "-";

                            }
                            else
                            {
                                string sMailServer = "";
                                string sApplicationURL = "";
                                string sReportServerPath = "";

                                // Reads the application URL and the report server path from
                                // configuration by reference; a failure ends this row's
                                // processing.
                                if (!hdlrLeave.GetMailServerDomain(itmToken, itmConfig, ref sMailServer, ref sApplicationURL, ref sReportServerPath))
                                {
                                    this.ErrMsg = hdlrLeave.ErrMsg;
                                    return;
                                }

                                // When the current host appears in the report server path but not
                                // in the application URL, the report server path becomes the link
                                // base. For example, a host that serves only the report path gets
                                // links built on that path.
                                if (sReportServerPath != "")
                                {
                                    if (!Lorrerex.DataUtil.Str.Contains(sApplicationURL, System.Web.HttpContext.Current.Request.Url.Host, '/') && Lorrerex.DataUtil.Str.Contains(sReportServerPath, System.Web.HttpContext.Current.Request.Url.Host, '/'))
                                    {
                                        sApplicationURL = sReportServerPath;
                                    }
                                }

                                // Single quotes in the file name become %27 so the link stays a
                                // single URL.
                                string Attachment1 = e.Row.Cells.FromKey("ATTACHMENT1").Text.Trim().Replace("'", "%27"); //V1.9

                                // The link is base + "/" + solution name + "/eLeave/Upload/" +
                                // file name. Without a base URL it is a site-relative path.
                                if (sApplicationURL != "")
                                    aAttach.HRef = sApplicationURL + "/" + PathUtil.GetSolutionName() + "/eLeave/Upload/" +
                                        Attachment1;
                                else
                                    aAttach.HRef = "/" + PathUtil.GetSolutionName() + "/eLeave/Upload/" +
                                        Attachment1;

                                aAttach.InnerText = "Click To View";
                            }

                            // ShowRealAppr "1" shows the recorded approvers, "2" shows each
                            // recorded approver and falls back to the supervisor code, and any
                            // other value shows the supervisor codes. Whichever code ends up in a
                            // SUPn_NAME cell is turned into a name below.
                            if (ELeaveSession.ShowRealAppr == "1") 
                            {
                                if (e.Row.Cells.FromKey("APPROVER1").Text != null)
                                    e.Row.Cells.FromKey("SUP1_NAME").Text = e.Row.Cells.FromKey("APPROVER1").Text.Trim();
                                if (e.Row.Cells.FromKey("APPROVER2").Text != null)
                                    e.Row.Cells.FromKey("SUP2_NAME").Text = e.Row.Cells.FromKey("APPROVER2").Text.Trim();
                                if (e.Row.Cells.FromKey("APPROVER3").Text != null)
                                    e.Row.Cells.FromKey("SUP3_NAME").Text = e.Row.Cells.FromKey("APPROVER3").Text.Trim();
                                if (e.Row.Cells.FromKey("APPROVER4").Text != null)
                                    e.Row.Cells.FromKey("SUP4_NAME").Text = e.Row.Cells.FromKey("APPROVER4").Text.Trim();
                                if (e.Row.Cells.FromKey("APPROVER5").Text != null)
                                    e.Row.Cells.FromKey("SUP5_NAME").Text = e.Row.Cells.FromKey("APPROVER5").Text.Trim();
                            }
                            else if (ELeaveSession.ShowRealAppr == "2" )
                            {
                                if (e.Row.Cells.FromKey("APPROVER1").Text != null)
                                    e.Row.Cells.FromKey("SUP1_NAME").Text = e.Row.Cells.FromKey("APPROVER1").Text.Trim();
                                else if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null)
                                    e.Row.Cells.FromKey("SUP1_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.Trim();
                                if (e.Row.Cells.FromKey("APPROVER2").Text != null)
                                    e.Row.Cells.FromKey("SUP2_NAME").Text = e.Row.Cells.FromKey("APPROVER2").Text.Trim();
                                else if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null)
                                    e.Row.Cells.FromKey("SUP2_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.Trim();
                                if (e.Row.Cells.FromKey("APPROVER3").Text != null)
                                    e.Row.Cells.FromKey("SUP3_NAME").Text = e.Row.Cells.FromKey("APPROVER3").Text.Trim();
                                else if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null)
                                    e.Row.Cells.FromKey("SUP3_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.Trim();
                                if (e.Row.Cells.FromKey("APPROVER4").Text != null)
                                    e.Row.Cells.FromKey("SUP4_NAME").Text = e.Row.Cells.FromKey("APPROVER4").Text.Trim();
                                else if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null)
                                    e.Row.Cells.FromKey("SUP4_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.Trim();
                                if (e.Row.Cells.FromKey("APPROVER5").Text != null)
                                    e.Row.Cells.FromKey("SUP5_NAME").Text = e.Row.Cells.FromKey("APPROVER5").Text.Trim();
                                else if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null)
                                    e.Row.Cells.FromKey("SUP5_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.Trim();
                            }
                            else
                            {
                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE").Text != null)
                                    e.Row.Cells.FromKey("SUP1_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.Trim();
                                else
                                    e.Row.Cells.FromKey("SUPERVISOR_CODE").Text = "";

                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text != null)
                                    e.Row.Cells.FromKey("SUP2_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.Trim();
                                else
                                    e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text = "";

                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text != null)
                                    e.Row.Cells.FromKey("SUP3_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.Trim();
                                else
                                    e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text = "";

                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text != null)
                                    e.Row.Cells.FromKey("SUP4_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.Trim();
                                else
                                    e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text = "";

                                if (e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text != null)
                                    e.Row.Cells.FromKey("SUP5_NAME").Text = e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.Trim();
                                else
                                    e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text = "";
                            }

                            // Each non-empty supervisor cell holds a code at this point and is
                            // replaced with the name returned by GetAndSetEmpDataTo2DArray.
                            if (!String.IsNullOrEmpty(e.Row.Cells.FromKey("SUP1_NAME").Text))
                                e.Row.Cells.FromKey("SUP1_NAME").Text = hdlrLeave.GetAndSetEmpDataTo2DArray(ref EmpData, e.Row.Cells.FromKey("SUP1_NAME").Text, itmToken);
                            if (!String.IsNullOrEmpty(e.Row.Cells.FromKey("SUP2_NAME").Text))
                                e.Row.Cells.FromKey("SUP2_NAME").Text = hdlrLeave.GetAndSetEmpDataTo2DArray(ref EmpData, e.Row.Cells.FromKey("SUP2_NAME").Text, itmToken);
                            if (!String.IsNullOrEmpty(e.Row.Cells.FromKey("SUP3_NAME").Text))
                                e.Row.Cells.FromKey("SUP3_NAME").Text = hdlrLeave.GetAndSetEmpDataTo2DArray(ref EmpData, e.Row.Cells.FromKey("SUP3_NAME").Text, itmToken);
                            if (!String.IsNullOrEmpty(e.Row.Cells.FromKey("SUP4_NAME").Text))
                                e.Row.Cells.FromKey("SUP4_NAME").Text = hdlrLeave.GetAndSetEmpDataTo2DArray(ref EmpData, e.Row.Cells.FromKey("SUP4_NAME").Text, itmToken);
                            if (!String.IsNullOrEmpty(e.Row.Cells.FromKey("SUP5_NAME").Text))
                                e.Row.Cells.FromKey("SUP5_NAME").Text = hdlrLeave.GetAndSetEmpDataTo2DArray(ref EmpData, e.Row.Cells.FromKey("SUP5_NAME").Text, itmToken);

                            #region "V1.8"
                            //If Page Request Approve Then
                            if (Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve")
                            {
                                MiscItem itmMisc1 = new MiscItem();
                                itmMisc1.SupList = new string[4, 5];
                                itmMisc1.SupList[0, 0] = e.Row.Cells.FromKey("SUPERVISOR_CODE").Text.Trim();
                                itmMisc1.SupList[0, 1] = e.Row.Cells.FromKey("SUPERVISOR_CODE2").Text.Trim();
                                itmMisc1.SupList[0, 2] = e.Row.Cells.FromKey("SUPERVISOR_CODE3").Text.Trim();
                                itmMisc1.SupList[0, 3] = e.Row.Cells.FromKey("SUPERVISOR_CODE4").Text.Trim();
                                itmMisc1.SupList[0, 4] = e.Row.Cells.FromKey("SUPERVISOR_CODE5").Text.Trim();
                                itmMisc1.SupList[1, 0] = e.Row.Cells.FromKey("STIN").Text.Trim();
                                itmMisc1.SupList[1, 1] = e.Row.Cells.FromKey("STIN2").Text.Trim();
                                itmMisc1.SupList[1, 2] = e.Row.Cells.FromKey("STIN3").Text.Trim();
                                itmMisc1.SupList[1, 3] = e.Row.Cells.FromKey("STIN4").Text.Trim();
                                itmMisc1.SupList[1, 4] = e.Row.Cells.FromKey("STIN5").Text.Trim();
                                itmMisc1.SupList[2, 0] = e.Row.Cells.FromKey("STIN_2").Text.Trim();
                                itmMisc1.SupList[2, 1] = e.Row.Cells.FromKey("STIN2_2").Text.Trim();
                                itmMisc1.SupList[2, 2] = e.Row.Cells.FromKey("STIN3_2").Text.Trim();
                                itmMisc1.SupList[2, 3] = e.Row.Cells.FromKey("STIN4_2").Text.Trim();
                                itmMisc1.SupList[2, 4] = e.Row.Cells.FromKey("STIN5_2").Text.Trim();
                                itmMisc1.SupList[3, 0] = e.Row.Cells.FromKey("STIN_3").Text.Trim();
                                itmMisc1.SupList[3, 1] = e.Row.Cells.FromKey("STIN2_3").Text.Trim();
                                itmMisc1.SupList[3, 2] = e.Row.Cells.FromKey("STIN3_3").Text.Trim();
                                itmMisc1.SupList[3, 3] = e.Row.Cells.FromKey("STIN4_3").Text.Trim();
                                itmMisc1.SupList[3, 4] = e.Row.Cells.FromKey("STIN5_3").Text.Trim();
                                itmMisc1.Approved = e.Row.Cells.FromKey("APRROVED").Text;
                                itmMisc1.HrRecommend = e.Row.Cells.FromKey("HR_RECOMMEND").Text;

                                String sEmpNoOnLeave = "";
                                Boolean bHiddenRow = false;

                                hdlrLeave.SetSightViewLeaveRecord(itmToken, itmMisc1, ref EmpOnLeave, ref StatusOnLeave, ref sEmpNoOnLeave, ref bHiddenRow);
                                e.Row.Hidden = bHiddenRow;
                                e.Row.Cells.FromKey("_APRROVED").Text = sEmpNoOnLeave;

                            }

                            // A row whose ID matches the lvid request value is always shown, even
                            // if the rule above hid it.
                            if (!String.IsNullOrEmpty(Request["lvid"]))
                                if (e.Row.Cells.FromKey("ID").Text == Request["lvid"])
                                    e.Row.Hidden = false;

                            TemplatedColumn colbtn = ((TemplatedColumn)UltraWebGrid1.Columns.FromKey("CHECKLV2"));
                            CellItem itembtn = (CellItem)colbtn.CellItems[e.Row.Index];
                            Button btnCheckLeave = itembtn.FindControl("btnCheckLeave") as Button;
                            // The check-leave button calls PassItem with the row's employee code,
                            // leave code and start and end dates, each inside single quotes.
                            // Returning its result lets the client function decide whether the
                            // postback goes ahead.
                            btnCheckLeave.Attributes.Add("onclick", "return PassItem('" +
                                    e.Row.Cells.FromKey("EMPCODE").Text.Trim() + "', '" +
                                    e.Row.Cells.FromKey("LEAVE_CODE").Text.Trim() + "', '" +
                                    e.Row.Cells.FromKey("START_DATE").Text.Trim() + "', '" +
                                    e.Row.Cells.FromKey("END_DATE").Text.Trim() + "');");
                            #endregion
                        }
                    }
                }



            }
        }
        #endregion

        #region "Event Handling For DataGrid1" 

        /// <summary>
        /// Header and footer items have an ItemIndex of -1 and are skipped. In data items, cells 0,
        /// 5 and 6 are reformatted by DateUtil.GetDateStr.
        /// </summary>
        private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e) //V1.9
        {
            if (e.Item.ItemIndex > -1)
            {
                e.Item.Cells[0].Text = DateUtil.GetDateStr(e.Item.Cells[0].Text.Trim());
                e.Item.Cells[5].Text = DateUtil.GetDateStr(e.Item.Cells[5].Text.Trim());
                e.Item.Cells[6].Text = DateUtil.GetDateStr(e.Item.Cells[6].Text.Trim());
            }
        }

        #endregion

        #region "Event Handling For Controls"
        /// <summary>
        /// Opens the apply page for the employee and leave code currently selected in the filters;
        /// "ALL" is passed through unchanged.
        /// </summary>
        protected void btnAdd_Click(object sender, System.EventArgs e)
        {
            LoginSession.Page = "Apply Leave"; //V1.7
            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?emp_no=" + ddlEmployee.SelectedValue + "&leave_code=" + ddlLeaveCode.SelectedValue);
        }

        /// <summary>
        /// Goes to the edit page for the first ticked row that is allowed. Once set, bStatus stays
        /// true for the later ticked rows. A ticked row that is not allowed ends the handler with a
        /// message. Response.Redirect(url) ends the response, so later rows are never reached.
        /// </summary>
        protected void btnEditMain_Click(object sender, System.EventArgs e)
        {
            bool bStatus = false;
            int iCountChecked = 0;
            for (int m = 0; m <= UltraWebGrid1.Rows.Count - 1; m++)
            {
                TemplatedColumn col = ((TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect"));
                CellItem item = (CellItem)col.CellItems[m];
                CheckBox chkSelect = item.FindControl("chkSelect") as CheckBox;

                if (chkSelect != null && chkSelect.Checked)
                {
                    iCountChecked = iCountChecked + 1;
                    // A row may be edited when it is "Recommended" and AdvanceEdit is "2" for a
                    // supervisor, or when it shows a pending word and has no cancel flag.
                    // Edit-by-sa and edit-by-admin settings also allow it for those users.
                    if (ELeaveSession.AdvanceEdit == "2" && LoginSession.ELeaveAccess == "sup" && UltraWebGrid1.Rows[m].Cells.FromKey("APRROVED").Text.Trim() == "Recommended") bStatus = true;
                    if (UltraWebGrid1.Rows[m].Cells.FromKey("APRROVED").Text.Trim().Contains("Pending") && (UltraWebGrid1.Rows[m].Cells.FromKey("CANCEL_FLAG").Text == null || UltraWebGrid1.Rows[m].Cells.FromKey("CANCEL_FLAG").Text.Trim() == "")) bStatus = true;
                    if (ELeaveSession.EditBySa == "1" && LoginSession.ELeaveAccess == "sa") bStatus = true;

                    //V1.9
                    if (ELeaveSession.EditByAdm == "1" && (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1")) bStatus = true;

                    if (bStatus)
                    {
                        // A row linked to child care leave (non-blank CANNUID) cannot be edited
                        // here.
                        if ((UltraWebGrid1.Rows[m].Cells.FromKey("CANNUID").Text == null) || (UltraWebGrid1.Rows[m].Cells.FromKey("CANNUID").Text.Trim() == ""))
                        {
                            // An approver's edit goes on as supervisor: taken only where the user holds that role (the flags the left menu shows the supervisor's panel by).
                            if (Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve"//Added on 02Oct2010
                                && (LoginSession.IsSup == "1" || LoginSession.IsLeaveSup == "1" || LoginSession.IsCoverDutyOfficer == "1" || LoginSession.IsHR == "1" || LoginSession.IsAssignSup != ""
                                || LoginSession.IsSwapSup == "1" || ELeaveSession.IsCertSup == "1" || LoginSession.CrossDatabase == "Yes"
                                || (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1") && ELeaveSession.AdmAppBehalf == "1"))
                                LoginSession.ELeaveAccess = "sup";  //Added on 25Oct2010                        
                            // The edit page receives the employee, the leave code and the record
                            // id from the row's AUTOINC cell.
                            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?emp_no=" + UltraWebGrid1.Rows[m].Cells.FromKey("EMPCODE").Text.Trim() + "&leave_code=" + UltraWebGrid1.Rows[m].Cells.FromKey("LEAVE_CODE").Text.Trim() + "&id=" + UltraWebGrid1.Rows[m].Cells.FromKey("AUTOINC").Text.Trim());
                        }
                        else
                        {
                            this.ErrMsg = "Edit denied! This record has a linkage with child care leave record.";
                            return;
                        }
                    }
                    else
                    {
                        this.ErrMsg = "Resubmit is only allowed for " + ELeaveSession.PendingText.ToLower() + " Leave."; //V1.6
                        return;
                    }
                }
            }

            string sTempBtn = "modify"; //V1.6
            if (ELeaveSession.EditMain != "")
                sTempBtn = ELeaveSession.EditMain;

            // The prompt appears only when the grid has rows but none is ticked. An empty grid, or
            // ticked rows that all passed without redirecting, ends with "Success.".
            if (iCountChecked == 0 && UltraWebGrid1.Rows.Count > 0) //28Oct2010, UltraWebGrid1.Rows.count=0 when no record.
            {
                this.ErrMsg = "Please select 1 record to " + sTempBtn + ".";
            }
            else
                this.ErrMsg = "Success.";
        }

        /// <summary>
        /// Sends the first ticked row whose status word is exactly "Pending" to the detail edit
        /// page. A ticked row in any other state ends the handler with the resubmit message.
        /// </summary>
        protected void btnEditDetails_Click(object sender, System.EventArgs e)
        {
            int iCountChecked = 0;
            for (int m = 0; m <= UltraWebGrid1.Rows.Count - 1; m++)
            {
                TemplatedColumn col = ((TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect"));
                CellItem item = (CellItem)col.CellItems[m];
                CheckBox chkSelect = item.FindControl("chkSelect") as CheckBox;

                if (chkSelect != null && chkSelect.Checked)
                {
                    iCountChecked = iCountChecked + 1;
                    if (UltraWebGrid1.Rows[m].Cells.FromKey("APRROVED").Text.Trim() == "Pending")
                    {
                        EmployeeItem itmEmployee = new EmployeeItem();
                        MiscItem itmMisc = new MiscItem();
                        itmMisc.EmpNo = UltraWebGrid1.Rows[m].Cells.FromKey("EMPCODE").Text.Trim();
                        if (!adpEmployee.GetEmployeeData(itmMisc, itmToken, ref itmEmployee))
                        {
                            this.ErrMsg = adpEmployee.ErrMsg;
                            return;
                        }

                        //Get LeaveCode
                        LvCodeItem itmCode = new LvCodeItem();
                        itmMisc = new MiscItem();
                        itmMisc.LeaveCode = UltraWebGrid1.Rows[m].Cells.FromKey("LEAVE_CODE").Text.Trim();
                        DataTable dtbLeaveCode = new DataTable();
                        if (!adpCode.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref dtbLeaveCode))
                        {
                            this.ErrMsg = adpCode.ErrMsg;
                            return;
                        }
                        if (dtbLeaveCode.Rows.Count > 0) itmCode = TableConverter.ToClass<LvCodeItem>
                            (dtbLeaveCode);
                        dtbLeaveCode.Clear();
                        dtbLeaveCode.Dispose();

                        // When LoginSession.Company equals one particular value, only hour-based
                        // codes (Method "H") may have their details edited. For every other
                        // company value, hour-based codes are refused and all other codes go
                        // through. Both paths still require a blank CANNUID.
                        if (LoginSession.Company == "DALVILIO")
                        {
                            if (itmCode.Method == "H")
                                if ((UltraWebGrid1.Rows[m].Cells.FromKey("CANNUID").Text == null) || (UltraWebGrid1.Rows[m].Cells.FromKey("CANNUID").Text.Trim() == ""))
                                    Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveEditDetails.aspx?modify=1&id=" + UltraWebGrid1.Rows[m].Cells.FromKey("AUTOINC").Text.Trim());
                                else
                                {
                                    this.ErrMsg = "Edit denied! This record has a linkage with child care leave record.";
                                    return;
                                }
                            else
                            {
                                this.ErrMsg = "Only ANNUAL leave and CHILD CARE leave are able to edit the details.";
                                return;
                            }
                        }
                        else
                        {
                            if (itmCode.Method == "H")
                            {
                                this.ErrMsg = "Edit details denied for " + itmCode.Desc + " leave because it is in hours unit.";
                                return;
                            }
                            if ((UltraWebGrid1.Rows[m].Cells.FromKey("CANNUID").Text == null) || (UltraWebGrid1.Rows[m].Cells.FromKey("CANNUID").Text.Trim() == ""))
                                Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveEditDetails.aspx?modify=1&id=" + UltraWebGrid1.Rows[m].Cells.FromKey("AUTOINC").Text.Trim());
                            else
                            {
                                this.ErrMsg = "Edit denied! This record has a linkage with child care leave record.";
                                return;
                            }

                        }
                    }
                    else
                    {
                        this.ErrMsg = "Resubmit is only allowed for " + ELeaveSession.PendingText.ToLower() + " Leave."; //V1.6
                        return;
                    }
                }
            }
            if (iCountChecked == 0 && UltraWebGrid1.Rows.Count > 0)
                this.ErrMsg = "Please select 1 record to change detail.";
            else
                this.ErrMsg = "Success.";
        }

        /// <summary>
        /// Withdraws the ticked applications from the top row down. A ticked parent is withdrawn as
        /// a whole; otherwise a parent with ticked children is withdrawn day by day using the full
        /// child list. The count adds one per ticked parent and one per ticked child; for example,
        /// two ticked days under one parent add 2.
        /// </summary>
        protected void btnDelete_Click(object sender, System.EventArgs e)
        {
            // The reason is required only when the withdraw reason flag is on and the reason row
            // is actually shown.
            if (ELeaveSession.WithdrawReason == "1" && trReason.Visible && txtReason.Text.Trim() == "")
            {
                this.ErrMsg = "Please enter the reason for withdraw!";
            }
            else
            {
                #region 'Init'
                int iCountChecked = 0; //V1.2 
                EmployeeItem itmEmployee = null;
                LvCodeItem itmCode = null;
                MiscItem itmMisc = null;
                #endregion
                #region 'Process Check'

                for (int m = 0; m <= UltraWebGrid1.Rows.Count - 1; m++)
                {
                    TemplatedColumn col = ((TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect"));
                    CellItem item = (CellItem)col.CellItems[m];
                    CheckBox chkSelect = item.FindControl("chkSelect") as CheckBox;

                    #region 'Process Parent'
                    if (chkSelect != null && chkSelect.Checked)
                    {
                        #region 'Process Parent line'
                        iCountChecked = iCountChecked + 1; //V1.2

                        //Item Assignment
                        if (!AssignItem(ref itmEmployee, ref itmCode, ref itmMisc, m, "", ""))
                            return;

                        if (!hdlrLeave.ProcessWithdrawLeaveHeader(itmToken, itmConfig, itmMisc))
                        {
                            this.ErrMsg = hdlrLeave.ErrMsg;
                            return;
                        }
                        itmMisc = null;
                        #endregion
                    }
                    #endregion
                    #region 'Process Details'
                    else
                    {

                        if (UltraWebGrid1.Rows[m].HasChildRows)
                        {
                            Boolean bAllChildFalse = false;
                            LeavTrxItemList lLeavTrxItem = new LeavTrxItemList();
                            foreach (UltraGridRow rowchild in UltraWebGrid1.Rows[m].Rows)
                            {
                                bool bGridChecked = false;
                                if (rowchild.Cells.FromKey("colSelect").GetText() == "true")
                                {
                                    iCountChecked = iCountChecked + 1;
                                    bAllChildFalse = true;
                                    bGridChecked = true;
                                }
                                lLeavTrxItem.AddItem(Lorrerex.eSolution.Class.Extensions.ToInt(rowchild.Cells.FromKey("AUTOINC").Text),
                                                    rowchild.Cells.FromKey("DATE").Text,
                                                    rowchild.Cells.FromKey("AM_PM").Text,
                                                    Lorrerex.eSolution.Class.Extensions.ToDouble(rowchild.Cells.FromKey("DAY").Text),
                                                    bGridChecked);
                            }

                            if (bAllChildFalse)
                            {
                                //Item Assignment
                                if (!AssignItem(ref itmEmployee, ref itmCode, ref itmMisc, m, "", ""))
                                    return;

                                if (!hdlrLeave.ProcessWithdrawLeaveDetail(itmToken, itmConfig, itmMisc, lLeavTrxItem))
                                {
                                    this.ErrMsg = hdlrLeave.ErrMsg;
                                    return;
                                }
                                itmMisc = null;
                            }
                        }
                    }
                    #endregion
                }

                // With rows present but nothing ticked, nothing was processed and no rebind
                // happens. Otherwise the grid is rebound to show the new state.
                if (iCountChecked == 0 && UltraWebGrid1.Rows.Count > 0)
                {
                    this.ErrMsg = "Please select the record to withdraw.";
                }
                else
                {
                    BindData();
                    this.ErrMsg = "Success.";
                }
                #endregion
            }
        }

        /// <summary>
        /// Cancels the ticked applications with the same parent-or-children rule as withdrawal, but
        /// only for band-0 rows and with the three items cleared after each row. Each call gets the
        /// leave code and employee items as well as the misc item.
        /// </summary>
        protected void btnCancel_Click(object sender, System.EventArgs e)
        {
            // The reason is required only when the cancel reason flag is on and the reason row is
            // shown.
            if (ELeaveSession.CancelReason == "1" && trReason.Visible && txtReason.Text.Trim() == "")
            {
                this.ErrMsg = "Please enter the reason for cancellation!";
            }
            else
            {
                #region 'Init'
                string sMsg = string.Empty;
                int iCountChecked = 0;
                EmployeeItem itmEmployee = null;
                LvCodeItem itmCode = null;
                MiscItem itmMisc = null;
                #endregion
                #region 'process cancel'
                for (int m = 0; m < UltraWebGrid1.Rows.Count; m++)
                {

                    if (UltraWebGrid1.Rows[m].Band.Index == 0)
                    {
                        TemplatedColumn col = ((TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect"));
                        CellItem item = (CellItem)col.CellItems[m];
                        CheckBox chkSelect = item.FindControl("chkSelect") as CheckBox;
                        #region 'Process Parent'
                        if (chkSelect != null && chkSelect.Checked)
                        {
                            #region 'Process Parent line'
                            iCountChecked = iCountChecked + 1;

                            #region 'item assignment'
                            if (!AssignItem(ref itmEmployee, ref itmCode, ref itmMisc, m, "", ""))
                                return;
                            #endregion
                            #region 'process cancel parent'
                            if (!hdlrLeave.ProcessCancelLeaveHeader(itmCode, itmEmployee, itmToken, itmConfig, itmMisc))
                            {
                                this.ErrMsg = hdlrLeave.ErrMsg;
                                return;
                            }
                            #endregion
                            #endregion
                        }
                        #endregion
                        #region 'Process Details'
                        else
                        {

                            if (UltraWebGrid1.Rows[m].HasChildRows)
                            {
                                Boolean bAllChildFalse = false;
                                LeavTrxItemList lLeavTrxItem = new LeavTrxItemList();
                                foreach (UltraGridRow rowchild in UltraWebGrid1.Rows[m].Rows)
                                {
                                    bool bGridChecked = false;
                                    if (rowchild.Cells.FromKey("colSelect").GetText() == "true")
                                    {
                                        iCountChecked = iCountChecked + 1;
                                        bAllChildFalse = true;
                                        bGridChecked = true;
                                    }
                                    lLeavTrxItem.AddItem(Lorrerex.eSolution.Class.Extensions.ToInt(rowchild.Cells.FromKey("AUTOINC").Text),
                                                        rowchild.Cells.FromKey("DATE").Text,
                                                        rowchild.Cells.FromKey("AM_PM").Text,
                                                        Lorrerex.eSolution.Class.Extensions.ToDouble(rowchild.Cells.FromKey("DAY").Text),
                                                        bGridChecked);
                                }

                                if (bAllChildFalse)
                                {
                                    #region 'Item Assignment'
                                    if (!AssignItem(ref itmEmployee, ref itmCode, ref itmMisc, m, "", ""))
                                        return;
                                    #endregion
                                    #region 'Process Cancel Child'
                                    if (!hdlrLeave.ProcessCancelLeaveDetail(itmCode, itmEmployee, itmToken, itmConfig, itmMisc, lLeavTrxItem))
                                    {
                                        this.ErrMsg = hdlrLeave.ErrMsg;
                                        return;
                                    }
                                    #endregion
                                }
                            }
                        }


                        #endregion
                    }

                    itmEmployee = null;
                    itmCode = null;
                    itmMisc = null;
                }

                if (iCountChecked == 0 && UltraWebGrid1.Rows.Count > 0)
                {
                    this.ErrMsg = "Please select the record to cancel.";
                }
                else if (sMsg.Trim() != "")
                {
                    this.ErrMsg = sMsg;
                }
                else
                {
                    // After a successful pass the grid is rebound and the reason box is emptied
                    // for the next action.
                    BindData();
                    txtReason.Text = "";
                    this.ErrMsg = "Success.";
                }
                #endregion
            }
        }

        //V1.6S

        protected void btnUnAuthorise_Click(object sender, System.EventArgs e)
        {
            // Status code "U" together with the button name is passed to the shared approval
            // routine.
            ProcessApproveReject("U", "btnUnAuthorise");
        }

        protected void btnAuthorise_Click(object sender, System.EventArgs e)
        {
            // Status code "A" together with the button name is passed to the shared approval
            // routine.
            ProcessApproveReject("A", "btnAuthorise");
        }
        //V1.6E

        protected void btnApprove_Click(object sender, System.EventArgs e)
        {
            // Status code "Y" together with the button name is passed to the shared approval
            // routine.
            ProcessApproveReject("Y", "btnApprove");
        }

        protected void btnReject_Click(object sender, System.EventArgs e)
        {
            // A rejection always needs a reason, whatever the flags say. The box is emptied after
            // processing whether it succeeded or not.
            if (txtReason.Text.Trim() == "")
            {
                this.ErrMsg = "Please enter the reason for rejection!";
            }
            else
            {
                ProcessApproveReject("N", "btnReject");
                txtReason.Text = "";
            }
        }

        /// <summary>
        /// Runs on the check-leave postback. It builds the selected employee's entitlement summary
        /// from stored figures, without the cleanup or recalculation that BindData does, and then
        /// lists approved leave that falls between the two dates. Each failing step sets ErrMsg and
        /// skips everything after it.
        /// </summary>
        protected void btnCheckLeave_Click(object sender, EventArgs e) //V1.9S
        {
            // DateUtil.GetDateStr converts the hidden field values for the result heading;
            // GetAdsDate later converts them again for the query.
            string p_StartDate=DateUtil.GetDateStr(lblChkLvStartDate.Value);
            string p_EndDate=DateUtil.GetDateStr(lblChkLvEndDate.Value);

            Leave_Handler leaveHdlr = new Leave_Handler();
            LvCodeAdapter lvcodeAdapter = new LvCodeAdapter();
            EmployeeAdapter empAdapter = new EmployeeAdapter();
            EmpEntAdapter empentAdapter = new EmpEntAdapter();

            // A fresh token item is used here instead of the page field.
            TokenItem itmToken = new TokenItem();
            adpLeave.GetTokenItem(ref itmToken);

            // get Employee and leaveCode Item
            MiscItem itmMisc = new MiscItem();
            LvCodeItem itmCode = new LvCodeItem();
            EmployeeItem itmEmployee = new EmployeeItem();
            List<EmpLvtxItem> lEmpLtxItem = new List<EmpLvtxItem>();

            itmMisc.EmpNo =lblChkLvEmpNo.Value;
            if (!empAdapter.GetEmployeeData(itmMisc, itmToken, ref itmEmployee))
            {
                this.ErrMsg = empAdapter.ErrMsg;
            }
            else
            {
                itmMisc = new MiscItem();
                itmMisc.LeaveCode = lblChkLvLeaveCode.Value;
                DataTable dtbLeaveCode = new DataTable();
                if (!lvcodeAdapter.GetEntpQuery(itmMisc, itmToken, itmEmployee, ref dtbLeaveCode))
                {
                    this.ErrMsg = lvcodeAdapter.ErrMsg;
                }
                else
                {
                    if (dtbLeaveCode.Rows.Count > 0) itmCode = TableConverter.ToClass<LvCodeItem>(dtbLeaveCode);
                    dtbLeaveCode.Clear();
                    dtbLeaveCode.Dispose();

                    string sYear = LoginSession.Year;
                    string sMonth = LoginSession.Month;
                    string sFirstDayOfYear = LoginSession.Year + "-01-01";
                    string sLastDayOfYear = LoginSession.Year + "-12-31";

                    // The same month-start date BindData uses; it throws if the session year or
                    // month is not numeric.
                    DateTime dtStartDate = new DateTime(Convert.ToInt16(sYear), Convert.ToInt16(sMonth), 1);
                    itmMisc = new MiscItem();
                    itmMisc.Date = dtStartDate.ToShortDateString();
                    if (!leaveHdlr.GetYearMonth(ref sYear, ref sMonth, ref sFirstDayOfYear, ref sLastDayOfYear,
                            itmMisc, itmToken, itmCode, itmEmployee))
                    {
                        this.ErrMsg = leaveHdlr.ErrMsg;
                    }
                    else
                        if (!leaveHdlr.GetEntMonth(ref sMonth,
                                itmMisc, itmToken, itmCode, itmEmployee))
                        {
                            this.ErrMsg = leaveHdlr.ErrMsg;
                        }
                        else
                            if (!leaveHdlr.GetListItemEmpLvtx(ref lEmpLtxItem, itmEmployee.EmpNo, itmCode.Code, sYear))
                            {
                                this.ErrMsg = leaveHdlr.ErrMsg;
                            }
                            else
                            {
                                #region 'Available & total taken'
                                // The taken totals start at 0 here, while the two entitlement
                                // figures start at -999.999 and keep that value when no
                                // entitlement row exists.
                                double dTotalTaken = 0d;
                                double dALTotalTaken = 0d;
                                double dAvail = -999.999;
                                double dCurrent = -999.999;
                                itmMisc = new MiscItem();
                                itmMisc.Date = dtStartDate.ToShortDateString();
                                itmMisc.Year = sYear;
                                itmMisc.Month = sMonth;
                                if (!leaveHdlr.GetTakenBalance(lEmpLtxItem, itmMisc, itmToken, itmCode, itmEmployee, ref dTotalTaken, ref dALTotalTaken))
                                {
                                    this.ErrMsg = leaveHdlr.ErrMsg;
                                }
                                else
                                {
                                    //EmpEnt Available & Current Entitlement
                                    EmpEntAdapter.Parameter empentParameter = new EmpEntAdapter.Parameter();
                                    empentParameter.Field = Lorrerex.Engine.Leave.Adapter.EmpEntAdapter.Field.All;
                                    empentParameter.Query.EmpNo = itmEmployee.EmpNo;
                                    empentParameter.Query.LeaveCode = itmCode.Code;
                                    empentParameter.Query.FinPeriod = sYear;

                                    DataTable dtbEmpEnt = new DataTable();
                                    if (!empentAdapter.Open(ref dtbEmpEnt, empentParameter))
                                    {
                                        this.ErrMsg = empentAdapter.ErrMsg;
                                    }
                                    else
                                    {
                                        if (dtbEmpEnt.Rows.Count > 0)
                                        {
                                            if (dtbEmpEnt.Rows[0]["AVAIL"] != null)
                                                dAvail = Lorrerex.eSolution.Class.Extensions.ToDouble(dtbEmpEnt.Rows[0]["AVAIL"]);
                                            if (dtbEmpEnt.Rows[0]["CURRENT"] != null)
                                                dCurrent = Lorrerex.eSolution.Class.Extensions.ToDouble(dtbEmpEnt.Rows[0]["CURRENT"]);
                                        }
                                        empentParameter = null;
                                        dtbEmpEnt.Clear();
                                        dtbEmpEnt.Dispose();

                                        #region 'Label Taken & Balance'
                                        string sOveralLvInfo = "";
                                        if (!leaveHdlr.GetLblEntInfo(lEmpLtxItem, itmToken, dAvail, dCurrent, dTotalTaken, dALTotalTaken, sMonth, ref sOveralLvInfo))
                                        {
                                            this.ErrMsg = leaveHdlr.ErrMsg;
                                        }
                                        else
                                        {
                                            Label lbl = new Label();
                                            lbl.Text = sOveralLvInfo;
                                            pnlLeaveInfoChkLv.Controls.Add(lbl);
                                            lEmpLtxItem = null;
                                            lblCheckLeave.Text = "Result of leave checking on date between "+
                                                p_StartDate +" - "+p_EndDate; //26May2010 Input Checkdate from User  

                                            //V1.9S
                                            LeaveTrxAdapter.Parameter leavtrxItem = new LeaveTrxAdapter.Parameter();
                                            // The staff-on-leave query joins detail rows to
                                            // employees by EMPCODE and to applications by ID. It
                                            // keeps only approved applications with dates inside
                                            // the range, in ascending date order.
                                            leavtrxItem.Field = LeaveTrxAdapter.Field.StaffOnLeave;
                                            leavtrxItem.InnerJoin.Employee.Table = LeaveTrxAdapter.Table.leav_trx;
                                            leavtrxItem.InnerJoin.Empleave.Table = LeaveTrxAdapter.Table.leav_trx;
                                            leavtrxItem.InnerJoin.Employee.Query.EmpNo = "EMPCODE";
                                            leavtrxItem.InnerJoin.Empleave.Query.ID = "ID";

                                            leavtrxItem.Query.geDate = DateUtil.GetAdsDate(p_StartDate);
                                            leavtrxItem.Query.leDate = DateUtil.GetAdsDate(p_EndDate);
                                            leavtrxItem.InnerJoin.Empleave.Query.Approved = "Y";
                                            leavtrxItem.OrderBy = LeaveTrxAdapter.OrderBy.DATE_ASC;

                                            // ChkLvBySup "1" restricts the list by the logged-in
                                            // supervisor, using "BOTHNoStin" when the user has a
                                            // supervisor group and "SINGLENoStin" otherwise. Any
                                            // other value restricts it to the checked employee's
                                            // department and to DayHour "GZero".
                                            if (ELeaveSession.ChkLvBySup == "1")
                                            {
                                                leavtrxItem.InnerJoin.Empleave.Query.CheckSup = "SINGLENoStin";
                                                leavtrxItem.InnerJoin.Empleave.Query.LoginEmpNo = LoginSession.EmpNo;
                                                if (LoginSession.EmpSupGrp != "")
                                                    leavtrxItem.InnerJoin.Empleave.Query.CheckSup = "BOTHNoStin";
                                            }
                                            else
                                            {
                                                leavtrxItem.InnerJoin.Employee.Query.DepartmentCode = itmEmployee.DepartmentCode;
                                                leavtrxItem.Query.DayHour = "GZero";
                                            }

                                            DataTable dtbLeavTry = new DataTable();
                                            if (!adpLeavTrx.Open(ref dtbLeavTry, leavtrxItem))
                                            {
                                                this.ErrMsg = adpLeavTrx.ErrMsg;
                                            }
                                            else
                                            {
                                                DataGrid1.DataSource = dtbLeavTry;
                                                DataGrid1.DataBind();

                                                // An empty result is reported by extending the
                                                // heading.
                                                if (DataGrid1.Items.Count == 0) lblCheckLeave.Text = lblCheckLeave.Text + ": There is no staff on leave.";

                                                leavtrxItem = null;
                                                dtbLeavTry.Clear();
                                                dtbLeavTry.Dispose();
                                                itmToken = null;
                                                itmEmployee = null;
                                                itmCode = null;
                                                itmMisc = null;
                                                //Popup Logical LeaveCheckingResult
                                                Page.ClientScript.RegisterStartupScript(typeof(LeaveScheme), "On_Load",
                                                   "<script>PromptAddValue()</script>");
                                            }
                                            //V1.9E
                                        }
                                        #endregion
                                    }
                                }
                                #endregion
                            }
                }
            }
        }

        /// <summary>
        /// Reloads the employee, rebuilds the leave code list for that employee and rebinds. The
        /// previous leave code is kept if the new list contains it, otherwise index 0 ("ALL") is
        /// selected. For example, switching to an employee without the selected code falls back to
        /// all leave.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, System.EventArgs e)
        {

            //V1.6
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;

            string sLeaveCode = ddlLeaveCode.SelectedValue;

            EmployeeItem itmEmployee = new EmployeeItem();
            MiscItem itmMisc = new MiscItem();
            itmMisc.EmpNo = ddlEmployee.SelectedValue;
            if (!adpEmployee.GetEmployeeData(itmMisc, itmToken, ref itmEmployee))
            {
                this.ErrMsg = adpEmployee.ErrMsg;
            }
            else
            {

                FillDDLLeaveCode(itmEmployee);
                if (ddlLeaveCode.Items.FindByValue(sLeaveCode) != null)
                    ddlLeaveCode.SelectedValue = sLeaveCode;
                else
                    ddlLeaveCode.SelectedIndex = 0;

                BindData(itmEmployee);
            }

        }

        /// <summary>
        /// Stores the new index as the indirect view setting and reloads the page's script path
        /// without a query string. The false argument lets the current response finish instead of
        /// ending it at once. The reload is a first request, so the employee list is rebuilt from
        /// the new setting.
        /// </summary>
        protected void ddlIndirect_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            LoginSession.IndirectView = ddlIndirect.SelectedIndex.ToString();
            this.Page.Response.Redirect(this.Page.Request.ServerVariables["script_name"].ToString(), false); //V1.9
        }

        /// <summary>
        /// A leave code change resets the pager index to 1 and rebinds, which also recalculates
        /// entitlement when a single code is chosen.
        /// </summary>
        protected void ddlLeaveCode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //V1.6
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;

            BindData();
        }

        //V1.6S
        protected void ddlStatus_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //V1.6
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;

            BindData();
        }

        /// <summary>
        /// An approval status change resets the pager index to 1 and rebinds with the new status
        /// key.
        /// </summary>
        protected void ddlStatusAppr_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //V1.6
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;

            BindData();
        }

        /// <summary>
        /// A department change resets the pager index to 1 and rebinds with the new department
        /// value; the blank item removes the filter.
        /// </summary>
        protected void ddlDept_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            //V1.6
            if (UltraWebGrid1.DisplayLayout.Pager.AllowPaging)
                UltraWebGrid1.DisplayLayout.Pager.CurrentPageIndex = 1;

            BindData();
        }

        //V1.6E

        #endregion
    }
}
