/*
 * Searches and lists employees with their directory details and photos. On first load, Page_Load
 * shows the occupation and date rows only when LoginSession.EmpDetailsSearch is "1" and fills the
 * department and occupation lists from code tables. For users other than ADMIN or ADMINISTRATOR it
 * then searches straight away for the signed-in user's own name. BindData runs the search through
 * EmpAdapter, binds the result rows to rptEmpMain and then, per row, loads that employee's
 * directory entries and photo URL. Every query opens DbConn, runs and closes it again, and the
 * results are then read from DbConn.dbDataSet.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution
{
    public class EmployeeDirectory : Lorrerex.eSolution.Class.BasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected System.Web.UI.HtmlControls.HtmlTable tblBody;
        protected Lorrerex.WebUtil.TabControl tabEmpDirectory;
        protected System.Web.UI.WebControls.Label lblName;
        protected System.Web.UI.WebControls.TextBox txtName;
        protected System.Web.UI.WebControls.Button btnSearch;
        protected System.Web.UI.WebControls.Label lblDepartment;
        protected System.Web.UI.WebControls.DropDownList ddlDepartment;
        protected System.Web.UI.HtmlControls.HtmlTableRow trOccup;
        protected System.Web.UI.WebControls.Label lblOccupation;
        protected System.Web.UI.WebControls.DropDownList ddlOccupation;
        protected System.Web.UI.HtmlControls.HtmlTableRow trHD;
        protected System.Web.UI.WebControls.Label lblHiredDate;
        protected System.Web.UI.WebControls.DropDownList ddlHDOperator;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcHiredDate;
        protected System.Web.UI.HtmlControls.HtmlTableRow trTD;
        protected System.Web.UI.WebControls.Label lblTerminationDate;
        protected System.Web.UI.WebControls.DropDownList ddlTDOperator;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcTerminationDate;
        protected System.Web.UI.WebControls.Label lblAlias;
        protected System.Web.UI.WebControls.TextBox txtAlias;
        protected System.Web.UI.WebControls.Label lblTitle;
        protected System.Web.UI.WebControls.Repeater rptEmpMain;
        /// <summary>
        /// Shared by the main search and the per-row directory queries. Its ErrMsg is shown when
        /// either of them fails.
        /// </summary>
        EmpAdapter adpEmp = new EmpAdapter();

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                // The occupation, hired-date and termination-date rows share one flag, matching
                // the filters that BindData sends only in detailed-search mode.
                trHD.Visible = LoginSession.EmpDetailsSearch == "1";
                trOccup.Visible = trHD.Visible;
                trTD.Visible = trHD.Visible;
                tabEmpDirectory.DataSource = new string[] { "Employee Directory" };
                tabEmpDirectory.DataBind();
                tabEmpDirectory.ActiveTabIndex = 0;

                Adapter.CodeAdapter adpCode = new Lorrerex.eSolution.Adapter.CodeAdapter();

                //Department
                base.OpenDB();
                bool bSuccess = adpCode.OpenTableCode(ref DbConn, false, "dtDepartment", "DEP");
                base.CloseDB();
                // The rows are read from DbConn.dbDataSet after CloseDB has already run.
                if (bSuccess)
                {
                    ddlDepartment.Items.Clear();
                    // i follows the index of the item just added, so its Value can be set to the
                    // code. The occupation list below does the same with a ListItem.
                    int i = 0;
                    foreach (DataRow dr in DbConn.dbDataSet.Tables["dtDepartment"].Rows)
                    {
                        ddlDepartment.Items.Add(dr["DESC"].ToString().Trim());
                        ddlDepartment.Items[i].Value = dr["CODE"].ToString().Trim();
                        i++;
                    }
                    // An empty entry with empty text and value goes first, so the list starts with
                    // no department selected.
                    ddlDepartment.Items.Insert(0, "");
                }

                //Occupation
                base.OpenDB();
                bSuccess = adpCode.OpenTableCode(ref DbConn, false, "dtOccupation", "OCU");
                base.CloseDB();
                if (bSuccess)
                {
                    ddlOccupation.Items.Clear();
                    foreach (DataRow dr in DbConn.dbDataSet.Tables["dtOccupation"].Rows)
                    {
                        ddlOccupation.Items.Add(new ListItem(dr["DESC"].ToString().Trim(), dr["CODE"].ToString().Trim()));
                    }
                    ddlOccupation.Items.Insert(0, "");
                }

                // The admin check ignores case. Admins start with a blank name and no search,
                // while everyone else gets their own name and an immediate search.
                if (LoginSession.EmpNo.ToUpper() != "ADMIN" && LoginSession.EmpNo.ToUpper() != "ADMINISTRATOR")
                {
                    txtName.Text = LoginSession.EmpName;
                    BindData();
                }
                else
                    txtName.Text = "";
            }
        }

        private void BindData()
        {
            bool bSuccess = false;
            base.OpenDB();
            string sName = txtName.Text.Trim();
            string sAlias = txtAlias.Text.Trim();
            string sDeptCode = ddlDepartment.SelectedValue;
            string sOccupaCode = ddlOccupation.SelectedValue;
            // Builds a comparison fragment, or an empty string when no date is chosen. An operator
            // stored HTML-encoded, such as &gt;=, is decoded to >=, so with a formatted date D the
            // result is " >= 'D'".
            string sHiredDateOperator = wdcHiredDate.Value == null ? string.Empty : " " + Server.HtmlDecode(ddlHDOperator.SelectedValue) + " '" + Lorrerex.WebUtil.Utilities.DBShortDateString(wdcHiredDate.Value.ToString()) + "'";
            string sTerminationDateOperator = wdcTerminationDate.Value == null ? string.Empty : " " + Server.HtmlDecode(ddlTDOperator.SelectedValue) + " '" + Lorrerex.WebUtil.Utilities.DBShortDateString(wdcTerminationDate.Value.ToString()) + "'";
            // In detailed mode the occupation and both date fragments are passed. Otherwise they
            // are null and "ALL" is sent instead. The employee number is passed only on the first
            // load, so the automatic search is tied to the signed-in user while searches from the
            // button are not.
            if (LoginSession.EmpDetailsSearch == "1")
                bSuccess = adpEmp.OpenTableEmpSearh(ref DbConn, false, "dtEmpInfo", txtName.Text.Trim(), txtAlias.Text.Trim(), IsPostBack ? null : LoginSession.EmpNo, ddlDepartment.SelectedValue, ddlOccupation.SelectedValue, sHiredDateOperator, sTerminationDateOperator, (LoginToken)Session["LoginToken"], null);
            else
                bSuccess = adpEmp.OpenTableEmpSearh(ref DbConn, false, "dtEmpInfo", txtName.Text.Trim(), txtAlias.Text.Trim(), IsPostBack ? null : LoginSession.EmpNo, ddlDepartment.SelectedValue, null, null, null, (LoginToken)Session["LoginToken"], "ALL");

            base.CloseDB();
            if (!bSuccess)
            {
                MsgBox.ErrPrompt(this.Page, adpEmp.ErrMsg);
                return;
            }

            // After binding, each repeater item triggers its own directory query, which means one
            // database round trip per employee.
            rptEmpMain.DataSource = DbConn.dbDataSet.Tables["dtEmpInfo"];
            rptEmpMain.DataBind();
            foreach (RepeaterItem item in rptEmpMain.Items)
            {
                // These casts assume the item template holds controls with exactly these IDs.
                DataList dlist = (DataList)item.FindControl("dlistEmpDirectory");
                Label lblEmpNo = (Label)item.FindControl("lblEmpNo");
                Image imgEmpPhoto = (Image)item.FindControl("imgEmpPhoto");

                imgEmpPhoto.ImageUrl = GetImagePath(lblEmpNo.Text.Trim());
                base.OpenDB();
                // Each row reuses the table name dtEmpDirectory and binds it before the next row's
                // query runs.
                bSuccess = adpEmp.OpenTableEmpDirectory(ref DbConn, false, "dtEmpDirectory", lblEmpNo.Text);
                base.CloseDB();
                if (!bSuccess)
                {
                    // A failure stops the loop, leaving later rows without details.
                    MsgBox.ErrPrompt(this.Page, adpEmp.ErrMsg);
                    return;
                }

                dlist.DataSource = DbConn.dbDataSet.Tables["dtEmpDirectory"];
                dlist.DataBind();
            }
        }

        /// <summary>
        /// Returns the URL of the first photo file whose name starts with Company_EmpNo, then of
        /// one that starts with EmpNo alone, and falls back to demo.jpg. For company C1 and
        /// employee 00123 the patterns are C1_00123* and 00123*. Because they end in *, they also
        /// match a file such as 001234.jpg, and the first entry GetFiles returns wins. A configured
        /// PhotoPath searches PhysicalPath and builds the URL from AppWebRoot and PhotoPath;
        /// otherwise both use ~/Image/Employee.
        /// </summary>
        private string GetImagePath(string sEmpNo)
        {
            try
            {
                string sStoreDir = string.Empty;

                if (string.IsNullOrEmpty(LoginSession.PhotoPath))
                    sStoreDir = Server.MapPath("~/Image/Employee");
                else
                    sStoreDir = LoginSession.PhysicalPath;

                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(sStoreDir);
                string sPattern = "*.*";

                sPattern = LoginSession.Company + "_" + sEmpNo + "*";
                System.IO.FileInfo[] rgFiles = di.GetFiles(sPattern);
                if (rgFiles.Length != 0)
                {
                    if (!string.IsNullOrEmpty(LoginSession.PhotoPath))
                    {
                        return LoginSession.AppWebRoot + LoginSession.PhotoPath + rgFiles[0].Name;
                    }
                    return "~/Image/Employee/" + rgFiles[0].Name;
                }

                sPattern = sEmpNo + "*";
                rgFiles = di.GetFiles(sPattern);
                if (rgFiles.Length != 0)
                {
                    if (!string.IsNullOrEmpty(LoginSession.PhotoPath))
                    {
                        return LoginSession.AppWebRoot + LoginSession.PhotoPath + rgFiles[0].Name;
                    }
                    return "~/Image/Employee/" + rgFiles[0].Name;
                }
                return "~/Image/Employee/demo.jpg";
            }
            catch (Exception errMsg)
            {
                // A missing or unreadable folder shows an error prompt and leaves the image URL
                // empty.
                MsgBox.ErrPrompt(this.Page, "Directory is not found : " + errMsg.Message + "check eHR photo path on the parameter.");
                return "";
            }
        }

        protected void btnSearch_Click(object sender, EventArgs e)
        {
            // A button search is a postback, so BindData leaves out the employee-number filter.
            BindData();
        }
    }
}
