/*
 * Lists leave records whose SUPPDOC2 flag is 'N' and lets the user mark rows as having a
 * supporting document or email the employee about one. On first load, Page_Load fills the period
 * list from the leave-set table, preselects the login year and calls BindData. The period
 * dropdown, save and send handlers all rebind through the same BindData, and each opens the shared
 * DbConn first and closes it afterwards, because BindData never opens or closes it. Grid cells are
 * read at fixed column positions held in the index fields.
 */
using System;
using Lorrerex.WebUtil;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Lorrerex.eSolution.eLeave.Adapter;
using Lorrerex.DataUtil;

namespace Lorrerex.eSolution.eLeave
{
    using Misc = Lorrerex.DataUtil.Misc;
    public class LeaveSupDoc : ELeaveBasePage
    {
        protected System.Web.UI.HtmlControls.HtmlForm Form1;
        protected Lorrerex.eSolution.Controls.SiteMapBar ucSiteMapBar;

        protected System.Web.UI.WebControls.Label lblPeriod;
        protected System.Web.UI.WebControls.DropDownList ddlPeriod;
        protected System.Web.UI.WebControls.DataGrid DataGrid1;
        protected System.Web.UI.WebControls.Button btnSend;
        protected System.Web.UI.WebControls.Button btnSave;
        private LeaveAdapter adpLeave = new LeaveAdapter();

        /// <summary>
        /// Column positions in DataGrid1 that the handlers read as cell text or search with
        /// FindControl. They must match the grid's column layout, so reordering columns means
        /// changing these values too.
        /// </summary>
        private int _iLeaveCode = 3;
        private int _iStatus = 4;
        private int _iStartDate = 5;
        private int _iEndDate = 6;
        private int _iDocId = 10;
        private int _iId = 11;
        private int _iEmpNo = 12;

        protected override void OnInit(EventArgs e)
        {
            InitializeComponent();
            base.OnInit(e);
        }

        private void InitializeComponent()
        {
        }

        protected void Page_Load(object sender, System.EventArgs e)
        {
            // The list is filled only on the first request. On postback the dropdown and grid come
            // back from view state, so the checkbox and text values the user entered are still
            // there when btnSave_Click reads them.
            if (!Page.IsPostBack)
            {
                //No save button while not admin *
                if (LoginSession.IsUserAdmin == "1")
                    if (ELeaveSession.UserAdmRight != "" && ELeaveSession.UserAdmRight.Length >= 1)
                        if (ELeaveSession.UserAdmRight.Substring(0, 1) == "1")
                            btnSave.Visible = false;

                // The connection stays open across the period query and BindData, and it is closed
                // on both the error path and the normal path.
                base.OpenDB();
                DataTable tbl = new DataTable();
                // Passes an empty period with mode 4 to get the list of periods. On failure the
                // error is shown and no grid is bound.
                bool success = adpLeave.OpenTableLeaveSet(ref DbConn, "", ref tbl, 4);
                if (!success)
                {
                    base.ErrMsg = DbConn.ErrMsg;
                    base.CloseDB();
                    return;
                }

                this.ddlPeriod.Items.Clear();

                foreach (DataRow row in tbl.Rows)
                {
                    ListItem item = new ListItem();
                    item.Value = row["PERIOD"].ToString().Trim();
                    item.Text = row["PERIOD"].ToString().Trim();
                    this.ddlPeriod.Items.Add(item);
                    // Selects the period equal to the login year. If none matches, the dropdown
                    // falls back to its first item, so BindData filters by the first period; an
                    // empty table leaves SelectedValue empty.
                    if (row["PERIOD"].ToString().Trim() == LoginSession.Year)
                        ddlPeriod.SelectedValue = row["PERIOD"].ToString().Trim();
                }

                tbl.Dispose();
                BindData();

                base.CloseDB();

            }
        }

        /// <summary>
        /// Looks up the selected period's START_DATE and END_DATE, builds an optional date filter,
        /// and binds all leave rows with SUPPDOC2='N'. It needs DbConn already open. It returns
        /// false and sets ErrMsg when either query fails.
        /// </summary>
        private bool BindData()
        {
            string stwOuter;
            string sDateStart;
            string sDateEnd;
            string stwAdd;

            DataTable tblSetPeriod = new DataTable();
            if (!adpLeave.OpenTableLeaveSet(ref DbConn, ddlPeriod.SelectedValue, ref tblSetPeriod, 3))
            {
                base.ErrMsg = adpLeave.ErrMsg;
                return false;
            }
            // The date filter is added only when a period row exists and both of its dates parse.
            // Otherwise stwAdd stays empty and every 'N' row is listed, whatever the period.
            if (tblSetPeriod.Rows.Count > 0)
            {
                DataRow row = tblSetPeriod.Rows[0];
                sDateStart = row["START_DATE"].ToString().Trim();
                sDateEnd = row["END_DATE"].ToString().Trim();
                if (Misc.IsDateTime(sDateStart))
                {
                    // Both bounds are formatted as yyyy-MM-dd and compared against
                    // EMPLEAVE.START_DATE only, inclusive on both ends. A leave that starts inside
                    // the period is listed even if it ends after the period.
                    sDateStart = Convert.ToDateTime(sDateStart).ToString("yyyy-MM-dd");
                    if (Misc.IsDateTime(sDateEnd))
                    {
                        sDateEnd = Convert.ToDateTime(sDateEnd).ToString("yyyy-MM-dd");
                        stwAdd = " AND EMPLEAVE.START_DATE >= '" + sDateStart + "' AND EMPLEAVE.START_DATE <= '" + sDateEnd + "' ";
                    }
                    else
                    {
                        stwAdd = "";
                    }
                }
                else
                {
                    stwAdd = "";
                }
            }
            else
            {
                stwAdd = "";
            }
            tblSetPeriod.Dispose();

            DataTable dtbl = new DataTable();

            // The grid's columns and DataGrid1_ItemDataBound read these column names: REFERENCE
            // fills txtDocId, and APRROVED, HR_RECOMMEND and CANCEL_FLAG give the status. The LEFT
            // JOIN keeps leave rows that have no matching employee, with an empty EMP_NAME.
            stwOuter = "SELECT " +
                " EMPLOYEE.EMP_NAME," +
                " EMPLOYEE.DEPARTMENT_CODE," +
                " EMPLEAVE.LEAVE_CODE," +
                " EMPLEAVE.START_DATE," +
                " EMPLEAVE.END_DATE," +
                " EMPLEAVE.DAY," +
                " EMPLEAVE.AMPM," +
                " EMPLEAVE.REFERENCE," +
                " EMPLEAVE.ID," +
                " EMPLEAVE.APRROVED," +
                " EMPLEAVE.HR_RECOMMEND," +
                " EMPLEAVE.CANCEL_FLAG," +
                " EMPLEAVE.EMPCODE " +
                " from EMPLEAVE " +
                " LEFT JOIN EMPLOYEE ON EMPLOYEE.EMP_NO = EMPLEAVE.EMPCODE " +
                " WHERE EMPLEAVE.SUPPDOC2='N' " + stwAdd + " ORDER BY START_DATE,LEAVE_CODE,EMPCODE ";

            // Callers ignore BindData's return value, so a failure here shows up only through
            // ErrMsg.
            bool flag = DbConn.OpenTable(stwOuter, ref dtbl);
            if (!flag)
            {
                base.ErrMsg = DbConn.ErrMsg;
                return false;
            }

            DataGrid1.DataSource = dtbl;
            DataGrid1.DataBind();

            return true;
        }

        /// <summary>
        /// Rebinds for the newly chosen period. It opens its own connection because BindData does
        /// not.
        /// </summary>
        protected void ddlPeriod_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            base.OpenDB();
            BindData();
            base.CloseDB();
        }

        /// <summary>
        /// Runs only for data rows, since header and footer items carry no DataItem. It turns the
        /// three flag columns into status text through the adapter, then copies REFERENCE into the
        /// row's txtDocId box.
        /// </summary>
        protected void DataGrid1_ItemDataBound(object sender, DataGridItemEventArgs e)
        {
            if ((e.Item.ItemType == ListItemType.Item) || (e.Item.ItemType == ListItemType.AlternatingItem))
            {
                DataRowView row = e.Item.DataItem as DataRowView;

                string sApproved = "";
                string sRecommend = "";
                string sCancel = "";
                // DBNull.ToString() returns an empty string, so a null flag reaches GetLeaveStatus
                // as "".
                if (!string.IsNullOrEmpty(row["APRROVED"].ToString())) sApproved = row["APRROVED"].ToString().Trim();
                if (!string.IsNullOrEmpty(row["HR_RECOMMEND"].ToString())) sRecommend = row["HR_RECOMMEND"].ToString().Trim();
                if (!string.IsNullOrEmpty(row["CANCEL_FLAG"].ToString())) sCancel = row["CANCEL_FLAG"].ToString().Trim();
                ((Label)e.Item.Cells[_iStatus].FindControl("lblStatus")).Text = adpLeave.GetLeaveStatus(sApproved, sRecommend, sCancel);

                ((TextBox)e.Item.Cells[_iDocId].FindControl("txtDocId")).Text = row["REFERENCE"].ToString().Trim();
            }
        }

        /// <summary>
        /// Updates each row whose chkSuppDoc is ticked, one statement at a time: SUPPDOC2 becomes
        /// 'Y', a fixed attachment name is stored, and the reference comes from txtDocId. A failure
        /// stops the loop, and the rows already updated stay updated.
        /// </summary>
        protected void btnSave_Click(object sender, System.EventArgs e)
        {
            base.OpenDB();
            string sql = "";
            bool flag;
            for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
            {
                sql = "";

                if (((CheckBox)DataGrid1.Items[i].FindControl("chkSuppDoc")).Checked)
                {
                    long lId;
                    // A row whose ID cell is not a number is skipped without any message. The
                    // WHERE clause uses the parsed long, not the raw cell text.
                    if (!long.TryParse(DataGrid1.Items[i].Cells[_iId].Text.Trim(), out lId))
                        continue;

                    // Single quotes in the typed reference are doubled so the text stays inside
                    // its SQL string literal.
                    sql = " UPDATE EMPLEAVE SET ATTACHMENT1='SuportingDocument.txt', SUPPDOC2='Y', REFERENCE='" + ((TextBox)DataGrid1.Items[i].FindControl("txtDocId")).Text.Trim().Replace("'", "''") + "'  WHERE ID=" + lId.ToString();

                    flag = DbConn.ExecuteNonQuery(sql, false);
                    if (!flag)
                    {
                        base.ErrMsg = DbConn.ErrMsg;
                        base.CloseDB();
                        return;
                    }


                }

            }
            MsgBox.MsgPrompt(this, "The setting has been saved.");
            // After the rebind, the saved rows no longer match SUPPDOC2='N' and disappear from the
            // grid.
            BindData();
            base.CloseDB();
        }

        /// <summary>
        /// Sends one email for each row whose chkSentEmail is ticked, using templates under
        /// eLeave\Template\Email\ in the application folder. It passes the row's employee number,
        /// leave code and dates taken from the grid cells. The first failure stops the loop, and
        /// emails already sent stay sent.
        /// </summary>
        protected void btnSent_Click(object sender, System.EventArgs e)
        {
            string sPath = Request.ServerVariables["APPL_PHYSICAL_PATH"] + @"eLeave\Template\Email\";
            base.OpenDB();

            for (int i = 0; i <= DataGrid1.Items.Count - 1; i++)
            {
                if (((CheckBox)DataGrid1.Items[i].FindControl("chkSentEmail")).Checked)
                {
                    if (!adpLeave.SendMailSupportingDocument(ref DbConn, false, sPath, DataGrid1.Items[i].Cells[_iEmpNo].Text.Trim(),
                        DataGrid1.Items[i].Cells[_iLeaveCode].Text.Trim(), DataGrid1.Items[i].Cells[_iStartDate].Text.Trim(),
                        DataGrid1.Items[i].Cells[_iEndDate].Text.Trim()))
                    {
                        base.ErrMsg = adpLeave.ErrMsg;
                        base.CloseDB();
                        return;
                    }
                }
            }

            MsgBox.MsgPrompt(this, "The email has been sent.");
            BindData();
            base.CloseDB();

        }
    }
}
