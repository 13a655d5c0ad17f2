/*
 * Runs a page that lists employees with their benefit scheme and lets the user change one
 * employee's scheme in a grid. The connection is opened around every request. The first load
 * optionally enlarges the page size, fills the department list, preselects the session's default
 * search field and binds. Data is filtered by department in the employee query, then by a search
 * field and text in memory through a DataView, and is paged by custPager. Editing, cancelling,
 * paging, department changes and searches all rebind through BindData.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Business;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.eClaim
{
    using Lorrerex.eSolution.eClaim.Core;
    public class UserSetting : FrontEndBasePage
    {
        private const string VsBenefitScheme = "VsBenefitScheme";
        /// <summary>
        /// Holds the employee table for the current request only. BindData replaces it, with the
        /// filtered copy when a search applies.
        /// </summary>
        private DataTable dtEmployee = null;

        protected HtmlForm form1;
        protected ucPageNavigation ucPageNavigation1;
        protected HtmlGenericControl divTop;
        protected DropDownList ddlDepartment;
        protected TextBox txtFilter;
        protected DropDownList ddlSearch;
        protected TextBox txtSearch;
        protected Button btnSearch;
        protected GridView gvUserSetting;
        protected Pager custPager;

        /// <summary>
        /// The caller must already have DbConn open, because the getter uses it without opening it.
        /// The first read returns the table as fetched, and ViewState keeps a trimmed copy that
        /// later reads return.
        /// </summary>
        public DataTable DtBen
        {
            get
            {
                if (ViewState[VsBenefitScheme] != null)
                {
                    return (DataTable)ViewState[VsBenefitScheme];
                }

                DropDownListDataManager manager = new DropDownListDataManager();
                DataTable dtBen = manager.GetDropDownListCat(ref DbConn, "BEN2").ToTable();

                ViewState.Add(VsBenefitScheme, Helper.TrimDt(dtBen));
                return dtBen;
            }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            OpenDB();

            if (!IsPostBack)
            {
                if (EClaimSession.IsValrobex)
                {
                    // When EClaimSession.IsValrobex is set, the first load shows 500 rows per
                    // page.
                    custPager.PageSize = 500;
                }

                FillDdlCode();

                // The default search field is matched against the dropdown's item text, not its
                // value, and applies only if such an item exists.
                if (!string.IsNullOrEmpty(EClaimSession.SearchDefault))
                {
                    if (ddlSearch.Items.FindByText(EClaimSession.SearchDefault) != null)
                    {
                        ddlSearch.ClearSelection();
                        ddlSearch.Items.FindByText(EClaimSession.SearchDefault).Selected = true;
                    }
                }

                BindData();
            }

            CloseDB();
        }

        private void FillDdlCode()
        {
            DropDownListDataManager manager = new DropDownListDataManager();
            DataView dtDepartment = manager.GetDropDownListCat(ref DbConn, "DEP");

            ddlDepartment.DataSource = dtDepartment;
            ddlDepartment.DataBind();
            // The "- ALL -" entry has an empty value, which BindData passes on as "no department
            // filter".
            ddlDepartment.Items.Insert(0, new ListItem("- ALL -", ""));
        }

        protected void gvUserSetting_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvUserSetting.EditIndex = e.NewEditIndex;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvUserSetting_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView row = (DataRowView)e.Row.DataItem;

                // Cell 0's first control is the update link. While a row is being edited, it shows
                // only on that row.
                LinkButton btnUpdate = (LinkButton)e.Row.Cells[0].Controls[0];

                if (gvUserSetting.EditIndex > -1)
                {
                    btnUpdate.Visible = gvUserSetting.EditIndex == e.Row.RowIndex;
                }

                if (row != null)
                {
                    DropDownList ddlBenefitScheme = (DropDownList)e.Row.Cells[4].FindControl("ddlBenefitScheme");
                    if (ddlBenefitScheme != null)
                    {
                        ControlUtil.SelectByValue(ddlBenefitScheme, row["BENEFIT_SCHEME"].ToString().Trim());
                    }
                }
            }
        }

        protected void gvUserSetting_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvUserSetting.EditIndex = -1;
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void gvUserSetting_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = gvUserSetting.Rows[e.RowIndex];
            string sEmpNo = gvUserSetting.DataKeys[e.RowIndex].Values[0].ToString();

            OpenDB();
            if (!string.IsNullOrEmpty(sEmpNo))
            {
                // The scheme dropdown is taken as control 1 of cell 4, so this depends on the
                // order of controls in the column's template.
                string sBenifitScheme = ((DropDownList)row.Cells[4].Controls[1]).SelectedValue.Trim();
                BenefitSchemeAdapter adapter = new BenefitSchemeAdapter();
                EmpBenfitSchemeItem item = new EmpBenfitSchemeItem { sEmpNo = sEmpNo, sBenefitScheme = sBenifitScheme };
                // An empty employee number skips the save but still leaves edit mode and rebinds.
                if (!adapter.UpdateEmpBenefitScheme(ref DbConn, item))
                {
                    MsgBox.MsgPrompt(Page, "Error Caught : Update Record.");
                    // After a failed update, the row stays in edit mode and the handler returns
                    // without rebinding.
                    CloseDB();
                    return;
                }
            }

            gvUserSetting.EditIndex = -1;
            BindData();
            CloseDB();
        }

        protected void gvUserSetting_RowDeleting(object sender, GridViewDeleteEventArgs e) { }

        private void BindData()
        {
            // Although named empNo, this variable holds the selected department value. An empty
            // value asks GetAllEmployee for every department.
            string empNo = !string.IsNullOrEmpty(ddlDepartment.SelectedValue.Trim())
                              ? ddlDepartment.SelectedValue.Trim()
                              : string.Empty;

            ClmEmployeeAdapter empAdapter = new ClmEmployeeAdapter();
            dtEmployee = empAdapter.GetAllEmployee(ref DbConn, empNo, LoginSession.LoginDate.ToDateTime(), LoginSession.EmpNo);

            // The search applies only when both a search field and text are given. For example,
            // field NAME with text "ab%" builds the filter "NAME like '%ab[%]%'".
            if (!string.IsNullOrEmpty(ddlSearch.SelectedValue) && !string.IsNullOrEmpty(txtSearch.Text.Trim()) && dtEmployee != null)
            {
                DataView dv = new DataView(dtEmployee);
                dv.RowFilter = ddlSearch.SelectedValue + " like '%" + EscapeLikeValue(txtSearch.Text.Trim()) + "%'";
                dtEmployee = dv.ToTable();
            }

            // The pager receives the filtered table before the grid is bound.
            custPager.SetPager(dtEmployee, null, gvUserSetting);

            gvUserSetting.DataSource = Helper.TrimDt(dtEmployee);
            gvUserSetting.DataBind();
        }

        /// <summary>
        /// Escapes a value for a DataView LIKE filter. The characters [, ], * and % are wrapped in
        /// brackets, and a single quote is doubled, so "50%" becomes "50[%]" and "O'Neil" becomes
        /// "O''Neil".
        /// </summary>
        private static string EscapeLikeValue(string value)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                if (ch == '[' || ch == ']' || ch == '*' || ch == '%')
                {
                    sb.Append('[').Append(ch).Append(']');
                }
                else if (ch == '\'')
                {
                    sb.Append("''");
                }
                else
                {
                    sb.Append(ch);
                }
            }

            return sb.ToString();
        }

        protected void CustPagerPageChanged(object sender, CustomPageChangeArgs e)
        {
            gvUserSetting.PageSize = e.CurrentPageSize;
            custPager.PageSize = e.CurrentPageSize;
            // The pager's page numbers start at 1, while the grid's page index starts at 0. Page 3
            // becomes index 2, and any number below 1 becomes 0.
            gvUserSetting.PageIndex = e.CurrentPageNumber < 1 ? 0 : e.CurrentPageNumber - 1;
            OpenDB();
            BindData();
            CloseDB();
        }

        /// <summary>
        /// The grid rebinds with the new department and the current search, and the grid's page
        /// index is left unchanged.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
    }
}
