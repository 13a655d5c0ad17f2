/*
 * Employee lookup popup. Page_Load records the opener element ids ("lookcode", "lookvalue"), the
 * search mode and the access level, then binds the grid on the first load; BindData runs the
 * employee search with the text boxes and an optional filter clause from the filter lists.
 * Clicking a name raises ItemCommand, which writes the code and name back into the opener window
 * through a startup script that also closes the popup. sMode and sAccess are plain fields, so
 * Page_Load sets them again on every request before the event handlers use them.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text.RegularExpressions;


using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;

using System.Web.Services;

using AjaxPro;

namespace Lorrerex.eSolution.Tool
{
    public partial class EmployeeSearch : BasePage
    {
        /// <summary>
        /// The adapter is kept for the whole request so that BindData can read its ErrMsg after a
        /// failed search.
        /// </summary>
        EmpAdapter adpEmployee = new EmpAdapter();
        string sMode = string.Empty;
        string sAccess = string.Empty;


        /// <summary>
        /// Index of the grid column that is made visible when aliases are in use.
        /// </summary>
        private int iEmp_AliasCol = 4;

        /// <summary>
        /// ItemCommand is wired before base.OnInit runs, so row clicks reach
        /// grdEmployees_ItemCommand.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //Required for Designer support.
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.grdEmployees.ItemCommand += new DataGridCommandEventHandler(this.grdEmployees_ItemCommand);
        }


        protected void Page_Load(object sender, EventArgs e)
        {
            // Encode mode HTML-encodes the literal text on output, since the ids come straight
            // from the request.
            litCode.Mode = LiteralMode.Encode;
            litValue.Mode = LiteralMode.Encode;

            if (!IsPostBack)
            {
                // Request[...] looks in the query string, form, cookies and server variables, in
                // that order.
                if (Request["lookcode"] != null)
                    litCode.Text = Request["lookcode"].ToString();
                if (Request["lookvalue"] != null)
                    litValue.Text = Request["lookvalue"].ToString();

                if (Request["mode"] != null)
                    sMode = Request["mode"].ToString();

                if (Request["access"] != null)
                    sAccess = Request["access"].ToString();


                // The first bind uses sAccess as given in the request; the EHRAccess fallback
                // below is applied after this call.
                BindData();


                if (eAppraisalUtil.GetTokenValue("EmpAliasUsed") == "1")
                {
                    LoginToken lt = (LoginToken)Session["LoginToken"];
                    if (lt.EApplication.ToLower().Equals("eappraisal"))
                    {
                        grdEmployees.Columns[iEmp_AliasCol].Visible = true;
                    }
                }


                
                if (string.IsNullOrEmpty(sAccess.Trim()) && LoginSession.EApplication.ToUpper() == "EHR")
                {
                    sAccess = LoginSession.EHRAccess;
                }

                // The filter row is shown for "EHR" unless the access level is "EMP".
                if (LoginSession.EApplication.ToUpper() == "EHR" && !sAccess.ToUpper().Trim().Equals("EMP"))
                {
                    trAdvancedSearch.Visible = true;
                }


            }
            else
            {
                // Fields do not survive postbacks, so the mode is read again. Unless the mode is
                // "ALL", "EHR" sessions take access from EHRAccess; with "ALL", sAccess stays
                // empty.
                if (Request["mode"] != null)
                    sMode = Request["mode"].ToString();

                if ((Request["mode"] ?? string.Empty).ToUpper() != "ALL")
                {
                    if (LoginSession.EApplication.ToUpper() == "EHR")
                        sAccess = LoginSession.EHRAccess;
                }
            }
        }

        private void BindData()
        {
            bool blnExists;

            string sqlFilter = BuildSearchString();

            //openning db
            base.OpenDB();

            // The first load searches with null employee number, IC number and name and a false
            // flag; postbacks pass the trimmed text boxes and true.
            if (!IsPostBack) //first time
            {
                blnExists = adpEmployee.OpenTableEmpBySearch(ref DbConn, false, "dtAplEmployeeInfo", false, LoginSession.EmpNo, null, null, null, sMode, LoginSession.GroupID, sAccess, ((LoginToken)Session["LoginToken"]), eHRUtil.GetTokenValue("CompanyCode"), eHRUtil.GetTokenValue("AdminQuery"),eHRUtil.GetTokenValue("UserACQuery"),"", sqlFilter);
            }
            else
            {
                blnExists = adpEmployee.OpenTableEmpBySearch(ref DbConn, false, "dtAplEmployeeInfo", true, LoginSession.EmpNo, txtEmpNo.Text.Trim(), txtICNo.Text.Trim(), txtFirstName.Text.Trim(), sMode, LoginSession.GroupID, sAccess, ((LoginToken)Session["LoginToken"]), eHRUtil.GetTokenValue("CompanyCode"), eHRUtil.GetTokenValue("AdminQuery"),eHRUtil.GetTokenValue("UserACQuery"),"", sqlFilter);
            }
            // On failure the adapter's error is shown and the grid keeps its previous data.
            if (blnExists == false)
            {
                MsgBox.ErrPrompt(this.Page, (adpEmployee as BaseAdapter).ErrMsg);
                //closing db
                base.CloseDB();
                return;
            }

            // PageCount still reflects the previous binding; for example, with 2 pages and index 2
            // the index is reset to 0 before the new data is bound.
            if (grdEmployees.CurrentPageIndex >= grdEmployees.PageCount)
                grdEmployees.CurrentPageIndex = 0;
            grdEmployees.DataSource = DbConn.dbDataSet.Tables["dtAplEmployeeInfo"];
            grdEmployees.DataBind();

            //closing db
            base.CloseDB();
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // A new search always starts at the first page.
            grdEmployees.CurrentPageIndex = 0;
            BindData();
        }

        private void grdEmployees_ItemCommand(object source, DataGridCommandEventArgs e)
        {
            string sEmpNo;
            string sDescription;
            LinkButton lnkFullName;

            if (e.CommandName == "Click")
            {
                // The clicked row's data key is taken as the employee number, and the link text as
                // the description.
                sEmpNo = Convert.ToString(grdEmployees.DataKeys[e.Item.ItemIndex]).Trim();

                lnkFullName = e.Item.FindControl("lnkFullName") as LinkButton;
                sDescription = lnkFullName.Text;

                CodeEventArgs ce = new CodeEventArgs(sEmpNo, sDescription);
                OnEditDef(this, ce);

                // Read from the query string only, unlike Page_Load, which uses the whole Request
                // collection.
                sMode = Request.QueryString["mode"];
                // When an "EHRToken" session exists and the mode is not "ALL", the chosen employee
                // becomes the current one; the name is HTML-encoded before it is stored.
                if (this.Session["EHRToken"] != null && sMode != "ALL")
                {
                    eHRUtil.SetTokenValue("CurrentEmpNo", sEmpNo);
                    eHRUtil.SetTokenValue("CurrentEmpName", Server.HtmlEncode(sDescription));
                }

                return;
            }
            
        }
        protected void grdEmployees_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataRowView drv = e.Item.DataItem as DataRowView;

            }
        }

        /// <summary>
        /// Sorting only re-runs BindData with the current search inputs.
        /// </summary>
        protected void grdEmployees_SortCommand(object source, DataGridSortCommandEventArgs e)
        {
            BindData();
            return;
        }

        protected void grdEmployees_PageIndexChanged(object source, DataGridPageChangedEventArgs e)
        {
            // BindData checks the index against PageCount again before binding.
            grdEmployees.CurrentPageIndex = e.NewPageIndex;
            if (grdEmployees.CurrentPageIndex >= grdEmployees.PageCount)
                grdEmployees.CurrentPageIndex = 0;
            BindData();
            return;
        }
        /// <summary>
        /// The key "select" makes the script register at most once per request. Element ids and
        /// values are escaped with JavaScriptStringEncode. Only fields whose target id was supplied
        /// are written, and nothing runs if the opener window is gone.
        /// </summary>
        protected void OnEditDef(object sender, CodeEventArgs e)
        {
            if (!Page.ClientScript.IsStartupScriptRegistered("select"))
            {
                string jScript = "<script language=JavaScript>\n";
                jScript += "if (window.opener && !window.opener.closed) {\n";
                if (litCode.Text != string.Empty)
                {
                    jScript += "    window.opener.document.getElementById('" + HttpUtility.JavaScriptStringEncode(litCode.Text) + "').value = '" + HttpUtility.JavaScriptStringEncode(e.code) + "';\n";
                }
                if (litValue.Text != string.Empty)
                {
                    jScript += "    window.opener.document.getElementById('" + HttpUtility.JavaScriptStringEncode(litValue.Text) + "').value = '" + HttpUtility.JavaScriptStringEncode(e.description) + "';\n";
                }
                jScript += "    window.close();\n";
                jScript += " }";
                jScript += " </script>";
                Page.RegisterStartupScript("select", jScript);
            }
        }


        /// <summary>
        /// Returns the emp_name column. Only for "eappraisal" sessions with "EmpAliasUsed" set to
        /// "1" and a non-empty EMP_ALIAS column is the alias returned instead; for example, alias
        /// "AB" replaces the name, while an empty alias keeps it.
        /// </summary>
        public string EmpNameOrAlias(object obj)
        {
            DataRowView drv = (DataRowView)obj;
            string empNameOrAlias = drv.Row.ItemArray.GetValue(drv.Row.Table.Columns.IndexOf("emp_name")).ToString();

            LoginToken lt = (LoginToken)Session["LoginToken"];
            switch (lt.EApplication.ToLower())
            {
                case "eappraisal":
                    if (obj != null)
                    {
                        if (eAppraisalUtil.GetTokenValue("EmpAliasUsed") == "1")
                        {
                            if (drv.Row.Table.Columns.Contains("EMP_ALIAS"))
                            {
                                int iEmpAliasPosition = drv.Row.Table.Columns.IndexOf("EMP_ALIAS");

                                string sEmpAlias = drv.Row.ItemArray.GetValue(iEmpAliasPosition).ToString();

                                if (!string.IsNullOrEmpty(sEmpAlias))
                                {
                                    empNameOrAlias = sEmpAlias;
                                }
                            }
                        }
                    }
                    break;

                default:
                    break;
            }
            return empNameOrAlias;
        }

        /// <summary>
        /// Changing the filter column reloads the value list before searching, so the filter value
        /// matches the new column.
        /// </summary>
        protected void ddlFilterBy_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            base.OpenDB();
            FillDDLFilter(ref DbConn);
            base.CloseDB();

            this.btnSearch_Click(null, null);
        }
        protected void ddlFilter_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.btnSearch_Click(null, null);
        }

        /// <summary>
        /// The column name is used only if it matches ^[A-Za-z0-9_]+$, and quotes in the value are
        /// doubled. For example, "DEPARTMENT_CODE" with value "D'1" gives EMPLOYEE.DEPARTMENT_CODE
        /// = 'D''1'. An empty selection gives an empty string.
        /// </summary>
        private string BuildSearchString()
        {
            string sqlFilter = "";
            if (!string.IsNullOrEmpty(this.ddlFilterBy.SelectedValue) && Regex.IsMatch(this.ddlFilterBy.SelectedValue, "^[A-Za-z0-9_]+$"))
            {
                if (!string.IsNullOrEmpty(sqlFilter))
                {
                    sqlFilter += " and ";
                }
                sqlFilter += "EMPLOYEE." + this.ddlFilterBy.SelectedValue.ToUpper() + " = '" + this.ddlFilter.SelectedValue.Replace("'", "''") + "'";
            }

            return sqlFilter;
        }

        private void FillDDLFilter(ref DbConnect prmDbConn)
        {
            ddlFilter.Items.Clear();


            if (!string.IsNullOrEmpty(this.ddlFilterBy.SelectedValue))
            {
                string ddlValue = "";
                // Maps the filter column to a code category; an unmapped column leaves the
                // category empty.
                if (ddlFilterBy.SelectedValue == "DEPARTMENT_CODE")
                    ddlValue = "DEP";
                else if (ddlFilterBy.SelectedValue == "OCCUPATION_CODE")
                    ddlValue = "OCU";
                else if (ddlFilterBy.SelectedValue == "CATEGORY_CODE")
                    ddlValue = "CAT";
                else if (ddlFilterBy.SelectedValue == "COST_CENTRE_CODE")
                    ddlValue = "CST";
                else if (ddlFilterBy.SelectedValue == "DIVISION_CODE")
                    ddlValue = "DIV";
                else if (ddlFilterBy.SelectedValue == "JOB_GRADE_CODE")
                    ddlValue = "JOB";
                else if (ddlFilterBy.SelectedValue == "SECTION_CODE")
                    ddlValue = "SEC";
                else if (ddlFilterBy.SelectedValue == "LEAVE_SCHEME")
                    ddlValue = "LSC";

                Lorrerex.WebUtil.WebControl.FillDropDownList(prmDbConn, ddlFilter, "CODE", "CODE", "DESC", "CATEGORY", ddlValue, false);
            }
            // Left disabled when the list has no entries.
            ddlFilter.Enabled = ddlFilter.Items.Count > 0; //disable drop down list if there's no data
        }
    }
}
