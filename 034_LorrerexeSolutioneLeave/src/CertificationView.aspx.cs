/*
 * Lists employee certification records in a grid, filtered by employee and leave code, and lets a
 * supervisor who opens the page with trans=Approve tick pending records and approve or reject
 * them. On the first request, Page_Load fetches the comma-separated list of leave codes that need
 * certification, fills both dropdowns from it, then binds the grid through BindData. Every handler
 * opens the shared DbConn, does its work and closes it again. BindData also builds the upload base
 * URL in sDomain, which DataGrid1_ItemDataBound reads to build attachment links. Approval and
 * rejection both run through UpdateStatus, which updates each ticked row, sends an email and
 * builds an HTML result table in ErrMsg.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution;
using Lorrerex.eSolution.eLeave;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eLeave.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>
    /// DbConn, CrossDbConn, OpenDB, CloseDB, ErrMsg, LoginSession and ELeaveSession are used here
    /// without being declared, so they come from ELeaveBasePage.
    /// </summary>
    public class CertificationView : Lorrerex.eSolution.eLeave.ELeaveBasePage
    {
        /// <summary>
        /// Typed dataset whose code table is the grid's data table, filled by adpEmpCert.Open in
        /// BindData.
        /// </summary>
        protected DataSet1 dataSet11;
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected System.Web.UI.HtmlControls.HtmlTable Table1;
        protected System.Web.UI.HtmlControls.HtmlTableCell td0;
        protected System.Web.UI.HtmlControls.HtmlTableRow trFilter;
        protected System.Web.UI.WebControls.Label lblEmployee;
        protected System.Web.UI.WebControls.DropDownList ddlEmployee;
        protected System.Web.UI.WebControls.Label lblLeaveCode;
        protected System.Web.UI.WebControls.DropDownList ddlLeaveCode;
        protected Lorrerex.eSolution.Controls.CustomDataGrid DataGrid1;
        protected System.Web.UI.HtmlControls.HtmlTableRow trBtnApprover;
        protected System.Web.UI.WebControls.Button btnApprove;
        protected System.Web.UI.WebControls.Button btnReject;
        protected System.Web.UI.WebControls.TextBox txtReason;
        protected System.Web.UI.WebControls.Button btnReason;
        protected System.Web.UI.WebControls.Button btnClose;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divResult;
        protected System.Web.UI.WebControls.Button btnClose2;

        /// <summary>
        /// These adapters are created per request and shared by all handlers: adpLeave supplies
        /// leave codes, names, status text and emails, and adpEmpCert reads and updates
        /// certification rows.
        /// </summary>
        LeaveAdapter adpLeave = new LeaveAdapter();
        LeaveClass objLeaveClass = new LeaveClass();
        EmpCertification adpEmpCert = new EmpCertification();
        /// <summary>
        /// sDomain holds the attachment base URL built in BindData and is empty until then, so row
        /// binding depends on BindData running first in the same request; sDomain2 is the alternate
        /// host it may switch to.
        /// </summary>
        string sDomain = "";
        string sDomain2 = "";

        //Datagrid Index
        int _chkCheck = 0;
        /// <summary>
        /// These positions must match DataGrid1's column order, because every cell lookup,
        /// visibility switch and width setting goes through them; note _applier (10) comes before
        /// _approver (11).
        /// </summary>
        int _status = 1;
        int _leaveCode = 2;
        int _emp_no = 3;
        int _validFrom = 4;
        int _validTo = 5;
        int _remark = 6;
        int _attach = 7;
        int _applieddate = 8;
        int _approveddate = 9;
        int _applier = 10;
        int _approver = 11;
        int _apprReason = 12;

        /// <summary>
        /// InitializeComponent runs before base.OnInit so dataSet11 exists and the dropdown
        /// handlers are attached before view state and postback events are processed.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Only the two dropdown handlers are subscribed here; the button and grid handlers are not
        /// wired in this method.
        /// </summary>
        private void InitializeComponent()
        {    
            this.dataSet11 = new DataSet1();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).BeginInit();
            this.dataSet11.DataSetName = "DataSet1";
            this.dataSet11.Locale = new System.Globalization.CultureInfo("en-US");
            ((System.ComponentModel.ISupportInitialize)(this.dataSet11)).EndInit();
            this.ddlEmployee.SelectedIndexChanged += new System.EventHandler(this.ddlEmployee_SelectedIndexChanged);
            this.ddlLeaveCode.SelectedIndexChanged += new System.EventHandler(this.ddlLeaveCode_SelectedIndexChanged);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // Work happens only on the first request; on postbacks the grid keeps its rows from
            // view state until a handler calls BindData again.
            if (!IsPostBack)
            {
                OpenDB();
                string sLeaveCode = "";
                // The leave code list comes back comma-separated and is reused by both dropdown
                // fillers; if it cannot be read, ErrMsg is set and the connection is left open.
                if (!adpLeave.GetLeaveCodeCertification(ref DbConn, out sLeaveCode))
                {
                    ErrMsg = adpLeave.ErrMsg;
                }
                else
                {
                    // Each step runs only if the one before it succeeded, and any failure closes
                    // the connection and leaves ErrMsg set by the failing step.
                    if (!FillDdlEmployee(sLeaveCode))
                    {
                        CloseDB();
                    }
                    else if (!FillDdlLeaveCode(sLeaveCode))
                    {
                        CloseDB();
                    }
                    else if (!BindData())
                    {
                        CloseDB();
                    }
                    else
                    {
                        // Column widths are set only on the first load and persist through view
                        // state; the grid is 1630 wide to fit the thirteen columns.
                        this.DataGrid1.Width = 1630;
                        this.DataGrid1.Columns[_chkCheck].HeaderStyle.Width = 30;
                        this.DataGrid1.Columns[_status].HeaderStyle.Width = 150;
                        this.DataGrid1.Columns[_leaveCode].HeaderStyle.Width = 100;
                        this.DataGrid1.Columns[_emp_no].ItemStyle.Width = 150;
                        this.DataGrid1.Columns[_validFrom].ItemStyle.Width = 100;
                        this.DataGrid1.Columns[_validTo].ItemStyle.Width = 100;
                        this.DataGrid1.Columns[_remark].ItemStyle.Width = 200;
                        this.DataGrid1.Columns[_attach].ItemStyle.Width = 100;
                        this.DataGrid1.Columns[_applieddate].ItemStyle.Width = 100;
                        this.DataGrid1.Columns[_approveddate].ItemStyle.Width = 100;
                        this.DataGrid1.Columns[_approver].ItemStyle.Width = 150;
                        this.DataGrid1.Columns[_applier].ItemStyle.Width = 150;
                        this.DataGrid1.Columns[_apprReason].ItemStyle.Width = 200;

                        CloseDB();
                    }
                }
            }
        }

        /// <summary>
        /// Fills dataSet11.code from the current filters and binds the grid, returning false with
        /// ErrMsg set when a read fails. Callers must have DbConn open, because row binding looks
        /// up names through it.
        /// </summary>
        private bool BindData()
        {
            DataTable dt;
            // With the SettingCompany app setting present, the domains come straight from the
            // session. Otherwise the session is used only when both the SMTP server and the domain
            // are set, and E_SETUP2 is read as a fallback.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["SettingCompany"]))
            {
                this.sDomain = LoginSession.Domain;
                this.sDomain2 = LoginSession.Domain2;
            }
            else
            {
                if (string.IsNullOrEmpty(LoginSession.SMTPServer) || string.IsNullOrEmpty(LoginSession.Domain))
                {
                    string sSql = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";
                    bool bResult = DbConn.OpenTable(sSql, "dtESetup2");
                    DataTable dtESetup2 = DbConn.dbDataSet.Tables["dtESetup2"];

                    // The table reference is taken before the result is checked, so a failed read
                    // is caught here and the connection is closed.
                    if (!bResult)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return false;
                    }
                    // With no E_SETUP2 row, sDomain stays empty and the links become relative,
                    // such as "/" + solution + "/eLeave/Upload/".
                    if (dtESetup2.Rows.Count > 0)
                    {
                        DataRow dr = dtESetup2.Rows[0];
                        this.sDomain = dr["DOMAIN"].ToString().Trim();
                        this.sDomain2 = dr["DOMAIN2"].ToString().Trim();
                    }
                }
                else
                {
                    this.sDomain = LoginSession.Domain;
                    this.sDomain2 = LoginSession.Domain2;
                }
            }
            this.sDomain = this.sDomain + "/" + PathUtil.GetSolutionName() + "/eLeave/Upload/";
            if (this.sDomain2 != "")
            {
                // The request switches to sDomain2 only when its host is found in sDomain2 but not
                // in sDomain, as judged by Str.Contains with '/' as the separator.
                if (!Str.Contains(this.sDomain, HttpContext.Current.Request.Url.Host, '/') && Str.Contains(this.sDomain2, HttpContext.Current.Request.Url.Host, '/'))
                {
                    this.sDomain = this.sDomain2 + "/" + PathUtil.GetSolutionName() + "/eLeave/Upload/";
                }
            }

            // The employee column shows only when "All Employee" (the empty value) is selected,
            // since otherwise every row belongs to the one chosen employee.
            if (this.ddlEmployee.Visible)
            {
                if (this.ddlEmployee.SelectedValue == "")
                    this.DataGrid1.Columns[_emp_no].Visible = true;
                else
                    this.DataGrid1.Columns[_emp_no].Visible = false;
            }
            // dt is filled by reference from adpEmpCert.Open; no DataSource is assigned in this
            // method before DataBind.
            dt = dataSet11.code;

            // Approve mode, meaning "sup" access and trans=Approve: the checkbox and employee
            // columns and the button row are shown, and only Status "0" rows are listed, ordered
            // by employee.
            if (((LoginToken)Session["LoginToken"]).ELeaveAccess == "sup" && Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve")
            {
                this.DataGrid1.Columns[_chkCheck].Visible = true;
                this.DataGrid1.Columns[_emp_no].Visible = true;
                this.trBtnApprover.Visible = true;
                string sLeaveCode = "";
                if (!adpLeave.GetLeaveCodeCertification(ref DbConn, out sLeaveCode))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    return false;
                }

                EmpCertificationItem objItem = new EmpCertificationItem();
                // In approve mode the leave code list is read again so that the query can be
                // narrowed when no single code is chosen.
                objItem.OrderBy = " EMP_NO, LEAVE_CODE,APPLIED_DATE";
                if (this.trFilter.Visible)
                {
                    if (this.ddlEmployee.SelectedValue != "")
                        objItem.EmpNo = this.ddlEmployee.SelectedValue;
                    else
                        objItem.EmpNo = "";
                    // Without a chosen leave code, the query is limited to the certification
                    // codes; for example "X,Y" becomes "X','Y" in inLeaveCode.
                    if (this.ddlLeaveCode.SelectedValue != "")
                        objItem.LeaveCode = this.ddlLeaveCode.SelectedValue;
                    else
                        objItem.inLeaveCode = sLeaveCode.Replace(",", "','");
                }
                else
                    objItem.inLeaveCode = sLeaveCode.Replace(",", "','");
                // Only records with Status "0" are loaded in approve mode, so rows already
                // approved or rejected drop out after the grid is rebound.
                objItem.Status = "0";
                if (!adpEmpCert.Open(ref DbConn, objItem, ref dt))
                {
                    ErrMsg = adpEmpCert.ErrMsg;
                    return false;
                }
            }
            else
            {
                // View mode shows the reason column and lists every status, defaulting to the
                // logged-in employee. A visible filter overrides this, and an empty selection sets
                // EmpNo to "" instead.
                this.DataGrid1.Columns[_apprReason].Visible = true;
                EmpCertificationItem objItem = new EmpCertificationItem();
                objItem.OrderBy = " LEAVE_CODE,APPLIED_DATE";
                objItem.EmpNo = LoginSession.EmpNo;
                if (this.trFilter.Visible)
                {
                    if (this.ddlEmployee.SelectedValue != "")
                        objItem.EmpNo = this.ddlEmployee.SelectedValue;
                    else
                        objItem.EmpNo = "";

                    if (this.ddlLeaveCode.SelectedValue != "")
                        objItem.LeaveCode = this.ddlLeaveCode.SelectedValue;
                }

                if (!adpEmpCert.Open(ref DbConn, objItem, ref dt))
                {
                    ErrMsg = adpEmpCert.ErrMsg;
                    return false;
                }
            }
            DataGrid1.DataBind();
            return true;
        }

        /// <summary>
        /// Runs for data rows only, skipping headers and footers. It trims hidden values, turns the
        /// status code into text through GetCertStatus, formats the dates and looks up up to three
        /// names per row, so DbConn must be open while DataBind runs.
        /// </summary>
        protected void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                ((HiddenField)e.Item.Cells[_status].FindControl("txtStatus")).Value = ((HiddenField)e.Item.Cells[_status].FindControl("txtStatus")).Value.Trim();
                ((Label)e.Item.Cells[_status].FindControl("lblStatus")).Text = adpLeave.GetCertStatus(((HiddenField)e.Item.Cells[_status].FindControl("txtStatus")).Value);

                ((HiddenField)e.Item.Cells[_leaveCode].FindControl("txtLeaveCode")).Value = ((HiddenField)e.Item.Cells[_leaveCode].FindControl("txtLeaveCode")).Value.Trim();
                ((Label)e.Item.Cells[_leaveCode].FindControl("lblLeaveCode")).Text = ((HiddenField)e.Item.Cells[_leaveCode].FindControl("txtLeaveCode")).Value;
                ((HiddenField)e.Item.Cells[_emp_no].FindControl("txtEmpNo")).Value = ((HiddenField)e.Item.Cells[_emp_no].FindControl("txtEmpNo")).Value.Trim();
                string sEmpName = "";
                // A failed name lookup leaves sEmpName empty, so the label is shown blank.
                if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ((HiddenField)e.Item.Cells[_emp_no].FindControl("txtEmpNo")).Value, out sEmpName))
                {

                }
                ((Label)e.Item.Cells[_emp_no].FindControl("lblEmpName")).Text = sEmpName;

                ((Label)e.Item.Cells[_validFrom].FindControl("lblFromDate")).Text = DateUtil.GetDateStr(((Label)e.Item.Cells[_validFrom].FindControl("lblFromDate")).Text.Trim());
                ((Label)e.Item.Cells[_validTo].FindControl("lblToDate")).Text = DateUtil.GetDateStr(((Label)e.Item.Cells[_validTo].FindControl("lblToDate")).Text.Trim());
                ((Label)e.Item.Cells[_applieddate].FindControl("lblAppliedDate")).Text = DateUtil.GetDateStr(((Label)e.Item.Cells[_applieddate].FindControl("lblAppliedDate")).Text.Trim());
                // The approved date is formatted only when one exists, so pending rows keep an
                // empty label.
                if (((Label)e.Item.Cells[_approveddate].FindControl("lblApprovedDate")).Text.Trim() != "")
                    ((Label)e.Item.Cells[_approveddate].FindControl("lblApprovedDate")).Text = DateUtil.GetDateStr(((Label)e.Item.Cells[_approveddate].FindControl("lblApprovedDate")).Text.Trim());

                // With a stored file name, the link is sDomain plus the name, for example
                // ".../eLeave/Upload/" + "a.pdf"; without one, the icon is swapped and the link is
                // cleared.
                if (!string.IsNullOrEmpty(((HiddenField)e.Item.Cells[_attach].FindControl("txtAttach")).Value))
                    ((HtmlAnchor)e.Item.Cells[_attach].FindControl("aAttach")).HRef = sDomain + ((HiddenField)e.Item.Cells[_attach].FindControl("txtAttach")).Value.Trim();
                else
                {
                    ((HtmlImage)e.Item.Cells[_attach].FindControl("imgAttach")).Src = "~/Image/ptclose.gif";
                    ((HtmlAnchor)e.Item.Cells[_attach].FindControl("aAttach")).HRef = "";
                }
                ((Label)e.Item.Cells[_remark].FindControl("lblRemark")).Text = ((Label)e.Item.Cells[_remark].FindControl("lblRemark")).Text.Trim();
                ((Label)e.Item.Cells[_apprReason].FindControl("lblReason")).Text = ((Label)e.Item.Cells[_apprReason].FindControl("lblReason")).Text.Trim();

                ((HiddenField)e.Item.Cells[_applier].FindControl("txtApplier")).Value = ((HiddenField)e.Item.Cells[_applier].FindControl("txtApplier")).Value.Trim();
                // Reset so that an empty applier does not show the previous lookup's name.
                sEmpName = "";
                if (((HiddenField)e.Item.Cells[_applier].FindControl("txtApplier")).Value != "")
                {
                    if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ((HiddenField)e.Item.Cells[_applier].FindControl("txtApplier")).Value, out sEmpName))
                    {
                    }
                }
                ((Label)e.Item.Cells[_applier].FindControl("lblApplier")).Text = sEmpName;

                ((HiddenField)e.Item.Cells[_approver].FindControl("txtApprover")).Value = ((HiddenField)e.Item.Cells[_approver].FindControl("txtApprover")).Value.Trim();
                // Reset for the same reason before the approver lookup.
                sEmpName = "";
                if (((HiddenField)e.Item.Cells[_approver].FindControl("txtApprover")).Value != "")
                {
                    if (!adpLeave.GetEmpName(ref DbConn, ref CrossDbConn, ((HiddenField)e.Item.Cells[_approver].FindControl("txtApprover")).Value, out sEmpName))
                    {
                    }
                }
                ((Label)e.Item.Cells[_approver].FindControl("lblApprover")).Text = sEmpName;
            }
        }

        /// <summary>
        /// Rebinds with the new filter; the result of BindData is ignored, and any failure is left
        /// in ErrMsg.
        /// </summary>
        protected void ddlEmployee_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void ddlLeaveCode_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// Approves every ticked row and then rebinds, so processed records leave the pending list.
        /// </summary>
        protected void btnApprove_Click(object sender, System.EventArgs e)
        {
            this.btnApprove.Enabled = true;
            this.btnReject.Enabled = true;
            bool bHasError = false;
            OpenDB();

            if (!UpdateStatus("Y", ref bHasError))
            {
                CloseDB();
            }
            else
            {
                if (!BindData())
                {
                    CloseDB();
                }
                else
                {
                    this.CloseDB();
                    // If any row failed, the HTML table from UpdateStatus moves into divResult and
                    // PromptResult shows it; ErrMsg is cleared so the table is not also shown as a
                    // plain message.
                    if (bHasError == true)
                    {
                        this.divResult.InnerHtml = ErrMsg;
                        ErrMsg = "";
                        this.ClientScript.RegisterStartupScript(typeof(CertificationView), "On_Load", "<script>PromptResult()</script>");
                    }
                    else
                        ErrMsg = "Certification has been approved.";
                }
            }
        }

        /// <summary>
        /// The first step of rejection only checks the selection and opens the client reason
        /// prompt; the update itself happens in btnReason_Click once the reason has been posted in
        /// txtReason.
        /// </summary>
        protected void btnReject_Click(object sender, System.EventArgs e)
        {
            if (!Validation("N"))
                return;
            this.ClientScript.RegisterStartupScript(typeof(CertificationView), "On_Load", "<script>PromptAddValue()</script>");
        }

        /// <summary>
        /// Second step of rejection: runs UpdateStatus with "N" using the reason typed into
        /// txtReason, then follows the same result handling as approval.
        /// </summary>
        protected void btnReason_Click(object sender, System.EventArgs e)
        {
            this.btnApprove.Enabled = true;
            this.btnReject.Enabled = true;
            bool bHasError = false;
            OpenDB();

            if (!UpdateStatus("N", ref bHasError))
            {
                CloseDB();
            }
            else
            {
                if (!BindData())
                {
                    CloseDB();
                }
                else
                {
                    this.CloseDB();
                    if (bHasError == true)
                    {
                        this.divResult.InnerHtml = ErrMsg;
                        ErrMsg = "";
                        this.ClientScript.RegisterStartupScript(typeof(CertificationView), "On_Load", "<script>PromptResult()</script>");
                    }
                    else
                        ErrMsg = "Certification has been rejected.";
                }
            }
        }

        /// <summary>
        /// Counts the ticked rows; bHasCheck starts true and turns false at the first tick, so true
        /// means nothing is selected. With Reject1By1 set to "1", rejecting two ticked rows is
        /// refused, while approving two is allowed.
        /// </summary>
        bool Validation(string sAction)
        {
            bool bHasCheck = true;
            int iCheck = 0;
            for (int i = 0; i < DataGrid1.Items.Count; i++)
            {
                if ((((CheckBox)DataGrid1.Items[i].Cells[_chkCheck].FindControl("chkCheck")).Checked))
                {
                    bHasCheck = false;
                    iCheck = iCheck + 1;
                }
            }
            if (bHasCheck)
            {
                string sTemp = "";
                if (sAction == "Y")
                    sTemp = "approval";
                else if (sAction == "N")
                    sTemp = "rejection";
                ErrMsg = "No record is selected for " + sTemp + ", please tick the checkbox!";
                return false;
            }
            else
            {
                if (ELeaveSession.Reject1By1 == "1" && sAction == "N")
                {
                    if (iCheck > 1)
                    {
                        ErrMsg = "You are not allowed to reject multiple records in one time.";
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Returns false only when validation fails or the rejection reason is missing. A failure
        /// on a single row sets bHasError but still returns true, so the caller rebinds and shows
        /// the result table.
        /// </summary>
        bool UpdateStatus(string sAction, ref bool bHasError)
        {
            bHasError = false;

            if (!Validation(sAction))
                return false;
            else if (sAction == "N" && txtReason.Text.Trim() == "")
            {
                this.ClientScript.RegisterStartupScript(typeof(CertificationView), "On_Load", "<script>PromptAddValue()</script>");
                MsgBox.MsgPrompt(this.Page, "Please enter the reason for rejection.");
                txtReason.Focus();
                return false;
            }
            else
            {
                // ErrMsg becomes an HTML table with Name, Leave Code, Applied year and Status
                // columns, and each ticked row adds one table row whose status cell records the
                // outcome.
                ErrMsg = "<table width='100%' cellspacing='1' cellpadding='1'>";
                ErrMsg += "<tr><td style='font-weight:bold;font-size:xx-small;'>Name</td>";
                ErrMsg += "<td style='font-weight:bold;font-size:xx-small;'>Leave Code</td>";
                ErrMsg += "<td style='font-weight:bold;font-size:xx-small;'>Applied year</td>";
                ErrMsg += "<td style='font-weight:bold;font-size:xx-small;'>Status</td></tr>";
                // Every row is handled inside its own try, so one failure does not stop the rows
                // after it.
                for (int i = 0; i < DataGrid1.Items.Count; i++)
                {
                    try
                    {
                        if ((((CheckBox)DataGrid1.Items[i].Cells[_chkCheck].FindControl("chkCheck")).Checked))
                        {
                            // The hidden txtId in the checkbox cell identifies the record to
                            // update and email.
                            string sId = ((HiddenField)DataGrid1.Items[i].Cells[_chkCheck].FindControl("txtId")).Value;
                            ErrMsg += "<tr>";
                            ErrMsg += "<td style='font-size:xx-small;'>" + HttpUtility.HtmlEncode(((Label)DataGrid1.Items[i].Cells[_emp_no].FindControl("lblEmpName")).Text) + "</td>";
                            ErrMsg += "<td style='font-size:xx-small;'>" + HttpUtility.HtmlEncode(((Label)DataGrid1.Items[i].Cells[_leaveCode].FindControl("lblLeaveCode")).Text) + "</td>";
                            // The year is parsed back from the applied date label that GetDateStr
                            // formatted during binding; if parsing fails, the catch below records
                            // the row as an error.
                            ErrMsg += "<td style='font-size:xx-small;'>" + Convert.ToDateTime(((Label)DataGrid1.Items[i].Cells[_applieddate].FindControl("lblAppliedDate")).Text).Year.ToString() + "</td>";

                            // Both callers pass "Y" or "N", so this branch always runs for them.
                            if (sAction != "")
                            {
                                EmpCertificationItem objCert = new EmpCertificationItem();
                                objCert.ID = sId;
                                // The decision is stamped with today's date as yyyy-MM-dd and the
                                // logged-in employee as approver.
                                objCert.ApprovedDate = System.DateTime.Now.ToString("yyyy-MM-dd");
                                objCert.Approver = LoginSession.EmpNo;
                                objCert.Status = sAction;
                                if (txtReason.Text != "")
                                    objCert.Reason = txtReason.Text;
                                // If the update fails, the adapter error goes in the status cell
                                // and the loop moves to the next row without sending an email.
                                if (!adpEmpCert.Update(ref DbConn, objCert))
                                {
                                    ErrMsg += "<td style='font-size:xx-small;'>" + HttpUtility.HtmlEncode(adpEmpCert.ErrMsg) + "</td></tr>";
                                    bHasError = true;
                                    continue;
                                }
                                else
                                {
                                    objCert = null;
                                    // If the email fails, the cell reports that the record was
                                    // saved but no mail was sent.
                                    if (!adpLeave.CertEmail(ref DbConn, ref CrossDbConn, sId, sAction))
                                    {
                                        ErrMsg += "<td style='font-size:xx-small;'>Saved ( email can't be send ). " + HttpUtility.HtmlEncode(adpLeave.ErrMsg) + "</td></tr>";
                                        bHasError = true;
                                        continue;
                                    }
                                    ErrMsg += "<td style='font-size:xx-small;'>  SUCCESS. </td></tr>";
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Any exception in a row appends a generic error cell and marks the batch
                        // as having errors.
                        ErrMsg += "<td>  #error : " + "Certification - updating status records." + " </td></tr>";
                        bHasError = true;
                    }
                }
                ErrMsg += "</table>";
                // The reason is cleared so that the next action starts empty.
                txtReason.Text = "";
                return true;
            }
        }
        #region FillDropdown
        /// <summary>
        /// Builds a comma-separated list of employee numbers, starting with the logged-in employee,
        /// and loads their names ordered by alias into ddlEmployee. A certification supervisor in
        /// view mode (IsCertSup "1", "sup" access, no trans) adds the distinct employees who have
        /// records for these leave codes. Any other non-"emp" access adds all employees, and "emp"
        /// access adds nobody.
        /// </summary>
        bool FillDdlEmployee(string sLeaveCode)
        {
            DataTable dt = new DataTable();
            string sEmpNo = LoginSession.EmpNo;

            DataTable dtEmp = new DataTable();

            if (ELeaveSession.IsCertSup == "1" && ((LoginToken)Session["LoginToken"]).ELeaveAccess == "sup" && (Request.QueryString["trans"] == null || Request.QueryString["trans"] == ""))
            {
                EmpCertificationItem objItem = new EmpCertificationItem();
                objItem.ViewTable = "distinct(EMP_NO)";
                objItem.OrderBy = " EMP_NO";
                objItem.inLeaveCode = sLeaveCode.Replace(",", "','");
                if (!adpEmpCert.Open(ref DbConn, objItem, ref dtEmp))
                {
                    ErrMsg = adpEmpCert.ErrMsg;
                    return false;
                }
            }
            else
            {
                if (((LoginToken)Session["LoginToken"]).ELeaveAccess != "emp")
                    if (!adpLeave.GetEmployeeTableAll(ref DbConn, ref dtEmp))
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        return false;
                    }
            }
            // With the current employee "E1" and rows E2 and E3, sEmpNo becomes "E1,E2,E3".
            foreach (DataRow dr in dtEmp.Rows)
            {
                if (sEmpNo == "")
                    sEmpNo = dr["EMP_NO"].ToString().Trim();
                else
                    sEmpNo = sEmpNo + "," + dr["EMP_NO"].ToString().Trim();
            }

            dtEmp.Dispose();

            Lorrerex.eSolution.Adapter.EmpAdapter objAdapter = new Lorrerex.eSolution.Adapter.EmpAdapter();
            Lorrerex.eSolution.Adapter.EmpAdapter.Parameter objParam = new Lorrerex.eSolution.Adapter.EmpAdapter.Parameter();
            objParam.Field = Lorrerex.eSolution.Adapter.EmpAdapter.Field.EmpName;
            objParam.Query.InEmpNo = sEmpNo;
            objParam.OrderBy = Lorrerex.eSolution.Adapter.EmpAdapter.OrderBy.EmpAlias;
            if (!objAdapter.Open(ref DbConn, "dtEmployee", objParam))
            {
                ErrMsg = objAdapter.ErrMsg;
                return false;
            }

            ddlEmployee.Items.Clear();
            // "All Employee" is added only when more than one employee is listed, so a single
            // employee has no empty option.
            if (DbConn.dbDataSet.Tables["dtEmployee"].Rows.Count > 1)
                ddlEmployee.Items.Add(new ListItem("All Employee", ""));

            foreach (DataRow dr in DbConn.dbDataSet.Tables["dtEmployee"].Rows)
            {
                if (!adpLeave.FillDDLEmployee(dr["EMP_NO"].ToString().Trim(), dr["EMP_ALIAS"].ToString().Trim(), dr["EMP_NAME"].ToString().Trim(), ref ddlEmployee))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    return false;
                }
            }
            try
            {
                // Approve mode preselects All, and other modes preselect the current employee.
                // Setting a value that is not in the list throws, and the catch then falls back to
                // the first item.
                if (((LoginToken)Session["LoginToken"]).ELeaveAccess == "sup" && Request.QueryString["trans"] != null && Request.QueryString["trans"] == "Approve")
                    ddlEmployee.SelectedValue = "";
                else
                    ddlEmployee.SelectedValue = LoginSession.EmpNo;
            }
            catch
            {
                ddlEmployee.SelectedIndex = 0;
            }

            return true;
        }

        /// <summary>
        /// Loads the "LEA" codes limited to the certification list, with their descriptions and
        /// ordered by code, and always puts "All Leave Code" first and selects it.
        /// </summary>
        bool FillDdlLeaveCode(string sLeaveCode)
        {
            Lorrerex.eSolution.Adapter.CodeAdapter objAdapter = new Lorrerex.eSolution.Adapter.CodeAdapter();
            Lorrerex.eSolution.Adapter.CodeAdapter.Parameter objParam = new Lorrerex.eSolution.Adapter.CodeAdapter.Parameter();

            objParam.Query.Category = "LEA";
            objParam.Query.inCode = sLeaveCode;
            objParam.Query.CompanyCode = "NULL";
            objParam.Query.LeaveScheme = "NULL";
            objParam.Field = Lorrerex.eSolution.Adapter.CodeAdapter.Field.CodeDesc;
            objParam.OrderBy = Lorrerex.eSolution.Adapter.CodeAdapter.OrderBy.Code;

            // On a failed read, the connection is closed here before returning false.
            if (!objAdapter.Open(ref DbConn, "dtCode", objParam))
            {
                CloseDB();
                return false;
            }

            ddlLeaveCode.Items.Clear();
            ddlLeaveCode.Items.Add(new ListItem("All Leave Code", ""));

            foreach (DataRow dr in DbConn.dbDataSet.Tables["dtCode"].Rows)
            {
                // If an item cannot be added, ErrMsg takes the adapter's error and the connection
                // is closed before returning.
                if (!adpLeave.FillDDLFromCodeTbl(dr["CODE"].ToString().Trim(), dr["DESC"].ToString().Trim(), ref ddlLeaveCode))
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return false;
                }
            }

            ddlLeaveCode.SelectedValue = "";

            return true;
        }
        #endregion
    }
}
