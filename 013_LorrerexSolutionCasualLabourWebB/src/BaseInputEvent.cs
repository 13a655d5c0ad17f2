/*
 * Handles a Web Forms page where an event and its shift rows are created, edited, viewed, approved
 * or rejected. The shift rows are held in a DataTable kept in ViewState. GetShift loads that table
 * from the event detail handler on first use. The grid handlers for add, edit, update and delete
 * change the table, store it back and call BindGrid, which also recomputes the pax and hour
 * totals. The "trans" request key sets the mode, which InitControls uses to enable or hide
 * controls, and BindData fills the header from the stored event when an id is given. Save, Submit
 * and ReSubmit go through SaveSubmit, while Approve and Reject call the event manager directly,
 * and each successful action redirects to ViewEvent.aspx.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc.Utils;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.CasualLabour.Web.Base
{
    using Controls = Lorrerex.Web.Controls;
    using Resource = Lorrerex.Shared.Resource;
    using ResultItem = Lorrerex.Solution.Shared.Items.ResultItem;
    using CodeQuerys = Lorrerex.Solution.Shared.Params.Querys.CodeQuerys;

    [Role("hr,entry,sup")]
    public class BaseInputEvent : Core.BasePage
    {
        #region Variable

        protected ScriptManager ScriptManager1;
        protected Lorrerex.Solution.Web.Base.Controls.BaseDataFilter ddlGrouping;
        protected Label lblLocation;
        protected DropDownList ddlLocation;
        protected Label lblEventName;
        protected TextBox txtEventName;
        protected Label lblDescription;
        protected TextBox txtDescription;
        protected Label lblStartDate;
        protected Controls.BaseUiDatePicker dpStartDate;
        protected Label lblTo;
        protected Controls.BaseUiDatePicker dpEndDate;
        protected HtmlContainerControl trPax;
        protected Label lblPax;
        protected HtmlContainerControl trTotalHrs;
        protected Label lblTotalHrs;
        protected HtmlContainerControl trRemark;
        protected Label lblRemark;
        protected ListView lvApprovalRemark;
        protected GridView gvShift;
        protected Button btnSave;
        protected Button btnSubmit;
        protected Button btnReSubmit;
        protected Button btnApprove;
        protected Button btnReject;
        protected Button btnBack;
        protected Label lblSupRemark;
        protected TextBox txtSupRemark;

        /// <summary>
        /// Indexes into gvShift.Columns. In this page only Control is read, by InitControls, to
        /// hide the first column in the read-only modes.
        /// </summary>
        protected struct Column
        {
            public const int Control = 0;
            public const int StartTime = 1;
            public const int EndTime = 2;
            public const int Hour = 3;
            public const int Pax = 4;
            public const int TotalHours = 5;
            public const int Rate = 6;
            public const int RateDetail = 7;
            public const int RateType = 8;
            public const int Remark = 9;
            public const int Action = 10;
        }

        #region ViewState Variable

        /// <summary>
        /// ViewState key for the shift DataTable. Keeping the table there lets added or edited rows
        /// survive postbacks until SaveSubmit sends them to the manager.
        /// </summary>
        private const string VsEventShift = "VsEventShift";

        #endregion ViewState Variable

        #region Request Variable

        /// <summary>
        /// True for Approve and View, the read-only modes. Edit and a missing "trans" both leave
        /// the page editable.
        /// </summary>
        private bool IsAction { get { return RequestKeys["trans"] == "Approve" || RequestKeys["trans"] == "View"; } }

        private bool IsEdit { get { return RequestKeys["trans"] == "Edit"; } }

        private bool IsView { get { return RequestKeys["trans"] == "View"; } }

        private bool IsApprove { get { return RequestKeys["trans"] == "Approve"; } }

        /// <summary>
        /// A null id means a new event. BindData and gvShift_RowDataBound branch on HasValue, and
        /// GetShift queries with -1 in its place.
        /// </summary>
        private int? Id { get { return RequestKeys["id"].ToIntNull(); } }

        private string Date { get { return RequestKeys["date"]; } }

        private string Company { get { return RequestKeys["company"]; } }

        private string CostCentre { get { return RequestKeys["costCentre"]; } }

        private string Filter { get { return RequestKeys["filter"]; } }

        /// <summary>
        /// Yields an empty string when the grouping filter has no "COM" field, so callers never get
        /// null from here.
        /// </summary>
        private string SelectedCompany
        {
            get
            {
                string empCompany = string.Empty;
                if (ddlGrouping.GetMapFieldMultiSelect("COM") != null)
                    empCompany = ddlGrouping.GetMapFieldMultiSelect("COM").Values;
                return empCompany;
            }
        }

        /// <summary>
        /// Works the same as SelectedCompany for the "CST" field. SaveSubmit treats an empty result
        /// as no cost centre chosen and stops there.
        /// </summary>
        private string SelectedCostCentre
        {
            get
            {
                string empCostCentre = string.Empty;
                if (ddlGrouping.GetMapFieldMultiSelect("CST") != null)
                    empCostCentre = ddlGrouping.GetMapFieldMultiSelect("CST").Values;
                return empCostCentre;
            }
        }

        #endregion Request Variable

        #endregion Variable

        #region Event

        /// <summary>
        /// Runs before Page_Load, so the grouping filter already has its token, flow type and
        /// settings when Page_Load asks about grouping postbacks. The bind mode is only changed
        /// when the token's CoMode is non-empty.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = GetToken;
            ddlGrouping.FlowType = "event";
            ddlGrouping.MapFieldGroupingSetting = GetGrouping("");

            if (!String.IsNullOrEmpty(CasualLabourToken.CoMode))
                ddlGrouping.GroupingBindMode = CasualLabourToken.CoMode;
        }

        /// <summary>
        /// On the first request the order matters. InitControls sets today's dates, then BindData
        /// overwrites them for an existing event. FillDdlLocation runs before BindData so the
        /// stored location can be found in the list. BindGrid runs last so its day count uses the
        /// final dates.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!Page.IsPostBack)
            {
                InitControls();
                FillDdlLocation();
                BindData();
                BindGrid();
            }
            else
            {
                // A grouping change rebinds the employee lookup and the grid, because the rate
                // lists in the grid's edit row depend on the selected cost centre.
                if (ddlGrouping.IsPostBackGrouping())
                    ddlGrouping.BindEmpLookUp();

                if (ddlGrouping.IsPostBackGrouping() || ddlGrouping.IsPostBackEmpLookUp())
                    BindGrid();
            }
        }

        /// <summary>
        /// AddRow puts the new row at the top and sets EditIndex to 0, so the rebound grid shows it
        /// ready for input.
        /// </summary>
        protected void btnAddRow_Click(object sender, EventArgs e)
        {
            DataTable dtShift = GetShift();
            dtShift = AddRow(dtShift);
            ViewState[VsEventShift] = dtShift;
            BindGrid();
        }

        /// <summary>
        /// On failure the message is shown and the page stays as it is; on success the user is
        /// redirected to the list.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            ResultItem result = SaveSubmit("Save");
            if (!result.Ok)
                MsgBox.Prompt(this.Page, result.Message);
            else
                Back();
        }

        protected void btnSubmit_Click(object sender, EventArgs e)
        {
            ResultItem result = SaveSubmit("Submit");
            if (!result.Ok)
                MsgBox.Prompt(this.Page, result.Message);
            else
                Back();
        }

        protected void btnReSubmit_Click(object sender, EventArgs e)
        {
            ResultItem result = SaveSubmit("ReSubmit");
            if (!result.Ok)
                MsgBox.Prompt(this.Page, result.Message);
            else
                Back();
        }

        /// <summary>
        /// Approves with an empty remark. Unlike reject, approval does not read txtSupRemark.
        /// </summary>
        protected void btnApprove_Click(object sender, EventArgs e)
        {
            ResultItem result = new Managers.EventManager(Credential).Approve(Id.Value, "");

            if (!result.Ok)
                MsgBox.Prompt(this.Page, result.Message);
            else
                Back();
        }

        /// <summary>
        /// A rejection needs a non-blank, trimmed supervisor remark.
        /// </summary>
        protected void btnReject_Click(object sender, EventArgs e)
        {
            string remark = txtSupRemark.Text.ToTrim();
            if (String.IsNullOrEmpty(remark))
            {
                MsgBox.Prompt(this, String.Format(Resource.Messages.Alert.RequireInput, "Reason"));
                // BindData re-reads the stored event, refilling the header fields and button
                // visibility before the prompt returns.
                BindData();
                return;
            }

            ResultItem result = new Managers.EventManager(Credential).Reject(Id.ToInt(), remark);
            if (!result.Ok)
            {
                MsgBox.Prompt(this.Page, result.Message);
                BindData();
            }
            else
                Back();
        }

        protected void btnBack_Click(object sender, EventArgs e)
        {
            Back();
        }

        /// <summary>
        /// Finds the rate detail dropdown in the same grid row through the NamingContainer and
        /// refills it for the chosen rate, with no preselected value.
        /// </summary>
        protected void ddlRate_SelectedIndexChanged(object sender, EventArgs e)
        {
            GridViewRow row = (GridViewRow)((DropDownList)sender).NamingContainer;
            DropDownList ddlRateDtl = (DropDownList)row.FindControl("ddlRateDetail");
            FillDdlRateDetails(ddlRateDtl, ((DropDownList)sender).SelectedValue, "");
        }

        /// <summary>
        /// For "Assign", builds the date, company, cost centre, event id, shift id and filter keys,
        /// AES-encrypts them and redirects to InputEventEmp.aspx. The shift id comes from the
        /// command argument, and a null argument gives an empty shiftId.
        /// </summary>
        protected void gvShift_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Assign")
            {
                StringBuilder keys = new StringBuilder();
                keys.Append("date=" + Date);
                keys.Append("&company=" + Company);
                keys.Append("&costCentre=" + CostCentre);
                keys.Append("&eventId=" + Id.ToString());
                keys.Append("&shiftId=" + e.CommandArgument?.ToString());
                keys.Append("&filter=" + Filter);
                Response.Redirect("InputEventEmp.aspx?" + EncryptUtil.AesEncrypt(keys.ToString()));
            }
        }

        /// <summary>
        /// Display rows of a saved event show the assign link only when the event status is "A".
        /// For "sup" this also needs SupCreateEvent; other roles keep the link's markup visibility.
        /// The row in edit mode gets its dropdowns and time boxes filled from the bound
        /// DataRowView.
        /// </summary>
        protected void gvShift_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            DataRowView drv = (DataRowView)e.Row.DataItem;

            // Row state is a flags value, so an alternating row in edit mode is Alternate|Edit.
            // The equality tests here miss it, and the HasFlag test below catches it.
            if (e.Row.RowType == DataControlRowType.DataRow && (e.Row.RowState == DataControlRowState.Normal
                || e.Row.RowState == DataControlRowState.Alternate))
            {
                if (Id.HasValue)
                {
                    Params.EventParam eventParam = new Params.EventParam {
                        Query = { Id = Id }
                    };
                    // The event entity is fetched again for each display row, since nothing here
                    // caches it.
                    Entities.EventEntity eventEntity = new Handlers.EventHandler(Credential).GetEntity(eventParam);

                    LinkButton btnAssign = (LinkButton)e.Row.FindControl("btnAssign");

                    switch (Credential.Role)
                    {
                        case "sup":
                            if (SupCreateEvent)
                                btnAssign.Visible = eventEntity.Status == "A";
                            break;

                        case "hr":
                        case "admin":
                        case "entry":
                            btnAssign.Visible = eventEntity.Status == "A";
                            break;
                    }
                }
            }
            else if (e.Row.RowType == DataControlRowType.DataRow && ((DataControlRowState)e.Row.RowState).HasFlag(DataControlRowState.Edit))
            {
                string rate = drv["RATE_CODE"].ToTrim();
                string rateDtl = drv["RATE_DTL_CODE"].ToTrim();
                string rateType = drv["RATE_TYPE"].ToTrim();

                TimeSpan? startTime = drv["START_TIME"].ToTimeNull();
                TimeSpan? endTime = drv["END_TIME"].ToTimeNull();

                DropDownList ddlRate = (DropDownList)e.Row.FindControl("ddlRate");
                DropDownList ddlRateDetail = (DropDownList)e.Row.FindControl("ddlRateDetail");
                DropDownList ddlRateType = (DropDownList)e.Row.FindControl("ddlRateType");
                TextBox txtRemark = (TextBox)e.Row.FindControl("txtRemark");
                Controls.BaseCustomTextBox txtStartTime = (Controls.BaseCustomTextBox)e.Row.FindControl("txtStartTime");
                Controls.BaseCustomTextBox txtEndTime = (Controls.BaseCustomTextBox)e.Row.FindControl("txtEndTime");

                FillDdlRate(ddlRate, rate);
                // FillDdlRate must run first, because its selected value decides which rate
                // details are listed.
                FillDdlRateDetails(ddlRateDetail, ddlRate.SelectedValue, rateDtl);
                FillDdlRateType(ddlRateType, rateType);

                txtRemark.Attributes["maxlength"] = "200";
                ((TextBox)txtStartTime).Text = startTime.HasValue ? startTime.ToTime().ToString("hh\\:mm") : "";
                ((TextBox)txtEndTime).Text = endTime.HasValue ? endTime.ToTime().ToString("hh\\:mm") : "";
            }
        }

        /// <summary>
        /// Switching a row to edit mode needs a rebind so its edit template renders and
        /// RowDataBound fills it.
        /// </summary>
        protected void gvShift_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvShift.EditIndex = e.NewEditIndex;
            BindGrid();
        }

        /// <summary>
        /// Cancelling keeps any row already in the table, including a blank one added by AddRow.
        /// </summary>
        protected void gvShift_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvShift.EditIndex = -1;
            BindGrid();
        }

        /// <summary>
        /// Reads the edit row's controls, then validates start time, end time, pax and rate detail
        /// in that order, prompting and returning on the first failure. It then writes the values
        /// into the matching row of the cached table.
        /// </summary>
        protected void gvShift_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            GridViewRow row = gvShift.Rows[e.RowIndex];
            string id = ((HiddenField)row.FindControl("hidId")).Value.ToTrim();
            // Rate and rate detail store the item text while rate type stores the value.
            // FillDdlRate adds plain strings, so a rate's text and value are the same.
            string rate = ((DropDownList)row.FindControl("ddlRate")).SelectedItem.Text;
            string rateDetail = ((DropDownList)row.FindControl("ddlRateDetail")).SelectedItem.Text;
            string rateType = ((DropDownList)row.FindControl("ddlRateType")).SelectedValue;
            TimeSpan? startTime = ((TextBox)(Controls.BaseCustomTextBox)row.FindControl("txtStartTime")).Text.ToTimeNull();
            TimeSpan? endTime = ((TextBox)(Controls.BaseCustomTextBox)row.FindControl("txtEndTime")).Text.ToTimeNull();
            int pax = ((TextBox)(Controls.BaseCustomTextBox)row.FindControl("txtPax")).Text.ToInt();
            string remake = ((TextBox)row.FindControl("txtRemark")).Text.Trim();

            if (startTime == null)
            {
                MsgBox.Prompt(this.Page, String.Format(Resource.Messages.Alert.RequireInput, "Start Time"));
                return;
            }
            else if (endTime == null)
            {
                MsgBox.Prompt(this.Page, String.Format(Resource.Messages.Alert.RequireInput, "End Time"));
                return;
            }

            // A negative difference means the shift crosses midnight and 24 hours are added. For
            // example, 22:00 to 06:00 gives -16 + 24 = 8.
            double diff = ((TimeSpan)endTime - (TimeSpan)startTime).TotalHours;
            if (diff < 0)
            {
                diff += 24;
            }
            // Rounded to two places, e.g. 09:00 to 17:20 gives 8.3333 and then 8.33.
            diff = Math.Round(diff, 2, MidpointRounding.AwayFromZero);

            if (pax == 0)
            {
                MsgBox.Prompt(this.Page, String.Format(Resource.Messages.Alert.RequireInput, "Pax"));
                return;
            }
            // Per-shift total hours, e.g. 8.33 hours × 5 pax = 41.65.
            var totalHrs = diff * pax;

            if (String.IsNullOrEmpty(rateDetail))
            {
                MsgBox.Prompt(this.Page, String.Format(Resource.Messages.Alert.RequireSelect, "Rate Detail"));
                return;
            }

            DataTable dtShift = GetShift();
            // The lookup uses the hidden id. Unsaved rows carry negative ids from GenerateId and
            // match the same way.
            var rows = dtShift.Select("ID='" + id + "'");
            if (rows.Length > 0)
            {
                rows[0]["RATE_CODE"] = rate;
                rows[0]["RATE_DTL_CODE"] = rateDetail;
                rows[0]["START_TIME"] = startTime;
                rows[0]["END_TIME"] = endTime;
                rows[0]["PAX"] = pax;
                rows[0]["HOUR"] = diff;
                rows[0]["TOTAL_HRS"] = totalHrs;
                rows[0]["REMARK"] = remake;
                rows[0]["RATE_TYPE"] = rateType;

                // AcceptChanges clears the row states, so the table held in ViewState carries no
                // pending-change flags.
                dtShift.AcceptChanges();

                ViewState[VsEventShift] = dtShift;
            }
            // The edit row is closed and the grid rebound even when no row matched the id.
            gvShift.EditIndex = -1;
            BindGrid();
            MsgBox.Prompt(this.Page, "Record has been updated.");
        }

        /// <summary>
        /// A row with a blank hidden id is ignored: nothing is removed, rebound or prompted.
        /// </summary>
        protected void gvShift_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            GridViewRow row = gvShift.Rows[e.RowIndex];
            string id = ((HiddenField)row.FindControl("hidId")).Value.ToTrim();

            if (!string.IsNullOrEmpty(id))
            {
                DataTable dtShift = GetShift();
                var rows = dtShift.Select("ID='" + id + "'");
                if (rows.Length > 0)
                {
                    dtShift.Rows.Remove(rows[0]);
                    dtShift.AcceptChanges();

                    ViewState[VsEventShift] = dtShift;
                }
                gvShift.EditIndex = -1;
                BindGrid();
                MsgBox.Prompt(this.Page, "Record has been deleted.");
            }
        }

        #endregion Event

        #region StartDate Event

        /// <summary>
        /// Each start date change copies the start date into the end date, giving a one-day event
        /// that the user can then extend.
        /// </summary>
        protected void dpStartDate_DateChanged(object sender, Controls.DateChangedEventArgs e)
        {
            dpEndDate.Text = dpStartDate.Text;
        }

        #endregion StartDate Event

        #region Method

        /// <summary>
        /// For an existing event, fills the grouping filter, dates, name, description, totals and
        /// location from the stored entity. If the lookup returns null, the defaults stay. A
        /// rejected event ("R") shows its remark row. A new event preselects the signed-in
        /// employee's company and cost centre.
        /// </summary>
        private void BindData()
        {
            if (Id.HasValue)
            {
                Params.EventParam eventParam = new Params.EventParam {
                    Query = { Id = Id }
                };
                Entities.EventEntity eventEntity = new Handlers.EventHandler(Credential).GetEntity(eventParam);

                if (eventEntity != null)
                {
                    if (ddlGrouping.GetMapFieldMultiSelect("COM") != null)
                        ddlGrouping.GetMapFieldMultiSelect("COM").Values = eventEntity.CompanyCode;

                    if (ddlGrouping.GetMapFieldMultiSelect("CST") != null)
                        ddlGrouping.GetMapFieldMultiSelect("CST").Values = eventEntity.CostCentreCode;

                    // StartDate and EndDate are read with .Value, so the stored event is expected
                    // to have both dates set.
                    dpStartDate.Text = eventEntity.StartDate.Value.ToShortDateString();
                    dpEndDate.Text = eventEntity.EndDate.Value.ToShortDateString();
                    txtEventName.Text = eventEntity.EventCode;
                    txtDescription.Text = eventEntity.Description;
                    lblPax.Text = eventEntity.Pax.ToTrim(); ;
                    lblTotalHrs.Text = eventEntity.TotalHours.ToTrim();

                    // The location is matched by text because SaveSubmit stores the selected
                    // item's text, which FillDdlLocation fills from DESC, as LocationCode.
                    if (ddlLocation.Items.FindByText(eventEntity.LocationCode) != null)
                        ddlLocation.Items.FindByText(eventEntity.LocationCode).Selected = true;

                    if (eventEntity.Status == "R")
                    {
                        trRemark.Visible = true;
                        lblRemark.Text = eventEntity.Remark;
                    }
                    else
                    {
                        trRemark.Visible = false;
                    }

                    // For a rejected event, a ShowBtnResubmit setting of "1" replaces Save and
                    // Submit with ReSubmit.
                    if (eventEntity.Status == "R" && CasualLabourToken.ShowBtnResubmit == "1")
                    {
                        btnSave.Visible = false;
                        btnSubmit.Visible = false;
                        btnReSubmit.Visible = true;
                    }

                    // The submitter of a pending event at stage 0 or 1 also gets ReSubmit instead
                    // of Save and Submit.
                    if (SignInToken.EmpNo == eventEntity.SubmittedBy
                        && eventEntity.Status == "P"
                        && (eventEntity.Stage == 0 || eventEntity.Stage == 1))
                    {
                        btnSave.Visible = false;
                        btnSubmit.Visible = false;
                        btnReSubmit.Visible = true;
                    }
                }
            }
            else
            {
                if (ddlGrouping.GetMapFieldMultiSelect("COM") != null)
                    ((HtmlSelect)ddlGrouping.GetMapFieldMultiSelect("COM")).Value = SignInToken.EmpCompany;

                if (ddlGrouping.GetMapFieldMultiSelect("CST") != null)
                    ((HtmlSelect)ddlGrouping.GetMapFieldMultiSelect("CST")).Value = SignInToken.EmpCostCentre;
            }
        }

        /// <summary>
        /// Binds the cached shifts to the grid and recomputes the header totals. An empty table
        /// gets one new row first, which AddRow also puts into edit mode.
        /// </summary>
        private void BindGrid()
        {
            lblPax.Text = "";
            lblTotalHrs.Text = "";

            DataTable dtShift = GetShift();
            if (dtShift.Rows.Count == 0)
                dtShift = AddRow(dtShift);
            gvShift.DataSource = dtShift;
            gvShift.DataBind();

            // Writes the table back so a row added just above persists across postbacks.
            ViewState[VsEventShift] = dtShift;

            lblPax.Text = "";
            double totalPax = 0;
            double totalHrs = 0;

            // PAX and TOTAL_HRS are summed over every row. The blank row added by AddRow carries
            // no values for these fields.
            foreach (DataRow row in dtShift.Rows)
            {
                var pax = row["PAX"].ToDouble();
                totalPax += pax;

                var hrs = row["TOTAL_HRS"].ToDouble();
                totalHrs += hrs;
            }

            // Days are counted inclusively, and an empty end date counts as one day. Example:
            // shifts with pax 3 and 2 and total hours 24 and 16, with an end date two days after
            // the start, give 3 days, so pax 15 and hours 120.
            var numberOfDay = String.IsNullOrEmpty(dpEndDate.Text) ? 1 : (dpEndDate.Text.ToDateTime() - dpStartDate.Text.ToDateTime()).Days + 1;

            totalPax *= numberOfDay;
            totalHrs *= numberOfDay;

            lblPax.Text = Math.Round(totalPax, 2).ToTrim();
            lblTotalHrs.Text = Math.Round(totalHrs, 2).ToTrim();
        }

        /// <summary>
        /// Approve and View disable the header inputs and hide Save, Submit and the grid's control
        /// column. Approve and Reject with the remark box appear only in Approve, and Back appears
        /// in View, Edit and Approve, so a new event gets no Back button.
        /// </summary>
        private void InitControls()
        {
            ddlGrouping.Enabled = !IsAction;
            ddlLocation.Enabled = !IsAction;
            txtEventName.Enabled = !IsAction;
            txtDescription.Enabled = !IsAction;
            ((WebControl)dpStartDate).Enabled = !IsAction;
            ((WebControl)dpEndDate).Enabled = !IsAction;

            // Today's date is only a default, since BindData replaces it for a saved event.
            dpStartDate.Text = DateTime.Now.ToShortDateString();
            dpEndDate.Text = DateTime.Now.ToShortDateString();

            btnSave.Visible = !IsAction;
            btnSubmit.Visible = !IsAction;

            gvShift.Columns[Column.Control].Visible = !IsAction;

            btnApprove.Visible = IsApprove;
            btnReject.Visible = IsApprove;
            lblSupRemark.Visible = IsApprove;
            txtSupRemark.Visible = IsApprove;
            btnBack.Visible = IsView || IsEdit || IsApprove;

            txtDescription.Attributes["maxlength"] = "200";
        }

        /// <summary>
        /// Lists the codes of category "LOC" in descending order, after a blank first item. Each
        /// item's text is DESC and its value is CODE.
        /// </summary>
        private void FillDdlLocation()
        {
            Params.CodeParam param = new Params.CodeParam {
                Field = Params.CodeParam.Fields.Code
            };
            ((CodeQuerys)param.Query).Category = "LOC";
            param.OrderBy = Params.CodeParam.OrderBys.Desc;
            DataTable dt = new Handlers.CodeHandler(Credential).Get(param);
            ddlLocation.Items.Clear();
            ddlLocation.Items.Add("");
            foreach (DataRow row in dt.Rows)
            {
                ddlLocation.Items.Add(new ListItem { Text = row["DESC"].ToTrim(), Value = row["CODE"].ToTrim() });
            }
        }

        /// <summary>
        /// Lists, after a blank item, the rate codes allowed for the currently selected cost
        /// centre, then preselects defaultValue if it is present.
        /// </summary>
        private void FillDdlRate(DropDownList ddl, string defaultValue)
        {
            ddl.Items.Clear();
            ddl.Items.Add("");

            DataTable dt = GetRate(SelectedCostCentre);
            foreach (DataRow row in dt.Rows)
            {
                ddl.Items.Add(row["CODE"].ToTrim());
            }

            if (ddl.Items.FindByValue(defaultValue) != null)
                ddl.Items.FindByValue(defaultValue).Selected = true;
        }

        /// <summary>
        /// Two fixed options. If defaultValue matches neither, nothing is marked selected and the
        /// dropdown shows its first item, "Normal".
        /// </summary>
        private void FillDdlRateType(DropDownList ddl, string defaultValue)
        {
            ddl.Items.Clear();
            ddl.Items.Add(new ListItem("Normal", "Normal"));
            ddl.Items.Add(new ListItem("Special", "Special"));

            if (ddl.Items.FindByValue(defaultValue) != null)
                ddl.Items.FindByValue(defaultValue).Selected = true;
        }

        /// <summary>
        /// Always carries the filter back to ViewEvent.aspx. The "trans" key is added only in
        /// Approve mode, and the whole string is AES-encrypted.
        /// </summary>
        private void Back()
        {
            string keys = "filter=" + Filter;
            if (RequestKeys["trans"] == "Approve")
                keys = keys + "&trans=" + RequestKeys["trans"];
            keys = EncryptUtil.AesEncrypt(keys);
            Response.Redirect("ViewEvent.aspx?" + keys);
        }

        /// <summary>
        /// Reads the cost centre's code entry (category "CST"), whose Rate field holds a
        /// comma-separated id list. For example, "1,4,7" becomes [1, 4, 7], and the rates with
        /// those ids are returned. Only the first matching code entity is used.
        /// </summary>
        private DataTable GetRate(string code)
        {
            Params.CodeParam param = new Params.CodeParam {
                Field = Params.CodeParam.Fields.Rate
            };
            ((CodeQuerys)param.Query).Code = code;
            ((CodeQuerys)param.Query).Category = "CST";
            var codes = new Handlers.CodeHandler(Credential).GetEntities(param);
            var rateIdStr = codes.ElementAt(0).Rate.Split(',');
            var rateId = rateIdStr.Select(rate => rate.ToInt()).ToList();

            Params.RateParam rateParam = new Params.RateParam {
                Query = { InId = rateId }
            };
            return new Handlers.RateHandler(Credential).Get(rateParam);
        }

        /// <summary>
        /// Returns the ViewState copy when present. Otherwise it loads the details linked to the
        /// event id, or to -1 for a new event, and caches the result so later calls skip the
        /// handler.
        /// </summary>
        private DataTable GetShift()
        {
            if (ViewState[VsEventShift] != null)
            {
                return (DataTable)ViewState[VsEventShift];
            }

            Params.EventDetailParam eventDetailParam = new Params.EventDetailParam {
                Query = { LinkId = Id ?? -1 }
            };
            DataTable dt = new Handlers.EventDetailHandler(Credential).Get(eventDetailParam);

            ViewState[VsEventShift] = dt;

            return dt;
        }

        /// <summary>
        /// Validates, builds detail entities from the cached table and a header entity from the
        /// form, and hands both to the manager chosen by action. Any other action string gets a
        /// failure result.
        /// </summary>
        private ResultItem SaveSubmit(string action)
        {
            // A row still in edit mode has values not yet written into the table by
            // gvShift_RowUpdating, so the action is refused.
            if (gvShift.EditIndex > -1)
                return new ResultItem() {
                    Status = -1,
                    Message = "Not allowed to perform this action."
                };

            if (String.IsNullOrEmpty(SelectedCostCentre))
                return new ResultItem() {
                    Status = -1,
                    Message = String.Format(Resource.Messages.Alert.RequireSelect, "Cost Centre")
                };

            if (string.IsNullOrEmpty(txtEventName.Text.Trim()))
                return new ResultItem() {
                    Status = -1,
                    Message = String.Format(Resource.Messages.Alert.RequireInput, "Event Title")
                };

            DataTable dtShift = GetShift();
            // The event manager used for saving comes from LoadDll with the casual labour token
            // and is cast to IEventManager.
            Interfaces.IEventManager eventMgr = (Interfaces.IEventManager)new Managers.EventManager(Credential).LoadDll(CasualLabourToken, null, null);

            List<Entities.EventDetailEntity> listDetail = new List<Entities.EventDetailEntity>();
            double totalHrs = 0;
            foreach (DataRow row in dtShift.Rows)
            {
                var item = new Entities.EventDetailEntity {
                    Id = (row["ID"].ToInt() < 0) ? null : row["ID"].ToIntNull(),
                    LinkId = Id,
                    CompanyCode = SelectedCompany,
                    CostCentreCode = SelectedCostCentre,
                    RateCode = row["RATE_CODE"].ToTrim(),
                    RateDetailCode = row["RATE_DTL_CODE"].ToTrim(),
                    RateType = row["RATE_TYPE"].ToTrim(),
                    StartTime = row["START_TIME"].ToTime(),
                    EndTime = row["END_TIME"].ToTime(),
                    Pax = row["PAX"].ToInt(),
                    Hour = row["HOUR"].ToDouble(),
                    TotalHours = row["TOTAL_HRS"].ToDouble(),
                    Remark = row["REMARK"].ToTrim()
                };
                // The header Hour sums each shift's hours without pax or days. For example, shifts
                // of 8 h and 4 h give 12, while TotalHours below comes from the day-multiplied
                // label.
                totalHrs += item.Hour.ToDouble();
                listDetail.Add(item);
            }

            // Update header
            Params.EventParam eventParam = new Params.EventParam {
                Query = { Id = Id.ToInt() }
            };
            Entities.EventEntity eventEntity = new Handlers.EventHandler(Credential).GetEntity(eventParam);

            eventEntity.CompanyCode = SelectedCompany;
            eventEntity.CostCentreCode = SelectedCostCentre;
            eventEntity.DepartmentCode = GetDepartment(SelectedCostCentre);
            eventEntity.LocationCode = ddlLocation.SelectedItem.Text;
            eventEntity.EventCode = txtEventName.Text.Trim();
            eventEntity.Description = txtDescription.Text.Trim();
            eventEntity.StartDate = dpStartDate.Text.ToDate();
            // An empty end date falls back to the start date, matching BindGrid's one-day count.
            eventEntity.EndDate = String.IsNullOrEmpty(dpEndDate.Text) ? dpStartDate.Text.ToDate() : dpEndDate.Text.ToDate();
            // Pax and TotalHours are parsed from the labels BindGrid filled, so they already
            // include the number of days.
            eventEntity.Pax = lblPax.Text.ToInt();
            eventEntity.Hour = totalHrs;
            eventEntity.TotalHours = lblTotalHrs.Text.ToDouble();

            var eventItem = new Items.EventItem {
                Event = eventEntity,
                Shifts = listDetail
            };

            switch (action)
            {
                case "Save":
                    return eventMgr.Save(eventItem);

                case "Submit":
                    return eventMgr.SaveSubmit(eventItem, true);

                case "ReSubmit":
                    return eventMgr.SaveReSubmit(eventItem, true);
            }

            return new ResultItem {
                Status = -1,
                Message = "Not allowed to perform this action."
            };
        }

        /// <summary>
        /// Inserts the row at index 0, sets its temporary id and opens it for editing. Its other
        /// columns stay empty until the row is updated.
        /// </summary>
        private DataTable AddRow(DataTable dt)
        {
            DataRow row = dt.NewRow();
            row["ID"] = GenerateId(dt);
            dt.Rows.InsertAt(row, 0);
            gvShift.EditIndex = 0;
            return dt;
        }

        /// <summary>
        /// Returns one below the smallest negative id, or -1 if there is none. For example,
        /// existing ids -1 and -2 give -3.
        /// </summary>
        private int GenerateId(DataTable dt)
        {
            var rows = dt.Select("ID<0", "ID asc");
            return rows.Length == 0 ? (-1) : rows[0]["ID"].ToInt() - 1;
        }

        /// <summary>
        /// Looks up the cost centre's code entry (category "CST") and returns its department code
        /// for the event header.
        /// </summary>
        private string GetDepartment(string costCentre)
        {
            Params.CodeParam param = new Params.CodeParam();
            ((CodeQuerys)param.Query).Code = costCentre;
            ((CodeQuerys)param.Query).Category = "CST";
            return new Handlers.CodeHandler(Credential).GetEntity(param).DepartmentCode;
        }

        #endregion Method
    }
}
