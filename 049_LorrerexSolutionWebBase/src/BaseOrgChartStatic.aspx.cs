/*
 * Builds a static organization chart page. On first load the module, company and department
 * drop-downs are filled in that order, because each list depends on the value chosen in the one
 * before, and values from the request keys are then applied. BindData asks OrgChartManager for the
 * org rows, builds a tree view of employees under the manager's virtual boss, selects the chart
 * boss if one was given, and generates the chart image. Every user change redirects back to
 * OrgChartStatic.aspx with company, department, top-parent flag and chart boss passed through
 * EncryptUtil.AesEncrypt, so state travels through the request, while ChartBoss and
 * AddTopParentNode are kept in ViewState.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Shared;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Data;
using System.Data.SqlClient;
using System.Net.Mail;

using OrgChartGenerator.OrgData;
using OrgChartGenerator;
using Lorrerex.Web.Misc.MsgBoxs;

/// <summary>
/// Organization Chart
/// Query by user's department under manager level.
/// </summary>

namespace Lorrerex.Solution.Web.Base
{
    public partial class BaseOrgChartStatic : BasePage
    {
        /// <summary>
        /// Org rows loaded by BindData from the manager; BindTreeView, BuildTree and the chart-boss
        /// check all read it, so it must be filled before they run.
        /// </summary>
        private OrgDetailsDataTable dtOrgTree;

        #region Public Properties

        /// <summary>
        /// Company code
        /// </summary>
        public string Company
        {
            // With no companies the fixed placeholder is returned. When the selected value is
            // empty, all item values are joined with commas, so items C1 and C2 give "C1,C2".
            // Otherwise the single selected code is returned.
            get
            {
                if (ddlCompany.Items.Count == 0)
                {
                    return "#@#@"; // skip query if no right defined.
                }
                else if (string.IsNullOrEmpty(ddlCompany.SelectedValue))
                {
                    string companyList = string.Empty;
                    foreach (ListItem li in ddlCompany.Items)
                    {
                        // The comma is added only once the list is non-empty, so empty item values
                        // add nothing and no leading comma appears.
                        if (!string.IsNullOrEmpty(companyList)) companyList += ",";
                        companyList += li.Value;
                    }
                    if (String.IsNullOrEmpty(companyList))
                        return "#@#@";
                    else
                        return companyList;

                }
                else
                    return ddlCompany.SelectedValue;
            }
            // A value not in the list is ignored and the current selection stays.
            set
            {
                if (ddlCompany.Items.FindByValue(value) != null)
                    ddlCompany.SelectedValue = value;
            }
        }


        /// <summary>
        /// Department code
        /// </summary>
        public string Department
        {
            // Same rules as Company. With items "- ALL -" (value ""), D1 and D2 and ALL selected,
            // the loop adds nothing for the empty value and returns "D1,D2".
            get
            {
                if (ddlDepartment.Items.Count == 0)
                {
                    return "#@#@"; // skip query if no right defined.
                }
                else if (string.IsNullOrEmpty(ddlDepartment.SelectedValue))
                {
                    string departmentList = string.Empty;
                    foreach (ListItem li in ddlDepartment.Items)
                    {
                        if (!string.IsNullOrEmpty(departmentList)) departmentList += ",";
                        departmentList += li.Value;
                    }
                    if (String.IsNullOrEmpty(departmentList))
                        return "#@#@";
                    else
                        return departmentList;

                }
                else
                    return ddlDepartment.SelectedValue;
            }
            // Setting "" selects the "- ALL -" item that FillDdlDepartment inserts; an unknown
            // code is ignored.
            set
            {
                if (ddlDepartment.Items.FindByValue(value) != null)
                    ddlDepartment.SelectedValue = value;
            }
        }


        /// <summary>
        /// Employee id whose subtree the chart is drawn for; null until set, and InitControls sets
        /// it to "" when the request has none.
        /// </summary>
        public string ChartBoss
        {
            get
            {
                if (ViewState["ChartBoss"] == null)
                    return null;
                return ViewState["ChartBoss"].ToString();
            }
            set
            {
                ViewState["ChartBoss"] = value;
            }
        }


        /// <summary>
        /// Whether the chart includes the department's top parent; false when never set.
        /// </summary>
        public bool AddTopParentNode
        {
            get
            {
                if (ViewState["AddTopParentNode"] == null)
                    return false;
                return ViewState["AddTopParentNode"].ToBoolean();
            }
            set
            {
                ViewState["AddTopParentNode"] = value;
            }
        }

        #endregion


        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
        }

        protected override void OnInit(EventArgs e)
        {
            // The image URL gets a query value taken from the current time, so each request asks
            // for a fresh image instead of a cached one.
            imgOrgChart.ImageUrl = "~/images/org_chart.jpg?" + DateTime.Now.ToTime().ToString();
            base.OnInit(e);            
        }        

        /// <summary>
        /// Changing company passes only the company, so department, top-parent flag and chart boss
        /// fall back to their defaults on the reloaded page.
        /// </summary>
        protected void ddlCompany_SelectedIndexChanged(object sender, EventArgs e)
        {
            Response.Redirect(string.Format("~/OrgChartStatic.aspx?{0}", EncryptUtil.AesEncrypt("com=" + Company)));
        }

        /// <summary>
        /// Passes company, the new department and the current checkbox state but no chart boss, so
        /// the chart is drawn for the department again.
        /// </summary>
        protected void ddlDepartment_SelectedIndexChanged(object sender, EventArgs e)
        {
            imgOrgChart = null; //avoid cache old data.

            Response.Redirect(string.Format("~/OrgChartStatic.aspx?{0}", EncryptUtil.AesEncrypt("com=" + Company + "&dept=" + Department + "&top_parent=" + chkTopParent.Checked)));
        }

        /// <summary>
        /// Dept is passed empty, which InitControls turns into the "- ALL -" department, and the
        /// clicked node's employee id becomes the chart boss.
        /// </summary>
        protected void tvOrg_SelectedNodeChanged(object sender, EventArgs e)
        {
            imgOrgChart = null; //avoid cache old data.
            string selectedEmployeeId = tvOrg.SelectedNode.Value;
            Response.Redirect(string.Format("~/OrgChartStatic.aspx?{0}", EncryptUtil.AesEncrypt("com=" + Company + "&dept=" + "&chart_boss=" + selectedEmployeeId)));
        }


        /// <summary>
        /// Keeps the current company, department and chart boss and sends only the toggled
        /// top-parent flag.
        /// </summary>
        protected void chkTopParent_CheckedChanged(object sender, EventArgs e)
        {
            imgOrgChart = null; //avoid cache old data.
            Response.Redirect(string.Format("~/OrgChartStatic.aspx?{0}", EncryptUtil.AesEncrypt("com=" + Company + "&dept=" + Department + "&top_parent=" + chkTopParent.Checked+"&chart_boss="+ChartBoss)));
        }

        #region Tree View RegionMethod

        /// <summary>
        /// Tries each root node and stops after the first one whose subtree holds the value.
        /// </summary>
        private void SetSelectedTreeNode(string selectedValue)
        {
            foreach (TreeNode treeNode in tvOrg.Nodes)
            {
                if (SetSelectedTreeNode(selectedValue, treeNode))
                    return;
            }
        }


        /// <summary>
        /// Depth-first search: marks the first node whose value matches as selected, shows its text
        /// as the title and returns true so callers stop; returns false when neither the node nor
        /// any descendant matches.
        /// </summary>
        private bool SetSelectedTreeNode(string selectedValue, TreeNode nodes = null)
        {
            if (nodes.Value == selectedValue)
            {
                nodes.Selected = true;
                lblDepartmentTitle.Text = nodes.Text;
                return true;
            }
            else
            {
                foreach (TreeNode treeNode in nodes.ChildNodes)
                {
                    if (SetSelectedTreeNode(selectedValue, treeNode))
                        return true;
                }
                return false;
            }
        }

        #endregion

        
        /// <summary>
        /// Runs only on the first request. The order matters because FillDdlCompany reads the
        /// selected module and FillDdlDepartment reads Company, so each list must be filled and set
        /// before the next.
        /// </summary>
        private void InitControls()
        {
            if (!IsPostBack)
            {
                trMod.Visible = false;FillDdlModule(); //always hide module by visible property instead of empty row.
                if (RequestKeys.ContainsKey("module"))
                {
                    if (ddlModule.Items.FindByValue(RequestKeys["module"]) != null)
                    {
                        ddlModule.SelectedValue = RequestKeys["module"];
                    }
                }
                FillDdlCompany();
                trCom.Visible = ddlCompany.Items.Count > 0; //always hide company by visible property instead of empty row.
                // Applied through the setter, so an unknown company code leaves the current
                // selection in place.
                if (RequestKeys.ContainsKey("com"))
                    Company = RequestKeys["com"];

                FillDdlDepartment();
                
                if (RequestKeys.ContainsKey("dept"))
                {
                    // A comma list or an empty dept means all departments, and "" selects the "-
                    // ALL -" item; a single code is selected only if it is in the list.
                    if (RequestKeys["dept"].Split(',').Count() > 1 || string.IsNullOrEmpty(RequestKeys["dept"]))
                        Department = "";
                    else
                    {
                        Department = RequestKeys["dept"];
                    }
                }

                if (RequestKeys.ContainsKey("chart_boss"))
                {
                   ChartBoss = RequestKeys["chart_boss"];
                }
                else
                {
                    ChartBoss = "";
                }

                // Without the key the flag keeps its ViewState default of false.
                if (RequestKeys.ContainsKey("top_parent"))
                {
                    AddTopParentNode = RequestKeys["top_parent"].ToBoolean();
                }


                // BindData runs last because it reads the department selection, chart boss and
                // top-parent flag set above.
                BindData();
            }
        }

        private void FillDdlModule()
        {
            ModuleHandler _handler = new ModuleHandler(Credential);
            // The flag passed says whether the sign-in method is payroll login. Each module is
            // shown by VALUE3, or by its code when VALUE3 is blank.
            DataTable dtModules = _handler.GetModules(SignInToken.LoginMethod == SignInViewModes.PayrollLogin.ToString());
            ddlModule.Items.Clear();
            foreach (DataRow dr in dtModules.Rows)
            {
                var strDescription = String.IsNullOrEmpty(dr["VALUE3"].ToString().Trim()) ? dr["CODE"].ToString().Trim() : dr["VALUE3"].ToString().Trim();
                ddlModule.Items.Add(new ListItem(strDescription, dr["CODE"].ToString().Trim()));
            }
        }

        private void FillDdlCompany()
        {
            ddlCompany.Items.Clear();
            // Companies come from the manager for the selected module. On failure the message is
            // shown and the list stays empty, which hides the company row and makes Company return
            // the placeholder.
            ReturnItem result = new OrgChartManager(Credential,ddlModule.SelectedValue).GetCompany();
            if (result.Success)
            {              
                DataTable dt = result.Result as DataTable;
                foreach (DataRow dr in dt.Rows)
                {
                    ddlCompany.Items.Add(new ListItem(dr["DESC"].ToString().Trim(), dr["CODE"].ToString().Trim()));
                }
            }
            else
                MsgBox.Prompt(this, result.Message);
        }

        private void FillDdlDepartment()
        {
            ddlDepartment.Items.Clear();
            ReturnItem result = new OrgChartManager(Credential, ddlModule.SelectedValue,Company).GetDepartment();
            if (result.Success)
            {                
                DataTable dt = result.Result as DataTable;
                foreach (DataRow dr in dt.Rows)
                {
                    ddlDepartment.Items.Add(new ListItem(dr["DESC"].ToString().Trim(), dr["CODE"].ToString().Trim()));
                }
                // The "- ALL -" item has an empty value. When real departments exist and the query
                // string has no dept, the first real department is preselected instead.
                ddlDepartment.Items.Insert(0, new ListItem("- ALL -", ""));
                if (ddlDepartment.Items.Count > 1 && string.IsNullOrEmpty(Request.QueryString["dept"]))
                    ddlDepartment.SelectedIndex = 1;
            }
            else
                MsgBox.Prompt(this, result.Message);
        }


        private void BindData()
        {
            // The top-parent checkbox shows only for a specific department. With "- ALL -" and a
            // chart boss it is unchecked, and with a department it takes AddTopParentNode; its
            // state is then passed to the manager.
            chkTopParent.Visible = !string.IsNullOrEmpty(ddlDepartment.SelectedValue);
            if ((string.IsNullOrEmpty(ddlDepartment.SelectedValue)) && (!string.IsNullOrEmpty(ChartBoss)))
                chkTopParent.Checked = false;
            else if (!string.IsNullOrEmpty(ddlDepartment.SelectedValue))
                chkTopParent.Checked = AddTopParentNode;

            OrgChartManager _mgr = new OrgChartManager(Credential, Credential.Module, Company, Department,chkTopParent.Checked);
            dtOrgTree = _mgr.SetDataTblOrgTree();           
            // An empty org table stops here with a message, so no tree or chart is built.
            if (dtOrgTree.Rows.Count < 1)
            {
                MsgBox.Prompt(this, "There is no approval flow setup to generate organization chart.");
            }
            else
            {                
                BindTreeView(_mgr.VirtualBoss);
                if (!string.IsNullOrEmpty(ChartBoss))
                {
                    // The chart boss is kept only if it is an employee in the org rows, with
                    // quotes doubled for the row filter; otherwise it is cleared before the chart
                    // is generated.
                    DataTable dt = new DataView(dtOrgTree, "EmployeeId='" + ChartBoss.Replace("'", "''") + "'", "", DataViewRowState.CurrentRows).ToTable();
                    if (dt.Rows.Count > 0)
                        SetSelectedTreeNode(ChartBoss);
                    else
                        ChartBoss = "";
                }
                else if(ddlDepartment.Items.Count>0)
                    lblDepartmentTitle.Text = ddlDepartment.Items[ddlDepartment.SelectedIndex].Text;
                // GenerateChart returns false on failure, and the manager's ErrMsg is shown.
                bool b = _mgr.GenerateChart(ChartBoss,Page.Theme);
                if (!b)
                {
                    MsgBox.Prompt(this, _mgr.ErrMsg);
                }
            }
        }


        #region Tree View Region Method
        /// <summary>
        /// Only the first row whose EmployeeId matches the virtual boss becomes the root. If none
        /// matches, the root is never added to the tree view, so the tree stays empty.
        /// </summary>
        private void BindTreeView(string virtualBoss)
        {
            TreeNode parentNode = new TreeNode();
            DataRow[] rows = dtOrgTree.Select(string.Format("EmployeeId='{0}'", virtualBoss));
            for (int i = 0; i < rows.Length; i++)
            {
                DataRow rowBoss = rows[i];
                parentNode.Value = rowBoss["EmployeeId"].ToString().Trim();
                parentNode.Text = rowBoss["EmployeeName"].ToString().Trim();
                tvOrg.Nodes.Add(parentNode);

                break; //single time loop
            }
            BuildTree(parentNode, 0);                    
        }


        private void BuildTree(TreeNode EmployeeNode, int y)
        {
            // Recursively adds every row whose boss is this node. A row that names itself as its
            // own boss is skipped, since it would otherwise recurse on itself forever.
            foreach (OrgDetailsRow dr in dtOrgTree.Select(string.Format("BossEmployeeId='{0}'", EmployeeNode.Value)))
            {
                if (dr["BossEmployeeId"].ToString().Trim() != dr["EmployeeId"].ToString().Trim())
                {
                    TreeNode newNode = new TreeNode();
                    newNode.Value = dr.EmployeeID;
                    newNode.Text = dr.EmployeeName;
                    EmployeeNode.ChildNodes.Add(newNode);
                    BuildTree(newNode, y + 1);
                }
            }
        }

        #endregion
    }
}
