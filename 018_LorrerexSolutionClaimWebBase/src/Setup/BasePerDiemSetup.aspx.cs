/*
 * Lets a user view and edit per diem rows in a grid, filtered by the country, event and day
 * drop-downs. Page_Load fills the drop-downs and binds the grid once, on the first request. Later
 * edit, cancel, save, delete, add-row and filter events each set gvPerDiem.EditIndex and then call
 * BindData, which rebuilds the grid from Handler.Get. gvPerDiem_RowDataBound formats dates, times
 * and amounts for both the read and edit controls. Saving reads the edit row plus the current
 * drop-down values into a PerDiemEntity and calls Update or Insert depending on whether the row
 * key is positive.
 */
using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared;
using Lorrerex.Shared.Entities;
using Lorrerex.Shared.Handlers;
using Lorrerex.Shared.Interfaces;
using static Lorrerex.Shared.Resource;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Web.Base.Core;
using Lorrerex.Solution.Claim.Web.Base.Core.Utils;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using Resource = Lorrerex.Solution.Claim.Core.Resource;

namespace Lorrerex.Solution.Claim.Web.Base.Setup
{
    [Role("admin")]
    public class BasePerDiemSetup : BasePage
    {
        protected System.Web.UI.ScriptManager ScriptManager1;
        protected System.Web.UI.WebControls.Label lblCountry;
        /// <summary>
        /// Its value is both the CountryCode filter and the country saved with each row; index 0 is
        /// the blank item that FillddlCountry inserts, and SelectedIndex checks treat it as no
        /// country.
        /// </summary>
        protected System.Web.UI.WebControls.DropDownList ddlCountry;
        protected System.Web.UI.WebControls.Label lblEvent;
        protected System.Web.UI.WebControls.DropDownList ddlEvent;
        protected System.Web.UI.WebControls.Label lblDay;
        protected System.Web.UI.WebControls.DropDownList ddlDay;
        protected System.Web.UI.WebControls.GridView gvPerDiem;

        /// <summary>
        /// InitControls runs on every request and may hide the page; only the roles hr and admin
        /// reach the fill and bind, and any other role, null included, falls to the default case
        /// and hides the page.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            InitControls();
            switch (Credential.Role)
            {
                case "hr":
                case "admin":
                    if (!Page.IsPostBack)
                    {
                        // Order matters: BindData reads all three drop-downs, so they are filled
                        // first; with the blank country selected on first load, it binds an empty
                        // table.
                        FillddlCountry();
                        FillDdlEvent();
                        FillDdlDay();

                        BindData();
                    }
                    break;
                default:
                    Page.Visible = false;
                    break;
            }
        }

        protected void Page_Unload(object sender, EventArgs e)
        {
        }

        protected void gvPerDiem_RowCommand(object sender, System.Web.UI.WebControls.GridViewCommandEventArgs e)
        {
        }

        protected void gvPerDiem_RowDataBound(object sender, System.Web.UI.WebControls.GridViewRowEventArgs e)
        {
            // Header, footer and pager rows carry no DataItem, so only data rows are formatted.
            if (e.Row.RowType == System.Web.UI.WebControls.DataControlRowType.DataRow)
            {
                System.Data.DataRowView rowView = (System.Data.DataRowView)e.Row.DataItem;

                // FindControl returns null when the row's current template has no control with
                // that ID, so each control is checked before it is used.
                System.Web.UI.WebControls.Label lblFrom = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblFrom");
                // A column whose ToTrim result is empty is skipped, leaving the control's text as
                // it was instead of converting the value.
                if (lblFrom != null && !string.IsNullOrEmpty(rowView["START_DATE"].ToTrim()))
                {
                    lblFrom.Text = rowView["START_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                Lorrerex.Web.Controls.UiDatePicker dpFrom = (Lorrerex.Web.Controls.UiDatePicker)e.Row.FindControl("dpFrom");
                if (dpFrom != null && !string.IsNullOrEmpty(rowView["START_DATE"].ToTrim()))
                {
                    dpFrom.Text = rowView["START_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                System.Web.UI.WebControls.Label lblTo = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblTo");
                if (lblTo != null && !string.IsNullOrEmpty(rowView["END_DATE"].ToTrim()))
                {
                    lblTo.Text = rowView["END_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                Lorrerex.Web.Controls.UiDatePicker dpTo = (Lorrerex.Web.Controls.UiDatePicker)e.Row.FindControl("dpTo");
                if (dpTo != null && !string.IsNullOrEmpty(rowView["END_DATE"].ToTrim()))
                {
                    dpTo.Text = rowView["END_DATE"].ToDateTime().ToString("dd/MM/yyyy");
                }

                // Time
                System.Web.UI.WebControls.Label lblStartTime = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblStartTime");
                if (lblStartTime != null && !string.IsNullOrEmpty(rowView["START_TIME"].ToTrim()))
                {
                    // ToTime yields a TimeSpan, whose custom format needs the escaped colon, so
                    // nine hours and five minutes render as 09:05.
                    lblStartTime.Text = rowView["START_TIME"].ToTime().ToString(@"hh\:mm");
                }

                Lorrerex.Web.Controls.CustomTextBox txtStartTime = (Lorrerex.Web.Controls.CustomTextBox)e.Row.FindControl("txtStartTime");
                if (txtStartTime != null)
                {
                    if (!string.IsNullOrEmpty(rowView["START_TIME"].ToTrim()))
                        txtStartTime.Text = rowView["START_TIME"].ToTime().ToString(@"hh\:mm");

                    // When the event drop-down value is 0, the start time in the edit row cannot
                    // be changed.
                    if (ddlEvent.SelectedValue.ToInt() == 0)
                        txtStartTime.Enabled = false;
                }

                System.Web.UI.WebControls.Label lblEndTime = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblEndTime");
                if (lblEndTime != null && !string.IsNullOrEmpty(rowView["END_TIME"].ToTrim()))
                {
                    lblEndTime.Text = rowView["END_TIME"].ToTime().ToString(@"hh\:mm");
                }

                Lorrerex.Web.Controls.CustomTextBox txtEndTime = (Lorrerex.Web.Controls.CustomTextBox)e.Row.FindControl("txtEndTime");
                if (txtEndTime != null)
                {
                    if (!string.IsNullOrEmpty(rowView["END_TIME"].ToTrim()))
                        txtEndTime.Text = rowView["END_TIME"].ToTime().ToString(@"hh\:mm");

                    if (ddlEvent.SelectedValue.ToInt() == 0)
                        txtEndTime.Enabled = false;
                }
                // Time

                System.Web.UI.WebControls.Label lblPerDiem = (System.Web.UI.WebControls.Label)e.Row.FindControl("lblPerDiem");
                {
                    if (lblPerDiem != null && !string.IsNullOrEmpty(rowView["AMOUNT"].ToTrim()))
                    {
                        // The amount gets thousands grouping and two decimals, e.g. 1234.5 becomes
                        // 1,234.50 in a culture that uses comma grouping and a dot decimal.
                        lblPerDiem.Text = rowView["AMOUNT"].ToDouble().ToString("#,##0.00");
                    }
                }

                Lorrerex.Web.Controls.CustomTextBox txtPerDiem = (Lorrerex.Web.Controls.CustomTextBox)e.Row.FindControl("txtPerDiem");
                if (txtPerDiem != null && !string.IsNullOrEmpty(rowView["AMOUNT"].ToTrim()))
                {
                    txtPerDiem.Text = rowView["AMOUNT"].ToDouble().ToString("#,##0.00");
                }
            }
        }

        /// <summary>
        /// Setting EditIndex alone does not redraw the grid; the rebind is what renders the chosen
        /// row with its edit controls.
        /// </summary>
        protected void gvPerDiem_RowEditing(object sender, System.Web.UI.WebControls.GridViewEditEventArgs e)
        {
            this.gvPerDiem.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvPerDiem_RowCancelingEdit(object sender, System.Web.UI.WebControls.GridViewCancelEditEventArgs e)
        {
            // -1 means no row is in edit mode.
            this.gvPerDiem.EditIndex = -1;
            BindData();
        }

        protected void gvPerDiem_RowUpdating(object sender, System.Web.UI.WebControls.GridViewUpdateEventArgs e)
        {
            // The first DataKeys value is taken as the record id; when there is no key value the
            // id is 0, which the save step below treats as a new record.
            int id = this.gvPerDiem.DataKeys[e.RowIndex].Values.Count > 0 ? this.gvPerDiem.DataKeys[e.RowIndex].Values[0].ToInt() : 0;

            // The casts below assume this row is showing its edit controls; otherwise FindControl
            // would return null.
            System.Web.UI.WebControls.GridViewRow row = this.gvPerDiem.Rows[e.RowIndex];

            string startDate = ((Lorrerex.Web.Controls.UiDatePicker)row.FindControl("dpFrom")).Text;
            string endDate = ((Lorrerex.Web.Controls.UiDatePicker)row.FindControl("dpTo")).Text;
            string startTime = ((Lorrerex.Web.Controls.CustomTextBox)row.FindControl("txtStartTime")).Text;
            string endTime = ((Lorrerex.Web.Controls.CustomTextBox)row.FindControl("txtEndTime")).Text;

            // Blank date and time boxes become null rather than a default value; country, event
            // and day come from the current filters, not from the row.
            PerDiemEntity entity = new PerDiemEntity()
            {
                Id = id,
                CountryCode = ddlCountry.SelectedValue,
                Event = ddlEvent.SelectedValue.ToInt(),
                Day = ddlDay.SelectedValue,
                StartDate = string.IsNullOrEmpty(startDate) ? (DateTime?)null : startDate.ToDateTime(),
                EndDate = string.IsNullOrEmpty(endDate) ? (DateTime?)null : endDate.ToDateTime(),
                StartTime = string.IsNullOrEmpty(startTime) ? (TimeSpan?)null : startTime.ToTime(),
                EndTime = string.IsNullOrEmpty(endTime) ? (TimeSpan?)null : endTime.ToTime(),
                Amount = ((Lorrerex.Web.Controls.CustomTextBox)row.FindControl("txtPerDiem")).Text.ToDouble(),
            };

            // A lifted comparison on nullable dates is false when either side is null, so only a
            // complete range with start after end is rejected; the row then stays in edit mode
            // without saving.
            if (entity.StartDate > entity.EndDate)
            {
                MsgBox.Prompt(Page, string.Format("{0} must be greater than {1}.", "End Date", "Start Date"));
                return;
            }

            // A positive id means the record already exists.
            if (entity.Id > 0)
                Handler.Update<PerDiemEntity>(entity);
            else
                Handler.Insert<PerDiemEntity>(entity);

            // Leaving edit mode before the rebind shows the saved row read-only; the message uses
            // the same id test that chose Update or Insert.
            this.gvPerDiem.EditIndex = -1;
            BindData();
            MsgBox.Prompt(Page, entity.Id > 0 ? "Record has been updated." : "Record has been inserted.");
        }

        protected void gvPerDiem_RowDeleting(object sender, System.Web.UI.WebControls.GridViewDeleteEventArgs e)
        {
            // Uses the same key lookup as updating; a row with id 0 is not deleted, and the grid
            // is neither rebound nor messaged.
            int id = this.gvPerDiem.DataKeys[e.RowIndex].Values.Count > 0 ? this.gvPerDiem.DataKeys[e.RowIndex].Values[0].ToInt() : 0;
            PerDiemEntity entity = new PerDiemEntity() { Id = id };

            if (entity.Id > 0)
            {
                Handler.Delete<PerDiemEntity>(entity);
                this.gvPerDiem.EditIndex = -1;
                BindData();
                MsgBox.Prompt(Page, "Record has been deleted.");
            }
        }

        protected void btnAddRow_Click(object sender, System.EventArgs e)
        {
            // BindData only builds rows for a chosen country, so a row cannot be added while the
            // blank item is selected.
            if (ddlCountry.SelectedIndex <= 0)
            {
                MsgBox.Prompt(Page, string.Format(Alert.RequireSelect, "Country"));
                return;
            }

            // The added row exists only in this bind; any later rebind without the flag, such as
            // cancel or a filter change, drops it.
            BindData(true);
        }

        protected void ddlCountry_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // A filter change cancels editing so that the edit index cannot point into the new
            // result set.
            this.gvPerDiem.EditIndex = -1;
            BindData();
        }

        protected void ddlEvent_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.gvPerDiem.EditIndex = -1;
            BindData();
        }

        protected void ddlDay_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.gvPerDiem.EditIndex = -1;
            BindData();
        }

        #region Methods

        /// <summary>
        /// Builds a PerDiemParam from all three drop-downs, fetches the matching rows as a
        /// DataTable and binds them; without a country it binds an empty table so the grid clears.
        /// </summary>
        private void BindData(bool isInserting = false)
        {
            if (ddlCountry.SelectedIndex > 0)
            {
                PerDiemParam param = new PerDiemParam
                {
                    Field = PerDiemParam.Fields.PerDiem,
                    Query =
                    {
                        CountryCode = ddlCountry.SelectedValue,
                        Event = ddlEvent.SelectedValue.ToInt(),
                        Day = ddlDay.SelectedValue
                    }
                };

                System.Data.DataTable dt = Handler.Get<PerDiemEntity>(param);

                if (isInserting)
                {
                    // The new row carries only the country code and sits at index 0, so EditIndex
                    // 0 opens it for entry.
                    System.Data.DataRow newRow = dt.NewRow();
                    newRow["COUNTRY_CODE"] = ddlCountry.SelectedValue;
                    dt.Rows.InsertAt(newRow, 0);
                    this.gvPerDiem.EditIndex = 0;
                }

                this.gvPerDiem.DataSource = dt;
            }
            else
            {
                this.gvPerDiem.DataSource = new System.Data.DataTable();
            }

            this.gvPerDiem.DataBind();
        }

        private void FillddlCountry()
        {
            // Country items come from the manager's category lookup, with CODE as the value and
            // DESC as the text.
            DropDownListManager manager = new DropDownListManager(Credential, ClaimToken);
            System.Data.DataTable dt = manager.GetCategory("CTY");

            BindDdl(ddlCountry, dt, false, "CODE", "DESC");
            // This blank item at index 0 is what SelectedIndex checks elsewhere read as no
            // country.
            ddlCountry.Items.Insert(0, new System.Web.UI.WebControls.ListItem("", ""));
        }

        private void FillDdlEvent()
        {
            BindDdl(ddlEvent, Resource.GetPerDiemEvent);
        }

        private void FillDdlDay()
        {
            BindDdl(ddlDay, Resource.GetDayType);
        }

        private void InitControls()
        {
            WebUtil.SetNoCache(this);

            // An empty role hides the page and skips setting the location; Page_Load's role switch
            // still runs afterwards and hides the page again through its default case.
            if (string.IsNullOrEmpty(Credential.Role))
            {
                Page.Visible = false;
                return;
            }

            SignInToken.Location = "Per Diem Setup";
        }
        #endregion Methods
    }
}
