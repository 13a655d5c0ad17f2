/*
 * Admin page for viewing and editing parameter rows kept by ParameterHandler, with a test email
 * action. Each request rebuilds _category and checks for an ADMIN user or admin access before any
 * data is loaded. InitControls fills the system section (SMTP address, domain, admin password,
 * password complexity, stop flag) once, and btnSave_Click writes it back through SaveParam.
 * BindData fills grdParam with the category's other parameters. Grid additions, edits and
 * deletions call ParameterHandler and then rebind.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Encryption;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Web.Misc.Utils;
using Lorrerex.Solution.Web.Base;

namespace Lorrerex.Solution.Web
{
    public partial class ParamSetup : BasePage
    {
        private const string Subject = "Test Mail";
        private const int ColumnCheckBox = 0;
        private const int ColumnParam = 1;
        private const int ColumnMemo = 2;
        private const int ColumnValue = 3;
        private const int ColumnSubCategory = 4;
        private const int ColumnSortNo = 5;

        /// <summary>
        /// Rebuilt on each request in Page_Load; it is the category used for binding, adding,
        /// saving grid rows and the t_emp_no lookup.
        /// </summary>
        private string _category = string.Empty;
        private string _subSystem = string.Empty;
        /// <summary>
        /// Mail settings gathered from parameter rows in btnTestMail_Click; they start empty on
        /// each request because the page object is created per request.
        /// </summary>
        private string _mailServerIp = string.Empty;
        private string _port = string.Empty;
        private string _authetication = string.Empty;
        private string _loginId = string.Empty;
        private string _loginName = string.Empty;
        private string _password = string.Empty;
        private string _body = string.Empty;
        private string _from = string.Empty;
        private string _to = string.Empty;
        private bool _isSsl = false;

        /// <summary>
        /// Kept in ViewState so it survives postbacks. BindData passes it as the access filter and
        /// shows divParam when it is "1" and rows exist. User admin mode and the save keyword set
        /// it to empty.
        /// </summary>
        public string IsVisible
        {
            get { return ViewState["IsVisible"].ToTrim(); }
            set { ViewState["IsVisible"] = value; }
        }

        #region User Events

        protected void Page_Load(object sender, EventArgs e)
        {
            // GetPostBackEventReference makes the page emit the __doPostBack script, which client
            // code can use to post back with the reloadData target handled below.
            ClientScript.GetPostBackEventReference(this, "");

            // The category defaults to System when the query string has none; user admin mode
            // replaces it with the dropdown selection.
            _category = !string.IsNullOrEmpty(Request.QueryString["category"]) ? Request.QueryString["category"] : "System";
            if (chkUserAdmin.Checked)
            {
                _category = ddlApplication.SelectedValue.Trim();
            }

            if (!string.IsNullOrEmpty(Request.QueryString["sub_sys"]))
                _subSystem = Request.QueryString["sub_sys"];

            // Access is checked before any data load: EmpNo ADMIN in any letter case, or Access
            // exactly "admin". Anyone else gets the sections and save button hidden, an Access
            // Denied prompt, and an early return.
            if (SignInToken != null &&
                (SignInToken.EmpNo.EqualsIngoreCase("ADMIN") || SignInToken.Access == "admin"))
            {
                // All OK.
            }
            else
            {
                fsSystem.Visible = false;
                tblSystem.Visible = false;
                divParam.Visible = false;
                btnSave.Visible = false;

                MsgBox.Prompt(this, "Access Denied!");
                return;
            }

            // Controls and grid are filled on the first request only; later posts keep their
            // values through view state and rebind on the reloadData target or in event handlers.
            if (!IsPostBack)
            {
                FillDdlApplication();
                InitControls();
                BindData();
            }
            else
            {
                var eventTarget = Request["__EVENTTARGET"];
                if (eventTarget.EqualsIngoreCase("reloadData"))
                {
                    BindData();
                }
            }
        }

        protected void ddlApplication_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void chkBlankPwd_CheckedChanged(object sender, EventArgs e)
        {
            // The box is cleared and disabled, and btnSave_Click treats a checked box as a request
            // to store an empty password.
            if (chkBlankPwd.Checked)
            {
                txtMasterel.Value = "";
                txtMasterel.Disabled = true;
            }
            else
            {
                txtMasterel.Disabled = false;
            }
        }

        protected void chkUserAdmin_CheckedChanged(object sender, EventArgs e)
        {
            // Only the checked state changes the layout: the checkbox hides itself, the system
            // section and save button are hidden, and the grid shrinks to its first column,
            // relabelled User Admin. Unchecking only rebinds.
            if (chkUserAdmin.Checked)
            {
                chkUserAdmin.Visible = false;
                btnSave.Visible = false;
                txtParamPwd.Visible = false;
                tblSystem.Visible = false;
                fsSystem.Visible = false;
                ddlApplication.Visible = true;
                divParam.Visible = true;
                trAddParam.Visible = true;
                trAddParam1.Visible = true;
                grdParam.Width = 400;

                grdParam.Columns[0].HeaderText = "User Admin";
                for (int i = 1; i < grdParam.Columns.Count; i++)
                    grdParam.Columns[i].Visible = false;

                lblParam.Text = "Emp No:";

                IsVisible = "";
            }
            BindData();
        }

        protected void btnAdd_Click(object sender, EventArgs e)
        {
            var param = txtParam.Text.Trim();
            // Blank or whitespace-only input adds nothing and skips the rebind.
            if (!string.IsNullOrEmpty(param))
            {
                // The @dm suffix is what BindData's PARAM like '%@dm' filter selects in user admin
                // mode, so the new row shows after the rebind.
                if (chkUserAdmin.Checked)
                {
                    param += "@dm";
                }
                var ent = new ParameterEntity
                {
                    Category = _category,
                    Param = param
                };

                var handler = new ParameterHandler(Credential);
                handler.Insert(ent);

                BindData();
            }
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Each row whose chkSub is checked and whose hdnId is not blank is deleted by id, and
            // rows missing either control are skipped. The rebind and prompt run even when nothing
            // was checked.
            for (int i = 0; i < grdParam.Items.Count; i++)
            {
                var chkDelete = grdParam.Items[i].Cells[0].FindControl("chkSub") as CheckBox;
                var hdnID = grdParam.Items[i].Cells[0].FindControl("hdnId") as HiddenField;

                if (chkDelete != null && hdnID != null)
                {
                    if (chkDelete.Checked && !string.IsNullOrEmpty(hdnID.Value.Trim()))
                    {
                        var ent = new ParameterEntity { Id = hdnID.Value.Trim() };
                        var handler = new ParameterHandler(Credential);
                        handler.Delete(ent);
                    }
                }
            }
            BindData();
            MsgBox.Prompt(this, "Record has been deleted.");
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (tblSystem.Visible)
            {
                // The System rows are loaded once so that each SaveParam call can pick update or
                // insert. One entity is reused, with Param and Value changed between calls.
                var dt = GetParameters("System", "", "", "", "");
                var ent = new ParameterEntity { Category = "System", Param = "smtp_add", Value = txtSMTPAdd.Text.Trim() };
                SaveParam(dt, ent);

                ent.Param = "domain";
                ent.Value = txtDomain.Text.Trim();
                SaveParam(dt, ent);

                // The admin password is written only when the blank box is checked or text was
                // typed, so an empty box keeps the stored value. It is encrypted with
                // RijndaelEncrypt when the token's PwdEncrypt is "1" and saved for the token's
                // Year.
                if (chkBlankPwd.Checked || txtMasterel.Value.Trim() != "")
                {
                    string pwd = SignInToken.PwdEncrypt == "1" ? new RijndaelEncrypt().Encrypting(txtMasterel.Value.Trim()) : txtMasterel.Value.Trim();

                    var handlePara = new PayPara1Handler(Credential);
                    handlePara.Update(pwd, SignInToken.Year);
                }

                // Index 1 stores "1", index 2 stores "2" and any other index stores an empty
                // value; InitControls applies the reverse mapping.
                var complexPwd = string.Empty;
                if (ddlComplexPwd.SelectedIndex == 1) complexPwd = "1";
                else if (ddlComplexPwd.SelectedIndex == 2) complexPwd = "2";

                ent.Param = "complex_pwd";
                ent.Value = complexPwd;
                SaveParam(dt, ent);

                // A checked box stores "1" and an unchecked one an empty value, and the
                // maintenance text is saved as the row's Memo.
                var appIsStop = chkStopApplication.Checked ? "1" : string.Empty;
                ent.Param = "stop_app";
                ent.Value = appIsStop;
                ent.Memo = txtStopApplication.Text;
                SaveParam(dt, ent);
            }

            // Each grid row is updated by its hidden id. Memo, value, sub category and sort order
            // come from its text boxes, the name from cell 1's text, and the category from
            // _category.
            if (divParam.Visible)
            {
                var handler = new ParameterHandler(Credential);
                for (int i = 0; i <= grdParam.Items.Count - 1; i++)
                {
                    var param = grdParam.Items[i].Cells[1].Text.Trim();
                    var ent = new ParameterEntity
                    {
                        Id = ((HiddenField)grdParam.Items[i].Cells[0].FindControl("hdnId")).Value.Trim(),
                        Memo = ((TextBox)grdParam.Items[i].Cells[2].FindControl("txtMemo")).Text.Trim(),
                        Value = ((TextBox)grdParam.Items[i].Cells[3].FindControl("txtValue")).Text.Trim(),
                        SubCategory = ((TextBox)grdParam.Items[i].Cells[4].FindControl("txtSubValue")).Text.Trim(),
                        SortOrder = ((TextBox)grdParam.Items[i].Cells[5].FindControl("txtSortOrder")).Text.Trim(),
                        Param = param,
                        Category = _category
                    };
                    int iRet = handler.Update(ent);
                }
            }

            // A fixed keyword typed into txtParamPwd, in any letter case, reveals the grid and add
            // rows and rebinds with IsVisible cleared.
            if (txtParamPwd.Text.Trim().Equals("TURNONPARAM", StringComparison.CurrentCultureIgnoreCase))
            {
                IsVisible = "";
                divParam.Visible = true;
                trAddParam.Visible = true;
                trAddParam1.Visible = true;
                BindData();
            }

            MsgBox.Prompt(this, "The setting has been saved.");
        }

        /// <summary>
        /// Sends one test message to the employee named by the category's t_emp_no parameter, using
        /// SMTP settings from parameter rows. Each failed step writes its reason to lblResult and
        /// stops.
        /// </summary>
        protected void btnTestMail_Click(object sender, EventArgs e)
        {
            // Check setting
            var hdl = new ParameterHandler(Credential);
            var para = new ParameterParam();
            para.Query.Category = _category;
            para.Query.Param = "t_emp_no";

            DataTable dtjobEmpNo;
            dtjobEmpNo = hdl.Get(para);
            if (dtjobEmpNo == null || dtjobEmpNo.Rows.Count <= 0)
            {
                lblResult.Text = "There is no setup to test email.";
            }
            else
            {
                // Only the first t_emp_no row is used, and an empty VALUE stops with the invalid
                // emp no message.
                var testToEmp = dtjobEmpNo.Rows[0]["VALUE"].ToTrim();
                if (testToEmp == "")
                {
                    lblResult.Text = "Invalid emp no!";
                }
                else
                {
                    // Get email
                    var emplHelp = new EmpHandler(Credential);
                    var paraBirth = new EmpParam
                    {
                        Field = EmpParam.Fields.EmailAddress | EmpParam.Fields.EmpName
                    };
                    paraBirth.Query.EmpNo = testToEmp;
                    paraBirth.Query.IsTerminated = true;

                    var dataEmail = emplHelp.Get(paraBirth);
                    if (dataEmail == null || dataEmail.Rows.Count <= 0)
                    {
                        lblResult.Text = testToEmp + " not found.";
                    }
                    else
                    {
                        _to = dataEmail.Rows[0]["EMAIL_AC_NO"].ToTrim();

                        var mailParamater = new List<string>{"smtp_add", "smtp_auth", "smtp_auth_id", 
                            "smtp_auth_name", "smtp_auth_pwd", "smtp_port", "email_sender", "smtp_ssl", "smtp_add"};
                        // No category is set on this query, so rows from any category can match;
                        // the loop below decides which value wins.
                        var paraParam = new ParameterParam
                        {
                            Query =
                            {
                                InParams = mailParamater
                            }
                        };

                        var dtParamater = hdl.Get(paraParam);
                        if (dtParamater == null || dtParamater.Rows.Count <= 0)
                        {
                            lblResult.Text = "Mail config not found.";
                        }
                        else
                        {
                            // For smtp_add, a System row always replaces the value, and a row from
                            // another category is used only while nothing is set yet. Example:
                            // Other=a then System=b gives b, and System=b then Other=a also gives
                            // b. For the other settings, the last matching row wins.
                            foreach (DataRow dr in dtParamater.Rows)
                            {
                                if (dr["CATEGORY"].ToTrim().ToUpper().Equals("SYSTEM") &&
                                    dr["PARAM"].ToTrim().Equals("smtp_add"))
                                    _mailServerIp = dr["VALUE"].ToTrim();
                                if (dr["PARAM"].ToTrim() == "smtp_add" && string.IsNullOrEmpty(_mailServerIp))
                                    _mailServerIp = dr["VALUE"].ToTrim();

                                // smtp_auth is kept only for "1" or "2", the same values that turn
                                // on EnableAuthentication below.
                                if (dr["PARAM"].ToTrim() == "smtp_auth" && (dr["VALUE"].ToTrim() == "1" || dr["VALUE"].ToTrim() == "2"))
                                    _authetication = dr["VALUE"].ToTrim();

                                if (dr["PARAM"].ToTrim() == "smtp_auth_id")
                                    _loginId = dr["VALUE"].ToTrim();
                                if (dr["PARAM"].ToTrim() == "smtp_auth_name")
                                    _loginName = dr["VALUE"].ToTrim();
                                if (dr["PARAM"].ToTrim() == "smtp_auth_pwd")
                                    _password = dr["VALUE"].ToTrim();

                                if (dr["PARAM"].ToTrim() == "smtp_port")
                                    _port = dr["VALUE"].ToTrim();
                                if (dr["PARAM"].ToTrim() == "email_sender")
                                    _from = dr["VALUE"].ToTrim();

                                // Only a smtp_ssl value of "1" enables SSL, and nothing in the
                                // loop turns it off again.
                                if (dr["PARAM"].ToTrim() == "smtp_ssl" && dr["VALUE"].ToTrim() == "1")
                                    _isSsl = true;
                            }

                            _body = "This is a test email.";
                            // A fixed fallback fills an empty sender, so _from is non-empty from
                            // here on and sending depends only on the recipient.
                            if (_from == "") _from = "postmaster@mailhost.example";

                            if (_from != "" && _to != "")
                            {
                                var param = new Email.Parameter
                                {
                                    MailServerIp = _mailServerIp,
                                    MailServerPort = _port,
                                    EnableSsl = _isSsl,
                                    From = _from,
                                    To = _to,
                                    Subject = Subject,
                                    Body = _body,
                                    EnableAuthentication = _authetication == "1" || _authetication == "2",
                                    LoginId = _loginId,
                                    LoginName = _loginName,
                                    LoginPwd = _password
                                };

                                var sm = new Email(param);
                                var isSuccess = sm.Send();
                                lblResult.Text = isSuccess ? "The test email has been sent successfully." : sm.ErrMsg;
                            }
                            else if (_to == "")
                            {
                                lblResult.Text = "Receiver email cannot be blank.";
                            }
                        }
                    }
                }
            }
        }

        protected void grdParam_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            // Only Item and AlternatingItem rows hold the template text boxes, so header and
            // footer rows are skipped.
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                ((TextBox)e.Item.Cells[2].FindControl("txtMemo")).Text = ((TextBox)e.Item.Cells[2].FindControl("txtMemo")).Text.Trim();
                ((TextBox)e.Item.Cells[3].FindControl("txtValue")).Text = ((TextBox)e.Item.Cells[3].FindControl("txtValue")).Text.Trim();
                ((TextBox)e.Item.Cells[4].FindControl("txtSubValue")).Text = ((TextBox)e.Item.Cells[4].FindControl("txtSubValue")).Text.Trim();
                ((TextBox)e.Item.Cells[5].FindControl("txtSortOrder")).Text = ((TextBox)e.Item.Cells[5].FindControl("txtSortOrder")).Text.Trim();
            }
        }
        #endregion

        #region Private Methods
        private void InitControls()
        {
            // The system section is shown only when the token's CurrentModule is System. Within
            // it, the user admin checkbox needs UserAdmSetup "1" and the test mail button needs
            // SmtpAuth "1".
            var objSessionCheck = Session["SignInToken"] as SignInToken;
            if (objSessionCheck != null && objSessionCheck.CurrentModule.EqualsIngoreCase("System"))
            {
                fsSystem.Visible = true;
                tblSystem.Visible = true;
                if (objSessionCheck.UserAdmSetup == "1") chkUserAdmin.Visible = true;
                if (objSessionCheck.SmtpAuth == "1") btnTestMail.Visible = true;
            }

            // Parameters - System

            var dt = GetParameters("System", "", "", "", "");
            // Each setting comes from the first row with that PARAM; a missing row leaves its
            // control as the markup set it.
            var dr1 = dt.Select("PARAM = 'smtp_add'");
            if (dr1.Length > 0) txtSMTPAdd.Text = dr1[0]["VALUE"].ToTrim();

            var dr2 = dt.Select("PARAM = 'domain'");
            if (dr2.Length > 0) txtDomain.Text = dr2[0]["VALUE"].ToTrim();

            var dr4 = dt.Select("PARAM = 'complex_pwd'");
            if (dr4.Length > 0)
            {
                // "1" selects index 1 and "2" selects index 2; other values leave the dropdown
                // unchanged.
                if (dr4[0]["VALUE"].ToTrim() == "1")
                    ddlComplexPwd.SelectedIndex = 1;
                else if (dr4[0]["VALUE"].ToTrim() == "2")
                    ddlComplexPwd.SelectedIndex = 2;
            }

            var dr6 = dt.Select("PARAM = 'stop_app'");
            if (dr6.Length > 0)
            {
                if (dr6[0]["VALUE"].ToTrim() == "1")
                {
                    chkStopApplication.Checked = true;
                }
                // The checkbox is set only when the value is "1", but the row's MEMO always fills
                // the maintenance text.
                txtStopApplication.Text = dr6[0]["MEMO"].ToTrim();
            }
        }

        private void FillDdlApplication()
        {
            // The dropdown is only emptied; no items are added here.
            ddlApplication.Items.Clear();
        }

        private void BindData()
        {
            // IsVisible is passed as the access filter. A null table leaves the grid as it was.
            var dt = GetParameters(_category, _subSystem, "", "", IsVisible);
            if (dt != null)
            {
                var dv = new DataView(dt);
                var searchExp = string.Empty;

                if (chkUserAdmin.Checked)
                    searchExp = "PARAM like '%@dm'";

                // An empty filter keeps every row; in user admin mode only PARAM values ending in
                // @dm pass.
                dv.RowFilter = searchExp;

                var dtTempRe = dt.Clone();
                foreach (DataRow dr in dv.ToTable().Rows)
                {
                    var param = dr["PARAM"].ToTrim();
                    // The four settings edited in the system section, and apply_lv_msg, are kept
                    // out of the grid.
                    if (
                        param.EqualsIngoreCase("smtp_add") 
                        || param.EqualsIngoreCase("domain")
                        || param.EqualsIngoreCase("complex_pwd")
                        || param.EqualsIngoreCase("stop_app")
                        || param.EqualsIngoreCase("apply_lv_msg")
                        )
                        continue;

                    var dr1 = dtTempRe.NewRow();
                    dr1["ID"] = dr["ID"].ToTrim();
                    dr1["PARAM"] = dr["PARAM"].ToTrim();
                    dr1["MEMO"] = dr["MEMO"].ToTrim();
                    dr1["VALUE"] = dr["VALUE"].ToTrim();
                    dr1["SUB_CATEGORY"] = dr["SUB_CATEGORY"].ToTrim();
                    dr1["CATEGORY"] = dr["CATEGORY"].ToTrim();
                    dr1["SORT_ORDER"] = dr["SORT_ORDER"].ToTrim();
                    dtTempRe.Rows.Add(dr1);
                }
                dtTempRe.AcceptChanges();

                grdParam.DataSource = dtTempRe;
                grdParam.DataBind();

                // BindData only ever shows divParam, once IsVisible is "1" and at least one row is
                // left; it never hides it.
                if (IsVisible == "1" && dtTempRe.Rows.Count > 0)
                    divParam.Visible = true;
            }
        }

        /// <summary>
        /// Builds a ParameterParam query ordered by category and returns the handler's table;
        /// callers pass empty strings for filters they don't use.
        /// </summary>
        private DataTable GetParameters(string category, string subCategory, string param, string value, string access)
        {
            var para = new ParameterParam();
            para.Query.Category = category;
            para.Query.Value = value;
            para.Query.SubCategory = subCategory;
            para.Query.Param = param;
            para.Query.Access = access;
            para.OrderBy = ParameterParam.OrderBys.Category;

            return new ParameterHandler(Credential).Get(para);
        }

        /// <summary>
        /// Updates when dt has a row with ent.Param, copying that row's ID into ent first, and
        /// inserts otherwise, returning the handler's result. Example: a smtp_add row with ID 7
        /// gives Update with Id 7, while a Param absent from dt gives Insert.
        /// </summary>
        private int SaveParam(DataTable dt, ParameterEntity ent)
        {
            var hdl = new ParameterHandler(Credential);

            var dr = dt.Select("PARAM='" + ent.Param + "'");
            if (dr.Length > 0)
            {
                ent.Id = dr[0]["ID"].ToTrim();
                return hdl.Update(ent);
            }
            return hdl.Insert(ent);
        }

        #endregion
    }
}
