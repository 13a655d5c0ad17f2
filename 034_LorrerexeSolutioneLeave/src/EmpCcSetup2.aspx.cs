/*
 * Maintains an employee's CC list: rows in the CC group table that link an employee to another
 * employee or a free-typed email address, each with Apply and Approve flags and optionally a leave
 * code and a company. Page_Load reads the role from the query string, then on the first request
 * sets up the grid layout from session switches. It then fills the company, CC, employee and
 * leave-code dropdowns in that order, because each later list reads the selection of an earlier
 * one, and binds the grid. The event handlers refill the dependent lists, add, update or delete
 * rows, and rebind through BindData. The preview button streams every entry for the current role
 * to the browser as an HTML table sent with an Excel file header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using Lorrerex.Engine.Leave;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.Engine.Leave.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.Class;
using System.Data.OleDb;
using System.Configuration;
using FlexCel.Core;
using FlexCel.Report;
using System.IO;
using Lorrerex.DataUtil;
using System.Reflection;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// Grid columns are addressed by index throughout, so the column order in the page markup must
    /// match the index fields below.
    /// </summary>
    public class EmpCcSetup2 : ELeaveBasePage
    {
        protected HtmlForm form1;
        protected UserControl ucSiteMapBar;
        protected Panel pnlBlockUI;
        protected Label Label2;
        protected HtmlTableRow trEmployee;
        protected Label lblEmployee;
        protected DropDownList ddlEmployee;
        protected HtmlTableRow trCompany;
        protected Label lblDatabase;
        protected DropDownList ddlCompany;
        protected Label lblCC;
        protected DropDownList ddlCC;
        protected TextBox txtCC;
        protected HtmlTableRow trLeaveCode;
        protected Label lblLeaveCode;
        protected DropDownList ddlLeaveCode;
        protected Button btnAdd;
        protected Label lblEmpInfo;
        protected GridView gvEmpCcGrp;
        protected HtmlGenericControl divShowResignStaff;
        protected Label lblShowResignStaff;
        protected RadioButtonList rblShowResign;
        protected Button btnSave;
        protected Button btnPreview;
        protected DataGrid grdCcSetup;

        /// <summary>
        /// Shared adapters and the control-filling helper reused by every method on this page; each
        /// failing call leaves its reason in its own ErrMsg, which is copied into base.ErrMsg.
        /// </summary>
        Control_Handler hdlrControl = new Control_Handler();
        Leave_Handler hdlrLeave = new Leave_Handler();
        LvCodeAdapter adpCode = new LvCodeAdapter();
        EmployeeAdapter adpEmployee = new EmployeeAdapter();
        EmpCcGrpAdapter adpEmpCcGrp = new EmpCcGrpAdapter();
        LeaveAdapter adpLeave = new LeaveAdapter();

        /// <summary>
        /// Upper-cased "role" query value; only "SUP" changes behaviour (supervisor CC list). It
        /// stays empty when the parameter is absent or empty.
        /// </summary>
        string sRole = string.Empty;

        /// <summary>
        /// Column positions in gvEmpCcGrp used for widths and visibility. Apply and Approve are 4
        /// and 5; the hidden-column setting and the SUP branch in InitializeLayout use the raw
        /// numbers.
        /// </summary>
        int _ProcessButton = 0;
        int _CcList = 1;
        int _Company = 2;
        int _LeaveCode = 3;
        int _Apply = 4;
        int _Approve = 5;
        int _Termination = 6;

        /// <summary>
        /// InitializeValue runs on every request, so postback handlers also see sRole. Lists and
        /// grid are built only on the first request and then kept across postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitializeValue();

            if (!IsPostBack)
            {
                InitializeLayout();
                // Dropdowns must be filled before BindData, because the grid query uses
                // ddlEmployee.SelectedValue; a failure stops loading and leaves the message in
                // base.ErrMsg.
                if (!BindData_OnPostBack()) return;
                if (!BindData()) return;
            }
        }

        private void InitializeValue()
        {
            // For example, "?role=sup" gives "SUP"; any other value is kept but only compared
            // against "SUP".
            if (!string.IsNullOrEmpty(Request.QueryString["role"])) sRole = Request.QueryString["role"].ToUpper();
        }

        /// <summary>
        /// Sets row and column visibility before any data is bound. FillDdlEmployee, FillDdlCC and
        /// FillDdlLeaveCode later test trEmployee, trCompany and trLeaveCode.Visible, so this has
        /// to run first.
        /// </summary>
        private void InitializeLayout()
        {
            // When HidTermCc is "1" the termination column is hidden and the grid narrowed by its
            // 100 px.
            if (ELeaveSession.HidTermCc == "1")
            {
                gvEmpCcGrp.Width = 700;
                gvEmpCcGrp.Columns[_Termination].Visible = false;
            }
            else
            {
                gvEmpCcGrp.Width = 800;
                gvEmpCcGrp.Columns[_Termination].Visible = true;
                gvEmpCcGrp.Columns[_Termination].HeaderStyle.Width = 100;
            }

            gvEmpCcGrp.Columns[_ProcessButton].HeaderStyle.Width = 50;
            gvEmpCcGrp.Columns[_CcList].HeaderStyle.Width = 250;
            gvEmpCcGrp.Columns[_Company].HeaderStyle.Width = 100;
            gvEmpCcGrp.Columns[_LeaveCode].HeaderStyle.Width = 100;
            gvEmpCcGrp.Columns[_Apply].HeaderStyle.Width = 100;
            gvEmpCcGrp.Columns[_Approve].HeaderStyle.Width = 100;
          
            // Only admins get the employee picker, so they can edit other employees' lists; the
            // export button also needs the ExportCcSetup switch.
            if (LoginSession.ELeaveAccess == "admin")
            {
                trEmployee.Visible = true;
                if (ELeaveSession.ExportCcSetup == "1") btnPreview.Visible = true;
            }

            if (ELeaveSession.CrossComCc == "1") trCompany.Visible = true;

            if (ELeaveSession.LvCodeCc == "1")
            {
                trLeaveCode.Visible = true;
                gvEmpCcGrp.Columns[_LeaveCode].Visible = true;
            }

            // Supervisor mode is read-only for the flags: Save is hidden, and columns 5 and 6
            // (Approve and Termination) are hidden.
            if (sRole == "SUP")
            {
                lblEmployee.Text = "CC List of Supervisor : ";
                btnSave.Visible = false;
                gvEmpCcGrp.Columns[5].Visible = false;
                gvEmpCcGrp.Columns[6].Visible = false;   
            }
            // With Apply and Approve (columns 4 and 5) hidden and default flag values configured,
            // there is nothing to save; btnAdd_Click applies CCEmpDefVal when rows are inserted.
            if (ELeaveSession.HidColCCEmp.Contains("4,5") && !string.IsNullOrEmpty(ELeaveSession.CCEmpDefVal))
            {
                btnSave.Visible = false;
            }

        }

        /// <summary>
        /// Builds the company list, then the CC, employee and leave-code lists that depend on it.
        /// Returns false at the first failure and leaves the message in base.ErrMsg.
        /// </summary>
        private bool BindData_OnPostBack()
        {
            ddlCompany.Items.Clear();

            // Cross-company CC is on: the list holds every database returned by the adapter, and
            // the user's own company is preselected when present. Otherwise the list holds only
            // the login company.
            if (trCompany.Visible)
            {
                DataTable dataTable = new DataTable();
                
                MCompanyAdapter adpCompany = new MCompanyAdapter();

                Lorrerex.Engine.Leave.Class.ConfigItem cnfgItem = new Lorrerex.Engine.Leave.Class.ConfigItem();

                adpLeave.GetConfigItem(ref cnfgItem);

                // GetDatabaseList receives the configuration that was just loaded into cnfgItem,
                // so GetConfigItem must run first.
                if (!adpCompany.GetDatabaseList(ref dataTable, cnfgItem))
                {
                    base.ErrMsg = adpCompany.ErrMsg;
                    return false;
                }

                string companyOption = string.Empty;
                // The ShowCompanyNameInDropDownList setting is passed to FillDdlMComp, which
                // builds each item's text and value from it; a missing setting is passed as an
                // empty string.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ShowCompanyNameInDropDownList"])) companyOption = ConfigurationManager.AppSettings["ShowCompanyNameInDropDownList"].ToString().Trim();

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    string value = string.Empty;
                    string text = string.Empty;
                    if (!hdlrControl.FillDdlMComp(dataRow, companyOption, ref value, ref text))
                    {
                        base.ErrMsg = hdlrControl.ErrMsg;
                        return false;
                    }
                    ddlCompany.Items.Add(new ListItem(text, value));
                }

                dataTable.Clear();
                dataTable.Dispose();

                if (ddlCompany.Items.FindByValue(LoginSession.Company) != null) ddlCompany.SelectedValue = LoginSession.Company;
            }
            else ddlCompany.Items.Add(LoginSession.Company);

            // FillDdlCC runs here before FillDdlEmployee, so on the first request its "2"
            // department mode reads an empty employee list.
            if (!FillDdlCC()) { MsgBox.MsgPrompt(this, base.ErrMsg); return false; }

            // The email textbox is shown only while the sentinel entry is selected. On first load
            // the first employee is selected, so it starts hidden, unless the company produced no
            // employees and the sentinel is the only entry.
            if (ddlCC.SelectedValue != "Please enter the email address") txtCC.Style.Add("display", "none");
    
            if (!FillDdlEmployee()) return false;
            if (!FillDdlLeaveCode()) return false;

            return true;
        }

        /// <summary>
        /// Reloads the grid with the CC rows of the selected employee for the current role, each
        /// left-joined to the employee table on LINKNO, then applies the configured hidden columns.
        /// Returns false with a message on failure.
        /// </summary>
        private bool BindData()
        {
            try
            {
                EmpCcGrpAdapter.Parameter p = new EmpCcGrpAdapter.Parameter();

                // Non-supervisor rows are requested with the literal "NULL" role; the preview
                // query treats these as rows whose ROLE is empty or null.
                if (sRole == "SUP") p.Query.Role = "SUP"; 
                else p.Query.Role = "NULL"; 

                p.Query.EmpNo = ddlEmployee.SelectedValue;

                p.LeftJoin.Employee.Table = EmpCcGrpAdapter.Table.Employee;
                p.LeftJoin.Employee.Query.EmpNo = "LINKNO";

                p.Field = EmpCcGrpAdapter.Field.LeftJoinEmployee;
                p.OrderBy = EmpCcGrpAdapter.OrderBy.LeftJoinCountry;

                DataTable dataTable = new DataTable();

                if (!adpEmpCcGrp.Open(ref dataTable, p))
                {
                    base.ErrMsg = adpEmpCcGrp.ErrMsg;
                    return false;
                }

                gvEmpCcGrp.DataSource = dataTable;
                gvEmpCcGrp.DataBind();

                if (!string.IsNullOrEmpty(ELeaveSession.HidColCCEmp))
                {
                    // HidColCCEmp is a comma-separated list of column indexes, e.g. "4,5" hides
                    // Apply and Approve. Each entry must parse as a number within the column
                    // count, or the catch below reports the bind error.
                    string[] hidCol = ELeaveSession.HidColCCEmp.Split(new char[] { ',' });
                    foreach (string colNo in hidCol)
                        gvEmpCcGrp.Columns[Convert.ToInt16(colNo)].Visible = false;
                }

                // Any hidden-column setting also hides the show-resigned choice.
                if (!string.IsNullOrEmpty(ELeaveSession.HidColCCEmp))
                {
                    divShowResignStaff.Visible = false;
                }

                dataTable.Clear();
                dataTable.Dispose();

                return true;
            }
            catch
            {
                base.ErrMsg = "Error : Bind Data. #00155";
                return false ;
            }
        }

        /// <summary>
        /// Rebuilds the CC dropdown from the active employees of the selected company's database
        /// and always appends the email sentinel entry. The cross database is opened here and
        /// closed before returning.
        /// </summary>
        private bool FillDdlCC()
        {
            try
            {
                ddlCC.Items.Clear();

                // An empty company selection leaves the list empty and returns true.
                if (ddlCompany.SelectedValue.Trim() != "")
                {
                    base.OpenCrossDB(ddlCompany.SelectedValue);

                    EmployeeAdapter.Parameter param = new EmployeeAdapter.Parameter();
                    param.Field = EmployeeAdapter.Field.EmpNoNameEmail;
                    param.OrderBy = EmployeeAdapter.OrderBy.Name;

                    // SetEmpCCDept "1" limits candidates for non-admins by the logged-in employee;
                    // "2" limits them by the employee picked in ddlEmployee; any other value
                    // applies no such filter.
                    if (ELeaveSession.SetEmpCCDept == "1")
                    {
                        if (LoginSession.ELeaveAccess.ToUpper() != "ADMIN") param.Query.SetEmpCCDept = LoginSession.EmpNo;
                    }
                    else if (ELeaveSession.SetEmpCCDept == "2") param.Query.SetEmpCCDept = ddlEmployee.SelectedValue;

                    // Passing "NULL" as the termination date asks for employees without one, so
                    // resigned staff are not offered as CC persons.
                    param.Query.TerminationDate = "NULL";

                    DataTable dataTable = new DataTable();

                    if (!adpEmployee.Open(ref CrossDbConn, ref dataTable, param))
                    {
                        base.ErrMsg = adpEmployee.ErrMsg;
                        base.CloseCrossDB();
                        return false;
                    }

                    string empNoType = "EMP_NO";
                    // For another company the item value comes from the EMAIL_AC_NO column instead
                    // of EMP_NO.
                    if (ddlCompany.SelectedValue != LoginSession.Company) empNoType = "EMAIL_AC_NO";   

                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        string value = string.Empty;
                        string text = string.Empty;  
    
                        if (!hdlrControl.FillDdlEmployee(dataRow, empNoType, ELeaveSession.LvShowEmpNo, ref value, ref text))
                        {
                            base.ErrMsg = hdlrControl.ErrMsg;
                            return false;
                        }
                        ddlCC.Items.Add(new ListItem(text, value));
                    }
                    // Sentinel entry: btnAdd_Click and the textbox toggle compare against this
                    // exact text, so the three strings must stay identical.
                    ddlCC.Items.Add("Please enter the email address");

                    dataTable.Clear();
                    dataTable.Dispose();

                    base.CloseCrossDB();
                }
                return true;
            }
            catch (Exception ex)
            {
                base.ErrMsg = "error : " + ex.Message + ".#EmpCcSetup303";
                base.CloseCrossDB();
                return false;
            }
        }

        /// <summary>
        /// Admins get the role-dependent employee list; everyone else, and every user when the
        /// picker row is hidden, gets a single item holding their own employee number.
        /// </summary>
        private bool FillDdlEmployee()
        {
            ddlEmployee.Items.Clear();

            if (trEmployee.Visible)
            {
                if (LoginSession.ELeaveAccess.ToUpper().Trim() == "ADMIN")
                {
                    TokenItem tknItem = new TokenItem();

                    // In SUP mode the token carries the CC setup role, which
                    // GetDefaultEmployeeListByRole receives.
                    if (sRole == "SUP") tknItem.CcSetupRole = "SUP"; 

                    adpLeave.GetTokenItem(ref tknItem);

                    DataTable dataTable = new DataTable();

                    if (!adpEmployee.GetDefaultEmployeeListByRole(ref dataTable, tknItem))
                    {
                        base.ErrMsg = adpEmployee.ErrMsg;
                        return false;
                    }

                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        string value = string.Empty;
                        string text = string.Empty;
                        if (!hdlrControl.FillDdlEmployee(dataRow, "EMP_NO", ELeaveSession.LvShowEmpNo, ref value, ref text))
                        {
                            base.ErrMsg = hdlrControl.ErrMsg;
                            return false;
                        }
                        ddlEmployee.Items.Add(new ListItem(text, value));
                    }

                    dataTable.Clear();
                    dataTable.Dispose();
                }
                else ddlEmployee.Items.Add(LoginSession.EmpNo);
            }
            else ddlEmployee.Items.Add(LoginSession.EmpNo);

            return true;
        }

        /// <summary>
        /// Always starts with an empty item, so a blank leave code is a valid selection. When the
        /// leave-code row is visible, the codes come from the selected employee's data.
        /// </summary>
        private bool FillDdlLeaveCode()
        {
            ddlLeaveCode.Items.Clear();
            ddlLeaveCode.Items.Add("");

            if (trLeaveCode.Visible)
            {
                MiscItem misItem = new MiscItem();
                TokenItem tknItem = new TokenItem();
                EmployeeItem empItem = new EmployeeItem();

                adpLeave.GetTokenItem(ref tknItem);

                misItem.EmpNo = ddlEmployee.SelectedValue;
                // Read just after the list was cleared to a single blank item, so this is always
                // the empty string.
                misItem.LeaveCode = ddlLeaveCode.SelectedValue;

                // Employee data is loaded first because GetEntpQuery needs it along with the token
                // to choose the codes.
                if (!adpEmployee.GetEmployeeData(misItem, tknItem, ref empItem))
                {
                    base.ErrMsg = adpEmployee.ErrMsg;
                    return false;
                }

                DataTable dataTable = new DataTable();

                if (!adpCode.GetEntpQuery(misItem, tknItem, empItem, ref dataTable))
                {
                    base.ErrMsg = adpCode.ErrMsg;
                    return false;
                }

                foreach (DataRow dataRow in dataTable.Rows)
                {
                    string value = string.Empty;
                    string text = string.Empty;
                    // FillDdlCode builds each item from the CODE and DESC columns, formatted
                    // according to LvShowCode.
                    if (!hdlrControl.FillDdlCode(dataRow, "CODE", "DESC", ELeaveSession.LvShowCode, ref value, ref text))
                    {
                        base.ErrMsg = hdlrControl.ErrMsg;
                        return false;
                    }
                    ddlLeaveCode.Items.Add(new ListItem(text, value));
                }

                misItem = null;
                tknItem = null;
                empItem = null;

                dataTable.Clear();
                dataTable.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Formats each data row: hides terminated CC persons when requested, shortens the
        /// termination date, ticks the Apply and Approve boxes from the stored T/F flags, and
        /// builds the display name. For another company's employee with no joined name, the name is
        /// looked up in that company's database.
        /// </summary>
        protected void gvEmpCcGrp_RowDataBound(object sender, GridViewRowEventArgs e)
        {
                if (e.Row.RowType == DataControlRowType.DataRow)
                {
                    Label lblTerminationDate = (Label)e.Row.FindControl("lblTerminationDate");

                    // && binds tighter than ||: a row is a candidate for hiding when HidTermCc is
                    // "1" and a termination date exists, or whenever "N" is chosen. It is hidden
                    // only if the text parses as a date earlier than now, so a future termination
                    // date keeps the row.
                    if (ELeaveSession.HidTermCc == "1" && lblTerminationDate.Text.Trim() != "" || rblShowResign.SelectedValue == "N")
                    {
                        if (Lorrerex.DataUtil.Misc.IsDateTime(lblTerminationDate.Text.Trim()))
                        {
                            if (lblTerminationDate.Text.ToDateTime() < System.DateTime.Now)
                            {
                                // Hidden rows are skipped by btnSave_Click, so their flags are
                                // never written back.
                                e.Row.Visible = false;
                                return;
                            }
                        }
                    }

                    if (Lorrerex.DataUtil.Misc.IsDateTime(lblTerminationDate.Text.Trim())) lblTerminationDate.Text = lblTerminationDate.Text.ToDateTime().ToShortDateString();

                    HiddenField hidApply = (HiddenField)e.Row.FindControl("hidApply");
                    HiddenField hidApprove = (HiddenField)e.Row.FindControl("hidApprove");
                    CheckBox chkApply = (CheckBox)e.Row.FindControl("chkApply");
                    CheckBox chkApprove = (CheckBox)e.Row.FindControl("chkApprove");

                    if (hidApply.Value == "T") chkApply.Checked = true;
                    if (hidApprove.Value == "T") chkApprove.Checked = true;

                    HiddenField hidEmpNo = (HiddenField)e.Row.FindControl("hidEmpNo");
                    HiddenField hidEmpName = (HiddenField)e.Row.FindControl("hidEmpName");
                    Label lblShow = (Label)e.Row.FindControl("lblShow");
                    Label lblComp = (Label)e.Row.FindControl("lblComp");

                    // A LINKNO containing "@" is a typed email address and is shown as is.
                    if (hidEmpNo.Value.Trim().Contains("@")) lblShow.Text = hidEmpNo.Value.Trim();
                    else
                    {
                        string sEmpName = hidEmpName.Value.Trim();
                        // The left join only finds names in the current database, so an empty name
                        // from another company is fetched from that company's database. If the
                        // lookup fails, the name stays empty.
                        if (sEmpName == "" && lblComp.Text.Trim() != LoginSession.Company)
                        {
                            base.OpenCrossDB(lblComp.Text.Trim());

                            if (!adpLeave.GetCrossCompanyEmpName(ref CrossDbConn, hidEmpNo.Value.Trim(), lblComp.Text.Trim(), out sEmpName))
                            {
                            }

                            base.CloseCrossDB();
                        }

                        // HidEmpNoCCEmp "1" shows only the name; otherwise "number - name", e.g.
                        // "E001 - Lee".
                        if (ELeaveSession.HidEmpNoCCEmp == "1") lblShow.Text = sEmpName;
                        else lblShow.Text = hidEmpNo.Value.Trim() + " - " + sEmpName;
                    }
                }
        }

        /// <summary>
        /// Rebinding reruns RowDataBound, which reads the new show-resigned choice.
        /// </summary>
        protected void rblShowResign_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();

        }
    
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!FillDdlCC())
            {
                MsgBox.MsgPrompt(this, base.ErrMsg);
            }
        }

        /// <summary>
        /// The CC list depends on the selected employee only in department mode "2"; the leave
        /// codes and grid always do.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ELeaveSession.SetEmpCCDept == "2")
                if (!FillDdlCC()) { MsgBox.MsgPrompt(this, base.ErrMsg); return; }
   
            if (!FillDdlLeaveCode()) return;
            if (!BindData()) { }
        }

        /// <summary>
        /// Writes the Apply and Approve checkboxes of every visible row back to its record by Id,
        /// then rebinds. It stops at the first failed update, so earlier rows stay saved.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            for (int i = 0; i <= gvEmpCcGrp.Rows.Count - 1; i++)
            {
                if (gvEmpCcGrp.Rows[i].Visible)
                {
                    CheckBox chkApply = (CheckBox)gvEmpCcGrp.Rows[i].FindControl("chkApply");
                    CheckBox chkApprove = (CheckBox)gvEmpCcGrp.Rows[i].FindControl("chkApprove");
                    HiddenField hidId = (HiddenField)gvEmpCcGrp.Rows[i].FindControl("hidId");

                    EmpCcGrpAdapter.Parameter param = new EmpCcGrpAdapter.Parameter();
             
                    // Rows without a numeric Id are skipped rather than failing the save.
                    if (!string.IsNullOrEmpty(hidId.Value) && Lorrerex.DataUtil.Misc.IsInteger(hidId.Value))
                    {
                        param.Query.Id = Convert.ToInt32(hidId.Value);

                        param.Query.Approve = chkApprove.Checked ? "T" : "F";
                        param.Query.Apply = chkApply.Checked ? "T" : "F";
                        if (!adpEmpCcGrp.Update(param))
                        {
                            base.ErrMsg = adpEmpCcGrp.ErrMsg;
                            return;
                        }
                    }
                }
            }

            if (!BindData()) return;
            base.ErrMsg = "Data saved.";
        }

        /// <summary>
        /// Adds one CC entry for the selected employee, leave code and company. It first runs a
        /// Checking query and rejects the entry when it already exists.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            EmpCcGrpAdapter.Parameter param = new EmpCcGrpAdapter.Parameter();

            param.Field = EmpCcGrpAdapter.Field.Checking;

            param.Query.EmpNo = ddlEmployee.SelectedValue;
            param.Query.Leave_Code = ddlLeaveCode.SelectedValue;

            param.Query.LinkComp = ddlCompany.SelectedValue; 
            // Sentinel selected: the textbox value is used as LINKNO and must contain "@"; the
            // dropdown returns to its first entry so the textbox is hidden again after the
            // postback.
            if (ddlCC.SelectedValue.Trim() == "Please enter the email address")
            {
                if (txtCC.Text.Contains("@"))  
                {
                    ddlCC.SelectedIndex = 0;
                    param.Query.LinkNo = txtCC.Text;      
                }
                else
                {
                    base.ErrMsg = "Please input the correct email address.";      
                    return ;
                }                
            }
            else if (ddlCC.SelectedValue.Trim() != "") param.Query.LinkNo = ddlCC.SelectedValue.Trim();     
         
            // Covers an empty CC list and an empty selection.
            if (string.IsNullOrEmpty(param.Query.LinkNo))
            {
                base.ErrMsg = "Please select the employee to addin to the list.";                
                return;
            }
   
   
            if (sRole == "SUP") param.Query.Role = "SUP"; 
            else param.Query.Role = "NULL"; 

            DataTable dataTable = new DataTable();
            // The same parameters with Field.Checking look for an existing row; any match means a
            // duplicate.
            if (!adpEmpCcGrp.Open(ref dataTable, param))
            {
                base.ErrMsg = adpEmpCcGrp.ErrMsg;
                return ;
            }

            if (dataTable.Rows.Count > 0)
            {
                base.ErrMsg = "The CC peron is already inside the CC list.";
                dataTable.Clear();
                dataTable.Dispose();
                return;
            }
            else
            {
                dataTable.Clear();
                dataTable.Dispose();
            }

            // Defaults are Apply "F" and Approve "T". CCEmpDefVal in "apply,approve" form
            // overrides them, e.g. "T,F" gives Apply "T" and Approve "F".
            param.Query.Apply = "F";
            param.Query.Approve = "T";

            if (ELeaveSession.CCEmpDefVal.Contains(","))
            {
                string[] arrStr = ELeaveSession.CCEmpDefVal.Split(new char[] {','});
                param.Query.Apply = arrStr[0];
                param.Query.Approve = arrStr[1];
            }

            if (!adpEmpCcGrp.Insert(param))
            {
                base.ErrMsg = adpEmpCcGrp.ErrMsg;
            }
            else
            {
                if (!BindData()) return;
                base.ErrMsg = "Data has been inserted successfully.";
            }
        }

        /// <summary>
        /// Deletes the row whose image button was clicked. The row is found through the button's
        /// NamingContainer, and its hidden Id selects the record.
        /// </summary>
        protected void btnDelete_Click(object sender, ImageClickEventArgs e)
        {
            EmpCcGrpAdapter.Parameter param = new EmpCcGrpAdapter.Parameter();
            ImageButton lnkBtn = sender as ImageButton;
            GridViewRow gvr = (GridViewRow)lnkBtn.NamingContainer;
            HiddenField hidId = (HiddenField)gvEmpCcGrp.Rows[gvr.RowIndex].FindControl("hidId");
            param.Query.Id = hidId.Value.ToInt();

            if (!adpEmpCcGrp.Delete(param))
            {
                base.ErrMsg = adpEmpCcGrp.ErrMsg;
            }
            else
            {
                if (!BindData()) { }
            }
        }

        /// <summary>
        /// Fills the hidden DataGrid with every CC entry for the current role, names looked up by
        /// subquery, and writes the rendered HTML as an attachment named Sheet.xls.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            grdCcSetup.Visible = true;

            base.OpenDB();

            string sqlCmd = string.Empty;
            string whereBy = string.Empty;
            // sRole is only compared here and never inserted into the SQL text, so the query holds
            // just one of these two fixed filters.
            if (sRole == "SUP") whereBy = "where ROLE = 'SUP' ";
            else whereBy = "where (ROLE = '' or ROLE is null) ";          
            sqlCmd = "SELECT EMPNO AS [EMP NO],(SELECT EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = A.EMPNO) AS [EMP NAME],LINKNO AS [CC TO (EMP NO)],(SELECT EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = A.LINKNO) AS [CC TO (EMP NAME)],APPLY,APPROVE FROM EMPCCGRP AS A " +
                     whereBy +
                     "ORDER BY EMPNO";	

            DataTable dataTable = new DataTable();
            DbConn.FillTable(sqlCmd, false, ref dataTable);

            grdCcSetup.DataSource = dataTable;
            grdCcSetup.DataBind();

            Response.Clear();
            Response.AddHeader("content-disposition", "attachment;filename=Sheet.xls");
            Response.Charset = "";
            Response.ContentType = "application/vnd.xls";
            System.IO.StringWriter stringWrite = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);

            System.IO.StringWriter lstWrite = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter lstHtmlWrite = new HtmlTextWriter(lstWrite);     

            // Inputs and dropdowns are swapped for plain text before rendering, so the downloaded
            // sheet contains only values.
            ClearControls(grdCcSetup);
            grdCcSetup.RenderControl(htmlWrite);
            string strHTML = stringWrite.ToString();
            // The CSS class names are swapped for inline styles so the header and detail
            // formatting is carried inside the file itself.
            strHTML = strHTML.Replace("class=\"c-head\"", "style='background-color:#FFD300;font:bold 8pt verdana;color:black;'");
            strHTML = strHTML.Replace("class=\"c-detail\"", "style='background-color: FFFFC0; color:black; border-bottom:solid 1px black;border-top:solid 1px black;font:bold 8pt verdana;'");
            strHTML = strHTML.Replace("class=\"c-detail_alternative\"", "style='font: bold 8pt verdana; color: 000000;'");

            Response.Write(strHTML);
            Response.End();

            base.CloseDB();
        }

        /// <summary>
        /// Depth-first replacement of value controls with LiteralControls holding their text.
        /// Children are visited from last to first because removing a control shifts the indexes of
        /// its later siblings.
        /// </summary>
        private void ClearControls(Control control)
        {
            for (int i = control.Controls.Count - 1; i >= 0; i--)
            {
                ClearControls(control.Controls[i]);
            }
            // TableCell also has a Text property, but it is kept so the table structure survives;
            // only the controls inside it are replaced.
            if (!(control is TableCell))
            {
                if (control.GetType().GetProperty("SelectedItem") != null)
                {
                    LiteralControl literal = new LiteralControl();
                    control.Parent.Controls.Add(literal);
                    // Any exception while reading SelectedItem leaves the literal empty, and the
                    // control is removed either way.
                    try { literal.Text = (string)control.GetType().GetProperty("SelectedItem").GetValue(control, null); }
                    catch { }
                    control.Parent.Controls.Remove(control);
                }
                else
                    if (control.GetType().GetProperty("Text") != null)
                    {
                        LiteralControl literal = new LiteralControl();
                        control.Parent.Controls.Add(literal);
                        literal.Text = (string)control.GetType().GetProperty("Text").GetValue(control, null);
                        control.Parent.Controls.Remove(control);
                    }
            }
        }
	}
}
