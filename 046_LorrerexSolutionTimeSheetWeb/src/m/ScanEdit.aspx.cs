/*
 * Shows one employee's journal scans for a single day on a mobile page and lets the user correct
 * each scan's time and in/out status or delete selected scans. On the first request, InitControls
 * reads the date and employee number from RequestKeys, looks up the employee name, and sets which
 * buttons and grid columns show. BindData then loads the journals, and gvJournal_RowDataBound
 * fills each row. The date and employee values are kept in ViewState and copied into hidden
 * fields, so postbacks still have them. Save and delete call Service for each row and then
 * redirect to scan.aspx with an encrypted query.
 */
using System;
using System.Data;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Web.Controls;
using Lorrerex.Misc;

namespace Lorrerex.Solution.TimeSheet.Web.m
{
    public partial class ScanEdit : MobileBasePage
    {
        #region Properties
        /// <summary>
        /// Empty string when the ViewState slot is missing, so callers can test with
        /// string.IsNullOrEmpty instead of checking for null; the setter copies the value into a
        /// hidden field as well.
        /// </summary>
        private string Date
        {
            get { return (ViewState["Date"] as string ?? string.Empty).Trim(); }
            set { ViewState["Date"] = value; hidDate.Value = value; }
        }

        private string EmployeeNo
        {
            get { return (ViewState["EmployeeNo"] as string ?? string.Empty).Trim(); }
            set { ViewState["EmployeeNo"] = value; hidEmpNo.Value = value; }
        }

        private string EmployeeName
        {
            get { return (ViewState["EmployeeName"] as string ?? string.Empty).Trim(); }
            set { ViewState["EmployeeName"] = value; hidEmpName.Value = value; }
        }
        #endregion

        #region Event
        protected void Page_Load(object sender, EventArgs e)
        {
            // Setup runs only on the first request; on postbacks the grid, labels and visibility
            // come back from ViewState, which keeps the user's edits to the row controls.
            if (!Page.IsPostBack)
            {
                // InitControls must run first because BindData reads Date and EmployeeNo, which
                // InitControls sets.
                InitControls();
                BindData();
            }
        }

        protected void gvJournal_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header, footer and pager rows have no DataItem, so only data rows are filled.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataRowView drv = ((DataRowView)e.Row.DataItem);

                HiddenField hidId = (HiddenField)e.Row.FindControl("hidId");
                if (hidId != null)
                {
                    // Each control lookup checks for null, so a template column without that
                    // control is simply skipped.
                    hidId.Value = drv["ID"].ToTrim();
                }

                Label lblTime = (Label)e.Row.FindControl("lblTime");
                if (lblTime != null)
                {
                    lblTime.Text = drv["DATE_TIME"].ToDateTime().ToString("HH:mm");
                }

                TextBox txtTime = (TextBox)e.Row.FindControl("txtTime");
                if (txtTime != null)
                {
                    // The same HH:mm value goes to both the read-only label and the editable
                    // textbox, so either template shows the stored time; e.g. 14:05:59 shows as
                    // "14:05".
                    txtTime.Text = drv["DATE_TIME"].ToDateTime().ToString("HH:mm");
                }
                Label lblLocation = (Label)e.Row.FindControl("lblLocation");
                if (lblLocation != null)
                {
                    lblLocation.Text = drv["LOCATION"].ToTrim();
                }
                Label lblStatus = (Label)e.Row.FindControl("lblStatus");
                if (lblStatus != null)
                {
                    lblStatus.Text = drv["IN_OUT"].ToTrim();
                }
                DropDownList ddlStatus = (DropDownList)e.Row.FindControl("ddlStatus");
                if (ddlStatus != null)
                {
                    ddlStatus.SelectedValue = drv["IN_OUT"].ToTrim();
                }

                Label lblJobNo = (Label)e.Row.FindControl("lblJobNo");
                if (lblJobNo != null)
                {
                    // When the JobNoDesc setting is "1" the description column is shown instead of
                    // the raw number; the activity and task labels below follow the same rule with
                    // their own flags.
                    lblJobNo.Text = TimeSheetToken.JobNoDesc == "1" ? drv["JOB_NO_DESC"].ToTrim() : drv["JOB_NO"].ToTrim();
                }
                Label lblActivityNo = (Label)e.Row.FindControl("lblActivityNo");
                if (lblActivityNo != null)
                {
                    lblActivityNo.Text = TimeSheetToken.ActivityNoDesc == "1" ? drv["ACTIVITY_NO_DESC"].ToTrim() : drv["ACTIVITY_NO"].ToTrim();
                }
                Label lblTaskNo = (Label)e.Row.FindControl("lblTaskNo");
                if (lblTaskNo != null)
                {
                    lblTaskNo.Text = TimeSheetToken.TaskNoDesc == "1" ? drv["TASK_NO_DESC"].ToTrim() : drv["TASK_NO"].ToTrim();
                }

                HtmlAnchor btnViewMap = (HtmlAnchor)e.Row.FindControl("btnViewMap");
                if (btnViewMap != null)
                {
                    // The values are joined into a plain query string and encrypted as a whole, so
                    // ViewMap.aspx receives one opaque token rather than readable parameters.
                    string query = "lat=" + drv["LATITUDE"].ToTrim()
                        + "&long=" + drv["LONGITUDE"].ToTrim()
                        + "&date=" + Date
                        + "&time=" + drv["DATE_TIME"].ToDateTime().ToString("HH:mm")
                        + "&empno=" + EmployeeNo
                        + "&empname=" + EmployeeName
                        + "&role=" + (SignInToken == null ? "" : SignInToken.Role);
                    // Returning false after setting window.location stops the anchor's own
                    // navigation.
                    btnViewMap.Attributes.Add("onClick", "window.location = 'ViewMap.aspx?" + EncryptUtil.AesEncrypt(query) + "'; return false;");
                    // The map button shows only when both coordinates are non-blank.
                    btnViewMap.Visible = !string.IsNullOrEmpty(drv["LATITUDE"].ToTrim()) && !string.IsNullOrEmpty(drv["LONGITUDE"].ToTrim());
                }
            }
        }

        protected void btnSave_Click(object sender, EventArgs e)
        {
            if (gvJournal != null)
            {
                if (gvJournal.Rows.Count > 0)
                {
                    foreach (GridViewRow gvrow in gvJournal.Rows)
                    {
                        // The row's ID comes from DataKeys, which BindData sets to the "ID"
                        // column, not from the hidIdden field.
                        string id = gvJournal.DataKeys[gvrow.RowIndex].Value.ToTrim();
                        string time = ((TextBox)gvrow.FindControl("txtTime")).Text;
                        string status = ((DropDownList)gvrow.FindControl("ddlStatus")).SelectedValue;
                        Label lblError = (Label)gvrow.FindControl("lblError");

                        if (string.IsNullOrEmpty(time))
                        {
                            lblError.Text = "Please input time.";
                            // Validation stops at the first bad row and leaves the error on that
                            // row; rows before it have already been saved, and the page does not
                            // redirect.
                            return;
                        }

                        DateTime dateTime;
                        // The typed time is joined to the displayed day's text, so "8:30" becomes
                        // 8:30 on that date; text that cannot be parsed is rejected.
                        if (!DateTime.TryParse(lblDate.Text + " " + time, out dateTime))
                        {
                            lblError.Text = "Please input a valid time.";
                            return;
                        }
                        Service.UpdateJournal(AuthToken, id.ToInt(), dateTime, status);
                    }
                }
            }

            RedirectBack();
        }

        protected void btnDelete_Click(object sender, EventArgs e)
        {
            if (gvJournal != null)
            {
                if (gvJournal.Rows.Count > 0)
                {
                    foreach (GridViewRow gvrow in gvJournal.Rows)
                    {
                        string id = gvJournal.DataKeys[gvrow.RowIndex].Value.ToTrim();
                        CheckBox chkSelect = (CheckBox)gvrow.FindControl("chkSelect");
                        // Only ticked rows are deleted; the employee number and day from ViewState
                        // go along with each ID.
                        if (chkSelect != null && chkSelect.Checked)
                        {
                            Service.DeleteJournal(AuthToken, id.ToInt(), EmployeeNo, Date.ToDateTime());
                        }
                    }
                }
            }

            RedirectBack();
        }

        protected void btnCancel_Click(object sender, EventArgs e)
        {
            RedirectBack();
        }

        /// <summary>
        /// Used when the page was opened in view mode from the daily page; it sends the user back
        /// to Daily.aspx with the same day and employee, encrypted.
        /// </summary>
        protected void btnBackToDay_Click(object sender, EventArgs e)
        {
            string encrypt = EncryptUtil.AesEncrypt("date=" + Date
                + "&emp_no=" + EmployeeNo
                + "&role=" + SignInToken.Role);
            Response.Redirect("Daily.aspx?" + encrypt);
        }
        #endregion

        #region Method
        protected void InitControls()
        {
            Date = RequestKeys["date"];
            EmployeeNo = RequestKeys["empno"];
            if (!string.IsNullOrEmpty(EmployeeNo))
            {
                var empHandler = new EmpHandler(Credential);
                var param = new EmpParam();
                param.Query.EmpNo = EmployeeNo;

                // The name is taken from the first matching row; if nothing matches, EmployeeName
                // stays empty and lblEmp is left unchanged.
                var dt = empHandler.Get(param);
                if (dt != null)
                    if (dt.Rows.Count > 0)
                    {
                        EmployeeName = dt.Rows[0]["EMP_NAME"].ToString().Trim();
                    }
            }
            if (!string.IsNullOrEmpty(EmployeeNo) && !string.IsNullOrEmpty(EmployeeName))
            {

                lblEmp.Text = EmployeeName.Trim() + " [" + EmployeeNo + "]";
            }
            if (!string.IsNullOrEmpty(Date))
            {
                // Date is parsed only when present and then shown in the server's short date
                // format; save later parses this label text again.
                lblDate.Text = DateTime.Parse(Date).ToShortDateString();
            }

            // Only the emp, sup, entry and hr roles see the page; any other role gets a hidden
            // page, but the rest of setup still runs.
            switch (SignInToken.Role)
            {
                case "emp":
                case "sup":
                case "entry":
                case "hr":
                    break;
                default:
                    Page.Visible = false;
                    break;
            }

            // A "view" transaction turns the page read-only by hiding every action button; the
            // back-to-day button appears only when the caller was the day page.
            if (RequestKeys["trans"].Trim().Equals("view"))
            {
                btnSave.Visible = false;
                btnDelete.Visible = false;
                btnCancel.Visible = false;

                if (RequestKeys["page"].Trim().Equals("day"))
                {
                    btnBackToDay.Visible = true;
                }
            }

            // The fixed column indexes match the grid's markup order; the job, activity and task
            // columns need job import turned on and the job columns not hidden, and the last two
            // also need their key settings.
            gvJournal.Columns[2].Visible = (TimeSheetToken.HideMap != "1");
            gvJournal.Columns[4].Visible = (TimeSheetToken.ImportJob == "1" && TimeSheetToken.HideJob != "1");
            gvJournal.Columns[5].Visible = (TimeSheetToken.ImportJob == "1" && !string.IsNullOrEmpty(TimeSheetToken.ActivityNoKey) && TimeSheetToken.HideJob != "1");
            gvJournal.Columns[6].Visible = (TimeSheetToken.ImportJob == "1" && !string.IsNullOrEmpty(TimeSheetToken.TaskNoKey) && TimeSheetToken.HideJob != "1");

            if (TimeSheetToken.MobileInOutClear == "1")
            {
                // Column.CheckBox is used as the index of the selection column; deleting is
                // offered only when the MobileInOutClear setting is "1".
                gvJournal.Columns[Column.CheckBox].Visible = true;
                btnDelete.Visible = true;
            }
        }

        private void BindData()
        {
            var dt = Service.GetJournals(AuthToken, EmployeeNo, DateTime.Parse(Date));

            // The ID key has to be set before DataBind so that btnSave_Click and btnDelete_Click
            // can read DataKeys per row.
            gvJournal.DataKeyNames = new[] { "ID" };
            gvJournal.DataSource = dt;
            gvJournal.DataBind();
        }

        private void RedirectBack()
        {
            // The role is sent as empty when there is no sign-in token, so the return link is
            // still built.
            var role = SignInToken == null ? "" : SignInToken.Role;
            string encrypt = EncryptUtil.AesEncrypt(string.Format("date={0}&role={1}", Date, role));
            Response.Redirect("scan.aspx?" + encrypt);
        }
        #endregion

        /// <summary>
        /// Holds grid column indexes that are looked up by name instead of by a literal number.
        /// </summary>
        public class Column
        {
            public static int CheckBox;
        }
    }
}
