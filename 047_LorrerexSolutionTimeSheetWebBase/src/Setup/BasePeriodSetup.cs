/*
 * Maintains the duty roster periods of one chosen year. It lists them in a grid and lets the user
 * generate a run of periods, add one period, edit rows or delete rows. The year picked in ddlYear
 * drives everything: SetStartDate resets the generation start date and the year labels, and
 * BindData reloads the grid filtered by that year. A period code is the four-digit year followed
 * by the number padded to two digits, so year 2024 and number 3 give "202403", and BindData splits
 * stored codes back into year and number. Every button handler ends by calling BindData, so the
 * grid shows stored records rather than unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BasePeriodSetup : BasePage
    {
        #region " Variables "

        /// <summary>
        /// First day of the first generated period; SetStartDate sets it to 1 January of the
        /// selected year.
        /// </summary>
        protected BaseUiDatePicker dpStartDate;
        /// <summary>
        /// Date range read only by btnAdd_Click for a single new period.
        /// </summary>
        protected BaseUiDatePicker dpNewFromDate;
        protected BaseUiDatePicker dpNewToDate;
        /// <summary>
        /// Filled by FillDdlYear with 100 years around the current one; its value is the year
        /// prefix of every code built on this page except in btnAdd_Click.
        /// </summary>
        protected DropDownList ddlYear;
        protected GridView gvPeriodSetup;
        /// <summary>
        /// Both labels only display the selected year; lblNewPeriodYear also supplies the year
        /// prefix in btnAdd_Click.
        /// </summary>
        protected Label lblStartPeriodYear;
        protected Label lblNewPeriodYear;
        /// <summary>
        /// Length in days of each generated period; must parse as an integer greater than zero.
        /// </summary>
        protected TextBox txtDaysInterval;
        protected TextBox txtStartPeriod;
        /// <summary>
        /// Used as the last period number, not as a count: the loop runs from the start period up
        /// to this value inclusive, so start 3 and 12 give periods 03 to 12.
        /// </summary>
        protected TextBox txtLoops;
        protected TextBox txtNewPeriod;

        /// <summary>
        /// Cell indexes used with FindControl on grid rows; ProrateDateCol is only used to show the
        /// prorate column.
        /// </summary>
        private const int CheckCol = 0;
        private const int PeriodCol = 2;
        private const int StartDateCol = 3;
        private const int EndDateCol = 4;
        private const int ProrateDateCol = 5;

        #endregion " Variables "

        #region " Events "

        protected void Page_Load(object sender, EventArgs e)
        {
            // Controls are set up only on the first request, so postbacks keep the user's grid
            // edits and selections.
            if (!Page.IsPostBack)
            {
                InitControls();
            }
        }

        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The grid is reloaded only when the selected year turns into a valid 1 January date.
            if (SetStartDate(ddlYear.SelectedValue))
            {
                BindData();
            }
        }

        protected void btnReBind_Click(object sender, EventArgs e)
        {
            // Rebinding reloads stored rows, discarding any unsaved edits in the grid.
            BindData();
        }

        /// <summary>
        /// Checks the inputs in order and stops at the first failure with a prompt. It then passes
        /// the action to ActionManager, deletes existing roster periods between the start and end
        /// codes, and inserts consecutive periods.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            const string dateFormat = "dd/MM/yyyy";
            var isSuccessful = true;

            var varDate = dpStartDate.Text.ToDateTimeNull();
            var dtStartDate = !varDate.HasValue ? DateTime.Now : DateTime.Parse(varDate.ToString());

            if (!varDate.HasValue)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "Start Date"));
                return;
            }
            if (string.IsNullOrEmpty(txtStartPeriod.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Start Period"));
                return;
            }

            int numStartPeriod;

            try
            {
                // int.Parse throws on non-digit text and on values beyond the int range; both
                // cases end in the same prompt.
                numStartPeriod = int.Parse(txtStartPeriod.Text);
            }
            catch (Exception ex)
            {
                MsgBox.Prompt(this, "Only numeric is allowed for start period.");
                return;
            }

            if (string.IsNullOrEmpty(txtDaysInterval.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Days Interval"));
                return;
            }

            int numDaysInterval;

            try
            {
                numDaysInterval = int.Parse(txtDaysInterval.Text);
            }
            catch (Exception ex)
            {
                MsgBox.Prompt(this, "Only numeric's allowed for days interval.");
                return;
            }

            // A zero or negative interval would give an end date before the start and a start date
            // that never moves forward.
            if (numDaysInterval <= 0)
            {
                MsgBox.Prompt(this, "Days Interval should be greater than zero.");
                return;
            }

            if (string.IsNullOrEmpty(txtLoops.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Number of Cycle"));
                return;
            }

            int numLoops;

            try
            {
                numLoops = int.Parse(txtLoops.Text);
            }
            catch (Exception ex)
            {
                MsgBox.Prompt(this, "Only numeric is allowed for number of cycle.");
                return;
            }

            if (numLoops <= 0)
            {
                MsgBox.Prompt(this, "Number of cycle must be greater than zero.");
                return;
            }

            // Single-digit numbers get a leading zero: 3 becomes "202403", 12 becomes "202412",
            // and 123 stays unpadded as "2024123".
            var startPeriod = ddlYear.SelectedValue.Trim() + (numStartPeriod.ToString(CultureInfo.InvariantCulture).Length < 2 ? "0" + numStartPeriod.ToString(CultureInfo.InvariantCulture) : numStartPeriod.ToString(CultureInfo.InvariantCulture));
            var endPeriod = ddlYear.SelectedValue.Trim() + (numLoops.ToString(CultureInfo.InvariantCulture).Length < 2 ? "0" + numLoops.ToString(CultureInfo.InvariantCulture) : numLoops.ToString(CultureInfo.InvariantCulture));

            // The start date here comes from the picker's CalendarDate, not from the text parsed
            // above.
            var data = new Dictionary<string, object>
                           {
                               {"Year", ddlYear.SelectedValue.Trim()},
                               {"Days Interval", txtDaysInterval.Text.Trim()},
                               {"Start Date", dpStartDate.CalendarDate.ToString(dateFormat)},
                               {"Start Period", startPeriod},
                               {"End Period", endPeriod}
                           };

            var amgr = new ActionManager(Credential);

            amgr.Insert("Generate Period", data);

            var hdl = new PeriodHandler(Credential);

            // A result of -1 means the delete failed; generation stops before inserting so no
            // codes in the range are duplicated.
            if (hdl.DeleteByYearAndPeriod(ddlYear.SelectedValue.Trim(), startPeriod, endPeriod, "DutyRoster") == -1)
            {
                MsgBox.Prompt(this, hdl.ErrMsg);
                return;
            }

            // Trace with interval 7 starting on 1 January: period 01 covers days 1 to 7, the start
            // moves to day 8, and period 02 covers days 8 to 14.
            for (var i = numStartPeriod; i <= numLoops; i++)
            {
                var startDate = dtStartDate;
                var endDate = dtStartDate.AddDays(numDaysInterval - 1);
                var prorateDate = dtStartDate;
                var period = ddlYear.SelectedValue.Trim() + (i.ToString(CultureInfo.InvariantCulture).Length < 2 ? "0" + i.ToString(CultureInfo.InvariantCulture) : i.ToString(CultureInfo.InvariantCulture));
                var isInserted = false;

                var ent = new PeriodEntity
                              {
                                  Year = ddlYear.SelectedValue.Trim(),
                                  Period = period,
                                  StartDate = startDate,
                                  EndDate = endDate,
                                  Category = "DutyRoster"
                              };

                // When the employee period day is set, each day of the period is checked for a
                // day-of-month equal to that setting. The first match splits the period at that
                // day.
                if (!string.IsNullOrEmpty(TimeSheetToken.EmpPeriodDate))
                {
                    for (; prorateDate <= endDate; prorateDate = prorateDate.AddDays(1))
                    {
                        // Both sides are compared as trimmed text, so the setting must be the
                        // plain day number such as "5".
                        if (prorateDate.Day.ToTrim().Equals(TimeSheetToken.EmpPeriodDate.ToTrim()))
                        {
                            ent.StartDate = startDate;
                            ent.EndDate = prorateDate.AddDays(-1);
                            ent.Period = period.ToTrim();
                            
                            // A match on the first day would leave an empty first part, so the
                            // whole period is inserted unsplit: with the setting "8" and days 8 to
                            // 14, the end would be day 7, before the start.
                            if (ent.StartDate > ent.EndDate)
                            {
                                ent.EndDate = endDate;

                                //Insert simple rate period entity
                                InsertPeriod(hdl, ent);
                                isInserted = true;
                            }
                            else
                            {
                                if (!InsertPeriod(hdl, ent))
                                {
                                    break;
                                }

                                //Insert prorate period entity
                                ent.StartDate = prorateDate;
                                ent.EndDate = endDate;
                                // The code is treated as a number, so "202401" plus one gives
                                // "202402".
                                ent.Period = (period.ToInt() + 1).ToTrim();
                                isSuccessful = InsertPeriod(hdl, ent);

                                //Skip the number one because we need to insert two entity into rp_period table.
                                i++;
                                isInserted = true;
                            }
                            break;
                        }
                    }
                }

                // This covers periods with no matching day and runs where proration is off.
                if (!isInserted)
                    isSuccessful = InsertPeriod(hdl, ent);

                // The start moves by one full interval whether or not the period was split, since
                // both parts together span the same days.
                dtStartDate = dtStartDate.AddDays(numDaysInterval);

                if (!isSuccessful)
                {
                    break;
                }

                // Generation stops once the next start falls in another year, so fewer periods
                // than asked may be made; with interval 7 from 1 January, a start on 30 December
                // is followed by one in January of the next year and the loop ends.
                if (!dtStartDate.Year.ToString(CultureInfo.InvariantCulture).Equals(ddlYear.SelectedValue.Trim()))
                {
                    break;
                }
            }

            // isSuccessful holds the result of the last insert made in the loop.
            if (isSuccessful)
            {
                MsgBox.Prompt(this, "Record has been inserted.");
            }

            BindData();
        }

        /// <summary>
        /// Deletes each checked row by the Id in its hidden field. The message appears when at
        /// least one row was checked.
        /// </summary>
        protected void btnDelete_Click(object sender, EventArgs e)
        {
            var isSuccessful = false;

            for (var i = 0; i < gvPeriodSetup.Rows.Count; i++)
            {
                var hidId = (HiddenField)gvPeriodSetup.Rows[i].Cells[CheckCol].FindControl("hidId");
                if (((CheckBox)gvPeriodSetup.Rows[i].Cells[CheckCol].FindControl("chkSelect")).Checked)
                {
                    var ent = new PeriodEntity
                                  {
                                      Id = hidId.Value.ToIntNull()
                                  };
                    Handler.Delete<PeriodEntity>(ent, null, true);
                    isSuccessful = true;
                }
            }
            if (isSuccessful)
            {
                MsgBox.Prompt(this, "Record has been deleted.");
            }
            BindData();
        }

        /// <summary>
        /// Works in two passes. The first collects every row's period text so duplicates can be
        /// counted. The second checks each row, greys out and labels any failing row, and only when
        /// every row passes are all rows saved.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            var isValid = true;
            var periodArray = new string[gvPeriodSetup.Rows.Count];

            for (var i = 0; i < gvPeriodSetup.Rows.Count; i++)
            {
                var txtPeriod = (TextBox)gvPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("txtPeriod");
                periodArray[i] = txtPeriod.Text.Trim();
            }

            for (var i = 0; i < gvPeriodSetup.Rows.Count; i++)
            {
                //Period
                var txtPeriod = (TextBox)gvPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("txtPeriod");
                var lblErrPeriod = (Label)gvPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("lblErrPeriod");

                //Start Date
                var dpSubStartDate = (BaseUiDatePicker)gvPeriodSetup.Rows[i].Cells[StartDateCol].FindControl("dpSubStartDate");
                var fromDate = dpSubStartDate.Text.ToDateTime();
                var lblErrStartDate = (Label)gvPeriodSetup.Rows[i].Cells[StartDateCol].FindControl("lblErrStartDate");

                //End Date
                var dpSubEndDate = (BaseUiDatePicker)gvPeriodSetup.Rows[i].Cells[EndDateCol].FindControl("dpSubEndDate");
                var toDate = dpSubEndDate.Text.ToDateTime();
                var lblErrEndDate = (Label)gvPeriodSetup.Rows[i].Cells[EndDateCol].FindControl("lblErrEndDate");

                //Prorate Date
                var dpProrateDate = (BaseUiDatePicker)gvPeriodSetup.Rows[i].Cells[EndDateCol].FindControl("dpProrateDate");
                var prorateDate = dpProrateDate.Text.ToDateTime();
                var lblErrProrateDate = (Label)gvPeriodSetup.Rows[i].Cells[EndDateCol].FindControl("lblErrProrateDate");

                lblErrPeriod.Text = "";
                lblErrStartDate.Text = "";
                lblErrEndDate.Text = "";
                lblErrProrateDate.Text = "";

                // The highlight from a previous check is cleared, so only rows failing this pass
                // stay grey.
                gvPeriodSetup.Rows[i].Attributes.Remove("style");

                // A row can collect several messages; the period check below runs even when the
                // dates already failed.
                if (fromDate > toDate)
                {
                    gvPeriodSetup.Rows[i].Attributes.Add("style", "background-color:#A0A0A0;");
                    lblErrStartDate.Text = "Invalid from date.";
                    lblErrEndDate.Text = "Invalid to date.";
                    isValid = false;
                }

                if (string.IsNullOrEmpty(txtPeriod.Text.Trim()))
                {
                    gvPeriodSetup.Rows[i].Attributes.Add("style", "background-color:#A0A0A0;");
                    isValid = false;
                    lblErrPeriod.Text = "Please enter period.";
                }
                else
                {
                    try
                    {
                        int.Parse(txtPeriod.Text.Trim());
                    }
                    catch
                    {
                        gvPeriodSetup.Rows[i].Attributes.Add("style", "background-color:#A0A0A0;");
                        isValid = false;
                        lblErrPeriod.Text = "Please enter period.";
                    }
                    // The row's own value is in the array, so a count above one means another row
                    // has the same text.
                    var periodCount = periodArray.Count(s => s == txtPeriod.Text.Trim());
                    if (periodCount > 1)
                    {
                        gvPeriodSetup.Rows[i].Attributes.Add("style", "background-color:#A0A0A0;");
                        isValid = false;
                        lblErrPeriod.Text = "This period is duplicated.";
                    }
                }
            }

            if (isValid)
            {
                for (var i = 0; i < gvPeriodSetup.Rows.Count; i++)
                {
                    var hidId = (HiddenField)gvPeriodSetup.Rows[i].Cells[CheckCol].FindControl("hidId");
                    var txtPeriod = (TextBox)gvPeriodSetup.Rows[i].Cells[PeriodCol].FindControl("txtPeriod");
                    var dpSubStartDate = (BaseUiDatePicker)gvPeriodSetup.Rows[i].Cells[StartDateCol].FindControl("dpSubStartDate");
                    var dpSubEndDate = (BaseUiDatePicker)gvPeriodSetup.Rows[i].Cells[EndDateCol].FindControl("dpSubEndDate");
                    var dpProrateDate = (BaseUiDatePicker)gvPeriodSetup.Rows[i].Cells[EndDateCol].FindControl("dpProrateDate");
                    // The year prefix comes from the selected year, and the number is padded to
                    // two digits as in generation.
                    var period = ddlYear.SelectedValue.Trim() + (txtPeriod.Text.Trim().Length < 2 ? "0" + txtPeriod.Text.Trim() : txtPeriod.Text.Trim());
                    // Year and Category are not set here; each row is sent to Update whether or
                    // not it was edited.
                    var ent = new PeriodEntity
                                  {
                                      Id = hidId.Value.ToIntNull(),
                                      Period = period,
                                      StartDate = dpSubStartDate.Text.ToDateTimeNull(),
                                      EndDate = dpSubEndDate.Text.ToDateTimeNull(),
                                      ProrateDate = dpProrateDate.Text.ToDateTimeNull()
                                  };
                    Handler.Update<PeriodEntity>(ent, null, true);
                }
                MsgBox.Prompt(this, "Record has been updated.");
            }

            BindData();
        }

        /// <summary>
        /// Checks that the number is an integer and that both dates are present and in order, then
        /// inserts one roster period under the year shown in lblNewPeriodYear.
        /// </summary>
        protected void btnAdd_Click(object sender, EventArgs e)
        {
            var newStartDate = dpNewFromDate.Text.ToDateTimeNull();
            var newEndDate = dpNewToDate.Text.ToDateTimeNull();

            int iPeriod;

            if (string.IsNullOrEmpty(txtNewPeriod.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Period"));
                return;
            }

            try
            {
                iPeriod = int.Parse(txtNewPeriod.Text.Trim());
            }
            catch
            {
                MsgBox.Prompt(this, "Only numeric is allowed for period.");
                return;
            }

            if (!newStartDate.HasValue || !newEndDate.HasValue)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSelect, "Date Range"));
                return;
            }

            if (newStartDate > newEndDate)
            {
                MsgBox.Prompt(this, "Invalid date range.");
                return;
            }

            var period = lblNewPeriodYear.Text.Trim() + (iPeriod.ToString(CultureInfo.InvariantCulture).Length < 2 ? "0" + iPeriod.ToString(CultureInfo.InvariantCulture) : iPeriod.ToString(CultureInfo.InvariantCulture));

            var ent = new PeriodEntity
                          {
                              Year = ddlYear.SelectedValue.Trim(),
                              Category = "DutyRoster",
                              Period = period,
                              StartDate = newStartDate,
                              EndDate = newEndDate
                          };

            // A negative result from Insert means failure, and Handler's error text is shown
            // instead of the success message.
            var result = Handler.Insert<PeriodEntity>(ent, null, true) < 0 ? Handler.ErrMsg : "Record has been inserted.";

            MsgBox.Prompt(this, result);

            BindData();
        }


        #endregion " Events "

        #region " Methods "

        /// <summary>
        /// Loads roster periods of the selected year ordered by PeriodFrom and binds them to the
        /// grid. Each row's editable controls are then filled from the hidden fields the binding
        /// set.
        /// </summary>
        private void BindData()
        {
            var paramPeriod = new PeriodParam
            {
                OrderBy = PeriodParam.OrderBys.PeriodFrom,

                Query =
                {
                    Category = "DutyRoster",
                    Year = ddlYear.SelectedValue.Trim()
                }
                
            };

            var dtb = Handler.Get<PeriodEntity>(paramPeriod, null);

            gvPeriodSetup.DataSource = dtb;
            gvPeriodSetup.DataBind();

            if (gvPeriodSetup.Rows.Count > 0)
            {
                for (var rowIndex = 0; rowIndex < gvPeriodSetup.Rows.Count; rowIndex++)
                {
                    var dpSubStartDate = (BaseUiDatePicker)gvPeriodSetup.Rows[rowIndex].Cells[StartDateCol].FindControl("dpSubStartDate");
                    var hidStartDate = (HiddenField)gvPeriodSetup.Rows[rowIndex].Cells[StartDateCol].FindControl("hidStartDate");
                    var dpSubEndDate = (BaseUiDatePicker)gvPeriodSetup.Rows[rowIndex].Cells[EndDateCol].FindControl("dpSubEndDate");
                    var hidEndDate = (HiddenField)gvPeriodSetup.Rows[rowIndex].Cells[EndDateCol].FindControl("hidEndDate");

                    var dpProrateDate = (BaseUiDatePicker)gvPeriodSetup.Rows[rowIndex].Cells[EndDateCol].FindControl("dpProrateDate");
                    var hidProrateDate = (HiddenField)gvPeriodSetup.Rows[rowIndex].Cells[EndDateCol].FindControl("hidProrateDate");

                    var hidPeriod = (HiddenField)gvPeriodSetup.Rows[rowIndex].Cells[PeriodCol].FindControl("hidPeriod");
                    var txtPeriod = (TextBox)gvPeriodSetup.Rows[rowIndex].Cells[PeriodCol].FindControl("txtPeriod");
                    var lblPeriodYear = (Label)gvPeriodSetup.Rows[rowIndex].Cells[PeriodCol].FindControl("lblPeriodYear");

                    try
                    {
                        // A stored code such as "202403" shows "2024" in the label and "03" in the
                        // text box; a code shorter than four characters makes Substring throw, and
                        // the empty catch leaves the controls unchanged.
                        lblPeriodYear.Text = hidPeriod.Value.Trim().Substring(0, 4);
                        txtPeriod.Text = hidPeriod.Value.Trim().Substring(4);
                    }
                    catch
                    {

                    }

                    try
                    {
                        // Dates are shown as dd/MM/yyyy; an empty or unparsable hidden value
                        // throws, and the catch leaves that picker unfilled.
                        dpSubStartDate.Text = DateTime.Parse(hidStartDate.Value).ToString("dd/MM/yyyy");
                    }
                    catch
                    {
                    }

                    try
                    {
                        dpSubEndDate.Text = DateTime.Parse(hidEndDate.Value).ToString("dd/MM/yyyy");
                    }
                    catch
                    {
                    }

                    try
                    {
                        dpProrateDate.Text = DateTime.Parse(hidProrateDate.Value).ToString("dd/MM/yyyy");
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// If the current year is Y, the list holds Y-50 up to Y+49, because the loop stops before
        /// Y+50; both text and value are the plain year.
        /// </summary>
        private void FillDdlYear()
        {
            ddlYear.Items.Clear();

            var i = DateTime.Now.Year - 50;
            while (i < (DateTime.Now.Year + 50))
            {
                ddlYear.Items.Add(new ListItem(i.ToString(CultureInfo.InvariantCulture), i.ToString(CultureInfo.InvariantCulture)));
                i++;
            }
        }

        /// <summary>
        /// Builds text such as "2024-01-01", parses it and shows it as dd/MM/yyyy. If parsing
        /// fails, it shows the exception text and returns false. The labels are updated either way.
        /// </summary>
        private bool SetStartDate(string year)
        {
            var returnValue = true;
            try
            {
                dpStartDate.Text = DateTime.Parse(year + "-01-01").ToString("dd/MM/yyyy");
            }
            catch (Exception ex)
            {
                MsgBox.Prompt(this, ex.ToString());
                returnValue = false;
            }

            lblStartPeriodYear.Text = year;
            lblNewPeriodYear.Text = year;

            return returnValue;
        }

        /// <summary>
        /// The current year is always in the list FillDdlYear builds, so FindByValue matches it and
        /// it becomes the selection.
        /// </summary>
        protected void InitControls()
        {
            FillDdlYear();

            ddlYear.SelectedIndex =
                ddlYear.Items.IndexOf(ddlYear.Items.FindByValue(DateTime.Now.Year.ToString(CultureInfo.InvariantCulture)));

            if (SetStartDate(ddlYear.SelectedValue))
            {
                BindData();
            }

            // The prorate column is shown only when the WeeklyProrate setting is exactly "1".
            if (TimeSheetToken.WeeklyProrate == "1")
            {
                gvPeriodSetup.Columns[ProrateDateCol].Visible = true;
            }
        }

        /// <summary>
        /// Returns false and shows an error prompt when Handler.Insert returns a negative value;
        /// the generation loop uses this result to stop.
        /// </summary>
        private bool InsertPeriod(PeriodHandler hdl, PeriodEntity ent)
        {
            if (Handler.Insert<PeriodEntity>(ent, null, false) < 0)
            {
                MsgBox.Prompt(this, hdl.ErrMsg);
                return false;
            }
            return true;
        }

        #endregion " Methods "
    }
}
