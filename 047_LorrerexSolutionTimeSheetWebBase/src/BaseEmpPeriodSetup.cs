/*
 * Drives an ASP.NET page that sets up duty-roster periods for selected employees: a work group, a
 * shift and, for HR users, overtime minutes. On first load the year, work group, shift and period
 * lists are filled. Query, paging and grouping postbacks rebind the grid through BindData, which
 * also fills each row's own work group and shift lists. Add replaces the records for every pair of
 * selected employee and period, Save writes row edits, and Delete removes checked rows. Unless the
 * user is HR or back-date editing is on, rows whose period has already started are left alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Globalization;

using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.Web.Base.Controls;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;

using Lorrerex.Shared.Handlers;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public class BaseEmpPeriodSetup : BasePage
    {
        /// <summary>
        /// Page controls declared in markup; ddlYear, ddlWorkGroup and ddlShift here are the header
        /// filters, not the per-row lists of the same IDs inside the grid.
        /// </summary>
        protected BaseUiMultiSelect ddlPeriod;
        protected DropDownList ddlYear;
        protected DropDownList ddlWorkGroup;
        protected DropDownList ddlShift;
        protected GridView gvEmpPeriodSetup;
        protected UserControl pager;

        /// <summary>
        /// Cell indexes into each grid row, used to scope FindControl to the cell that holds a
        /// template control; they must match the column order in the markup.
        /// </summary>
        private const int CheckCol = 0;
        private const int PeriodCol = 2;
        private const int ShiftCol = 3;
        private const int WorkGroupCol = 4;
        private const int OtMinCol = 5;
        
        protected string Periods
        {
            get
            {
                // Comma-separated values of the periods picked in the multi-select.
                string periods = ddlPeriod.Values;
                // When nothing is picked, every period in the list counts; with three options and
                // none chosen, all three values are returned comma-joined, so queries and inserts
                // cover the whole year.
                if (string.IsNullOrEmpty(periods))
                {
                    // The cast exposes the underlying option items, which FillDdlPeriod fills for
                    // the selected year.
                    periods = string.Join(",", ((HtmlSelect)ddlPeriod).Items.Cast<ListItem>().Select(li => li.Value).ToList());
                }

                return periods;
            }
        }

        protected void Page_Init(object sender, EventArgs e)
        {
            #region Grouping
            // Configures the shared grouping and employee search control for this screen under the
            // key "empPeriodSetup", with employee codes from the WGP category.
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("empPeriodSetup");
            ddlGrouping.EmpCodeCategory = "WGP";
            GetEmpSearch(ddlGrouping, "empPeriodSetup");
            #endregion
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The first request only fills the filter lists and binds no grid; rows appear after a
            // query or grouping postback.
            if (!Page.IsPostBack)
            {
                #region Controls
                InitControls();
                #endregion
            }
            else
            {
                #region Grouping
                // A grouping change first rebuilds the employee lookup, so that BindData reads the
                // new selection.
                if (ddlGrouping.IsPostBackGrouping())
                {
                    ddlGrouping.BindEmpLookUp();
                }
                #endregion
                if (ddlGrouping.IsPostBackGrouping() || ddlGrouping.IsPostBackEmpLookUp())
                {
                    BindData();
                }
            }
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region Periods
            // Periods are stored per year, so a year change reloads the period list and resets its
            // selection to the first entry.
            FillDdlPeriod();
            #endregion
        }

        protected void ddlWorkGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region Shifts
            // Shifts belong to a work group; refilling the header shift list keeps it consistent
            // with the chosen work group.
            FillDdlShift();
            #endregion
        }
        
        protected void ddlNewWorkGroup_SelectedIndexChanged(object sender, EventArgs e)
        {
            #region Shifts
            // Handles a work group change inside one grid row and refreshes only that row's shift
            // list.
            DropDownList ddl = (DropDownList)sender;
            // The row the list stands in (its client id, body_gvEmpPeriodSetup_ddlWorkGroup_<row> on .NET, is
            // ctl00_body_gvEmpPeriodSetup_ctl02_ddlWorkGroup_<row> under mono).
            int rowIndex = ((GridViewRow)ddl.NamingContainer).RowIndex;
            // Looks up the shift list in the same row so that other rows keep their choices.
            DropDownList ddlNewShift = (DropDownList)this.gvEmpPeriodSetup.Rows[rowIndex].FindControl("ddlShift");

            ShiftHandler handler = new ShiftHandler(Credential);
            DataTable dt = handler.Get(ddl.SelectedValue.Trim(), "W");

            // Clearing drops the previous shift choice; the first shift of the new group becomes
            // selected by default.
            ddlNewShift.Items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                ddlNewShift.Items.Add(new ListItem(dr["SHIFT"].ToTrim(), dr["SHIFT"].ToTrim()));
            }
            #endregion
        }
        
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            #region Employee Periods
            // Becomes true once at least one row is deleted, so the confirmation appears only
            // then.
            bool check = false;
            WeeklySheetManager manager = new WeeklySheetManager(Credential);

            for (int i = 0; i < gvEmpPeriodSetup.Rows.Count; i++)
            {
                HiddenField hidId = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[CheckCol].FindControl("hidId");
                CheckBox chkSelect = (CheckBox)gvEmpPeriodSetup.Rows[i].Cells[CheckCol].FindControl("chkSelect");
                Label lblEmpNo = (Label)gvEmpPeriodSetup.Rows[i].Cells[CheckCol].FindControl("lblEmpNo");
                HiddenField hidPeriod = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[CheckCol].FindControl("hidPeriod");
                HiddenField hidFrom = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("hidFrom");

                // Only checked rows are removed; unchecked ones are untouched.
                if (chkSelect.Checked)
                {
                    // Non-HR users without back-date rights cannot delete a period that has
                    // already started; the role is compared trimmed and in lower case, so "HR "
                    // also counts as HR.
                    if ((base.SignInToken.Role ?? string.Empty).Trim().ToLower() != "hr" && TimeSheetToken.CalEditBackDate != "1")
                    {
                        if (DateTime.Today > hidFrom.Value.ToDate()) { continue; }
                    }
                    EmpPeriodEntity entity = new EmpPeriodEntity() { Id = hidId.Value.ToIntNull() };
                    // Removes the employee-period record by its Id, then the weekly sheet for the
                    // same employee and period through the manager.
                    Handler.Delete<EmpPeriodEntity>(entity);
                    manager.Delete(lblEmpNo.Text.Trim(), hidPeriod.Value.Trim());
                    check = true;
                }
            }

            if (check)
            {
                MsgBox.Prompt(this, "Record has been deleted.");
            }

            // Rebinds in every case so that deleted rows disappear and the checkbox states are
            // recomputed.
            BindData();
            #endregion
        }
        
        protected void btnSave_Click(object sender, EventArgs e)
        {
            #region Employee Periods
            // The first pass only validates; nothing is saved unless every row passes.
            bool validate = true;

            for (int i = 0; i < gvEmpPeriodSetup.Rows.Count; i++)
            {
                TextBox txtOtMin = (TextBox)gvEmpPeriodSetup.Rows[i].Cells[OtMinCol].FindControl("txtOtMin");
                Label lblErrOtMin = (Label)gvEmpPeriodSetup.Rows[i].Cells[OtMinCol].FindControl("lblErrOtMin");

                // Clears any mark left by an earlier failed save before checking the row again.
                lblErrOtMin.Text = "";
                gvEmpPeriodSetup.Rows[i].Attributes.Remove("style");
                if (!string.IsNullOrEmpty(txtOtMin.Text.Trim()))
                {
                    try
                    {
                        double temp = double.Parse(txtOtMin.Text.Trim());
                    }
                    catch
                    {
                        // A failing row is shaded grey and shows a message beside the field; the
                        // loop goes on so every bad row is marked at once.
                        gvEmpPeriodSetup.Rows[i].Attributes.Add("style", "background-color:#A0A0A0;");
                        validate = false;
                        lblErrOtMin.Text = "Only numeric is allowed for OT Min.";
                    }
                }
            }

            if (validate)
            {
                List<EmpPeriodEntity> entities = new List<EmpPeriodEntity>();
                for (int i = 0; i < gvEmpPeriodSetup.Rows.Count; i++)
                {
                    HiddenField hidId = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[CheckCol].FindControl("hidId");
                    HiddenField hidFrom = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("hidFrom");
                    TextBox txtOtMin = (TextBox)gvEmpPeriodSetup.Rows[i].Cells[OtMinCol].FindControl("txtOtMin");
                    // These locals hide the header lists of the same names and refer to the row's
                    // own controls; DropDownList.Text returns the selected value.
                    DropDownList ddlWorkGroup = (DropDownList)gvEmpPeriodSetup.Rows[i].Cells[WorkGroupCol].FindControl("ddlWorkGroup");
                    DropDownList ddlShift = (DropDownList)gvEmpPeriodSetup.Rows[i].Cells[ShiftCol].FindControl("ddlShift");

                    // Same started-period rule as delete, but the role must equal "hr" exactly;
                    // skipped rows are left out of the update.
                    if (!(base.SignInToken.Role == "hr") && TimeSheetToken.CalEditBackDate != "1")
                    {
                        DateTime today = DateTime.Today;
                        if (today > hidFrom.Value.ToDate()) { continue; }
                    }

                    // Only Id, OT Min, work group and shift are sent, so the period dates of an
                    // existing record are not changed by Save.
                    EmpPeriodEntity entity = new EmpPeriodEntity()
                    {
                        Id = hidId.Value.ToIntNull(),
                        OtMin = txtOtMin.Text.ToDoubleNull(),
                        WorkGroup = ddlWorkGroup.Text.Trim(),
                        Shift = ddlShift.Text.Trim()
                    };
                    entities.Add(entity);
                }

                new PeriodManager(Credential, TimeSheetToken).Update(entities);
                MsgBox.Prompt(this, "Record has been updated.");
                BindData();
            }
            #endregion
        }
        
        protected void btnQuery_Click(object sender, EventArgs e)
        {
            #region Employee Periods
            BindData();
            #endregion
        }
        
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            #region Employee Periods
            EmpPeriodHandler handler = new EmpPeriodHandler(Credential);
            // SelectedEmployees is comma-separated; its first entry being "NAN" means no employee
            // is chosen, and the method stops before any change.
            List<string> empNos = SelectedEmployees.Split(',').ToList();
            List<string> periods = Periods.Split(',').ToList();

            if (empNos[0] == "NAN")
            { 
                MsgBox.Prompt(this.Page, string.Format(Alert.RequireSelect, "Employee"));
                return; 
            }

            // An audit entry is written before the delete and records the user, their IP and the
            // raw selections.
            Dictionary<string, object> audit = new Dictionary<string, object>()
                {
                    { "UserId", base.Credential.UserId },
                    { "IP", base.Credential.Ip },
                    { "Selected Emp Nos", SelectedEmployees },
                    { "Selected Periods", Periods }
                };
            new ActionManager(base.Credential).Insert("Delete Emp Period", audit);
            // Existing records for every selected employee and period are deleted first, so Add
            // replaces rather than duplicates; on -1 the handler's error is shown and nothing is
            // inserted.
            int result = handler.DeleteByEmpAndPeriod(empNos, periods);
            if (result == -1)
            {
                MsgBox.Prompt(this, handler.ErrMsg);
                return;
            }

            // Builds the cross product: two employees and three periods give six entities. Each
            // entity's dates are parsed back from the matching period option text, and its work
            // group and shift come from the header lists.
            List<EmpPeriodEntity> entities = empNos.SelectMany(emp => periods, (emp, period) => new { emp, period })
                                                   .Select(b => new { item = ((HtmlSelect)ddlPeriod).Items.FindByValue(b.period), b.emp, b.period })
                                                   .Select(b => new EmpPeriodEntity()
                                                                       {
                                                                           Category = "DutyRoster",
                                                                           EmpNo = b.emp,
                                                                           Year = b.period.Substring(0, 4),
                                                                           Period = b.period,
                                                                           StartDate = PeriodDates(b.item.Text)[0].ToDate(),
                                                                           EndDate = PeriodDates(b.item.Text)[1].ToDate(),
                                                                           ProrateDate = PeriodDates(b.item.Text).Length > 2 ? PeriodDates(b.item.Text)[2].ToDate() : null,
                                                                           WorkGroup = ddlWorkGroup.SelectedValue.Trim(),
                                                                           Shift = ddlShift.SelectedValue.Trim()
                                                                       })
                                                   .ToList();

            new PeriodManager(Credential, TimeSheetToken).Insert(entities);

            MsgBox.Prompt(this, "Record has been inserted.");
            BindData();
            #endregion
        }
        #region Helper Methods

        /// <summary>
        /// Splits a period list text into its date parts
        /// </summary>
        private static string[] PeriodDates(string text)
        {
            // Reverses the text built in FillDdlPeriod: "[a - b - c]" loses its brackets and
            // splits on " - " into start, end and an optional prorate date.
            return text.Trim().Trim('[', ']').Split(new[] { " - " }, StringSplitOptions.None);
        }

        /// <summary>
        /// Bind Data
        /// </summary>
        private void BindData()
        {
            #region BindData
            // Role is normalised once and used for the OT Min column and the started-period rule.
            string role = (base.SignInToken.Role ?? string.Empty).Trim().ToLower();

            // Filters by the selected year, employees and periods (all periods when none are
            // picked), newest period first.
            EmpPeriodParam param = new EmpPeriodParam()
            {
                Query =
                {
                    Category = "DutyRoster",
                    Year = ddlYear.SelectedValue.Trim(),
                    InEmpNo = SelectedEmployees.Split(',').ToList(),
                    InPeriod = Periods.Split(',').ToList()
                },
                OrderBy = EmpPeriodParam.OrderBys.PeriodDesc
            };
            DataTable dt = Handler.Get<EmpPeriodEntity>(param);
            ((BaseCustomPager)(object)this.pager).SetPager(dt, null, gvEmpPeriodSetup);
            this.gvEmpPeriodSetup.DataSource = dt;
            this.gvEmpPeriodSetup.DataBind();
            // Only HR sees OT Min; the column still exists for others, so Save reads its text box
            // in every case.
            this.gvEmpPeriodSetup.Columns[OtMinCol].Visible = role.Equals("hr");

            if (gvEmpPeriodSetup.Rows.Count > 0)
            {
                #region Bind Employee Priods
                // The shift handler and the WGP code table are loaded once and reused for every
                // row.
                ShiftHandler handler = new ShiftHandler(this.Credential);
                
                CodeHandler codeHandler = new CodeHandler(this.Credential);
                CodeParam codeParam = new CodeParam()
                {
                    Query = { Category = "WGP" },
                    OrderBy = CodeParam.OrderBys.SortAsc
                };
                DataTable codes = codeHandler.Get(codeParam);
                for (int i = 0; i < gvEmpPeriodSetup.Rows.Count; i++)
                {
                    HiddenField hidFrom = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("hidFrom");
                    HiddenField hidTo = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("hidTo");
                    HiddenField hidProrate = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("hidProrate");
                    Label lblPeriod = (Label)gvEmpPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("lblPeriod");
                    
                    TextBox txtOtMin = (TextBox)gvEmpPeriodSetup.Rows[i].Cells[OtMinCol].FindControl("txtOtMin");
                    HiddenField hidOtMin = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[OtMinCol].FindControl("hidOtMin");
                    DropDownList ddlWorkGroup = (DropDownList)gvEmpPeriodSetup.Rows[i].Cells[WorkGroupCol].FindControl("ddlWorkGroup");
                    HiddenField hidWorkGroup = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[WorkGroupCol].FindControl("hidWorkGroup");
                    DropDownList ddlShift = (DropDownList)gvEmpPeriodSetup.Rows[i].Cells[ShiftCol].FindControl("ddlShift");
                    HiddenField hidShift = (HiddenField)gvEmpPeriodSetup.Rows[i].Cells[ShiftCol].FindControl("hidShift");
                    
                    // Rows whose period has already started get a disabled checkbox for non-HR
                    // users without back-date rights, matching the rule enforced in Delete.
                    if (!(role == "hr") && TimeSheetToken.CalEditBackDate != "1")
                    {
                        DateTime today = DateTime.Today;
                        if (today > hidFrom.Value.ToDate())
                        {
                            ((CheckBox)gvEmpPeriodSetup.Rows[i].Cells[0].FindControl("chkSelect")).Enabled = false;
                        }
                    }

                    try
                    {
                        // Shows the stored dates as "start - end" with the prorate date appended
                        // when present; if a date does not parse, the label keeps its bound text.
                        lblPeriod.Text = hidFrom.Value.ToDateTime().ToShortDateString() + " - " + hidTo.Value.ToDateTime().ToShortDateString();
                        if (!string.IsNullOrEmpty(hidProrate.Value))
                        {
                            lblPeriod.Text += " - " + hidProrate.Value.ToDateTime().ToShortDateString();
                        }
                    }
                    catch
                    { }

                    if (ddlWorkGroup != null)
                    {
                        // Every row gets the full WGP code list, then selects the work group
                        // stored in the row's hidden field.
                        ddlWorkGroup.Items.Clear();

                        foreach (DataRow dr in codes.Rows)
                        {
                            ddlWorkGroup.Items.Add(new ListItem(dr["CODE"].ToTrim(), dr["CODE"].ToTrim()));
                        }

                        ddlWorkGroup.SelectedValue = hidWorkGroup.Value.Trim();
                    }

                    // Must run after the work group is selected, because the row's shifts are
                    // fetched for that work group before the stored shift is selected.
                    if (ddlShift != null)
                    {
                        ddlShift.Items.Clear();

                        DataTable dt1 = handler.Get(ddlWorkGroup.SelectedValue.Trim(), "W");
                        foreach (DataRow dr in dt1.Rows)
                        {
                            ddlShift.Items.Add(new ListItem(dr["SHIFT"].ToTrim(), dr["SHIFT"].ToTrim()));
                        }

                        ddlShift.SelectedValue = hidShift.Value.Trim();
                    }

                    // Restores OT Min from the stored value each time rows are bound.
                    txtOtMin.Text = hidOtMin.Value.Trim();
                }
                #endregion
            }
            #endregion
        }

        /// <summary>
        /// Fill Ddl Year
        /// </summary>
        private void FillDdlYear()
        {
            #region Years
            ddlYear.Items.Clear();
            // Offers 100 years: if the current year is Y, from Y-50 through Y+49, so the current
            // year is always present for InitControls to select.
            for (int i = DateTime.Now.Year - 50; i < DateTime.Now.Year + 50; i++)
            {
                ddlYear.Items.Add(new ListItem(i.ToString(CultureInfo.InvariantCulture), i.ToString(CultureInfo.InvariantCulture)));
            }
            #endregion
        }
        
        /// <summary>
        /// Fill Ddl Period
        /// </summary>
        private void FillDdlPeriod()
        {
            #region Periods
            // Loads the duty-roster periods of the selected year, newest first.
            PeriodParam param = new PeriodParam()
            {
                Query =
                    {
                        Year = ddlYear.SelectedValue,
                        Category = "DutyRoster",
                    },
                OrderBy = Lorrerex.Solution.TimeSheet.Params.PeriodParam.OrderBys.PeriodDesc
            };
            DataTable dt = new PeriodHandler(base.Credential).Get(param);
            ((HtmlSelect)ddlPeriod).Items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                // The option text is "[start - end]" or "[start - end - prorate]" in short date
                // form; btnAdd relies on this exact format through PeriodDates.
                string text = string.Format("{0} - {1}", dr["START_DATE"].ToDateTime().ToShortDateString(), dr["END_DATE"].ToDateTime().ToShortDateString());
                if (!string.IsNullOrEmpty(dr["PRORATE_DATE"].ToTrim()))
                {
                    text = "[" + text + " - " + dr["PRORATE_DATE"].ToDateTime().ToShortDateString() + "]";
                }
                else
                {
                    text = "[" + text + "]";
                }
                ((HtmlSelect)ddlPeriod).Items.Add(new ListItem() { Value = dr["PERIOD"].ToTrim(), Text = text });
            }
            // Selects the first period when the year has any, so an empty year leaves no selection
            // and Periods falls back to all options.
            if (((HtmlSelect)ddlPeriod).Items.Count > 0)
            {
                ((HtmlSelect)ddlPeriod).SelectedIndex = 0;
            }
            #endregion
        }

        /// <summary>
        /// Fill Ddl WorkGroup
        /// </summary>
        private void FillDdlWorkGroup()
        {
            #region WorkGroup
            // Lists the distinct work groups that have shifts of type "W", in ascending order.
            ShiftParam param = new ShiftParam()
            {
                Field = Lorrerex.Solution.TimeSheet.Params.ShiftParam.Fields.WorkGroup,
                Query = { ShiftType = "W" },
                OrderBy = Lorrerex.Solution.TimeSheet.Params.ShiftParam.OrderBys.WorkGroupAsc
            };
            DataTable dt = Handler.Get<ShiftEntity>(param);
            ddlWorkGroup.Items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                ddlWorkGroup.Items.Add(new ListItem(dr["WORKGROUP"].ToTrim(), dr["WORKGROUP"].ToTrim()));
            }
            #endregion
        }
        
        /// <summary>
        /// Fill Ddl Shift
        /// </summary>
        private void FillDdlShift()
        {
            #region Shift
            ShiftHandler handler = new ShiftHandler(this.Credential);
            
            // Shifts come from whichever work group is selected, which on first load is the first
            // item in the list.
            DataTable dt = handler.Get(ddlWorkGroup.SelectedValue.Trim(), "W");

            ddlShift.Items.Clear();
            foreach (DataRow dr in dt.Rows)
            {
                ddlShift.Items.Add(new ListItem(dr["SHIFT"].ToTrim(), dr["SHIFT"].ToTrim()));
            }
            #endregion
        }
        #endregion
        #region Pager

        /// <summary>
        /// Pager_s the page changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">A <see cref="Lorrerex.Web.Controls.CustomPageChangeArgs"/> that contains the event data.</param>
        protected void pager_PageChanged(object sender, Lorrerex.Web.Controls.CustomPageChangeArgs e)
        {
            // Leaves edit mode before the page change so that no row is bound in edit state.
            gvEmpPeriodSetup.EditIndex = -1;
            gvEmpPeriodSetup.PageSize = e.CurrentPageSize;
            ((BaseCustomPager)(object)this.pager).PageSize = e.CurrentPageSize;
            // Pager numbers start at 1 and grid indexes at 0: page 3 gives index 2, and 0 or less
            // gives index 0.
            gvEmpPeriodSetup.PageIndex = (e.CurrentPageNumber < 1) ? 0 : e.CurrentPageNumber - 1;

            this.BindData();
        }
        #endregion

        #region InitControls

        /// <summary>
        /// Inits the controls.
        /// </summary>
        protected void InitControls()
        {
            #region Controls

            // Order matters: shifts depend on the work group list already being filled, and
            // periods depend on the current year being selected first.
            FillDdlYear();
            FillDdlWorkGroup();
            FillDdlShift();
            ddlYear.SelectedIndex = ddlYear.Items.IndexOf(ddlYear.Items.FindByValue(DateTime.Now.Year.ToString(CultureInfo.InvariantCulture)));
            FillDdlPeriod();

            #endregion
        }
        #endregion
    }
}
