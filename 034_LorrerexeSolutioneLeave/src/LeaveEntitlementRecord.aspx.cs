/*
 * Shows one employee's leave entitlement for one leave code in the login year: hire, effective and
 * termination dates, working period, full entitlement, yearly balance figures and a grid of leave
 * transactions. Page_Load and each selection handler open the base page's connection and rebind
 * the linked lists in order (company, then scheme, then leave code, then employee). They then call
 * BindData, which runs FillEmployeeData and the adapter steps that recalculate and load the
 * figures. Selected_Emp is the one place the employee number comes from, and every step reads it.
 * Company, scheme, hire date and entitlement method are carried between steps in hidden fields,
 * because the adapter objects and objLeaveClass are built fresh for each request.
 */
namespace Lorrerex.eSolution.eLeave
{
    using Lorrerex.eSolution.eLeave.Adapter;
    using Lorrerex.eSolution.eLeave.Class;
    using System;
    using System.Data;
    using System.Data.SqlClient;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.HtmlControls;
    using Lorrerex.eSolution.eLeave;
    using Lorrerex.WebUtil;
    using Lorrerex.DbUtil;
    using Infragistics.WebUI.WebSchedule;
    using Lorrerex.Misc;
    using Lorrerex.DataUtil;


    /// <summary>
    /// OpenDB, CloseDB, DbConn, CrossDbConn and ErrMsg come from the base page. Every handler here
    /// opens the connection before any adapter call and closes it when done, and the adapters all
    /// work through the shared DbConn passed by reference.
    /// </summary>
    public class LeaveEntitlementRecord : ELeaveBasePage
    {
        protected HtmlForm Form1;
        protected UserControl ucSiteMapBar;
        protected ScriptManager ScriptManager1;
        protected HtmlTableRow trSearch;
        protected Label Label3;
        protected TextBox txtEmployeeNo;
        protected Label Label4;
        protected TextBox txtEmployeeName;
        protected Button btnSearch;
        protected HtmlTableRow trEnterprise;
        protected HtmlTableRow trEntpSetup;
        protected Label lblComp;
        protected DropDownList ddlCompany;
        protected HtmlTableRow trEntpSetup2;
        protected Label lblScheme;
        protected DropDownList ddlScheme;
        protected Label lblNameTitle;
        protected DropDownList ddlEmployee;
        protected ImageButton ibtnEmpSearch;
        protected Button btnEmpList;
        protected Label lblCodeTitle;
        protected DropDownList ddlLeaveCode;
        protected Panel pnlLeaveInfo;
        protected Label lblHiredDateTitle;
        protected Label lblHiredDate;
        protected Label lblTotalWorkingDayTitle;
        protected Label lblTotalWorkingDay;
        protected Label lblTerminationTitle;
        protected Label lblTerminationDate;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcTermination;
        protected HtmlTableRow trEffective;
        protected Label lblEffDateTitle;
        protected Label lblEffDate;
        protected Label lblCompanyTitle;
        protected Label lblCompany;
        protected Label lblLeaveSchemeTitle;
        protected Label lblLeaveScheme;
        protected Label lblDepartmentTitle;
        protected Label lblDepartment;
        protected Label Label1;
        protected Label Label2;
        protected Label Label5;
        protected Label Label6;
        protected Label Label7;
        protected TextBox txtFULL;
        protected TextBox txtCurYrEnt;
        protected TextBox txtAdju;
        protected TextBox txtBF;
        protected TextBox txtForfeit;
        protected DataGrid grdEmpLvtx;
        protected HiddenField hfHiredDate;
        protected HiddenField hfEntMethod;
        protected HiddenField hfLeaveScheme;
        protected HiddenField hfCompanyCode;
        protected AjaxControlToolkit.ModalPopupExtender mpeEmpSearch;
        protected Panel pnlEmpSearch;
        protected Label lblSerachTitle1;
        protected HtmlGenericControl ifrmEmpSearch;
        protected Lorrerex.eSolution.Controls.EmployeeList EmployeeList1;

        private LeaveAdapter adpLeave = new LeaveAdapter();
        private PromoteAdapter adpPromote = new PromoteAdapter();
        /// <summary>
        /// Carries company, scheme, leave code and other filter values into adapter calls. It is a
        /// new instance on each request, so every path sets the values it needs from the dropdowns
        /// or hidden fields before calling an adapter.
        /// </summary>
        private LeaveClass objLeaveClass = new LeaveClass();
        private YearlyEntitleAdapter adpYearlyEntitle = new YearlyEntitleAdapter();
        /// <summary>
        /// Set by FillEmployeeData from the start date to the end of the login year, or to an
        /// earlier termination date, rounded to three decimals. It is then passed to GetDRAllocate
        /// to choose the allocation row.
        /// </summary>
        private double dWorkingPeriod = 0.0;

        protected override void OnInit(EventArgs e)
        {
            // Wires the trial resignation date chooser's ValueChanged handler before the base page
            // initialises.
            InitializeComponent();
            base.OnInit(e);
        }

        #region " Web Form Designer Generated Code "



        //This call is required by the Web Form Designer.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            this.wdcTermination.ValueChanged += new Infragistics.WebUI.WebSchedule.WebDateChooser.ValueChangedEventHandler(this.wdcTermination_ValueChanged);

        }

        #endregion




        /// <summary>
        /// Control visibility is set on every request, before the first-load branch. Selected_Emp
        /// and the later checks on Visible depend on it, and the postback handlers run after this
        /// method.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e)
        {
            // EmpSearch "1" switches to choosing the employee through EmployeeList1 and its search
            // button. The enterprise and search rows and the employee dropdown are hidden in that
            // mode.
            if (ELeaveSession.EmpSearch == "1")
            {
                trEnterprise.Visible = false;
                trSearch.Visible = false;
                EmployeeList1.Visible = true;
                ibtnEmpSearch.Visible = true;
                ddlEmployee.Visible = false;
            }
            else
            {
                trEnterprise.Visible = true;
                trSearch.Visible = true;
                EmployeeList1.Visible = false;
                ibtnEmpSearch.Visible = false;
                ddlEmployee.Visible = true;
            }

            // Lists are filled only on the first request. On postbacks the event handlers rebind
            // whatever a change affects.
            if (!Page.IsPostBack)
            {
                if (ELeaveSession.EmpSearch != "1")
                {
                    // The adapter may hide or show the company and scheme rows and controls.
                    // Visibility decides which of the bindings below run.
                    adpLeave.HideUnhideForEnterprise(ref trEntpSetup, ref trEntpSetup2, ref lblComp, ref lblScheme, ref ddlCompany, ref ddlScheme);
                }
                base.OpenDB();
                if (ddlCompany.Visible == true)
                {

                    ddlCompany.Items.Clear();
                    // The company list is rebuilt only when it is both visible and enabled.
                    // Otherwise its selection is used as it stands.
                    if (ddlCompany.Enabled == true)
                    {
                        if (adpLeave.BindDataDDLEntpGrp1(ref DbConn, ref ddlCompany) == false)
                        {
                            base.ErrMsg = adpLeave.ErrMsg;
                            base.CloseDB();
                            return;
                        }

                        ddlCompany.SelectedValue = "";
                    }
                }

                // The company selection is passed into BindLeaveScheme, and the scheme selection
                // then goes into the employee and leave-code bindings.
                objLeaveClass.Company = ddlCompany.SelectedValue;

                if (ddlScheme.Visible == true)
                {
                    if (adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme) == false)
                    {
                        base.ErrMsg = adpLeave.ErrMsg;
                        base.CloseDB();
                        return;
                    }
                }

                objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;

                // In list mode, company and scheme come from the selected employee's own record
                // instead of the dropdowns, so the leave codes match that employee. If no record
                // row is returned, the dropdown values set above are kept.
                if (EmployeeList1.Visible == true)
                {
                    EmployeeList1.BindEmpInfo(ref DbConn);

                    DataTable dtEmp = new DataTable();

                    if (adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, Selected_Emp, "COMPANY_CODE,LEAVE_SCHEME", out dtEmp) == false)
                    {
                        base.ErrMsg = adpLeave.ErrMsg;
                        base.CloseDB();
                        return;
                    }

                    if (dtEmp.Rows.Count > 0)
                    {
                        objLeaveClass.Company = dtEmp.Rows[0]["COMPANY_CODE"].ToString().Trim();
                        objLeaveClass.LeaveScheme = dtEmp.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
                    }

                    dtEmp.Dispose();
                }
                else
                {
                    if (adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref ddlEmployee) == false)
                    {
                        base.ErrMsg = adpLeave.ErrMsg;
                        base.CloseDB();
                        return;
                    }
                }

                if (adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlLeaveCode) == false)
                {
                    base.ErrMsg = adpLeave.ErrMsg;
                    base.CloseDB();
                    return;
                }
                else
                {
                    // Default leave code: the session's DefLvCode when it is set and present in
                    // the list. Otherwise "ANNU" if present. Failing both, the list's first item
                    // stays selected.
                    if (ELeaveSession.DefLvCode != "" && ELeaveSession.DefLvCode != null)
                    {
                        if (ddlLeaveCode.Items.FindByValue(ELeaveSession.DefLvCode) != null)
                            ddlLeaveCode.SelectedValue = ELeaveSession.DefLvCode;
                    }
                    else
                    {
                        if (ddlLeaveCode.Items.FindByValue("ANNU") != null)
                            ddlLeaveCode.SelectedValue = "ANNU";
                    }
                }

                // Runs after the defaults so that query-string values can override them.
                InitializeControl();

                // Figures are loaded only when an employee number is available.
                if (Selected_Emp != "")
                {
                    if (BindData() == false)
                        return;
                }

                base.CloseDB();
            }
        }

        /// <summary>
        /// Applies the query-string parameters EmpNo and LeaveCode: a matching value is selected
        /// and its dropdown locked. A value not in the list makes the SelectedValue assignment
        /// throw. The catch then selects the first item and leaves the dropdown editable.
        /// </summary>
        protected void InitializeControl()
        {
            grdEmpLvtx.Width = 800;

            if (ddlEmployee.Visible == true)
            {
                try
                {
                    // EmpNo applies only in dropdown mode. In list mode the employee comes from
                    // EmployeeList1.
                    if (Request.QueryString["EmpNo"] != null && Request.QueryString["EmpNo"].ToString() != string.Empty)
                    {
                        ddlEmployee.SelectedValue = Request.QueryString["EmpNo"].Trim();
                        ddlEmployee.Enabled = false;
                    }
                }
                catch
                {
                    ddlEmployee.SelectedIndex = 0;
                    ddlEmployee.Enabled = true;
                }
            }

            try
            {
                if (Request.QueryString["LeaveCode"] != null && Request.QueryString["LeaveCode"].ToString() != string.Empty)
                {
                    ddlLeaveCode.SelectedValue = Request.QueryString["LeaveCode"].Trim();
                    ddlLeaveCode.Enabled = false;
                }
            }
            catch
            {
                ddlLeaveCode.SelectedIndex = 0;
                ddlLeaveCode.Enabled = true;
            }
        }

        /// <summary>
        /// Loads every figure for Selected_Emp and the selected leave code. FillEmployeeData must
        /// run first because it fills the hidden company, scheme, hire date and entitlement method
        /// fields that the later steps read. Next come the variable-budget lookup, the leave-year
        /// lookup, recalculation, the transaction grid and the yearly entitlement. It returns false
        /// at the first failing step, and callers then stop without further work.
        /// </summary>
        private bool BindData()
        {
            #region " Fill Employee Data "
            if (FillEmployeeData() == false)
                return false;
            #endregion


            #region " GetAnnYearMonth and Recalculation "
            DataTable dtVarBudget = new DataTable();

            // GetDRCode is asked for the VAR_BUDGET setting. The first returned row's value
            // becomes lblVarBudget.
            objLeaveClass.Field = "VAR_BUDGET";
            objLeaveClass.LeaveCode = ddlLeaveCode.SelectedValue;

            int iCount = 0;

            // Uses the hidden fields rather than the dropdowns. These hold the employee's own
            // company and scheme, or the promoted scheme found in FillEmployeeData.
            objLeaveClass.Company = hfCompanyCode.Value;
            objLeaveClass.LeaveScheme = hfLeaveScheme.Value;


            if (adpLeave.GetDRCode(ref DbConn, ref dtVarBudget, objLeaveClass, ref iCount) == false)
            {

                return false;
            }

            string sYear = LoginSession.Year;
            string sMonth = LoginSession.Month;
            string sStart = LoginSession.Year + "-01-01";
            string sEnd = LoginSession.Year + "-12-31";
            // The login year and month give the first day of that month. It is passed as
            // dd/MM/yyyy, for example month 3 gives "01/03/" followed by the year. GetAnnYearMonth
            // returns the leave year to use through sYear.
            DateTime dt = new DateTime(Convert.ToInt16(sYear), Convert.ToInt16(sMonth), 1);
            string sCheckDate = dt.ToString("dd/MM/yyyy");

            if (dtVarBudget != null && dtVarBudget.Rows.Count > 0)
            {
                objLeaveClass.lblVarBudget = Lorrerex.Misc.Extensions.ToTrim(dtVarBudget.Rows[0]["VAR_BUDGET"]);
            }

            // Entitlement methods "A", "B" and "Z" force lblVarBudget to "A", whatever GetDRCode
            // returned.
            if (hfEntMethod.Value == "A" || hfEntMethod.Value == "B" || hfEntMethod.Value == "Z")
                objLeaveClass.lblVarBudget = "A";


            objLeaveClass.lblHiredDate = hfHiredDate.Value;
            objLeaveClass.lblLeaveScheme = lblLeaveScheme.Text;
            objLeaveClass.lblChangeDate = lblEffDate.Text;
            objLeaveClass.Page = "";

            // Errors from this step are shown with a message prompt rather than through ErrMsg.
            if (adpLeave.GetAnnYearMonth(ref DbConn, ddlLeaveCode.SelectedValue.Trim(), sCheckDate, out sYear, out sMonth, out sStart, out sEnd, objLeaveClass) == false)
            {
                MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                base.CloseDB();
                return false;
            }
            #endregion


            #region "Recalculation"

            // A trial date is used only while the chooser is visible. FillEmployeeData shows it
            // only when the employee has no termination date on record.
            DateTime? terDate = null;
            if (wdcTermination.Visible == true)
                if (wdcTermination.Value != null && Misc.IsDateTime(wdcTermination.Value))
                    terDate = Convert.ToDateTime(wdcTermination.Value);


            // Recalculation runs with the trial date, if any, before the transactions are read, so
            // the grid shows the figures for that date.
            if (adpLeave.LeaveRecalculation(ref DbConn, Selected_Emp, ddlLeaveCode.SelectedValue, sYear, terDate) == false)
            {
                base.ErrMsg = adpLeave.ErrMsg;
                base.CloseDB();
                return false;
            }

            #endregion


            #region "Bind Grid Emp_lvtx"

            DataTable dtEmpLvtx = new DataTable();

            // Reads the transaction rows for the leave year returned by GetAnnYearMonth, not for
            // the login year.
            bool bGet = adpLeave.OpenTableEmpLvtx(ref DbConn, sYear, Selected_Emp, ddlLeaveCode.SelectedValue, ref dtEmpLvtx, 5);
            if (bGet == false)
            {
                base.CloseDB();
                return false;
            }

            // Only when a trial date was used, and only after the grid rows have been read, the
            // recalculation runs again with no termination date. The rows already read for the
            // grid still reflect the trial date.
            if (terDate != null)
                if (adpLeave.LeaveRecalculation(ref DbConn, Selected_Emp, ddlLeaveCode.SelectedValue, sYear, null) == false)
                {
                    base.ErrMsg = adpLeave.ErrMsg;
                    base.CloseDB();
                    return false;
                }


            grdEmpLvtx.DataSource = dtEmpLvtx;
            grdEmpLvtx.DataBind();
            dtEmpLvtx.Dispose();

            #endregion


            #region "Bind Year Entitle"

            // Unlike the grid, the yearly entitlement is looked up for the login session year.
            DataTable dtYrEntitlement = new DataTable();
            YearlyEntitleItem objEntItem = new YearlyEntitleItem();

            objEntItem.EmpNo = Selected_Emp;
            objEntItem.LeaveCode = ddlLeaveCode.SelectedValue;
            objEntItem.Year = LoginSession.Year;

            if (adpYearlyEntitle.Open(ref DbConn, objEntItem, ref dtYrEntitlement) == false)
            {
                base.ErrMsg = adpYearlyEntitle.ErrMsg;
                base.CloseDB();
                return false;
            }

            if (dtYrEntitlement.Rows.Count > 0)
            {
                DataRow dr = dtYrEntitlement.Rows[0];
                // Columns map to boxes as follows: AVAIL goes to txtAdju, FULL to txtCurYrEnt, BF
                // to txtBF, and CURRENT to txtForfeit.
                txtAdju.Text = dr["AVAIL"].ToString().Trim();
                txtCurYrEnt.Text = dr["FULL"].ToString().Trim();
                // Under PromoteMeth "KFC" the full-entitlement box mirrors the current-year
                // figure. FillEmployeeData does the same earlier, but at that point txtCurYrEnt
                // has not yet been refilled, so it is repeated here.
                if (ELeaveSession.PromoteMeth == "KFC")
                    txtFULL.Text = txtCurYrEnt.Text;
                txtBF.Text = dr["BF"].ToString().Trim();
                txtForfeit.Text = dr["CURRENT"].ToString().Trim();
                dr = null;
            }

            objEntItem = null;

            dtYrEntitlement.Dispose();

            #endregion

            return true;
        }

        /// <summary>
        /// Blanks the figures, grid, labels and the hidden company and scheme before a rebind, so a
        /// failed or empty lookup does not show the previous employee's data. hfHiredDate,
        /// hfEntMethod, the effective-date row and the termination controls are not reset here.
        /// They keep their values until FillEmployeeData overwrites them.
        /// </summary>
        private void ClearEmployeeData()
        {
            txtFULL.Text = "";
            txtAdju.Text = "";
            txtCurYrEnt.Text = "";
            txtBF.Text = "";
            txtForfeit.Text = "";

            grdEmpLvtx.DataSource = null;
            grdEmpLvtx.DataBind();

            lblHiredDate.Text = "";
            lblEffDate.Text = "";
            lblTerminationDate.Text = "";
            lblCompany.Text = "";
            lblLeaveScheme.Text = "";
            lblDepartment.Text = "";
            hfCompanyCode.Value = "";
            hfLeaveScheme.Value = "";
        }

        /// <summary>
        /// Reads the employee record into labels and hidden fields. When the hire date parses, it
        /// goes on to find the entitlement method, any promoted scheme, the working period and the
        /// full entitlement. If the hire date is not a valid date it returns true after the record
        /// fields alone. It returns false only when an adapter call fails.
        /// </summary>
        private bool FillEmployeeData()
        {
            string sTerDate = "", sOldLvScheme = "";

            // Comma-separated column list passed to GetEmpData. Each name is read back from row 0
            // below.
            string sFields = " HIRED_DATE, COMPANY_CODE, LEAVE_SCHEME, DEPARTMENT_CODE , TERMINATION_DATE , CHANGE_DATE , OLD_LVSCHEME ";


            #region Fill Employee Data
            DataTable dtEmp = new DataTable();

            if (adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, Selected_Emp, sFields, out dtEmp) == false)
            {
                base.CloseDB();
                return false;
            }

            if (dtEmp.Rows.Count > 0)
            {
                DataRow dr = dtEmp.Rows[0];
                hfHiredDate.Value = dr["HIRED_DATE"].ToString().Trim();
                sTerDate = dr["TERMINATION_DATE"].ToString().Trim();
                // The company and scheme labels show the code followed by its description in
                // brackets. The description comes from GetDescription using EntpGrp1Key for
                // company and EntpGrp2Key for scheme.
                lblCompany.Text = dr["COMPANY_CODE"].ToString().Trim() + " ( " + adpLeave.GetDescription(ref DbConn, ELeaveSession.EntpGrp1Key, dr["COMPANY_CODE"].ToString().Trim()) + " )";
                lblDepartment.Text = dr["DEPARTMENT_CODE"].ToString().Trim();

                lblLeaveScheme.Text = dr["LEAVE_SCHEME"].ToString().Trim() + " ( " + adpLeave.GetDescription(ref DbConn, ELeaveSession.EntpGrp2Key, dr["LEAVE_SCHEME"].ToString().Trim()) + " )";
                hfCompanyCode.Value = dr["COMPANY_CODE"].ToString().Trim();
                hfLeaveScheme.Value = dr["LEAVE_SCHEME"].ToString().Trim();

                lblEffDate.Text = dr["CHANGE_DATE"].ToString().Trim();
                sOldLvScheme = dr["OLD_LVSCHEME"].ToString().Trim();
                dr = null;
            }

            dtEmp.Dispose();

            #endregion

            // Every step below needs a valid hire date, since it is converted to a DateTime.
            if (Misc.IsDateTime(hfHiredDate.Value))
            {
                #region Find out the Entitlement Method
                string sEndDate = "";
                bool bGet = true;
                DataTable dtEnd = new DataTable();

                // bGet comes back false when no leave-set row exists. In that case hfEntMethod
                // keeps its previous value and sEndDate stays empty.
                if (adpLeave.GetDRLeaveSet(ref DbConn, ref dtEnd, hfLeaveScheme.Value, hfCompanyCode.Value, ddlLeaveCode.SelectedValue, LoginSession.Year, ref bGet) == false)
                {
                    base.CloseDB();
                    return false;
                }

                if (bGet == true)
                {
                    DataRow dr = dtEnd.Rows[0];
                    hfEntMethod.Value = dr["PRORATE_METHOD"].ToString().Trim();
                    sEndDate = dr["END_DATE"].ToString().Trim();
                    // The leave-set end date is normalised to yyyy-MM-dd, or emptied when it is
                    // not a date, before it is used as the promotion cutoff.
                    if (Misc.IsDateTime(sEndDate))
                        sEndDate = Convert.ToDateTime(sEndDate).ToString("yyyy-MM-dd").Trim();
                    else
                        sEndDate = "";
                    dr = null;
                }

                dtEnd.Dispose();



                #endregion


                #region Find out the promote Leave Scheme if any



                // Looks up scheme promotions for the employee, newest effective_date first, so row
                // 0 is the latest one found. A match replaces the displayed scheme and
                // hfLeaveScheme. GetDRAllocate below and GetDRCode in BindData then use it.
                PromoteItem objPromote = new PromoteItem();
                objPromote.EmpNo = Selected_Emp;
                objPromote.LeaveScheme = hfLeaveScheme.Value;
                objPromote.leEffectiveDate = sEndDate;
                objPromote.OrderBy = " effective_date desc";

                DataTable dtScheme = new DataTable();
                
                if (adpPromote.Open(ref DbConn, objPromote, ref dtScheme)==false)
                {
                    base.ErrMsg = adpPromote.ErrMsg;
                    base.CloseDB();
                    return false;
                }

                if (dtScheme.Rows.Count > 0)
                {
                    DataRow dr = dtScheme.Rows[0];
                    lblLeaveScheme.Text = dr["LEAVE_SCHEME"].ToString().Trim() + " ( " + adpLeave.GetDescription(ref DbConn, ELeaveSession.EntpGrp2Key, dr["LEAVE_SCHEME"].ToString().Trim()) + " )";
                    hfLeaveScheme.Value = dr["LEAVE_SCHEME"].ToString().Trim();               
                    dr = null;
                }
                dtScheme.Dispose();
                objPromote = null;

                #endregion


                #region Calculate working Prorated Month

                // The start date begins as the hire date. The end date is 31 December of the login
                // year.
                DateTime sDate = Convert.ToDateTime(hfHiredDate.Value);
                DateTime eDate = new DateTime(Convert.ToInt32(LoginSession.Year), 12, 31);

                lblHiredDate.Text = sDate.ToString("dd MMMM yyyy");

                // The effective (change) date replaces the hire date as the start only when
                // CHANGE_DATE is a date and one of these holds: the code is "ANNU" and UseEffAnnu
                // is not "2"; UseEffAnnu is "1" or "3"; or UseEffAnnu is "2" with no old scheme.
                // For example, UseEffAnnu "2", code "ANNU" and a non-blank OLD_LVSCHEME fails
                // every clause, so the hire date is used and the effective row is hidden.
                if (((ddlLeaveCode.SelectedValue == "ANNU" && ELeaveSession.UseEffAnnu != "2") ||
                   (ELeaveSession.UseEffAnnu == "1" ||
                   (ELeaveSession.UseEffAnnu == "2" && String.IsNullOrEmpty(sOldLvScheme)) ||
                    ELeaveSession.UseEffAnnu == "3")) && Misc.IsDateTime(lblEffDate.Text))
                {
                    trEffective.Visible = true;
                    sDate = Convert.ToDateTime(lblEffDate.Text);
                    lblEffDate.Text = sDate.ToString("dd MMMM yyyy");
                }
                else
                {
                    trEffective.Visible = false;
                    lblEffDate.Text = "";
                }

                // A termination date on record is shown as fixed text. The trial chooser is then
                // hidden and cleared, so BindData uses no trial date. Without one, the chooser is
                // shown under the "Trial Resignation Date" title.
                if (Misc.IsDateTime(sTerDate))
                {
                    lblTerminationTitle.Visible = true;
                    lblTerminationTitle.Text = "Termination Date: ";
                    lblTerminationDate.Visible = true;
                    lblTerminationDate.Text = Convert.ToDateTime(sTerDate).ToString("dd MMMM yyyy");
                    wdcTermination.Visible = false;
                    wdcTermination.Value = null;
                }
                else
                {
                    lblTerminationTitle.Visible = true;
                    lblTerminationTitle.Text = "Trial Resignation Date: ";
                    lblTerminationDate.Visible = false;
                    lblTerminationDate.Text = "";
                    wdcTermination.Visible = true;
                }

                DateTime? dtTDate = Lorrerex.Misc.Extensions.IsDateTime(sTerDate) ? Lorrerex.Misc.Extensions.ToDate(sTerDate) : (DateTime?)null;

                // The working period runs from the start date to the end of the login year. A
                // termination date on or before the year end shortens it: for example, a
                // termination in June ends the period in June, while one after 31 December leaves
                // the year end in place.
                if (dtTDate == null || Lorrerex.Misc.Extensions.ToDateTime(dtTDate) > eDate)
                    dWorkingPeriod = Math.Round(DateUtil.GetDateDiff(sDate, eDate), 3);
                else
                    dWorkingPeriod = Math.Round(DateUtil.GetDateDiff(sDate, Lorrerex.Misc.Extensions.ToDateTime(dtTDate)), 3);


                // The displayed working-day count uses a different end: today, or the termination
                // date when that is already past. A future termination date still counts only to
                // today.
                eDate = System.DateTime.Now;
                if (Misc.IsDateTime(sTerDate))
                {
                    if (Convert.ToDateTime(sTerDate) < System.DateTime.Now)
                    {
                        eDate = Convert.ToDateTime(sTerDate);
                    }
                }

                lblTotalWorkingDayTitle.Text = "Working Day until " + eDate.ToString("dd MMM yyyy") + " : ";
                lblTotalWorkingDay.Text = DateUtil.ConvertDaysToMonths(sDate, eDate);


                #endregion

                #region " Calculate Full Entitlement "

                bool bgetAllocate = true;
                DataTable dtAllocate = new DataTable();

                // The full entitlement is taken from the allocation row GetDRAllocate chooses for
                // dWorkingPeriod, read from the column spelled ENTILEMENT. When no row is found,
                // txtFULL keeps its current text, which is empty after ClearEmployeeData.
                if (adpLeave.GetDRAllocate(ref DbConn, ref dtAllocate, hfLeaveScheme.Value, hfCompanyCode.Value, ddlLeaveCode.SelectedValue, dWorkingPeriod, ref bgetAllocate) == false)
                {
                    base.CloseDB();
                    return false;
                }

                if (bgetAllocate == false)
                {
                }
                else
                {
                    if (ELeaveSession.PromoteMeth == "KFC")
                        txtFULL.Text = txtCurYrEnt.Text;
                    else
                        txtFULL.Text = dtAllocate.Rows[0]["ENTILEMENT"].ToString().Trim();
                }

                dtAllocate.Dispose();
                #endregion
            }

            return true;
        }

        /// <summary>
        /// Runs after an employee is picked from EmployeeList1. It re-reads that employee's company
        /// and scheme, rebinds the leave codes, and keeps the earlier leave code if it is still
        /// listed, otherwise the first item. It then rebinds the page through the employee handler.
        /// </summary>
        protected void btnEmpList_Click(object sender, System.EventArgs e)
        {
            string sLeaveCode = ddlLeaveCode.SelectedValue;

            base.OpenDB();

            // Cleared first so that an employee with no record row binds leave codes with blank
            // company and scheme rather than stale values.
            objLeaveClass.Company = "";
            objLeaveClass.LeaveScheme = "";

            DataTable dt = new DataTable();
            if (adpLeave.GetEmpData(ref DbConn, ref CrossDbConn, Selected_Emp, "COMPANY_CODE,LEAVE_SCHEME", out dt) == false)
            {
                base.ErrMsg = adpLeave.ErrMsg;
                base.CloseDB();
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    objLeaveClass.Company = dt.Rows[0]["COMPANY_CODE"].ToString().Trim();
                    objLeaveClass.LeaveScheme = dt.Rows[0]["LEAVE_SCHEME"].ToString().Trim();
                }

                dt.Dispose();

                if (adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlLeaveCode) == false)
                {
                    base.ErrMsg = adpLeave.ErrMsg;
                    base.CloseDB();
                }
                else
                {
                    try
                    {
                        ddlLeaveCode.SelectedValue = sLeaveCode;
                    }
                    catch
                    {
                        ddlLeaveCode.SelectedIndex = 0;
                    }

                    // The connection is closed before the call because
                    // ddlEmployee_SelectedIndexChanged opens its own.
                    base.CloseDB();
                    ddlEmployee_SelectedIndexChanged(sender, e);
                }
            }
        }

        /// <summary>
        /// Any change of employee clears the page and reloads every figure for the new selection.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            base.OpenDB();
            ClearEmployeeData();

            if (BindData() == false)
                return;

            base.CloseDB();
        }

        /// <summary>
        /// A change of leave code reloads everything, because entitlement method, allocation,
        /// transactions and yearly figures all depend on the code.
        /// </summary>
        protected void ddlLeaveCode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            base.OpenDB();
            ClearEmployeeData();

            if (BindData() == false)
                return;

            base.CloseDB();
        }

        /// <summary>
        /// A company change cascades: the scheme list is rebuilt, then leave codes and employees
        /// are rebuilt for the scheme now selected. Figures are reloaded only if an employee is
        /// still selected.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            base.OpenDB();
            ClearEmployeeData();

            objLeaveClass.Company = ddlCompany.SelectedValue;

            if (adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme) == false)
            {
                base.ErrMsg = adpLeave.ErrMsg;
                base.CloseDB();
            }
            else
            {
                objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;
                if (adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlLeaveCode) == false)
                {
                    base.ErrMsg = adpLeave.ErrMsg;
                    base.CloseDB();
                }
                else if (adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref ddlEmployee) == false)
                {
                    base.ErrMsg = adpLeave.ErrMsg;
                    base.CloseDB();
                }
                else
                {
                    if (Selected_Emp != "")
                    {
                        if (BindData() == false)
                            return;
                    }

                    base.CloseDB();
                }
            }
        }

        /// <summary>
        /// A scheme change rebuilds the leave codes and employees for the current company and the
        /// new scheme, then reloads the figures if an employee is selected.
        /// </summary>
        protected void ddlScheme_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            base.OpenDB();
            ClearEmployeeData();

            objLeaveClass.Company = ddlCompany.SelectedValue;
            objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;

            if (adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlLeaveCode) == false)
            {
                base.ErrMsg = adpLeave.ErrMsg;
                base.CloseDB();
            }
            else if (adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref ddlEmployee) == false)
            {
                base.ErrMsg = adpLeave.ErrMsg;
                base.CloseDB();
            }
            else
            {
                if (Selected_Emp != "")
                {
                    if (BindData() == false)
                        return;
                }

                base.CloseDB();
            }
        }

        /// <summary>
        /// Employee number takes precedence. A name given with it is added as an exact-match
        /// condition, while a name alone is searched by itself. The first matching row then drives
        /// the whole cascade: company, scheme, leave codes (keeping the earlier code when listed),
        /// employees, and finally the employee itself. Each selection is in a try so that a value
        /// missing from its list leaves the current selection in place.
        /// </summary>
        protected void btnSearch_Click(object sender, System.EventArgs e)
        {
            string sLeaveCode = ddlLeaveCode.SelectedValue;

            base.OpenDB();

            DataTable dtEmp = new DataTable();
            string sCond = "";

            if (txtEmployeeNo.Text.Trim() != "")
            {
                if (txtEmployeeName.Text.Trim() != "")
                    sCond = " AND EMP_NAME = '" + txtEmployeeName.Text.Trim().Replace("'", "''") + "' ";

                if (adpLeave.OpenTableEmployee(ref DbConn, txtEmployeeNo.Text.Trim(), sCond, ref dtEmp, 41) == false)
                {
                    base.ErrMsg = adpLeave.ErrMsg;
                    base.CloseDB();
                    return;
                }
            }
            else if (txtEmployeeName.Text.Trim() != "")
            {
                if (adpLeave.OpenTableEmployee(ref DbConn, txtEmployeeName.Text.Trim(), "", ref dtEmp, 44) == false)
                {
                    base.ErrMsg = adpLeave.ErrMsg;
                    base.CloseDB();
                    return;
                }
            }
            else
            {
                base.ErrMsg = "Please input the Employee No or Employee Name.";
                base.CloseDB();
                return;
            }

            if (dtEmp.Rows.Count > 0)
            {
                ClearEmployeeData();

                DataRow dr = dtEmp.Rows[0];
                if (ddlCompany.Visible == true)
                {
                    try
                    {
                        ddlCompany.SelectedValue = dr["COMPANY_CODE"].ToString().Trim();
                    }
                    catch
                    { }
                }

                if (ddlScheme.Visible == true)
                {
                    objLeaveClass.Company = ddlCompany.SelectedValue;
                    if (adpLeave.BindLeaveScheme(ref DbConn, objLeaveClass, ref ddlScheme) == false)
                    {
                        base.ErrMsg = adpLeave.ErrMsg;
                        base.CloseDB();
                        return;
                    }

                    try
                    {
                        ddlScheme.SelectedValue = dr["LEAVE_SCHEME"].ToString().Trim();
                    }
                    catch
                    { }
                }

                objLeaveClass.Company = ddlCompany.SelectedValue;
                objLeaveClass.LeaveScheme = ddlScheme.SelectedValue;

                if (adpLeave.BindDDLLeaveCode(ref DbConn, objLeaveClass, false, ref ddlLeaveCode) == false)
                {
                    base.ErrMsg = adpLeave.ErrMsg;
                    base.CloseDB();
                    return;
                }
                else
                {
                    try
                    {
                        ddlLeaveCode.SelectedValue = sLeaveCode;
                    }
                    catch
                    { }
                }

                if (adpLeave.BindDDLEmployee(ref DbConn, objLeaveClass, ref ddlEmployee) == false)
                {
                    base.ErrMsg = adpLeave.ErrMsg;
                    base.CloseDB();
                    return;
                }

                try
                {
                    ddlEmployee.SelectedValue = dr["EMP_NO"].ToString().Trim();
                }
                catch
                { }

                // Selected_Emp reads the employee dropdown here, since the search row is visible
                // only in dropdown mode. An empty value means the found employee was not in the
                // rebuilt list, which is reported as not found.
                if (Selected_Emp != "")
                {
                    if (BindData() == false)
                        return;
                }
                else
                {
                    base.ErrMsg = "The Employee No or Employee Name not exist.";
                    base.CloseDB();
                    return;
                }

                base.CloseDB();
            }
            else
            {
                base.ErrMsg = "The Employee No or Employee Name not exist.";
                base.CloseDB();
                return;
            }

            base.CloseDB();
        }

        /// <summary>
        /// Reloads without clearing, so BindData picks up the new trial resignation date from the
        /// chooser and recalculates with it.
        /// </summary>
        private void wdcTermination_ValueChanged(object sender, WebDateChooser.WebDateChooserEventArgs e)
        {
            base.OpenDB();

            if (BindData() == false)
                return;

            base.CloseDB();
        }

        /// <summary>
        /// The only source of the employee number. It reads EmployeeList1 or ddlEmployee depending
        /// on the visibility Page_Load sets on every request, so it gives the right control only
        /// after Page_Load has run.
        /// </summary>
        public string Selected_Emp
        {
            get
            {
                if (EmployeeList1.Visible)
                    return EmployeeList1.empNo;
                else
                    return ddlEmployee.SelectedValue;
            }
        }

    }
}
