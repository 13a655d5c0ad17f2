/*
 * Lets a user maintain who is copied on an employee's leave notifications, stored as EMPCCGRP rows
 * keyed by employee, linked employee or address, leave code and role. On the first request
 * Page_Load sets control visibility from session flags, fills the company, CC, employee and
 * leave-code lists, and then BindData loads the grid. The add, delete and save handlers each open
 * DbConn, change EMPCCGRP, write an audit record, add a MAILLOG row where shown, rebind the grid
 * and close the connection. The "role" query value "SUP" limits every query to rows with ROLE
 * 'SUP'; any other value limits them to rows with an empty or null ROLE. The preview handler
 * renders every matching row as an HTML table and sends it as an .xls download.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Engine.Leave.Class;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DataUtil;
using System.IO;
using CrystalDecisions.Web;
using CrystalDecisions.CrystalReports.Engine;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Data.Odbc;
using System.Reflection;
using Infragistics.WebUI.UltraWebGrid;
using EmpCcGrpItem = Lorrerex.eSolution.eLeave.Class.EmpCcGrpItem;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// DbConn, CrossDbConn, OpenDB/CloseDB and OpenCrossDB/CloseCrossDB are not declared in this
    /// class, so they come from ELeaveBasePage. Handlers open DbConn before BindData or
    /// FillDDLLeaveCode, because neither method opens it.
    /// </summary>
    public class EmpCcSetup : ELeaveBasePage
    {
        protected HtmlForm Form1;
        protected UserControl ucSiteMapBar;
        /// <summary>
        /// Columns are addressed by key (LINKNO, EMP_NAME, LEAVE_CODE, TERMINATION and the
        /// templated colSelect, CHK_APPLY and CHK_APPROVE), so those keys must match the markup.
        /// </summary>
        protected Lorrerex.eSolution.Controls.UltraWebGrid UltraWebGrid1;
        protected HtmlTableRow trCompany;
        protected Label lblDatabase;
        protected DropDownList ddlCompany;
        protected HtmlTableRow trEmployee;
        protected Label lblEmployee;
        protected DropDownList ddlEmployee;
        protected Label lblCC;
        protected DropDownList ddlCC;
        protected TextBox txtCC;
        protected Label lblShowResignStaff;
        protected RadioButtonList rblShowResign;
        protected HtmlTableRow trLeaveCode;
        protected Label lblLeaveCode;
        protected DropDownList ddlLeaveCode;
        protected Button btnAdd;
        protected Button btnDelete;
        protected Button btnSave;
        protected Button btnBack;
        protected Button btnPreview;
        protected DataGrid grdCcSetup;
        /// <summary>
        /// Typed DataSet whose empccgrp table BindData fills before it calls
        /// UltraWebGrid1.DataBind.
        /// </summary>
        protected DataSet1 dataSet11;

        /// <summary>
        /// Set from the query string on every request, including postbacks, so each handler sees
        /// the same role as the first load.
        /// </summary>
        string sRole = string.Empty;
        /// <summary>
        /// Shared by FillDDLLeaveCode for the where-clause query and by UltraWebGrid1_InitializeRow
        /// for cross-company name lookups.
        /// </summary>
        LeaveAdapter adpLeave = new LeaveAdapter();
        LeaveClass objLeaveClass = new LeaveClass();
        /// <summary>
        /// Used only inside FillDDLCompany, where it is opened, read, closed and then set back to
        /// null.
        /// </summary>
        DbConnect Tp8DbConn;

        #region Web Form Designer generated code

        /// <summary>
        /// InitializeComponent runs before base.OnInit, so dataSet11 exists before any load or
        /// postback event uses it.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Creates the typed DataSet with an en-US locale so its values format the same whatever
        /// the server culture.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataSet11 = new DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
            this.dataSet11.DataSetName = "DataSet1";
            this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();
        }

        #endregion

        protected void Page_Load(object sender, EventArgs e)
        {
            // The value is upper-cased, so "sup" and "SUP" both select the supervisor mode.
            if (!string.IsNullOrEmpty(Request.QueryString["role"]))
                sRole = Request.QueryString["role"].ToUpper();

            if (!IsPostBack)
            {
                // This check compares exactly with lowercase "admin", while the one before the
                // employee query ignores case and surrounding spaces.
                if (LoginSession.ELeaveAccess == "admin")
                {
                    trEmployee.Visible = true;
                    if (ELeaveSession.ExportCcSetup == "1")
                        btnPreview.Visible = true;
                }
                // The leave-code row and column appear only when this flag is "1", and
                // FillDDLLeaveCode runs later only if the row is visible.
                if (ELeaveSession.LvCodeCc == "1")
                {
                    trLeaveCode.Visible = true;
                    UltraWebGrid1.Columns.FromKey("LEAVE_CODE").Hidden = false;
                }
                if (ELeaveSession.HidTermCc == "1")
                    UltraWebGrid1.Columns.FromKey("TERMINATION").Hidden = true;

                // In supervisor mode Save is hidden, so the Apply and Approve flags cannot be
                // changed there.
                if (sRole == "SUP")
                {
                    lblEmployee.Text = "CC List of Supervisor : ";
                    btnSave.Visible = false;
                }
                // Either branch gives ddlCompany a selected value, which FillDDLCC needs, because
                // it returns with an empty CC list when the company is blank.
                if (ELeaveSession.CrossComCc == "1")
                {
                    trCompany.Visible = true;
                    FillDDLCompany();
                }
                else
                    ddlCompany.Items.Add(LoginSession.Company);
                // Runs before OpenDB because FillDDLCC opens and closes its own cross-company
                // connection.
                FillDDLCC();

                OpenDB();

                // Admins get a list of employees still employed on the first day of the login
                // period, formed from the first four and next two characters of
                // LoginSession.Period. Everyone else sees only their own number.
                if (LoginSession.ELeaveAccess.ToUpper().Trim() == "ADMIN")
                {
                    string sqlDetail = string.Empty;
                    // Supervisor mode lists only employees whose number appears as some employee's
                    // non-empty SUPERVISOR_CODE.
                    if (sRole == "SUP")
                        sqlDetail = "select EMP_NO,EMP_NAME from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') " +
                                "and EMP_NO in (select SUPERVISOR_CODE from employee where SUPERVISOR_CODE <> '') order by EMP_NAME";
                    else
                        sqlDetail = "select EMP_NO,EMP_NAME from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') " +
                                    "order by EMP_NAME";
                    bool fEmployee = DbConn.OpenTable(sqlDetail, "dtEmployee");
                    DataTable dtEmployee = DbConn.dbDataSet.Tables["dtEmployee"];
                    // On failure the page stops here with an empty employee list and an unbound
                    // grid.
                    if (!fEmployee)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    foreach (DataRow dData in dtEmployee.Rows)
                    {
                        ListItem newItem = new ListItem();
                        newItem.Value = dData["EMP_NO"].ToString().Trim();
                        newItem.Text = dData["EMP_NAME"].ToString().Trim();
                        ddlEmployee.Items.Add(newItem);
                    }
                    DbConn.dbDataSet.Tables["dtEmployee"].Dispose();
                }
                else
                {
                    // The value doubles as the text, so a non-admin sees their employee number
                    // rather than a name.
                    ddlEmployee.Items.Add(LoginSession.EmpNo);
                    ddlEmployee.SelectedValue = LoginSession.EmpNo;
                }
                if (trLeaveCode.Visible)
                    FillDDLLeaveCode();
                // BindData reads ddlEmployee.SelectedValue, which is the first list item unless it
                // was set as above.
                BindData();
                CloseDB();
            }

        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal, turning
        /// O'Brien into O''Brien. Null is returned unchanged, and string concatenation then treats
        /// it as empty.
        /// </summary>
        private static string EscapeSql(string value)
        {
            if (value == null)
                return null;
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Loads the selected employee's CC rows for the current role into dataSet11.empccgrp and
        /// binds the grid. The left join leaves EMP_NAME and TERMINATION_DATE null when LINKNO
        /// matches no local employee, for example an address or another company's staff;
        /// InitializeRow fills the name in later.
        /// </summary>
        private void BindData()
        {
            string sWhere = string.Empty;
            if (sRole == "SUP")
                sWhere = "and EMPCCGRP.ROLE = 'SUP'";
            else
                sWhere = "and (EMPCCGRP.ROLE = '' or EMPCCGRP.ROLE is null)";

            // "N" hides links whose termination date is before today. Rows with no matching
            // employee have a null date, so they always stay.
            if (rblShowResign.SelectedValue == "N")
                sWhere += " and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + DateTime.Now.ToString("yyyy-MM-dd") + "') ";

            // Sorting by LEAVE_CODE then LINKNO groups the entries that apply to all leave, which
            // have an empty code, ahead of those for specific codes.
            string sqlDetail = "select rtrim(EMPCCGRP.LINKNO) as LINKNO,rtrim(EMPLOYEE.EMP_NAME) as EMP_NAME,APPLY,APPROVE,rtrim(LINKCOM) as LINKCOM, rtrim(LEAVE_CODE) as LEAVE_CODE," +
                               " TERMINATION_DATE from EMPCCGRP left join EMPLOYEE on EMPLOYEE.EMP_NO = EMPCCGRP.LINKNO where EMPNO = '" + EscapeSql(ddlEmployee.SelectedValue.Trim()) + "' " + sWhere + "order by LEAVE_CODE,LINKNO";
            DataTable dtEmpCcGrp = dataSet11.empccgrp;
            bool fEmpCcGrp = DbConn.FillTable(sqlDetail, false, ref dtEmpCcGrp);

            if (!fEmpCcGrp)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            else
            {
                UltraWebGrid1.DataBind();
                if (sRole == "SUP")
                {
                    // Supervisor mode hides grid columns by position, indexes 5 and 6, so
                    // reordering the columns in the markup changes which ones are hidden.
                    UltraWebGrid1.Columns[5].Hidden = true;
                    UltraWebGrid1.Columns[6].Hidden = true;
                }
            }
        }
        /// <summary>
        /// Rebuilds the leave-code list for the selected employee. With SetEntpLvl set,
        /// GetEntpQuery builds the filter from the employee, and an empty employee leaves the
        /// filter blank so every LEA code is listed. Otherwise only codes without a company and
        /// scheme are listed.
        /// </summary>
        private void FillDDLLeaveCode()
        {
            ddlLeaveCode.Items.Clear();
            string sWhere = "";
            if (ELeaveSession.SetEntpLvl != "")
            {
                objLeaveClass.ddlEmployee = ddlEmployee.SelectedValue;
                objLeaveClass.LeaveCode = "";
                if (objLeaveClass.ddlEmployee != "")
                    if (!adpLeave.GetEntpQuery(ref DbConn, objLeaveClass, ref sWhere))
                    {
                        MsgBox.MsgPrompt(this, adpLeave.ErrMsg);
                        CloseDB();
                        return;
                    }
            }
            else
                sWhere = " AND (COMPANY_CODE='' OR COMPANY_CODE IS NULL) AND (LEAVE_SCHEME='' OR LEAVE_SCHEME IS NULL) ";
            string sqlCode = "select CODE,[DESC],ELVFLAG from CODE where CATEGORY = 'LEA' " + sWhere + " order by [DESC]";
            bool fCode = DbConn.OpenTable(sqlCode, "dtCode");
            DataTable dtCode = DbConn.dbDataSet.Tables["dtCode"];
            if (!fCode)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            // The blank first entry stands for "no specific leave code", and btnAdd stores it as
            // an empty LEAVE_CODE.
            ddlLeaveCode.Items.Add("");
            foreach (DataRow dData in dtCode.Rows)
            {
                // Codes whose ELVFLAG is "1" are left out of the list.
                if (dData["ELVFLAG"].ToString().Trim() != "1")
                {
                    ListItem newItem = new ListItem();
                    newItem.Value = dData["CODE"].ToString().Trim();
                    newItem.Text = dData["DESC"].ToString().Trim();
                    ddlLeaveCode.Items.Add(newItem);
                }
            }
            DbConn.dbDataSet.Tables["dtCode"].Dispose();
            // Resets the selection to the blank entry on every refill, including after an employee
            // change.
            ddlLeaveCode.SelectedValue = "";

            // Turns null codes into empty strings across the whole table. The duplicate check in
            // btnAdd and the lookup and update in btnSave compare LEAVE_CODE = '' and would not
            // match null rows.
            sqlCode = "update EMPCCGRP set LEAVE_CODE = '' where LEAVE_CODE is null";
            fCode = DbConn.ExecuteNonQuery(sqlCode, false);
            if (!fCode)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
        }

        /// <summary>
        /// Returns to the apply-leave page for the employee being edited.
        /// </summary>
        protected void btnBack_Click(object sender, EventArgs e)
        {
            LoginSession.Page = "Apply Leave";
            Response.Redirect("/" + PathUtil.GetSolutionName() + "/eLeave/LeaveAdd.aspx?emp_no=" + ddlEmployee.SelectedValue.Trim());
        }

        /// <summary>
        /// Adds one CC entry for the selected employee, company and leave code. A picked employee
        /// comes from ddlCC, and a typed address from txtCC when the prompt item is chosen. Nothing
        /// is inserted if the same employee, link, leave code and role already exist; the grid is
        /// rebound without a message.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            OpenDB();

            string sCC = "";
            string sLvCode = ddlLeaveCode.SelectedValue.Trim();
            // The prompt item's text doubles as its value, so this compares against the literal
            // added at the end of FillDDLCC.
            if (ddlCC.SelectedValue.Trim() == "Please enter the email address")
            {
                // Text without "@" leaves sCC empty, so the prompt below is shown instead of
                // inserting.
                if (txtCC.Text.Contains("@"))
                    sCC = txtCC.Text;
            }
            else if(ddlCC.SelectedValue.Trim()!="")
                sCC = ddlCC.SelectedValue.Trim();

            if (sCC == "")
            {
                MsgBox.MsgPrompt(this, "Please select the employee to addin to the list.");
                CloseDB();
                return;
            }

            bool fow = true;

            string sWhere = string.Empty;
            if (sRole == "SUP")
                sWhere = "and ROLE = 'SUP' ";
            else
                sWhere = "and (ROLE = '' or ROLE is null)";
            // The duplicate check includes LEAVE_CODE, so the same person may be linked once for
            // all leave (empty code) and again for each specific code.
            string sqlEmpCc = "select EMPNO from EMPCCGRP where EMPNO = '" + EscapeSql(ddlEmployee.SelectedValue.Trim()) + "' and LINKNO = '" + EscapeSql(sCC) + "' and LEAVE_CODE = '"+EscapeSql(sLvCode)+"' " + sWhere;
            bool fEmpCc = DbConn.OpenTable(sqlEmpCc, "dtEmpCcGrp");
            DataTable dtEmpCc = DbConn.dbDataSet.Tables["dtEmpCcGrp"];
            if (!fEmpCc)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            if (dtEmpCc.Rows.Count > 0)//Some records with the same linkno, then don't save it.
                fow = false;
            DbConn.dbDataSet.Tables["dtEmpCcGrp"].Dispose();

            if (fow)
            {
                // New rows start with APPLY 'F' and APPROVE 'T'. ROLE is stored as sRole, so it is
                // empty outside supervisor mode and matches the "ROLE = ''" filters.
                sqlEmpCc = "insert into EMPCCGRP (EMPNO,LINKCOM,LINKNO,LEAVE_CODE,APPLY,APPROVE,ROLE) values ('" + EscapeSql(ddlEmployee.SelectedValue.Trim()) + "','" + EscapeSql(ddlCompany.SelectedValue.Trim()) + "','" +
                           EscapeSql(sCC) + "','"+EscapeSql(sLvCode)+"','F','T','"+EscapeSql(sRole)+"')";
                fEmpCc = DbConn.ExecuteNonQuery(sqlEmpCc, false);
                if (!fEmpCc)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                //Save Audit
                EmpCcGrpItem objAuditTrailDetail = new EmpCcGrpItem();
                objAuditTrailDetail.EmpNo = ddlEmployee.SelectedValue;
                objAuditTrailDetail.LinkCom = ddlCompany.SelectedValue;
                objAuditTrailDetail.LinkNo = sCC;
                objAuditTrailDetail.Leave_Code = sLvCode;
                objAuditTrailDetail.Apply = "F";
                objAuditTrailDetail.Approve = "T";
                objAuditTrailDetail.Role = sRole;

                CodeAdapter adpCode = new CodeAdapter();
                // The audit item carries the values just inserted and passes no previous row.
                adpCode.SaveAudit(ref DbConn, AuditAction.Insert, "Insert CC", null, objAuditTrailDetail);

                objAuditTrailDetail = null;

                #region Insert Mail Log

                // Logs the action with the current date and time, the acting login's number and
                // the client's REMOTE_ADDR.
                sqlEmpCc = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)" +
                             " values ('eLeave','Success','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + EscapeSql(ddlEmployee.SelectedValue.Trim()) + "','" + EscapeSql(LoginSession.EmpNo) +
                             "','" + EscapeSql(sLvCode) + "',null,null,'','','" + EscapeSql(sCC) + "','Emp Cc Setup ','Add Cc','',null,'" + Request.ServerVariables["REMOTE_ADDR"] + "')";
                fEmpCc = DbConn.ExecuteNonQuery(sqlEmpCc, false);
                if (!fEmpCc)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sqlEmpCc);
                    CloseDB();
                    return;
                }
                #endregion
            }



            // Rebinding shows the new row, and it also runs when the duplicate check skipped the
            // insert.
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Deletes every row whose colSelect checkbox is ticked, using the LINKNO and LEAVE_CODE
        /// values held in the grid rather than re-reading the database. An error partway through
        /// keeps the deletions already done and returns without rebinding.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            OpenDB();
            string selectedPgs;
            for (int i = 0; i <= UltraWebGrid1.Rows.Count - 1; i++)
            {
                TemplatedColumn col = (TemplatedColumn)UltraWebGrid1.Columns.FromKey("colSelect");
                // The templated column's CellItems line up with grid rows by index, so item i
                // belongs to row i.
                CellItem cell = (CellItem)col.CellItems[i];
                CheckBox chkBox = cell.FindControl("chkSelect") as CheckBox;
                selectedPgs = string.Empty;
                if ((chkBox != null) && (chkBox.Checked))
                    selectedPgs = "true";

                if (selectedPgs == "true")
                {
                    string sWhere = string.Empty;
                    if (sRole == "SUP")
                        sWhere = "and ROLE = 'SUP'";
                    else
                        sWhere = "and (ROLE = '' or ROLE is null)";
                    // An empty grid code matches both '' and null, so blank rows are removed
                    // whichever way they were stored.
                    string sLeaveCode = "(LEAVE_CODE = '' OR LEAVE_CODE IS NULL)";

                    if(!string.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text))
                        sLeaveCode = "LEAVE_CODE = '" + EscapeSql(UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.Trim()) + "'";

                    string sqlEmpCc = "delete from EMPCCGRP where EMPNO = '" + EscapeSql(ddlEmployee.SelectedValue.Trim()) + "' and LINKNO = '" + EscapeSql(UltraWebGrid1.Rows[i].Cells.FromKey("LINKNO").Text.Trim()) + "' and " +
                                      sLeaveCode + " " + sWhere; 
                    bool fEmpCc = DbConn.ExecuteNonQuery(sqlEmpCc, false);
                    if (!fEmpCc)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }

                    //Save Audit
                    EmpCcGrpItem objAuditTrailDetail = new EmpCcGrpItem();
                    objAuditTrailDetail.EmpNo = ddlEmployee.SelectedValue;
                    objAuditTrailDetail.LinkCom = ddlCompany.SelectedValue;
                    objAuditTrailDetail.LinkNo = UltraWebGrid1.Rows[i].Cells.FromKey("LINKNO").Text.Trim();
                    objAuditTrailDetail.Leave_Code = UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.Trim();
                    objAuditTrailDetail.Role = sRole;

                    CodeAdapter adpCode = new CodeAdapter();
                    // Deletions are audited with only the key values, role and company, with no
                    // previous row.
                    adpCode.SaveAudit(ref DbConn, AuditAction.Delete, "Delete CC", null, objAuditTrailDetail);

                    objAuditTrailDetail = null;

                    #region Insert Mail Log

                    // The mail log takes its leave code from the dropdown's current selection, not
                    // from the deleted row.
                    sqlEmpCc = "insert into MAILLOG (CATEGORY,CTYPE,THEDATE,THETIME,EMP_NO,LEAVE_CODE,PERIOD,START_DATE,ID,FROM_ADDR,TO_ADDR,CC_ADDR,THEACTION,TRANS,_CANCEL,ERRORMSG,IP)" +
                                 " values ('eLeave','Success','" + DateTime.Now.ToString("yyyy-MM-dd") + "','" + DateTime.Now.ToShortTimeString() + "','" + EscapeSql(ddlEmployee.SelectedValue.Trim()) + "','" + EscapeSql(LoginSession.EmpNo) +
                                 "','" + EscapeSql(ddlLeaveCode.SelectedValue.Trim()) + "',null,null,'','','" + EscapeSql(UltraWebGrid1.Rows[i].Cells.FromKey("LINKNO").Text.Trim()) + "','Emp Cc Setup ','Delete Cc','',null,'" + Request.ServerVariables["REMOTE_ADDR"] + "')";
                    fEmpCc = DbConn.ExecuteNonQuery(sqlEmpCc, false);
                    if (!fEmpCc)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg + "\\n" + sqlEmpCc);
                        CloseDB();
                        return;
                    }
                    #endregion
                }
            }

            BindData();
            CloseDB();
        }

        /// <summary>
        /// With SetEmpCCDept "2" the CC list is limited to the selected employee's department, so
        /// it must be rebuilt. It runs before OpenDB because it manages CrossDbConn itself.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ELeaveSession.SetEmpCCDept == "2")
                FillDDLCC();
            OpenDB();
            if (trLeaveCode.Visible)
                FillDDLLeaveCode();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Reloads the grid so the resigned-staff filter in BindData takes effect.
        /// </summary>
        protected void rblShowResign_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Runs for each row during DataBind and turns stored codes into display text and checkbox
        /// states.
        /// </summary>
        protected void UltraWebGrid1_InitializeRow(object sender, Infragistics.WebUI.UltraWebGrid.RowEventArgs e)
        {
            // A LINKNO containing "@" is treated as a typed address and shown as it is.
            if (e.Row.Cells.FromKey("LINKNO").Text.Trim().Contains("@"))
                e.Row.Cells.FromKey("EMP_NAME").Text = e.Row.Cells.FromKey("LINKNO").Text.Trim();
            else
            {
                string sEmpName = e.Row.Cells.FromKey("EMP_NAME").Text;
                if (sEmpName == "")
                {
                    // A blank name means the join found no local employee, so the name is looked
                    // up in the company in LINKCOM. The call's result is ignored, and sEmpName
                    // keeps whatever the out parameter received.
                    if (!adpLeave.GetCrossCompanyEmpName(ref CrossDbConn, e.Row.Cells.FromKey("LINKNO").Text.Trim(), e.Row.Cells.FromKey("LINKCOM").Text.Trim(), out sEmpName))
                    {
                    }
                }
                // With HidEmpNoCCEmp "1" only the name is shown; otherwise it is shown as "E001 -
                // name".
                if (ELeaveSession.HidEmpNoCCEmp == "1")
                    e.Row.Cells.FromKey("EMP_NAME").Text = sEmpName;
                else
                    e.Row.Cells.FromKey("EMP_NAME").Text = e.Row.Cells.FromKey("LINKNO").Text.Trim() + " - " + sEmpName;
            }
            // Only "T" ticks the box, so any other stored value, including null, shows unticked.
            if (e.Row.Cells.FromKey("APPLY").Text.Trim() == "T")
            {
                TemplatedColumn col = (TemplatedColumn)UltraWebGrid1.Columns.FromKey("CHK_APPLY");
                CellItem cell = (CellItem)col.CellItems[e.Row.Index];
                CheckBox chkBox = cell.FindControl("chkApply") as CheckBox;
                chkBox.Checked = true;
            }
            if (e.Row.Cells.FromKey("APPROVE").Text.Trim() == "T")
            {
                TemplatedColumn col = (TemplatedColumn)UltraWebGrid1.Columns.FromKey("CHK_APPROVE");
                CellItem cell = (CellItem)col.CellItems[e.Row.Index];
                CheckBox chkBox = cell.FindControl("chkApprove") as CheckBox;
                chkBox.Checked = true;
            }
            // Fills the display-only TERMINATION column from the raw date, leaving it blank when
            // there is no date.
            if(!string.IsNullOrEmpty(e.Row.Cells.FromKey("TERMINATION_DATE").Text))
                e.Row.Cells.FromKey("TERMINATION").Text = DateUtil.GetDateStr(e.Row.Cells.FromKey("TERMINATION_DATE").Text.Trim());
        }

        /// <summary>
        /// Writes each grid row's Apply and Approve checkboxes back to EMPCCGRP as 'T' or 'F'. The
        /// row is read before it is updated, so the audit receives its values from before the
        /// change. The first database error stops the loop, and earlier rows stay updated.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            OpenDB();

            string sApply = "";
            string sApp = "";
            string sLeaveCode = "";
            for (int i = 0; i <= UltraWebGrid1.Rows.Count - 1; i++)
            {
                TemplatedColumn colApply = (TemplatedColumn)UltraWebGrid1.Columns.FromKey("CHK_APPLY");
                CellItem cellApply = (CellItem)colApply.CellItems[i];
                CheckBox chkBoxApply = cellApply.FindControl("chkApply") as CheckBox;
                sApply = string.Empty;
                if ((chkBoxApply != null) && (chkBoxApply.Checked))
                    sApply = "true";

                TemplatedColumn colApprove = (TemplatedColumn)UltraWebGrid1.Columns.FromKey("CHK_APPROVE");
                CellItem cellApprove = (CellItem)colApprove.CellItems[i];
                CheckBox chkBoxApprove = cellApprove.FindControl("chkApprove") as CheckBox;
                sApp = string.Empty;
                if ((chkBoxApprove != null) && (chkBoxApprove.Checked))
                    sApp = "true";

                // The checkbox result is first kept as "true" or empty, then mapped to the 'T' or
                // 'F' codes that InitializeRow reads back.
                if (sApply.ToLower() == "true")
                    sApply = "T";
                else
                    sApply = "F";
                if (sApp.ToLower() == "true")
                    sApp = "T";
                else
                    sApp = "F";

                string sWhere = string.Empty;
                if (sRole == "SUP")
                    sWhere = "and ROLE = 'SUP'";
                else
                    sWhere = "and (ROLE = '' or ROLE is null)";

                sLeaveCode = "";
                // An empty grid code is sent as '', which matches rows because FillDDLLeaveCode
                // turns null codes into empty strings.
                if(!string.IsNullOrEmpty(UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text))
                    sLeaveCode = UltraWebGrid1.Rows[i].Cells.FromKey("LEAVE_CODE").Text.Trim();

                DataTable dtCc = new DataTable();

                string sqlEmpCc = "select * from EMPCCGRP where EMPNO = '" + EscapeSql(ddlEmployee.SelectedValue.Trim()) + "' and LINKNO = '" + EscapeSql(UltraWebGrid1.Rows[i].Cells.FromKey("LINKNO").Text.Trim()) +
                                  "' and LEAVE_CODE = '" + EscapeSql(sLeaveCode) + "' " + sWhere;
                bool fEmpCc = DbConn.OpenTable(sqlEmpCc, ref dtCc);
                if (!fEmpCc)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                sqlEmpCc = "update EMPCCGRP set APPLY = '" + sApply + "', APPROVE = '" + sApp + "' where EMPNO = '" + EscapeSql(ddlEmployee.SelectedValue.Trim()) + "' and LINKNO = '" + EscapeSql(UltraWebGrid1.Rows[i].Cells.FromKey("LINKNO").Text.Trim()) +
                           "' and LEAVE_CODE = '" + EscapeSql(sLeaveCode) + "' " + sWhere;
                fEmpCc = DbConn.ExecuteNonQuery(sqlEmpCc, false);
                if (!fEmpCc)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }

                // Only rows that existed before the update are audited, and SaveAudit gets the old
                // row as dtCc.Rows[0] together with the new flags.
                if (dtCc.Rows.Count > 0)
                {
                    //Save Audit
                    EmpCcGrpItem objAuditTrailDetail = new EmpCcGrpItem();
                    objAuditTrailDetail.EmpNo = ddlEmployee.SelectedValue;
                    objAuditTrailDetail.LinkNo = UltraWebGrid1.Rows[i].Cells.FromKey("LINKNO").Text.Trim();
                    objAuditTrailDetail.Apply = sApply;
                    objAuditTrailDetail.Approve = sApp;

                    CodeAdapter adpCode = new CodeAdapter();
                    adpCode.SaveAudit(ref DbConn, AuditAction.Delete, "Delete CC", dtCc.Rows[0], objAuditTrailDetail);

                    objAuditTrailDetail = null;

                }

            }
            BindData();
            CloseDB();
            // Shown after CloseDB, so it does not need the connection.
            MsgBox.MsgPrompt(this, "Data has been saved.");
        }

        /// <summary>
        /// Shows the address box only when the last item, the prompt appended by FillDDLCC, is
        /// selected.
        /// </summary>
        protected void ddlCC_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ddlCC.SelectedIndex == ddlCC.Items.Count - 1)
                txtCC.Visible = true;
            else
                txtCC.Visible = false;
        }
        /// <summary>
        /// Rebuilds the CC list from the selected company's employees who are still employed in the
        /// login period, using CrossDbConn. A blank company leaves the list empty and returns
        /// before any connection is opened. The prompt item is always added last.
        /// </summary>
        private void FillDDLCC()
        {
            ddlCC.Items.Clear();
            if (ddlCompany.SelectedValue.Trim() == "")
                return;
            OpenCrossDB(ddlCompany.SelectedValue);

            string stringWhere = "";
            // Mode "1" limits non-admins to their own department and leaves admins unfiltered.
            // Mode "2" limits everyone to the selected employee's department.
            if (ELeaveSession.SetEmpCCDept == "1")
            {
                if (LoginSession.ELeaveAccess.ToUpper() != "ADMIN")
                {
                    stringWhere = " AND DEPARTMENT_CODE = ( SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO='" + EscapeSql(LoginSession.EmpNo) + "' ) ";
                }
            }
            else if (ELeaveSession.SetEmpCCDept == "2")
            {
                // On the first load this runs before ddlEmployee is filled, so its SelectedValue
                // is empty at that point. ddlEmployee_SelectedIndexChanged rebuilds the list once
                // an employee is chosen.
                stringWhere = " AND DEPARTMENT_CODE = ( SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO='" + EscapeSql(ddlEmployee.SelectedValue) + "' ) ";
            }

            string sqlEmployee = "select EMP_NO,EMP_NAME,EMAIL_AC_NO from EMPLOYEE where (TERMINATION_DATE is null or TERMINATION_DATE >= '" + LoginSession.Period.Substring(0, 4) + "-" + LoginSession.Period.Substring(4, 2) + "-01') " + stringWhere + " order by EMP_NAME";
            bool fEmployee = CrossDbConn.OpenTable(sqlEmployee, "dtEmployee");
            DataTable dtEmployee = CrossDbConn.dbDataSet.Tables["dtEmployee"];
            // On failure the list is left empty with no prompt item, and txtCC keeps its current
            // visibility.
            if (!fEmployee)
            {
                MsgBox.MsgPrompt(this, CrossDbConn.ErrMsg);
                CloseCrossDB();
                return;
            }
            
            foreach (DataRow dData in dtEmployee.Rows)
            {
                ListItem newItem = new ListItem();
                // Staff of the login company are stored by EMP_NO; staff of other companies are
                // stored by their EMAIL_AC_NO value instead.
                if (ddlCompany.SelectedValue == LoginSession.Company)
                    newItem.Value = dData["EMP_NO"].ToString().Trim();
                else
                    newItem.Value = dData["EMAIL_AC_NO"].ToString().Trim();
                newItem.Text = dData["EMP_NAME"].ToString().Trim();
                ddlCC.Items.Add(newItem);
            }
            CrossDbConn.dbDataSet.Tables["dtEmployee"].Dispose();

            // ddlCC_SelectedIndexChanged depends on this item being last, and btnAdd depends on
            // its exact text.
            ddlCC.Items.Add("Please enter the email address");
            txtCC.Visible = false;
            CloseCrossDB();
        }

        /// <summary>
        /// Fills ddlCompany according to the ConnectionType setting. ADS and ADSOLEDB read MCOMPANY
        /// codes over a separate connection, leaving out any listed in ExcludeCompany. SQL takes
        /// the comma-separated SqlDatabase setting as the list. Any other value leaves the list
        /// empty.
        /// </summary>
        private void FillDDLCompany()
        {
            string sDatabase = ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim();
            if (sDatabase == "ADS" || sDatabase == "ADSOLEDB")
            {
                DbToken Tp8Token = new DbToken();
                Tp8Token.Server = ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                Tp8Token.Database = ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
                // The user and id are decrypted at run time from fixed encrypted strings, not read
                // from configuration.
                Tp8Token.User = new AESEncryption().DecryptString("7AD6349C3BC90300D4E46A667CB14314");
                Tp8Token.Id = new AESEncryption().DecryptString("82D67CCAE2C4651E685828284F60E41A");
                if (sDatabase == "ADS")
                    Tp8Token.DbSource = DbSource.Ads;
                else if (sDatabase == "ADSOLEDB")
                    Tp8Token.DbSource = DbSource.Oledb;
                if (ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                    Tp8Token.PromptDebugInfo = ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
                if (ConfigurationManager.AppSettings["DebugFilePath"] != null)
                    Tp8Token.DebugFilePath = ConfigurationManager.AppSettings["DebugFilePath"].ToString();
                Tp8DbConn = new DbConnect();
                bool fConn = Tp8DbConn.OpenConnection(Tp8Token);
                if (!fConn)
                {
                    // If the connection fails the company list stays empty, so FillDDLCC returns
                    // at once and the CC list is empty too.
                    MsgBox.MsgPrompt(this, "TP8DbConn: " + Tp8DbConn.ErrMsg);
                    return;
                }

                string sqlCompany = "select COMPANY_CODE from MCOMPANY order by COMPANY_CODE";
                bool fCompany = Tp8DbConn.OpenTable(sqlCompany, "dtCompany");
                DataTable dtCompany = Tp8DbConn.dbDataSet.Tables["dtCompany"];
                if (!fCompany)
                {
                    MsgBox.MsgPrompt(this, Tp8DbConn.ErrMsg);
                    Tp8DbConn.CloseConnection();
                    Tp8DbConn = null;
                    return;
                }
                string[] aExcludeCompany = null;
                if (ConfigurationManager.AppSettings["ExcludeCompany"] != null)
                {
                    // Exclusions are compared exactly with each trimmed company code.
                    aExcludeCompany = ConfigurationManager.AppSettings["ExcludeCompany"].ToString().Trim().Split(',');
                }

                foreach (DataRow dData in dtCompany.Rows)
                {
                    bool isInclude = true;
                    if (aExcludeCompany != null)
                    {
                        for (int j = 0; j < aExcludeCompany.Length; j++)
                        {
                            if (aExcludeCompany[j] == dData["COMPANY_CODE"].ToString().Trim())
                                isInclude = false;
                        }
                    }
                    if (isInclude)
                    {
                        ListItem newCompany = new ListItem();
                        newCompany.Value = dData["COMPANY_CODE"].ToString().Trim();
                        newCompany.Text = dData["COMPANY_CODE"].ToString().Trim();
                        ddlCompany.Items.Add(newCompany);
                    }
                }

                Tp8DbConn.CloseConnection();
                Tp8DbConn = null;
                // ListControl.SelectedValue throws when the value is not among the items, so the
                // login company must survive the exclusions.
                if(!IsPostBack)
                    ddlCompany.SelectedValue = LoginSession.Company;
            }

            else if (sDatabase == "SQL")
            {
                // Each comma-separated entry becomes both the value and the text; entries are
                // trimmed, and empty entries are kept.
                string[] aDatabase = ConfigurationManager.AppSettings["SqlDatabase"].ToString().Trim().Split(',');
                for (int i = 0; i < aDatabase.Length; i ++ )
                {
                    ListItem newCompany = new ListItem();
                    newCompany.Value = aDatabase[i].Trim();
                    newCompany.Text = aDatabase[i].Trim();
                    ddlCompany.Items.Add(newCompany);
                }
                if (!IsPostBack)
                    ddlCompany.SelectedValue = LoginSession.Company;
            }
        }

        /// <summary>
        /// Changing company reloads the CC candidates from that company and hides txtCC again.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            FillDDLCC();
        }

        /// <summary>
        /// Exports every employee's CC rows for the current role, not just the selected employee.
        /// It binds them to grdCcSetup, renders the grid to HTML and sends that as an .xls
        /// attachment. The names come from subqueries, so links with no local employee show a blank
        /// name.
        /// </summary>
        protected void btnPreview_Click(object sender, EventArgs e)
        {
            grdCcSetup.Visible = true;
            OpenDB();
            string strWhat = string.Empty;
            string sWhere = string.Empty;
            if (sRole == "SUP")
                sWhere = "where ROLE = 'SUP' ";
            else
                sWhere = "where (ROLE = '' or ROLE is null) ";
            strWhat = "SELECT EMPNO AS [EMP NO],(SELECT EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = A.EMPNO) AS [EMP NAME],LINKNO AS [CC TO (EMP NO)],(SELECT EMP_NAME FROM EMPLOYEE WHERE EMPLOYEE.EMP_NO = A.LINKNO) AS [CC TO (EMP NAME)],"+
                      "APPLY,APPROVE FROM EMPCCGRP AS A "+sWhere+"ORDER BY EMPNO";

            DataTable dtCC = new DataTable();
            DbConn.FillTable(strWhat, false, ref dtCC);
            grdCcSetup.DataSource = dtCC;
            grdCcSetup.DataBind();

            // Clearing the response drops the page output buffered so far, so only the table is
            // sent.
            Response.Clear();
            Response.AddHeader("content-disposition", "attachment;filename=Sheet.xls");
            Response.Charset = "";

            Response.ContentType = "application/vnd.xls";
            System.IO.StringWriter stringWrite = new System.IO.StringWriter();
            System.Web.UI.HtmlTextWriter htmlWrite = new HtmlTextWriter(stringWrite);


            //Create a string writer
            System.IO.StringWriter tw = new System.IO.StringWriter();
            //Create a htmltextwriter which uses the stringwriter
            System.Web.UI.HtmlTextWriter hw = new System.Web.UI.HtmlTextWriter(tw);
            // Replaces the grid's child controls with plain text before rendering, so the output
            // holds only literal text.
            ClearControls(grdCcSetup);
            grdCcSetup.RenderControl(htmlWrite);


            string renderedGridView = stringWrite.ToString();

            // The download has no stylesheet, so each CSS class attribute is swapped for matching
            // inline styles that Excel applies.
            renderedGridView = renderedGridView.Replace("class=\"c-head\"", "style='background-color:#FFD300;font:bold 8pt verdana;color:black;'");
            renderedGridView = renderedGridView.Replace("class=\"c-detail\"", "style='background-color: FFFFC0; color:black; border-bottom:solid 1px black;border-top:solid 1px black;font:bold 8pt verdana;'");
            renderedGridView = renderedGridView.Replace("class=\"c-detail_alternative\"", "style='font: bold 8pt verdana; color: 000000;'");

            // Render the htmlwriter into the response
            Response.Write(renderedGridView);
            // Response.End stops the rest of the request once the file has been written.
            Response.End();
            CloseDB();
        }

        /// <summary> 
        /// Clear Controls 
        /// </summary> 
        /// <param name="control"></param> 
        private void ClearControls(Control control)
        {
            // Children are handled before their parent, from the last index to the first. Each
            // replaced control is removed and its literal appended at the end, so indexes not yet
            // visited stay valid.
            for (int i = control.Controls.Count - 1; i >= 0; i--)
            {
                ClearControls(control.Controls[i]);
            }
            // Table cells are kept so the table layout survives, and only their contents are
            // replaced.
            if (!(control is TableCell))
            {
                // List-type controls expose SelectedItem. Any failure reading or casting it is
                // caught, which leaves the literal's text empty.
                if (control.GetType().GetProperty("SelectedItem") != null)
                {
                    LiteralControl literal = new LiteralControl();
                    control.Parent.Controls.Add(literal);
                    try
                    {
                        literal.Text = (string)control.GetType().GetProperty("SelectedItem").GetValue(control, null);
                    }
                    catch
                    {
                    }
                    // The literal is appended at the end of the parent's collection, so replaced
                    // content may not keep its original position among its siblings.
                    control.Parent.Controls.Remove(control);
                }
                else if (control.GetType().GetProperty("Text") != null)
                {
                    // Controls with a Text property, such as labels and buttons, are replaced by
                    // that text.
                    LiteralControl literal = new LiteralControl();
                    control.Parent.Controls.Add(literal);
                    literal.Text = (string)control.GetType().GetProperty("Text").GetValue(control, null);
                    control.Parent.Controls.Remove(control);
                }
            }
        }
    }
}
