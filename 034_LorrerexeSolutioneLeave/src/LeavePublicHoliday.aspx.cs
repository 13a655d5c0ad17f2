/*
 * Maintains the public holiday list for one leave period and state. Page_Load fills the period and
 * state lists, then BindData shows the period's date range and the holidays for that period and
 * state. Adding checks the chosen date is valid, falls in the selected period's year and is not
 * already recorded, then inserts it. Deleting removes each ticked row by its date. btnAdd only
 * opens the client-side prompt; btnAddHldy performs the insert.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.WebUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public class LeavePublicHoliday : ELeaveBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.UserControl ucSiteMapBar;
        protected System.Web.UI.WebControls.Label lblPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.Label lblDate;
        protected System.Web.UI.WebControls.Label Label1;
        protected System.Web.UI.WebControls.DropDownList ddlState;
        protected System.Web.UI.WebControls.Label lblTab0;
        protected System.Web.UI.WebControls.GridView GridView1;
        protected System.Web.UI.WebControls.Button btnAdd;
        protected System.Web.UI.WebControls.Button btnDelHldy;
        protected System.Web.UI.WebControls.Label lblLvSchCode;
        protected Lorrerex.eSolution.Controls.WebDateChooser wdcDate;
        protected System.Web.UI.WebControls.Label lblDescription;
        protected System.Web.UI.WebControls.TextBox txtDescription;
        protected System.Web.UI.WebControls.Button btnAddHldy;
        protected System.Web.UI.WebControls.Button btnClose;

        LeaveAdapter adpLeave = new LeaveAdapter();

        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.GridView1.RowDataBound += new System.Web.UI.WebControls.GridViewRowEventHandler(this.GridView1_RowDataBound);

        }

        /// <summary>
        /// Runs only on the first request; later requests keep the lists through view state and
        /// reload the grid in the handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                OpenDB();

                DataTable dt = new DataTable();
                bool res = adpLeave.OpenTableLeaveSet(ref DbConn, "", ref dt, 4);
                if (!res)
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                }
                else
                {
                    ddlPeriod.Items.Clear();
                    foreach (DataRow dr in dt.Rows)
                    {
                        ListItem item = new ListItem();
                        item.Value = dr["PERIOD"].ToString().Trim();
                        item.Text = dr["PERIOD"].ToString().Trim();
                        ddlPeriod.Items.Add(item);
                        // Preselects the session's year when it is in the list. Otherwise the
                        // first period stays selected.
                        if (dr["PERIOD"].ToString().Trim() == LoginSession.Year) ddlPeriod.SelectedValue = dr["PERIOD"].ToString().Trim();
                    }

                    DataTable dtCode = null;
                    // Loads the "PRV" code rows that fill the state list, using each row's CODE as
                    // the value and DESC as the text.
                    res = adpLeave.OpenTableCode(ref DbConn, "PRV", "", "", "", "", ref dtCode, 26);
                    if (!res)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        CloseDB();
                    }
                    else
                    {
                        ddlState.Items.Clear();
                        ListItem item = new ListItem();
                        item.Value = "";
                        // The empty-valued "-DEFAULT-" entry is passed on as an empty state when
                        // querying, adding and deleting.
                        item.Text = "-DEFAULT-";
                        ddlState.Items.Add(item);
                        foreach (DataRow dr in dtCode.Rows)
                        {
                            item = new ListItem();
                            item.Value = dr["CODE"].ToString().Trim();
                            item.Text = dr["DESC"].ToString().Trim();
                            ddlState.Items.Add(item);
                        }

                        // BindData needs both the period and state selections, so it runs after
                        // both lists are filled.
                        BindData();

                        CloseDB();
                    }
                }
            }
        }

        /// <summary>
        /// The first query gets the selected period's row and shows its start and end dates as "dd
        /// MMM yyyy" joined by " - ". If the period has no row, the label is cleared. The second
        /// query lists holidays for the period and state. Callers must open DbConn first.
        /// </summary>
        private void BindData()
        {
            DataTable dt = new DataTable();
            bool res = adpLeave.OpenTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue.Trim(), ref dt, 3);
            if (!res)
            {
                ErrMsg = DbConn.ErrMsg;
                CloseDB();
            }
            else
            {
                if (dt.Rows.Count > 0)
                {
                    DataRow dr = dt.Rows[0];
                    string sStartDate = DateUtil.GetDate(dr["START_DATE"].ToString().Trim()).Date.ToString("dd MMM yyyy");
                    lblDate.Text = sStartDate;
                    sStartDate = DateUtil.GetDate(dr["END_DATE"].ToString().Trim()).Date.ToString("dd MMM yyyy");
                    lblDate.Text += " - " + sStartDate;
                }
                else
                {
                    lblDate.Text = "";
                }

                DataTable dtCode = new DataTable();
                // The state passes through GetStrValidationSql here, in DeleteGridItem and in
                // AddGridItem, so all three use the same form of the key.
                res = adpLeave.OpenTablePublic(ref DbConn, ddlPeriod.SelectedValue.Trim(), adpLeave.GetStrValidationSql(ddlState.SelectedValue.Trim()), ref dtCode, 5);
                if (!res)
                {
                    ErrMsg = DbConn.ErrMsg;
                    CloseDB();
                }
                else
                {
                    GridView1.DataSource = dtCode;
                    GridView1.DataBind();
                    GridView1.Width = 500;
                    GridView1.Columns[0].ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                    // Disposing is possible here because DataBind has already built the grid rows
                    // from the table.
                    dtCode.Dispose();
                }
            }
        }

        /// <summary>
        /// Column 1 holds the holiday date, which is reformatted to "dd-MMM-yyyy" for data rows
        /// only.
        /// </summary>
        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                string sDate = DateUtil.GetDate(e.Row.Cells[1].Text.Trim()).Date.ToString("dd-MMM-yyyy");
                e.Row.Cells[1].Text = sDate;
            }
        }

        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
        protected void ddlState_SelectedIndexChanged(object sender, EventArgs e)
        {
            OpenDB();
            BindData();
            CloseDB();
        }
        protected void btnDelHldy_Click(object sender, EventArgs e)
        {
            OpenDB();
            if (!DeleteGridItem())
            {
                CloseDB();
                return;
            }
            BindData();
            CloseDB();
        }
        protected void btnAddHldy_Click(object sender, EventArgs e)
        {
            OpenDB();
            if (!AddGridItem())
            {
                CloseDB();
                return;
            }
            BindData();
            CloseDB();
        }

        /// <summary>
        /// ErrMsg starts as the "tick" prompt, so it stays when no box is checked. Each ticked
        /// row's checkbox value carries its date, which is deleted together with the period and
        /// state. The first failure stops the loop, leaving earlier deletions in place.
        /// </summary>
        private bool DeleteGridItem()
        {
            ErrMsg = "Please tick on the check box.";
            foreach (GridViewRow dgr in GridView1.Rows)
            {
                HtmlInputCheckBox box = (HtmlInputCheckBox)dgr.Cells[0].FindControl("chkSelect");
                if (box.Checked)
                {
                    DateTime dtPublic = DateUtil.GetDate(box.Value.Trim());
                    bool res = adpLeave.DeleteTablePublic(ref DbConn, dtPublic.Date.ToString("yyyy-MM-dd"), ddlPeriod.SelectedValue.Trim(), adpLeave.GetStrValidationSql(ddlState.SelectedValue.Trim()), 1);
                    if (!res)
                    {
                        ErrMsg = DbConn.ErrMsg;
                        return false;
                    }
                    ErrMsg = "Public Holiday Deleted";
                }
            }
            return true;
        }

        /// <summary>
        /// Checks run in order: a missing or invalid date, a date outside the period's year, then
        /// an existing holiday. Each rejection re-registers PromptAddValue so the prompt reopens
        /// with a message. For example, with period "2024" selected, any date in another year is
        /// refused.
        /// </summary>
        private bool AddGridItem()
        {
            if (wdcDate.Text == "Null" || !Misc.IsDateTime(wdcDate.Text))
            {
                ClientScript.RegisterStartupScript(typeof(LeavePublicHoliday), "On_Load", "<script>PromptAddValue()</script>");
                MsgBox.MsgPrompt(Page, "Please select the Date.");
                wdcDate.Focus();
                return false;
            }
            else if (!(Convert.ToDateTime(wdcDate.Text).Year == Convert.ToInt32(ddlPeriod.SelectedValue.Trim())))
            {
                ClientScript.RegisterStartupScript(typeof(LeavePublicHoliday), "On_Load", "<script>PromptAddValue()</script>");
                MsgBox.MsgPrompt(Page, "Please select the Date base on the Annual Code.");
                wdcDate.Focus();
                return false;
            }

            DateTime dtPublic = DateUtil.GetDate(wdcDate.Text);

            DataTable dt = new DataTable();
            // Looks for an existing holiday with the same date and state before inserting.
            bool res = adpLeave.OpenTablePublic(ref DbConn, dtPublic.Date.ToString("yyyy-MM-dd"), adpLeave.GetStrValidationSql(ddlState.SelectedValue.Trim()), ref dt, 6);
            if (!res)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }
            else if (dt.Rows.Count > 0)
            {
                ClientScript.RegisterStartupScript(typeof(LeavePublicHoliday), "On_Load", "<script>PromptAddValue()</script>");
                MsgBox.MsgPrompt(Page, "The Data is already exist. Please choose other Date.");
                wdcDate.Focus();
                return false;
            }

            // The description also passes through GetStrValidationSql before it is stored.
            res = adpLeave.InsertTablePublic(ref DbConn, dtPublic.Date.ToString("yyyy-MM-dd"), ddlPeriod.SelectedValue.Trim(), adpLeave.GetStrValidationSql(ddlState.SelectedValue.Trim()), adpLeave.GetStrValidationSql(txtDescription.Text.Trim()), 1);
            if (!res)
            {
                ErrMsg = DbConn.ErrMsg;
                return false;
            }

            ErrMsg = "Public Holiday inserted.";
            return true;
        }

        /// <summary>
        /// Only registers the startup script that opens the client-side add prompt; the insert
        /// happens in btnAddHldy_Click.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            ClientScript.RegisterStartupScript(typeof(LeavePublicHoliday), "On_Load", "<script>PromptAddValue()</script>");
        }
    }
}
