/*
 * Lets an administrator list employees by department, see each one's carry-forward leave in an
 * HTML template, and email it to ticked employees. Page_Load lets through ADMIN, ADMINISTRATOR or
 * a profile admin and hides the body for anyone else. On first load it opens the shared DbConn,
 * fills the department list, binds the grid and closes the connection. Grid binding triggers
 * DataGrid1_ItemDataBound, which uses the same DbConn for each row, so BindData must run between
 * OpenDB and CloseDB, as the department handler and the send button do.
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
using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using System.IO;

namespace Lorrerex.eSolution.eLeave
{
    public class LeaveCarryForward : ELeaveBasePage
    {
        protected HtmlHead HEAD1;
        protected HtmlForm Form1;
        protected Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;
        protected HtmlTable tblBody;
        protected DropDownList ddlDept;
        protected DataGrid DataGrid1;
        protected Button btnSendEmail;

        private DbConnect Tp8DbConn;

        private Adapter.LeaveAdapter adpLeave = new Adapter.LeaveAdapter();
        
        /// <summary>
        /// ItemDataBound is hooked up before base.OnInit, so it is in place before any binding.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
            this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);
        }
        
        protected void Page_Load(object sender, EventArgs e)
        {
            // Both user names are matched without regard to case.
            if (LoginSession.EmpNo.ToUpper() == "ADMIN" || LoginSession.EmpNo.ToUpper() == "ADMINISTRATOR" || LoginSession.IsProfileAdmin == "1")
            {
                //pass
            }
            else
            {
                tblBody.Visible = false;
                ErrMsg = "Access Denied!";
                return;
            }

            // Postbacks skip this block; the grid is bound again only by the department handler.
            if (!IsPostBack)
            {
                OpenDB();

                AddItemDdlDept();

                // "ALL" is selected only when it was added; it is absent when AdmDeptView restricts
                // the list to the user's own department.
                if (ddlDept.Items.FindByValue("ALL") != null) ddlDept.SelectedValue = "ALL";

                BindData();
                CloseDB();
            }
        }

        private void BindData()
        {
            DataTable Reader;
            bool result;

            Reader = new DataTable();

            // Mode 1 with a department code lists that department; mode 2 with an empty code is
            // used for "ALL".
            if (ddlDept.SelectedValue != "ALL")
            {
                result = adpLeave.OpenTableEmployee(ref DbConn, ddlDept.SelectedValue, ref Reader, 1);
            }
            else
            {
                result = adpLeave.OpenTableEmployee(ref DbConn, "", ref Reader, 2);
            }

            if (!result)
            {
                ErrMsg = adpLeave.ErrMsg;
                CloseDB();
                return;
            }

            DataGrid1.DataSource = Reader;
            DataGrid1.DataBind();
        }

        /// <summary>
        /// Fills each data row's labels. Header and footer rows are skipped.
        /// </summary>
        private void DataGrid1_ItemDataBound(object sender, System.Web.UI.WebControls.DataGridItemEventArgs e)
        {
            bool result;
            string strlist = "";
            string tmp = "";
            // The email template folder is found under the application's physical path.
            string strpath = Request.ServerVariables["APPL_PHYSICAL_PATH"] + "eLeave\\Template\\Email\\";

            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                DataRowView linedata = e.Item.DataItem as DataRowView;

                ((Label)e.Item.FindControl("lblEmpNo")).Text = linedata["Emp_No"].ToString().Trim();
                ((Label)e.Item.FindControl("lblEmpName")).Text = linedata["Emp_Alias"].ToString().Trim();

                // One carry-forward query runs per row; on failure the connection is closed and
                // this row's list stays empty.
                result = adpLeave.GetEmpCarryForwardList(ref DbConn, linedata["Emp_No"].ToString().Trim(), (LoginToken)Session["LoginToken"], out strlist);

                if (!result)
                {
                    ErrMsg = adpLeave.ErrMsg;
                    CloseDB();
                    return;
                }

                // The template is read again for every row.
                StreamReader file = System.IO.File.OpenText(strpath + "LeaveCarryForward.html");

                string Doc = string.Empty;

                int i = 0;
                while ((tmp = file.ReadLine()) != null)
                {
                    // A first line starting with "SUBJECT:" and a second line starting with "CC:"
                    // are dropped, since i counts every line. All other lines are trimmed and
                    // joined with no separator.
                    if (i == 0 && tmp.Trim().ToUpper().StartsWith("SUBJECT:"))
                    {
                        //pass
                    }
                    else if (i == 1 && tmp.Trim().ToUpper().StartsWith("CC:"))
                    {
                        //pass
                    }
                    else
                    {
                        Doc += tmp.Trim();
                    }
                    i++;
                }
                file.Close();

                // The number and alias are HTML-encoded; the list is the adapter's own HTML. The result
                // is shown as label HTML.
                Doc = Doc.Replace("<#EMP_NO>", HttpUtility.HtmlEncode(linedata["Emp_No"].ToString().Trim()));
                Doc = Doc.Replace("<#EMP_ALIAS>", HttpUtility.HtmlEncode(linedata["Emp_Alias"].ToString().Trim()));
                Doc = Doc.Replace("<#LIST>", strlist);

                ((Label)e.Item.FindControl("lblList")).Text = Doc;  
            }
        }

        #region "Button Related"

        /// <summary>
        /// Sends to each ticked row, using the number shown in its label. The first failure stops
        /// the loop; earlier mails are already sent and their boxes cleared, so a retry does not
        /// send them again.
        /// </summary>
        protected void btnSendEmail_Click(object sender, EventArgs e)
        {
            int count = 0;
            bool result;
            string strpath = Request.ServerVariables["APPL_PHYSICAL_PATH"] + "eLeave\\Template\\Email\\";

            OpenDB();

            for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
            {
                if (((CheckBox)DataGrid1.Items[i].FindControl("chkSentEmail")).Checked == true)
                {
                    result = adpLeave.SendMailLeaveCarryForward(ref DbConn, false, strpath, ((Label)DataGrid1.Items[i].FindControl("lblEmpNo")).Text.Trim(),
                                                                (LoginToken)Session["LoginToken"]);
                    if (!result)
                    {
                        ErrMsg = adpLeave.ErrMsg;
                        CloseDB();
                        return;
                    }
                    ((CheckBox)DataGrid1.Items[i].FindControl("chkSentEmail")).Checked = false;
                    count++;
                }
            }
            // With no box ticked, nothing is sent and the user is asked to select.
            if (count > 0)
            {
                ErrMsg = "Email has been send";
            }
            else
            {
                ErrMsg = "Please select";
            }

            CloseDB();
        }

        protected void ddlDept_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
        #endregion

        #region "DropDownList Related"

        /// <summary>
        /// Builds the department list from CODE rows of the mapped category, which is "DEP" unless
        /// DeptMapKey is set. The code column defaults to DEPARTMENT_CODE unless DeptMapField is
        /// set.
        /// </summary>
        private void AddItemDdlDept()
        {
            string category = "DEP";
            if (LoginSession.DeptMapKey != "") category = LoginSession.DeptMapKey;

            string code = "DEPARTMENT_CODE";
            if (LoginSession.DeptMapField != "") code = LoginSession.DeptMapField;

            string filter = "";
            string sql = "";
            bool result = false;

            // With AdmDeptView set, the user's own department code becomes the filter. Quotes in
            // the employee number are doubled before it goes into the SQL.
            if (LoginSession.AdmDeptView == "1")
            {
                sql = "select " + code + " from EMPLOYEE where EMP_NO = '" + (LoginSession.EmpNo ?? "").Replace("'", "''") + "' order by EMP_ALIAS,EMP_NAME";

                IDataReader rs = null;
                result = DbConn.FillReader(sql, false, ref rs);
                if (!result)
                {
                    MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                    CloseDB();
                    return;
                }
                // Only the first row is read; no row leaves the filter empty, so every department
                // and "ALL" are shown.
                if (rs.Read()) filter = rs.GetValue(0).ToString().Trim();
                rs.Close();
            }

            sql = "select CODE,[DESC] from CODE where CATEGORY = '" + (category ?? "").Replace("'", "''") + "' group by CODE,[DESC] order by CODE,[DESC]";

            IDataReader Reader = null;
            result = DbConn.FillReader(sql, false, ref Reader);
            if (!result)
            {
                MsgBox.MsgPrompt(this, DbConn.ErrMsg);
                CloseDB();
                return;
            }

            while (Reader.Read())
            {
                Boolean bAdd = true;

                // While a filter is set, only the code equal to it is added.
                if (filter != "" && filter != Reader[0].ToString().Trim())
                {
                    bAdd = false;
                }

                if (bAdd)
                {
                    ListItem item = new ListItem();
                    item.Value = Reader[0].ToString().Trim();
                    item.Text = Reader[0].ToString().Trim() + " - " + Reader[1].ToString().Trim();
                    ddlDept.Items.Add(item);
                }
            }
            Reader.Close();

            // "ALL" is added last, and only when the list is not limited to one department.
            if (filter == "") ddlDept.Items.Add("ALL");
        }

        #endregion
    }
}
