/*
 * Keeps per-role administrator records in the E_SETUP0 table for one system category. Each
 * record's PARAM key is an employee number plus a role suffix, and the record stores a comma list
 * of company codes, a query code and a user-account code. Page_Load lets only the ADMIN or
 * ADMINISTRATOR login in, reads the category from the "system" query string and the suffix from
 * "role", and fills the lookups and the grid on the first eHR request. The list view (index 0)
 * shows the records. New and Edit open the input view (index 1), where company, department and
 * employee cascade through FillDDLDepartment, FillDropDownEmp and BindEmpInfo. Save inserts or
 * updates depending on whether the company list is enabled, Delete removes the checked rows, and
 * both then rebind the grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.eSolution.Adapter;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution
{
    public partial class AdminSetupByCompany : Class.BasePage
    {
        /// <summary>
        /// The adapters take the page's DbConn by ref, and each call is wrapped in OpenDB and
        /// CloseDB. Their results go into DbConn.dbDataSet under the table name given in the call.
        /// </summary>
        protected ParameterAdapter adpParam = new ParameterAdapter();
        protected EmpAdapter adpEmp = new EmpAdapter();
        protected CodeAdapter adpCode = new CodeAdapter();
        protected QueryAdapter adpQuery = new QueryAdapter();
        /// <summary>
        /// Suffix appended to an employee number to form the PARAM key. Fields start fresh on every
        /// request, so Page_Load must set this again before save or delete use it.
        /// </summary>
        protected string sRole = "@dm";
        /// <summary>
        /// Category value for every E_SETUP0 read and write on this page. It is set on every
        /// request from the system query string, or to "System" when that is absent.
        /// </summary>
        protected string sSystem = string.Empty;
        protected string sCompanyQuery = string.Empty;
        protected string sAdminSubQuery = string.Empty;
        protected string sUserProfileQuery = string.Empty;
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs before the access check, so the category is set on every request, including
            // postbacks that reach SaveData or btnDelete_Click.
            if (!string.IsNullOrEmpty(Request.QueryString["system"]))
                sSystem = Request.QueryString["system"].ToString().Trim();
            else
                sSystem = "System";

            // The two login names are compared ignoring case. Anyone else gets the prompt and the
            // whole multiview is hidden.
            if (!LoginSession.EmpNo.Equals("ADMIN", StringComparison.CurrentCultureIgnoreCase) &&
                !LoginSession.EmpNo.Equals("ADMINISTRATOR", StringComparison.CurrentCultureIgnoreCase))
            {
                MsgBox.ErrPrompt(this, "Access Denied.");
                mvAdminSetup.Visible = false;
            }
            else
            {
                if (!string.IsNullOrEmpty(Request.QueryString["role"]))
                {
                    // The role is read again on postbacks too, so save and delete use the same
                    // suffix the grid was bound with. For example, role=officer gives "@fficer",
                    // and any value other than OFFICER or DEANS keeps "@dm".
                    if (Request.QueryString["role"].ToUpper().Trim() == "OFFICER")
                        sRole = "@fficer";
                    else if (Request.QueryString["role"].ToUpper().Trim() == "DEANS")
                        sRole = "@deans";
                }

                // Lists and the grid are filled only on the first request, and only for the eHR
                // application. On postbacks they come back from view state.
                if (LoginSession.EApplication == "eHR")
                    if (!IsPostBack)
                    {
                        // FillDropDownQuery must run before BindData, because BindData turns each
                        // row's query code into its text by looking it up in ddlSubQuery1.
                        FillDDLUserAcQuery();
                        FillDDLCompany();
                        FillDropDownQuery();
                        BindData();
                        mvAdminSetup.ActiveViewIndex = 0;
                        if (!string.IsNullOrEmpty(Request.QueryString["role"]))
                        {
                            // For officer records the company-scope and user-account rows of the
                            // input view are hidden along with lblHigh. BindData hides the
                            // matching grid columns.
                            if (Request.QueryString["role"].ToUpper().Trim() == "OFFICER")
                            {
                                sRole = "@fficer";
                                trAcsCompany.Visible = false;
                                trUserAc.Visible = false;
                                lblHigh.Visible = false;
                            }
                        }
                        // An ERECRUIT category, checked after trimming and uppercasing, hides the
                        // same two input rows but leaves the grid columns visible.
                        if (sSystem.Trim().ToUpper().Equals("ERECRUIT"))
                        { //for eRecruit Setup
                            trUserAc.Visible = false;
                            trAcsCompany.Visible = false;
                        }
                    }
            }
        }

        protected void BindData()
        {
            OpenDB();
            // The filter keeps PARAM values that end with the suffix. With "@dm" the pattern is
            // '%@dm', which matches "E1001@dm" but not "E1001@deans".
            bool bResult = adpParam.OpenTableParameter(ref DbConn, false, "dtParam", sSystem, " PARAM like '%" + sRole + "'");
            CloseDB();
            if (!bResult)
                MsgBox.ErrPrompt(this, adpParam.ErrMsg);
            else
            {
                // The two extra columns are added only when rows exist. An empty table is still
                // bound, so the grid clears.
                if (DbConn.dbDataSet.Tables["dtParam"] != null && DbConn.dbDataSet.Tables["dtParam"].Rows.Count > 0)
                {
                    DataColumn dc = new DataColumn("EMP_NO");
                    DbConn.dbDataSet.Tables["dtParam"].Columns.Add(dc);
                    dc = new DataColumn("EMP_NAME");
                    DbConn.dbDataSet.Tables["dtParam"].Columns.Add(dc);
                    foreach (DataRow row in DbConn.dbDataSet.Tables["dtParam"].Rows)
                    {
                        // Removing the suffix gives back the employee number, so "E1001@dm"
                        // becomes "E1001". The connection is opened and closed around each name
                        // lookup, one round trip per row.
                        row["EMP_NO"] = row["PARAM"].ToString().Replace(sRole,"");
                        OpenDB();
                        row["EMP_NAME"] = adpEmp.GetEmpName(ref DbConn, false, row["EMP_NO"].ToString());
                        CloseDB();
                    }
                    gvAdminList.DataSource = DbConn.dbDataSet.Tables["dtParam"];
                    gvAdminList.DataBind();
                }
                else
                {
                    gvAdminList.DataSource = DbConn.dbDataSet.Tables["dtParam"];
                    gvAdminList.DataBind();
                }

                // lblSubQuery arrives holding a query code and is replaced with the condition text
                // of the ddlSubQuery1 item that has that value. If no item matches, FindByValue
                // returns null and the catch leaves the code as shown.
                foreach (GridViewRow gr in gvAdminList.Rows)
                {
                    Label lblSubQuery = (Label)gr.Cells[1].FindControl("lblSubQuery");
                    try
                    {
                        lblSubQuery.Text = ddlSubQuery1.Items.FindByValue(lblSubQuery.Text.Trim()).Text;
                    }
                    catch
                    {
                        lblSubQuery.Text = lblSubQuery.Text;
                    }
                }
                // Columns 4 and 5 are fixed indexes, so they depend on the column order declared
                // in the page markup.
                if (sRole == "@fficer")
                {
                    gvAdminList.Columns[4].Visible = false;
                    gvAdminList.Columns[5].Visible = false;
                }
            }
        }

        protected void FillDDLUserAcQuery()
        {
            OpenDB();
            IDataReader dr = null;
            // Distinct PQUERY codes, ordered by the smallest ID within each code's group.
            string sqlString = "select CODE from PQUERY group by CODE order by min(ID)";
            bool bRes = DbConn.FillReader(sqlString, false, ref dr);
            // On a failed read the message is shown and the list keeps its earlier items.
            if (!bRes)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            ddlUserAccount.Items.Clear();
            while (dr.Read())
            {
                ddlUserAccount.Items.Add(new ListItem(dr.GetValue(0).ToString().Trim(), dr.GetValue(0).ToString().Trim()));
            }
            dr.Close();
            // The blank first item means nothing is chosen. btnNew_Click resets the list to index
            // 0.
            ddlUserAccount.Items.Insert(0, "");
            CloseDB();
        }

        /// <summary>
        /// Turns the QUERY rows into one readable condition string per CODE. Rows are grouped only
        /// while they are consecutive in ID order, and a new item starts whenever CODE changes.
        /// </summary>
        protected void FillDropDownQuery()
        {
            OpenDB();
            IDataReader dr = null;
            string sqlString = "select CODE,ID,RELATION,FIELD,OP,VALUE,TYPE,STATUS,STATUS2 from QUERY order by ID";
            bool bRes = DbConn.FillReader(sqlString, false, ref dr);
            if (!bRes)
            {
                MsgBox.ErrPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            ddlSubQuery.Items.Clear();
            ddlSubQuery1.Items.Clear();

            string strQuery = string.Empty;
            string code = "";
            while (dr.Read())
            {
                // Each row adds STATUS, FIELD, OP and VALUE, then RELATION and STATUS2, and wraps
                // VALUE in quotes when TYPE is "A". For example, STATUS "(", FIELD "AGE", OP ">",
                // VALUE "30", TYPE "N", RELATION "AND" and STATUS2 empty give " (AGE >30 AND".
                if (code == dr.GetValue(0).ToString().Trim())
                {
                    strQuery += " " + dr.GetValue(7).ToString().Trim();
                    strQuery += dr.GetValue(3).ToString().Trim();
                    strQuery += " " + dr.GetValue(4).ToString().Trim();
                    if (dr.GetValue(6).ToString().Trim() == "A")
                        strQuery += "\'";
                    strQuery += dr.GetValue(5).ToString().Trim();
                    if (dr.GetValue(6).ToString().Trim() == "A")
                        strQuery += "\'";
                    strQuery += " " + dr.GetValue(2).ToString().Trim();
                    strQuery += dr.GetValue(8).ToString().Trim();
                }
                else
                {
                    // A new CODE first stores the text built for the previous code. On the first
                    // row that text is still empty, so nothing is stored.
                    if (!string.IsNullOrEmpty(strQuery))
                    {
                        // ddlSubQuery shows the code and ddlSubQuery1 shows the built text, but
                        // both use the code as value. That lets btnEdit_Click select both by the
                        // same code.
                        ddlSubQuery.Items.Add(new ListItem(code, code));
                        ddlSubQuery1.Items.Add(new ListItem(strQuery, code));
                    }
                    strQuery = " " + dr.GetValue(7).ToString().Trim();
                    strQuery += dr.GetValue(3).ToString().Trim();
                    strQuery += " " + dr.GetValue(4).ToString().Trim();
                    if (dr.GetValue(6).ToString().Trim() == "A")
                        strQuery += "\'";
                    strQuery += dr.GetValue(5).ToString().Trim();
                    if (dr.GetValue(6).ToString().Trim() == "A")
                        strQuery += "\'";
                    strQuery += " " + dr.GetValue(2).ToString().Trim();
                    strQuery += dr.GetValue(8).ToString().Trim();
                }
                // The trimmed code is kept for comparison with the next row.
                code = dr.GetValue(0).ToString().Trim();
            }
            dr.Close();
            // The last group has no following row to trigger storing it, so it is added here.
            if (!string.IsNullOrEmpty(strQuery))
            {
                ddlSubQuery.Items.Add(new ListItem(code, code));
                ddlSubQuery1.Items.Add(new ListItem(strQuery, code));
            }
            // Inserting a blank item at index 0 in both lists keeps them the same length, so index
            // 0 means no query in each.
            ddlSubQuery.Items.Insert(0, "");
            ddlSubQuery1.Items.Insert(0, "");
            CloseDB();
        }

        protected void FillDDLCompany()
        {
            OpenDB();
            // The same company table feeds the repeater of scope checkboxes and the company filter
            // list. It is called with a null filter.
            bool bResult = adpCode.GetCodeLinkByEmployee(ref DbConn, "dtCompany", "COM", null, "COMPANY_CODE");
            CloseDB();
            if (!bResult)
                MsgBox.ErrPrompt(this, adpCode.ErrMsg);
            else
            {
                rptCompanyList.DataSource = DbConn.dbDataSet.Tables["dtCompany"];
                rptCompanyList.DataBind();
                ddlCompany.Items.Clear();
                foreach (DataRow dr in DbConn.dbDataSet.Tables["dtCompany"].Rows)
                {
                    ddlCompany.Items.Add(new ListItem(dr["CODE_DESC"].ToString().TrimEnd(), dr["CODE"].ToString().TrimEnd()));
                }
                ddlCompany.Items.Insert(0, "");
            }
        }

        protected void FillDDLDepartment()
        {
            // Defaults to the DEP code key and the DEPARTMENT_CODE field. A department mapping in
            // the login session replaces both, and its description renames the department caption.
            string strKeyMap = "DEP";
            string strFieldMap = "DEPARTMENT_CODE";
            if (!string.IsNullOrEmpty(LoginSession.DeptMapKey))
            {
                strKeyMap = LoginSession.DeptMapKey;
                strFieldMap = LoginSession.DeptMapField;
            }
            if (!string.IsNullOrEmpty(LoginSession.DeptMapDesc))
                lblDepartment.Text = LoginSession.DeptMapDesc;
            OpenDB();
            // A selected company limits the departments to that company, with single quotes
            // doubled for the SQL literal, so A'B becomes 'A''B'. An empty selection passes an
            // empty filter.
            bool bResult = adpCode.GetCodeLinkByEmployee(ref DbConn, "dtDep", strKeyMap, string.IsNullOrEmpty(ddlCompany.SelectedValue) ? "" : "COMPANY_CODE='" + ddlCompany.SelectedValue.Replace("'", "''") + "'", strFieldMap);
            CloseDB();
            if (!bResult)
                MsgBox.ErrPrompt(this, adpCode.ErrMsg);
            else
            {
                ddlDepartment.Items.Clear();
                foreach (DataRow dr in DbConn.dbDataSet.Tables["dtDep"].Rows)
                {
                    ddlDepartment.Items.Add(new ListItem(dr["CODE_DESC"].ToString().TrimEnd(), dr["CODE"].ToString().TrimEnd()));
                }
                ddlDepartment.Items.Insert(0, "");
            }
        }

        /// <summary>
        /// Loads employees for the current department and company selections, ordered by number and
        /// shown as "name[number]". No blank item is inserted, so the first employee is selected
        /// and BindEmpInfo reads it.
        /// </summary>
        protected void FillDropDownEmp()
        {
            OpenDB();
            EmpAdapter.Parameter param = new EmpAdapter.Parameter();
            param.Query.DeptCode = ddlDepartment.SelectedValue;
            param.Query.CompCode = ddlCompany.SelectedValue;
            param.OrderBy = EmpAdapter.OrderBy.ByEmpNo;
            bool bResult = adpEmp.Open(ref DbConn, "dtEmp", param);
            CloseDB();
            if (!bResult)
                MsgBox.ErrPrompt(this, adpEmp.ErrMsg);
            else
            {
                ddlEmpList.Items.Clear();
                foreach (DataRow dr in DbConn.dbDataSet.Tables["dtEmp"].Rows)
                {
                    ddlEmpList.Items.Add(new ListItem(dr["EMP_NAME"].ToString().TrimEnd() + "[" + dr["EMP_NO"].ToString().TrimEnd() + "]", dr["EMP_NO"].ToString().TrimEnd()));
                }
            }
        }

        protected void BindEmpInfo()
        {
            string[] strArr = null;
            OpenDB();
            // Both sides are uppercased so the key matches without regard to case. For example,
            // employee e1001 with "@dm" searches for 'E1001@DM'.
            bool bResult = adpParam.OpenTableParameter(ref DbConn, false, "dtParam", sSystem, " upper(PARAM) = '" + (ddlEmpList.SelectedValue + sRole).Replace("'", "''").ToUpper() + "'");
            CloseDB();
            if (!bResult)
                MsgBox.ErrPrompt(this, adpParam.ErrMsg);
            else
            {
                if (DbConn.dbDataSet.Tables["dtParam"].Rows.Count > 0)
                {
                    // VALUE holds the company codes separated by commas, such as "C01,C02". With
                    // no matching row strArr stays null and every checkbox ends up unchecked.
                    string strAry = DbConn.dbDataSet.Tables["dtParam"].Rows[0]["VALUE"].ToString().Trim();
                    strArr = strAry.Split(',');
                }
                foreach (RepeaterItem item in rptCompanyList.Items)
                {
                    CheckBox ck = (CheckBox)item.FindControl("chkSelect");
                    Label lblCom = (Label)item.FindControl("valComCode");
                    bool ckResult = false;
                    if (strArr != null)
                    {
                        for (int i = 0; i < strArr.Length; i++)
                        {
                            // The repeater label is trimmed and uppercased, while each split part
                            // is only uppercased.
                            if (lblCom.Text.ToUpper().Trim() == strArr[i].ToUpper())
                            {
                                ck.Checked = true;
                                ckResult = true;
                                break;
                            }
                        }
                    }
                    // Boxes with no match are unchecked explicitly, because the repeater keeps
                    // check states from earlier postbacks.
                    if (!ckResult)
                        ck.Checked = false;
                }
            }
        }

        /// <summary>
        /// Collects the category, query code, user-account code and checked company codes as named
        /// parameters. It then runs a single insert or update through FillReader.
        /// </summary>
        protected void SaveData()
        {
            IDataReader dr = null;
            string sqlString = null;
            string para_value = null;
            OpenDB();

            Dictionary<string, object> sqlParams = new Dictionary<string, object>();
            sqlParams.Add(DbConn.GetParamSyntax() + "CATEGORY", sSystem);
            sqlParams.Add(DbConn.GetParamSyntax() + "MEMO", ddlSubQuery.SelectedValue);
            sqlParams.Add(DbConn.GetParamSyntax() + "DESCR", ddlUserAccount.SelectedValue);

            foreach (RepeaterItem item in rptCompanyList.Items)
            {
                CheckBox ck = (CheckBox)item.FindControl("chkSelect");
                Label lblCom = (Label)item.FindControl("valComCode");
                if (ck.Checked)
                {
                    // Checked codes are joined with commas, so C01 and C03 give "C01,C03". If
                    // nothing is checked, para_value stays null.
                    if (string.IsNullOrEmpty(para_value))
                        para_value += lblCom.Text;
                    else
                        para_value = para_value + "," + lblCom.Text;
                }
            }
            sqlParams.Add(DbConn.GetParamSyntax() + "VALUE", para_value);

            // btnNew_Click enables the company list and btnEdit_Click disables it. This flag
            // therefore chooses between inserting a new key and updating the key kept in hidEmpNo.
            if (ddlCompany.Enabled)
            {
                sqlString = "insert into E_SETUP0 (PARAM,MEMO,VALUE,CATEGORY,DESCR) values ("
                                               + DbConn.GetParamSyntax() + "PARAM,"
                                               + DbConn.GetParamSyntax() + "MEMO,"
                                               + DbConn.GetParamSyntax() + "VALUE, "
                                               + DbConn.GetParamSyntax() + "CATEGORY, "
                                               +DbConn.GetParamSyntax() + "DESCR);";
                // The new key is the chosen employee number plus the suffix, for example
                // "E1001@dm".
                sqlParams.Add(DbConn.GetParamSyntax() + "PARAM", ddlEmpList.SelectedValue + sRole);
            }
            else
            {
                sqlString = "update E_SETUP0 set VALUE=" + DbConn.GetParamSyntax() + "VALUE "
                                               + ",MEMO=" + DbConn.GetParamSyntax() + "MEMO "
                                               + ",DESCR=" + DbConn.GetParamSyntax() + "DESCR "
                                               + " where PARAM=" + DbConn.GetParamSyntax() + "PARAM"
                                               + " and CATEGORY=" + DbConn.GetParamSyntax() + "CATEGORY;";
                // The update uses the employee number captured in hidEmpNo at edit time, because
                // ddlEmpList is disabled during an edit.
                sqlParams.Add(DbConn.GetParamSyntax() + "PARAM", hidEmpNo.Value.Trim()+sRole);
            }
            bool bRes = DbConn.FillReader(sqlString, false, ref dr, sqlParams);
            if (!bRes)
            {
                // On failure the message is shown and the page stays on the input view.
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }
            CloseDB();
            // The grid is rebound from the table before switching back to the list view.
            BindData();
            mvAdminSetup.ActiveViewIndex = 0;
        }

        /// <summary>
        /// Copies the header box's state into every row's checkbox and restyles the rows. Checked
        /// rows get the selected style, and the others alternate, with even indexes getting
        /// Grid-AlternatingRow.
        /// </summary>
        protected void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (GridViewRow gr in gvAdminList.Rows)
            {
                CheckBox chkSelect = (CheckBox)gr.Cells[0].FindControl("chkSelect");
                chkSelect.Checked = ((CheckBox)sender).Checked;
                if (chkSelect.Checked)
                {
                    gr.CssClass = "Grid-SelectedRow";
                }
                else
                {
                    if (gr.RowIndex % 2 == 0)
                        gr.CssClass = "Grid-AlternatingRow";
                    else
                        gr.CssClass = "Grid-Row";
                }
            }
        }

        /// <summary>
        /// All rows are restyled from their current checks, not only the row that raised the event.
        /// </summary>
        protected void chkSelect_CheckedChanged(object sender, EventArgs e)
        {
            foreach (GridViewRow gr in gvAdminList.Rows)
            {
                CheckBox chkSelect = (CheckBox)gr.Cells[0].FindControl("chkSelect");
                if (chkSelect.Checked)
                {
                    gr.CssClass = "Grid-SelectedRow";
                }
                else
                {
                    if (gr.RowIndex % 2 == 0)
                        gr.CssClass = "Grid-AlternatingRow";
                    else
                        gr.CssClass = "Grid-Row";
                }
            }
        }

        /// <summary>
        /// Uses only the first checked row. It copies that row's labels into hidden fields so
        /// SaveData can find the key on a later postback, then loads the employee profile to get
        /// the company and department.
        /// </summary>
        protected void btnEdit_Click(object sender, EventArgs e)
        {
            bool bSelected = false;
            foreach (GridViewRow gr in gvAdminList.Rows)
            {
                Label lblEmpNo = (Label)gr.Cells[1].FindControl("lblEmpNo");
                Label lblCompanyCode = (Label)gr.Cells[1].FindControl("lblCompanyCode");
                Label lblUserAccount = (Label)gr.Cells[1].FindControl("lblUserAccount");
                Label lblSubQuery = (Label)gr.Cells[1].FindControl("valSubQuery");
                CheckBox chkSelect = (CheckBox)gr.Cells[1].FindControl("chkSelect");
                if (chkSelect.Checked)
                {
                    hidEmpNo.Value = lblEmpNo.Text.Trim();
                    hidCompanyCode.Value = lblCompanyCode.Text.Trim();
                    hidUserAccount.Value = lblUserAccount.Text.Trim();
                    hidSubQuery.Value = lblSubQuery.Text.Trim();
                    bSelected = true;
                    break;
                }
            }
            if (!bSelected)
                MsgBox.MsgPrompt(this, "Please select the record first.");
            else
            {
                OpenDB();
                bool bRes = adpEmp.OpenTableEmpProfile(ref DbConn, false, "dtEmp", hidEmpNo.Value);
                CloseDB();
                if (!bRes)
                    MsgBox.ErrPrompt(this, adpEmp.ErrMsg);
                else
                {
                    try
                    {
                        // Setting a value that is not in the list throws. The catch then falls
                        // back to the blank items and asks for a new choice.
                        ddlSubQuery.SelectedValue = hidSubQuery.Value;
                        ddlSubQuery1.SelectedValue = hidSubQuery.Value;
                    }
                    catch
                    {
                        ddlSubQuery.SelectedIndex = 0;
                        ddlSubQuery1.SelectedIndex = 0;
                        MsgBox.ErrPrompt(this.Page, "Your value dose not match with query item. Please choose correct one and save.");
                    }
                    // Shows the condition text of whichever query ended up selected.
                    txtQuery.Text = ddlSubQuery1.SelectedItem.Text.Trim(); 
                    ddlUserAccount.SelectedValue = hidUserAccount.Value;
                    // The order matters: company must be set before FillDDLDepartment filters by
                    // it, and department before FillDropDownEmp, so that the employee list
                    // contains hidEmpNo.
                    ddlCompany.SelectedValue = DbConn.dbDataSet.Tables["dtEmp"].Rows[0]["COMPANY_CODE"].ToString().Trim();
                    FillDDLDepartment();
                    ddlDepartment.SelectedValue = DbConn.dbDataSet.Tables["dtEmp"].Rows[0]["DEPARTMENT_CODE"].ToString().Trim();
                    FillDropDownEmp();
                    ddlEmpList.SelectedValue = hidEmpNo.Value;
                    // Checks the company boxes from the stored VALUE of this key.
                    BindEmpInfo();
                    ddlDepartment.Enabled = false;
                    // A disabled company list marks the form as an edit for SaveData.
                    ddlCompany.Enabled = false;
                    ddlEmpList.Enabled = false;
                    mvAdminSetup.ActiveViewIndex = 1;
                }
            }
        }

        protected void btnNew_Click(object sender, EventArgs e)
        {
            // Rebuilds the cascade from the current company selection and enables all three lists,
            // which makes SaveData insert.
            mvAdminSetup.ActiveViewIndex = 1;
            FillDDLDepartment();
            FillDropDownEmp();
            BindEmpInfo();
            ddlCompany.Enabled = true;
            ddlDepartment.Enabled = true;
            ddlEmpList.Enabled = true;
            // Resets the query and user-account lists to their blank first items. The company
            // checkboxes reflect whichever employee BindEmpInfo loaded first.
            ddlSubQuery.SelectedIndex = 0;
            ddlUserAccount.SelectedIndex = 0;
            txtQuery.Text = "";
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            SaveData();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            // Deletes one E_SETUP0 record for each checked row, all on one open connection. The
            // first failure shows its message and stops, and rows already deleted stay deleted.
            IDataReader dr = null;
            string sqlString = null;
            string sqlWhere = string.Empty;
            OpenDB();
            foreach (GridViewRow gr in gvAdminList.Rows)
            {
                Label lblEmpNo = (Label)gr.Cells[1].FindControl("lblEmpNo");
                Label lblCompanyCode = (Label)gr.Cells[1].FindControl("lblCompanyCode");
                Label lblSubQuery = (Label)gr.Cells[1].FindControl("valSubQuery");
                Label lblUserAccount = (Label)gr.Cells[1].FindControl("lblUserAccount");
                CheckBox chkSelect = (CheckBox)gr.Cells[1].FindControl("chkSelect");
                if (chkSelect.Checked)
                {
                    Dictionary<string, object> sqlParams = new Dictionary<string, object>();
                    sqlParams.Add(DbConn.GetParamSyntax() + "PARAM", lblEmpNo.Text.Trim()+sRole);
                    sqlParams.Add(DbConn.GetParamSyntax() + "CATEGORY", sSystem);
                    // The base filter always has a where clause, so each later condition is added
                    // with "and". MEMO, DESCR and VALUE are matched only when the row's label is
                    // not empty.
                    sqlWhere = " where PARAM=" + DbConn.ParamSyntax + "PARAM and CATEGORY=" + DbConn.ParamSyntax + "CATEGORY";
                    if (!string.IsNullOrEmpty(lblSubQuery.Text.Trim()))
                    {
                        if (sqlWhere.Contains("where"))
                            sqlWhere = sqlWhere + " and";
                        else
                            sqlWhere = sqlWhere + " where";
                        sqlWhere = sqlWhere + " MEMO = " + DbConn.ParamSyntax + "MEMO";
                        sqlParams.Add(DbConn.GetParamSyntax() + "MEMO", lblSubQuery.Text);
                    }
                    if (!string.IsNullOrEmpty(lblUserAccount.Text.Trim()))
                    {
                        if (sqlWhere.Contains("where"))
                            sqlWhere = sqlWhere + " and";
                        else
                            sqlWhere = sqlWhere + " where";
                        sqlWhere = sqlWhere + " DESCR = " + DbConn.ParamSyntax + "DESCR";
                        sqlParams.Add(DbConn.GetParamSyntax() + "DESCR", lblUserAccount.Text);
                    }
                    if (!string.IsNullOrEmpty(lblCompanyCode.Text.Trim()))
                    {
                        if (sqlWhere.Contains("where"))
                            sqlWhere = sqlWhere + " and";
                        else
                            sqlWhere = sqlWhere + " where";
                        // The row's company label text is compared with the stored VALUE as one
                        // whole string.
                        sqlWhere = sqlWhere + " VALUE = " + DbConn.ParamSyntax + "VALUE";
                        sqlParams.Add(DbConn.GetParamSyntax() + "VALUE", lblCompanyCode.Text);
                    }
                    sqlString = "delete from E_SETUP0" + sqlWhere;
                    bool bRes = DbConn.FillReader(sqlString, false, ref dr, sqlParams);
                    if (!bRes)
                    {
                        MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                        CloseDB();
                        return;
                    }
                }
            }
            // The grid is rebound only after every checked row has been processed.
            CloseDB();
            BindData();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // Returns to the list without saving, leaving the input controls and hidden fields as
            // they were.
            mvAdminSetup.ActiveViewIndex = 0;
        }

        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each selection change reruns the steps below it in the cascade, so the lists and
            // company checkboxes follow the new parent choice.
            FillDDLDepartment();
            FillDropDownEmp();
            BindEmpInfo();
        }

        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new department changes the employee list and therefore the selected employee, so
            // the checkboxes are reloaded too.
            FillDropDownEmp();
            BindEmpInfo();
        }

        protected void ddlEmpList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the checkboxes depend on the employee, so they are the only thing reloaded.
            BindEmpInfo();
        }
    }
}
