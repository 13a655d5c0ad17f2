/*
 * Shows leave records filtered by supporting-document status and by month, and lets the user save
 * each row's document flag, date and number or send reminder emails. Page_Load builds a month list
 * of "All" plus the twelve months of the login year, then BindData loads rows through the adapter
 * using ddlStatus and, when a month is chosen, its year and month. btnSave_Click writes every grid
 * row back and emails an approval for rows ticked while status "N" is shown. btnSent_Click sends
 * reminders and adds one to SUPPDOC2_TOTALSEND for each. Each handler opens DbConn before BindData
 * and closes it after.
 */
using System;
using Lorrerex.WebUtil;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.eSolution.Controls;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public class LeaveSuppDocument : ELeaveBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected System.Web.UI.UserControl ucSiteMapBar;
        protected System.Web.UI.WebControls.DropDownList ddlStatus;
        protected System.Web.UI.WebControls.DropDownList ddlMonth;
        protected System.Web.UI.WebControls.DataGrid DataGrid1;
        protected System.Web.UI.WebControls.Label test;
        protected System.Web.UI.WebControls.Button btnSave;
        protected System.Web.UI.WebControls.Button btnSent;
        protected System.Web.UI.HtmlControls.HtmlTable tblBody;
        private LeaveAdapter adpLeave = new LeaveAdapter();

        /// <summary>
        /// Positions of grid cells read as text by the save and send handlers. They must follow the
        /// grid's column order.
        /// </summary>
        private int _iLeaveCode = 3;
        private int _iStartDate = 4;
        private int _iEndDate = 5;
        private int _iId = 10;
        private int _iEmpNo = 14;

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();

            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            base.OnInit(e);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.DataGrid1.ItemDataBound += new System.Web.UI.WebControls.DataGridItemEventHandler(this.DataGrid1_ItemDataBound);

        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                //No save button while not admin *
                if (LoginSession.IsUserAdmin == "1") if (ELeaveSession.UserAdmRight != "" && ELeaveSession.UserAdmRight.Length >= 1) if (ELeaveSession.UserAdmRight.Substring(0, 1) == "1") btnSave.Visible = false;
                
                // "All" comes first and is selected below, so the first load lists every month.
                ddlMonth.Items.Add(new ListItem("All", "All"));
                for (int i = 1; i <= 12; i++)
                {
                    // Months under 10 get a leading zero, so every value is six characters, year
                    // then month: month 3 becomes the year followed by "03". BindData depends on
                    // that layout.
                    if (i < 10)
                        ddlMonth.Items.Add(new ListItem(LoginSession.Year.ToString() + "0" + i, LoginSession.Year.ToString() + "0" + i));
                    else
                        ddlMonth.Items.Add(new ListItem(LoginSession.Year.ToString() + i, LoginSession.Year.ToString() + i));
                }
                ddlMonth.SelectedValue = "All";

                base.OpenDB();

                BindData();

                base.CloseDB();

            }
        }

        /// <summary>
        /// Needs DbConn already open. On failure it sets ErrMsg, closes the connection itself and
        /// leaves the grid as it was.
        /// </summary>
        private void BindData()
        {
            DataTable tblEmpleave = new DataTable();
            bool success;
            if (ddlMonth.SelectedValue == "All")
                success = adpLeave.OpenTableEmpLeaveEmployee(ref DbConn, ddlStatus.SelectedValue.Trim(), ref tblEmpleave, 1);
            else
            {
                // Splits the six-character value: the first four characters are the year, and the
                // last two are turned into an integer so "03" is passed on as "3".
                string Year = ddlMonth.SelectedValue.ToString().Trim().Substring(0, 4);
                string Month = Convert.ToInt32(ddlMonth.SelectedValue.ToString().Trim().Substring(4, 2)).ToString();
                success = adpLeave.OpenTableEmpLeaveEmployee(ref DbConn, Year, Month, ddlStatus.SelectedValue.Trim(), ref tblEmpleave, 1);
            }


            if (!success)
            {
                base.ErrMsg = adpLeave.ErrMsg;
                base.CloseDB();
                return;
            }
            DataGrid1.DataSource = tblEmpleave;
            DataGrid1.DataBind();
            // Column 0 is hidden while status "Y" is listed and shown for every other status. This
            // runs on every bind, so it tracks the current dropdown value.
            if (ddlStatus.SelectedValue == "Y")
                DataGrid1.Columns[0].Visible = false;
            else
                DataGrid1.Columns[0].Visible = true;

        }

        /// <summary>
        /// Wired up in InitializeComponent. For data rows it restores the checkbox and label from
        /// SUPPDOC2, the date chooser from SUPPDOC2_Date when that value parses as a date, and the
        /// text box from SUPPDOC2_No.
        /// </summary>
        private void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                DataRowView dRow = e.Item.DataItem as DataRowView;

                // Only an exact "Y" ticks the box. Any other value leaves the template's default.
                if (dRow["SUPPDOC2"].ToString().Trim() == "Y")
                {
                    ((CheckBox)e.Item.FindControl("chkSuppDoc")).Checked = true;
                    ((Label)e.Item.FindControl("lblSuppDoc")).Text = "Y";
                }

                if (Misc.IsDateTime(dRow["SUPPDOC2_Date"].ToString().Trim()))
                {
                    ((WebDateChooser)e.Item.FindControl("wdcSupDocDate")).Value = dRow["SUPPDOC2_Date"].ToString().Trim();
                }

                ((TextBox)e.Item.FindControl("txtDocId")).Text = dRow["SUPPDOC2_No"].ToString().Trim();
            }
        }

        /// <summary>
        /// Writes back every row, ticked or not, so unticking a row saves "N". For each row it
        /// joins fragments from RequestSubSql (codes 29, 30 and 31) and applies them by ID through
        /// UpdateTableEmpLeave with mode 12. The first failure stops the loop, and earlier rows
        /// stay saved.
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            string sql = "";
            string sPath = Request.ServerVariables["APPL_PHYSICAL_PATH"] + @"eLeave\Template\Email\";
            base.OpenDB();

            try
            {
                for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
                {
                    if (((CheckBox)DataGrid1.Items[i].FindControl("chkSuppDoc")).Checked)
                        sql = adpLeave.RequestSubSql("Y", "", 29);
                    else
                        sql = adpLeave.RequestSubSql("N", "", 29);

                    // The date fragment is added only when the chooser holds a valid date,
                    // converted with DateUtil.GetAdsDate. A blank or invalid date leaves that
                    // fragment out of the update.
                    if (Misc.IsDateTime(((WebDateChooser)DataGrid1.Items[i].FindControl("wdcSupDocDate")).Text.Trim()))
                        sql = sql + adpLeave.RequestSubSql("", DateUtil.GetAdsDate(((WebDateChooser)DataGrid1.Items[i].FindControl("wdcSupDocDate")).Text.Trim()), 30);

                    // Quotes in the document number are doubled before it goes into the SQL
                    // fragment.
                    sql = sql + adpLeave.RequestSubSql(((TextBox)DataGrid1.Items[i].FindControl("txtDocId")).Text.Trim().Replace("'", "''"), "", 31);

                    bool flag = adpLeave.UpdateTableEmpLeave(ref DbConn, DataGrid1.Items[i].Cells[_iId].Text.Trim(), sql, 12);
                    if (!flag)
                    {
                        base.ErrMsg = adpLeave.ErrMsg;
                        base.CloseDB();
                        return;
                    }

                    // The approval email goes out only for ticked rows while status "N" is listed;
                    // with any other status, saving sends no mail. The row is updated before the
                    // mail is sent, so a mail failure leaves this row saved and skips the rows
                    // after it.
                    if (((CheckBox)DataGrid1.Items[i].FindControl("chkSuppDoc")).Checked && ddlStatus.SelectedValue == "N")
                    {
                        if (!adpLeave.SendMailApproveSupportDocument(ref DbConn, false, sPath, 
                                                                                            DataGrid1.Items[i].Cells[_iEmpNo].Text.Trim(), 
                                                                                            DataGrid1.Items[i].Cells[_iLeaveCode].Text.Trim(), 
                                                                                            DataGrid1.Items[i].Cells[_iStartDate].Text.Trim(), 
                                                                                            DataGrid1.Items[i].Cells[_iEndDate].Text.Trim(), 
                                                                                            ((WebDateChooser)DataGrid1.Items[i].FindControl("wdcSupDocDate")).Text.Trim(), 
                                                                                            ((TextBox)DataGrid1.Items[i].FindControl("txtDocId")).Text.Trim()))
                        {
                            base.ErrMsg = adpLeave.ErrMsg;
                            base.CloseDB();
                            return;
                        }
                    }

                }

            }
            catch (Exception ex)
            {
                // Exceptions thrown in the loop, such as a bad cast or conversion, end up here.
                // The connection is closed and the grid is not rebound. The "\\n" puts a backslash
                // followed by n into the message text.
                MsgBox.MsgPrompt(this, "Some setting cannot be saved.\\nReason: " + ex.Message);
                base.CloseDB();
                return;
            }
            MsgBox.MsgPrompt(this, "The setting has been saved.");
            BindData();
            base.CloseDB();
        }

        /// <summary>
        /// For each row whose chkSentEmail is ticked, sends the reminder and then adds one to that
        /// leave's SUPPDOC2_TOTALSEND. Any failure, whether in sending, reading or updating, shows
        /// the error in the test label and stops the loop. Earlier rows keep their emails and
        /// counts.
        /// </summary>
        protected void btnSent_Click(object sender, System.EventArgs e)
        {
            string sPath = Request.ServerVariables["APPL_PHYSICAL_PATH"] + @"eLeave\Template\Email\";
            base.OpenDB();

            try
            {
                for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
                {
                    if (((CheckBox)DataGrid1.Items[i].FindControl("chkSentEmail")).Checked)
                    {
                        if (adpLeave.SendMailSupportingDocument(ref DbConn, false, sPath, DataGrid1.Items[i].Cells[_iEmpNo].Text.Trim(),
                            DataGrid1.Items[i].Cells[_iLeaveCode].Text.Trim(), DataGrid1.Items[i].Cells[_iStartDate].Text.Trim(),
                            DataGrid1.Items[i].Cells[_iEndDate].Text.Trim()))
                        {
                            string strOldTotalSent = "";

                            //TotalSend
                            DataTable dtbl = null;
                            // Rereads the leave by its ID (mode 11) to get the stored send count
                            // instead of trusting the grid.
                            if (!adpLeave.OpenTableEmpLeave(ref DbConn, "", "", "", "", DataGrid1.Items[i].Cells[_iId].Text.Trim(), ref dtbl, 11))
                            {
                                base.ErrMsg = adpLeave.ErrMsg;
                                base.CloseDB();
                                test.Text = "error=" + base.ErrMsg;
                                return;
                            }
                            if (dtbl.Rows.Count > 0)
                            {
                                DataRow row = dtbl.Rows[0];
                                strOldTotalSent = row["SUPPDOC2_TOTALSEND"].ToString().Trim();
                            }

                            // A missing or empty count becomes "1"; otherwise it goes up by one,
                            // so "2" becomes "3". A non-numeric value throws, and the catch below
                            // handles it.
                            if ((strOldTotalSent == "") || (strOldTotalSent == null))
                                strOldTotalSent = "1";
                            else
                                strOldTotalSent = Convert.ToString(Convert.ToInt32(strOldTotalSent) + 1);

                            //Set Total send
                            if (!adpLeave.UpdateTableEmpLeave(ref DbConn, DataGrid1.Items[i].Cells[_iId].Text.Trim(), strOldTotalSent, 13))
                            {
                                base.ErrMsg = adpLeave.ErrMsg;
                                base.CloseDB();
                                test.Text = "error=" + base.ErrMsg;
                                return;
                            }
                        }
                        else
                        {
                            // The send itself failed, so the count is not changed for this row.
                            base.ErrMsg = adpLeave.ErrMsg;
                            base.CloseDB();
                            test.Text = "error=" + base.ErrMsg;
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgBox.MsgPrompt(this, "Some setting cannot be saved.\\nReason: " + ex.Message);
                base.CloseDB();
                return;
            }
            MsgBox.MsgPrompt(this, "The email has been sent.");
            BindData();
            base.CloseDB();
        }

        /// <summary>
        /// Rebinds for the new status, then hides the send button while status "Y" is shown.
        /// Page_Load does not set this, so the button's first visibility comes from the markup.
        /// </summary>
        protected void ddlStatus_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            base.OpenDB();
            BindData();
            base.CloseDB();
            if (ddlStatus.SelectedValue == "Y")
                btnSent.Visible = false;
            else
                btnSent.Visible = true;
        }

        /// <summary>
        /// Rebinds for the chosen month. It opens and closes the connection itself because BindData
        /// does not.
        /// </summary>
        protected void ddlMonth_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            base.OpenDB();
            BindData();
            base.CloseDB();
        }

    }
}
