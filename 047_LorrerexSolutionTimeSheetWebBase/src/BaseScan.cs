/*
 * Records clock-in or clock-out scans through JournalManager, sending a date, time, time zone and
 * two temperature dropdown values. On first load, InitControls sets the time box to the current
 * time in the configured zone and shapes the page by role, and BindData fills the employee grid.
 * Users with the emp role submit a scan for their own employee number. Other allowed roles tick
 * employees in the grid and submit one scan per ticked row, and the grid is then rebound in Sort
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public class BaseScan : BasePage
    {
        #region Fields
        protected TextBox txtTime;
        protected Label lblNotice;
        protected GridView gvEmployee;
        protected RadioButtonList rbtnStatus;
        protected Button btnSubmit;
        protected Label lblMessage;
        protected DropDownList ddlTemperature1;
        protected DropDownList ddlTemperature2;
        protected HtmlControl divSafeEntry;

        #endregion

        /// <summary>
        /// The default EmpNo makes the rebind after a submit order by employee number; any other
        /// non-empty value orders by name.
        /// </summary>
        public string Sort { get; set; } = "EmpNo";

        #region Events

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
                BindData();
            }
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            var result = default(Shared.Items.ResultItem);
            bool allOk = true;
            // Built for every role from checked chkRow boxes, reading each row's hidEmpNo hidden
            // field. The emp branch does not use it.
            var ids = gvEmployee.Rows.Cast<GridViewRow>().Select(item => new { item, cb = item.FindControl("chkRow") as CheckBox }).Where(b => b.cb.Checked).Select(b => b.item.FindControl("hidEmpNo") as HiddenField).Select(lbl => lbl.Value).ToList();
            Items.ScanItem param;

            if (SignInToken.Role == "emp")
            {
                #region emp scan
                param = new Items.ScanItem
                {
                    EmpNo = SignInToken.EmpNo,
                    InOut = rbtnStatus.SelectedValue,
                    Date = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(TimeSheetToken.TimeZone)).ToString("yyyy-MM-dd"),
                    Time = txtTime.Text,
                    Timezone = TimeSheetToken.TimeZone,
                    Temperature1 = ddlTemperature1.SelectedValue.ToInt(),
                    Temperature2 = ddlTemperature2.SelectedValue.ToInt()
                };
                result = new JournalManager(Credential).Scan(param);
                #endregion
            }
            else if(ids.Count > 0)
            {
                #region have selected emp
                // One Scan call is made per selected employee. The message reports success only
                // when every call succeeded.
                foreach (var id in ids)
                {
                    param = new Items.ScanItem
                    {
                        EmpNo = id,
                        InOut = rbtnStatus.SelectedValue,
                        Date = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, TimeZoneInfo.FindSystemTimeZoneById(TimeSheetToken.TimeZone)).ToString("yyyy-MM-dd"),
                        Time = txtTime.Text,
                        Timezone = TimeSheetToken.TimeZone,
                        Temperature1 = ddlTemperature1.SelectedValue.ToInt(),
                        Temperature2 = ddlTemperature2.SelectedValue.ToInt()
                    };
                    result = new JournalManager(Credential).Scan(param);
                    // result keeps only the last call's outcome, while allOk turns false on any
                    // failed call and stays false.
                    allOk &= result.Status > 0;
                }
                #endregion
            }
            else
            {
                // Non-emp roles with nothing ticked stop here, without scanning or rebinding.
                lblMessage.Text = "Please select at least 1 employee.";
                return;
            }

            // The success text appears only when Status is above zero. Otherwise a failure text
            // is shown.
            if (result.Status > 0 && allOk)
            {
                lblMessage.Text = "Timing has been submitted.";
            }
            else
            {
                lblMessage.Text = "Timing could not be submitted.";
            }
            BindData(Sort);
        }

        #endregion

        #region Methods

        private void InitControls()
        {
            DateTime utcTime = DateTime.UtcNow;
            TimeZoneInfo gmtZone = TimeZoneInfo.FindSystemTimeZoneById(TimeSheetToken.TimeZone);
            DateTime gmtTime = TimeZoneInfo.ConvertTimeFromUtc(utcTime, gmtZone);
            // The time box starts at the current hour and minute in TimeSheetToken.TimeZone, in
            // 24-hour HH:mm form.
            txtTime.Text = gmtTime.ToString("HH:mm");

            if (SignInToken.Role == "emp")
            {
                txtTime.Enabled = false;
            }

            // The emp role sees the notice and no employee grid; other roles see the grid.
            lblNotice.Visible = SignInToken.Role == "emp";
            gvEmployee.Visible = SignInToken.Role != "emp";
            // Any role other than emp, sup, entry and hr hides the whole page.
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

            // The safe-entry section is shown only when SafeEntry is 1.
            divSafeEntry.Visible = TimeSheetToken.SafeEntry == "1";
            // The first list holds 35 to 40 and the second 0 to 9, with defaults of 36 and 0.
            for (int i = 35; i <= 40; i++)
            {
                ddlTemperature1.Items.Add(new ListItem { Text = i.ToTrim(), Value = i.ToTrim() });
            }
            for (int i = 0; i <= 9; i++)
            {
                ddlTemperature2.Items.Add(new ListItem { Text = i.ToTrim(), Value = i.ToTrim() });
            }
            ddlTemperature1.SelectedValue = "36";
            ddlTemperature2.SelectedValue = "0";
        }

        private void BindData(string sortBy = null)
        {
            var param = new Items.QueryItem { Emp = new Shared.Items.EmpItem(), FlowType = "timesheet" };
            // Rows with a duplicate EmpNo are collapsed, keeping the first one returned.
            List<EmpEntity> entities = new EmpManager(Credential).GetByRole(param).ToCollection<EmpEntity>().GroupBy(o => o.EmpNo).Select(g => g.First()).ToList();

            // With a null or empty sortBy, as on first load, the manager's order is kept.
            if (!string.IsNullOrEmpty(sortBy))
            {
                if(sortBy == "EmpNo")
                    entities = entities.OrderBy(o => o.EmpNo).ToList();
                else
                    entities = entities.OrderBy(o => o.EmpName).ToList();
            }

            gvEmployee.DataSource = entities;
            gvEmployee.DataBind();
        }
        #endregion
    }
}
