/*
 * Loads one shift record and copies every part of it into the setup page's controls. The record is
 * fetched through ShiftManager using the id held in hidId. Nullable values are written as text,
 * and a missing value becomes an empty box. Each sub-list is turned into a DataTable, saved in
 * ViewState under its own key, and bound to its grid through the four-argument BindData overload.
 * The Enable helpers run after their sections have been filled. The rounding tables are loaded
 * only when the session's employee filter contains RND.
 */
using System;
using System.Linq;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Web.Misc;
using System.Data;
using Lorrerex.Misc;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Shared;
using System.Web.UI;
using Lorrerex.Solution.TimeSheet.Web.Base.Controls;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Parsers;
using Lorrerex.Solution.Web.Base.Core;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public partial class BaseShiftInput : BasePage
    {
        #region bind
        /// <summary>
        /// Fills the form for the shift whose id is in hidId. If no entity comes back, it returns
        /// before touching any control, so every field, and the enabled state of txtShift, keeps
        /// whatever it had before.
        /// </summary>
        private void BindData()
        {
            // A hidId that ToIntNull turns into null is replaced by -1 before the lookup. For
            // example, "12" looks up shift 12, while an empty value looks up -1.
            var shiftId = hidId.Value.ToIntNull() != null ? (int)hidId.Value.ToIntNull() : -1;
            var entity = new ShiftManager(Credential).GetEntity(shiftId);
            // A null entity ends the method here, so the code below can dereference entity without
            // further checks.
            if (entity == null) return;

            // Any non-empty hidId locks the shift code box, even when the value did not parse and
            // the lookup used -1.
            if (!string.IsNullOrEmpty(hidId.Value))
            {
                txtShift.Enabled = false;
            }
            // The visible label and textbox get the trimmed shift code. The hidden fields keep the
            // untrimmed Shift and WeekDay values as stored.
            valShift.Text = entity.Shift.ToTrim();
            hidShift.Value = entity.Shift;
            hidWeekDay.Value = entity.WeekDay;
            txtShift.Text = entity.Shift.ToTrim();
            // Every dropdown in this method uses the same guard: an item is selected only when the
            // stored value exists in the list. Otherwise the dropdown's current selection is left
            // as it is.
            if (ddlWeekDay.Items.FindByValue(entity.WeekDay) != null) ddlWeekDay.Items.FindByValue(entity.WeekDay).Selected = true;

            txtDescription.Text = entity.ShiftDescription.ToTrim();
            if (ddlShiftType.Items.FindByValue(entity.ShiftType) != null) ddlShiftType.Items.FindByValue(entity.ShiftType).Selected = true;
            if (ddlWorkCode.Items.FindByValue(entity.Calendar.WorkCode) != null) ddlWorkCode.Items.FindByValue(entity.Calendar.WorkCode).Selected = true;

            // Time values use the "hh\:mm" format, with the colon escaped as a literal. For
            // example, 8:30 becomes "08:30". A null time gives an empty box.
            txtTimeIn.Text = entity.TimeIn != null ? entity.TimeIn.Value.ToString("hh\\:mm") : String.Empty;
            txtTimeOut.Text = entity.TimeOut != null ? entity.TimeOut.Value.ToString("hh\\:mm") : String.Empty;
            txtTimeInPm.Text = entity.TimeInPm != null ? entity.TimeInPm.Value.ToString("hh\\:mm") : String.Empty;
            txtTimeOutAm.Text = entity.TimeOutAm != null ? entity.TimeOutAm.Value.ToString("hh\\:mm") : String.Empty;
            txtPhEveTimeOut.Text = entity.PublicHoliday.EveTimeOut != null ? entity.PublicHoliday.EveTimeOut.Value.ToString("hh\\:mm") : string.Empty;
            // Numeric values use "0.00", giving two decimals with rounding. For example, 8 shows
            // as "8.00" and 7.456 shows as "7.46".
            txtShiftHours.Text = entity.ShiftHours != null ? entity.ShiftHours.Value.ToString("0.00") : String.Empty; 
            txtShiftHoursAm.Text = entity.ShiftHoursAm != null ? entity.ShiftHoursAm.Value.ToString("0.00") : String.Empty;
            txtShiftHoursPm.Text = entity.ShiftHoursPm != null ? entity.ShiftHoursPm.Value.ToString("0.00") : String.Empty;
            txtDay2Breakline.Text = entity.Day2Breakline != null ? entity.Day2Breakline.Value.ToString("hh\\:mm") : String.Empty;
            txtOddClockBreakline.Text = entity.OddClockBreakline != null ? entity.OddClockBreakline.Value.ToString("hh\\:mm") : String.Empty;
            chkIsOff.Checked = entity.IsOff;
            chkOtReq.Checked = entity.Overtime.Requisition;
            chkActive.Checked = entity.IsActive;
            // Runs only after the time, hours, IsOff, overtime-requisition and active fields have
            // been set, so it sees the loaded record rather than the page defaults.
            EnableWeeklyControl();

            
            // Meal settings, including the window limits for meal time-out and time-in, are filled
            // before EnableMealControl runs.
            txtMealHours.Text = entity.Meal.Hours != null ? entity.Meal.Hours.Value.ToString("0.00") : String.Empty;
            txtMealMin.Text = entity.Meal.Min != null ? entity.Meal.Min.Value.ToString("0.00") : string.Empty;
            txtMealTimeOut.Text = entity.Meal.TimeOut != null ? entity.Meal.TimeOut.Value.ToString("hh\\:mm") : String.Empty;
            txtMealTimeIn.Text = entity.Meal.TimeIn != null ? entity.Meal.TimeIn.Value.ToString("hh\\:mm") : String.Empty;
            if (ddlMealMethod.Items.FindByValue(entity.Meal.Method) != null) ddlMealMethod.Items.FindByValue(entity.Meal.Method).Selected = true;
            txtMealTimeOutStart.Text = entity.Meal.TimeOutStart != null ? entity.Meal.TimeOutStart.Value.ToString("hh\\:mm") : String.Empty;
            txtMealTimeOutEnd.Text = entity.Meal.TimeOutEnd != null ? entity.Meal.TimeOutEnd.Value.ToString("hh\\:mm") : String.Empty;
            txtMealTimeInStart.Text = entity.Meal.TimeInStart != null ? entity.Meal.TimeInStart.Value.ToString("hh\\:mm") : string.Empty;
            txtMealTimeInEnd.Text = entity.Meal.TimeInEnd != null ? entity.Meal.TimeInEnd.Value.ToString("hh\\:mm") : string.Empty;
            chkMealMinus.Checked = entity.Meal.Minus;
            // Called after ddlMealMethod and chkMealMinus are set, so it works from the loaded
            // meal method.
            EnableMealControl();

            // ViewState keeps the DataTable across postbacks under the key "dtNormalBreak". Later
            // code reads the same key, so the key names must stay unchanged. string.Format with
            // "{0}" returns the column list as given, here "SortNo,BreakMinutes,BreakMin".
            ViewState["dtNormalBreak"] = entity.NormalBreakList.ToDataTable();
            BindData((DataTable)(ViewState["dtNormalBreak"]), gvNormalBreak, string.Format("{0}", "SortNo,BreakMinutes,BreakMin"), false);    
        
            
            if (ddlPhShift.Items.FindByValue(entity.PublicHoliday.Shift) != null) ddlPhShift.Items.FindByValue(entity.PublicHoliday.Shift).Selected = true;
            // Exactly one public-holiday option is chosen, in a fixed order: Day first, then
            // Hours, then IncludeNormalHours. For example, a record with Day 1.00 and Hours 8.00
            // shows only the Day option and leaves txtPhHours untouched. If none of the three
            // applies, no radio button is checked by this code.
            if (entity.PublicHoliday.Day != null)
            {
                rbPhDay.Checked = true;
                txtPhDay.Text = entity.PublicHoliday.Day.Value.ToString("0.00");
            }
            else if (entity.PublicHoliday.Hours != null)
            {
                rbPhHours.Checked = true;
                txtPhHours.Text = entity.PublicHoliday.Hours.Value.ToString("0.00");
            }
            else if (entity.PublicHoliday.IncludeNormalHours)
            {
                rbPhIncludeNormalHours.Checked = true;
                // Inside this branch IncludeNormalHours is already known to be true, so the
                // checkbox always ends up checked here.
                chkPhIncludeNormalHours.Checked = entity.PublicHoliday.IncludeNormalHours;
            }            
            // Runs after the radio choice is made, so it works from whichever option the record
            // selected.
            EnablePhControl();

            
            // Overtime limits and thresholds are filled first. The ratio and break grids come
            // after them.
            txtOtMin.Text = entity.Overtime.Min != null ? entity.Overtime.Min.Value.ToString("0.00") : String.Empty;
            txtOtMax.Text = entity.Overtime.Max != null ? entity.Overtime.Max.Value.ToString("0.00") : String.Empty;
            txtOtMinWorkHours.Text = entity.Overtime.MinWorkHours != null ? entity.Overtime.MinWorkHours.Value.ToString("0.00") : String.Empty;
            txtOtMinNormalHours.Text = entity.Overtime.MinNormalHours != null ? entity.Overtime.MinNormalHours.Value.ToString("0.00") : String.Empty;
            txtOtStartTime.Text = entity.Overtime.StartTime != null ? entity.Overtime.StartTime.Value.ToString("hh\\:mm") : String.Empty;
            txtOtStartHours.Text = entity.Overtime.StartHours != null ? entity.Overtime.StartHours.Value.ToString("0.00") : String.Empty;
            if (ddlOtMinusLate.Items.FindByValue(entity.Overtime.MinusLate) != null) ddlOtMinusLate.Items.FindByValue(entity.Overtime.MinusLate).Selected = true;
            txtOtRound.Text = entity.Overtime.Round != null ? entity.Overtime.Round.Value.ToString("0.00") : String.Empty;            
            chkOtLimit.Checked = entity.Overtime.Limit;
            // OnLeave is one string, and an item is selected when its value occurs anywhere in
            // that string. For example, a stored value of "AL,SL" selects the items "AL" and "SL".
            // A null or empty value skips the loop, and items that are already selected are never
            // cleared.
            if (string.IsNullOrEmpty(entity.Overtime.OnLeave)) { } else
            { for (int i = 0; i < ddlOtOnLeave.Items.Count; i++) { if (entity.Overtime.OnLeave.Contains(ddlOtOnLeave.Items[i].Value))
                        ddlOtOnLeave.Items[i].Selected = true; } }
            // The ratio profile dropdown uses the same guard of selecting only when the stored
            // value is in the list.
            if (ddlRatioProfile.Items.FindByValue(entity.RatioProfile) != null) ddlRatioProfile.Items.FindByValue(entity.RatioProfile).Selected = true;

            // Every overtime ratio table, for normal, early-in, cross-night, public holiday and
            // cross-night-to-holiday, is stored under its own ViewState key and bound with the
            // column list "Ceiling".
            ViewState["dtOtEntitlement"] = entity.Overtime.EntitlementRatios.ToDataTable();
            BindData((DataTable)(ViewState["dtOtEntitlement"]), gvOtEntitlement, string.Format("{0}", "Ceiling"), false);
            
            ViewState["dtOtRatio"] = entity.Overtime.Ratios.ToDataTable();
            BindData((DataTable)(ViewState["dtOtRatio"]), gvOtRatio, string.Format("{0}", "Ceiling"), false);

            // Early-in overtime repeats the normal overtime pattern: round, start time, minimum
            // and maximum, then the on-leave codes and a ratio grid.
            txtOtTiRound.Text = entity.Overtime.EarlyIn.Round != null ? entity.Overtime.EarlyIn.Round.Value.ToString("0.00") : String.Empty;            
            txtOtTiStartTime.Text = entity.Overtime.EarlyIn.StartTime != null ? entity.Overtime.EarlyIn.StartTime.Value.ToString("hh\\:mm") : String.Empty;
            txtOtTiMin.Text = entity.Overtime.EarlyIn.Min != null ? entity.Overtime.EarlyIn.Min.Value.ToString("0.00") : String.Empty;
            txtOtTiMax.Text = entity.Overtime.EarlyIn.Max != null ? entity.Overtime.EarlyIn.Max.Value.ToString("0.00") : String.Empty;
            // Matches the on-leave string against ddlOtTiOnLeave in the same substring way as the
            // normal overtime list above.
            if (string.IsNullOrEmpty(entity.Overtime.EarlyIn.OnLeave)) { } else
            { for (int i = 0; i < ddlOtTiOnLeave.Items.Count; i++) { if (entity.Overtime.EarlyIn.OnLeave.Contains(ddlOtTiOnLeave.Items[i].Value))
                        ddlOtTiOnLeave.Items[i].Selected = true; } }
            
            ViewState["dtOtTiRatio"] = entity.Overtime.EarlyIn.Ratios.ToDataTable();
            BindData((DataTable)(ViewState["dtOtTiRatio"]), gvOtTiRatio, string.Format("{0}", "Ceiling"), false);

            // Cross-night overtime has round, start time, minimum and maximum, followed by its own
            // ratio table. It has no on-leave list.
            txtOtCnRound.Text = entity.Overtime.CrossNight.Round != null ? entity.Overtime.CrossNight.Round.Value.ToString("0.00") : String.Empty;            
            txtOtCnStartTime.Text = entity.Overtime.CrossNight.StartTime != null ? entity.Overtime.CrossNight.StartTime.Value.ToString("hh\\:mm") : String.Empty;
            txtOtCnMin.Text = entity.Overtime.CrossNight.Min != null ? entity.Overtime.CrossNight.Min.Value.ToString("0.00") : String.Empty;
            txtOtCnMax.Text = entity.Overtime.CrossNight.Max != null ? entity.Overtime.CrossNight.Max.Value.ToString("0.00") : String.Empty;  

            ViewState["dtOtCnRatio"] = entity.Overtime.CrossNight.Ratios.ToDataTable();
            BindData((DataTable)(ViewState["dtOtCnRatio"]), gvOtCnRatio, string.Format("{0}", "Ceiling"), false);

            // Public-holiday overtime follows the same four fields and ratio-table layout as
            // cross-night overtime.
            txtOtPhRound.Text = entity.Overtime.PublicHoliday.Round != null ? entity.Overtime.PublicHoliday.Round.Value.ToString("0.00") : String.Empty;            
            txtOtPhStartTime.Text = entity.Overtime.PublicHoliday.StartTime != null ? entity.Overtime.PublicHoliday.StartTime.Value.ToString("hh\\:mm") : String.Empty;
            txtOtPhMin.Text = entity.Overtime.PublicHoliday.Min != null ? entity.Overtime.PublicHoliday.Min.Value.ToString("0.00") : String.Empty;
            txtOtPhMax.Text = entity.Overtime.PublicHoliday.Max != null ? entity.Overtime.PublicHoliday.Max.Value.ToString("0.00") : String.Empty;

            ViewState["dtOtPhRatio"] = entity.Overtime.PublicHoliday.Ratios.ToDataTable();
            BindData((DataTable)(ViewState["dtOtPhRatio"]), gvOtPhRatio, string.Format("{0}", "Ceiling"), false);

            // Cross-night-to-public-holiday overtime uses the same layout again, with its own
            // ViewState key, dtOtCnPhRatio.
            txtOtCnPhRound.Text = entity.Overtime.CrossNightToPublicHoliday.Round != null ? entity.Overtime.CrossNightToPublicHoliday.Round.Value.ToString("0.00") : String.Empty;            
            txtOtCnPhStartTime.Text = entity.Overtime.CrossNightToPublicHoliday.StartTime != null ? entity.Overtime.CrossNightToPublicHoliday.StartTime.Value.ToString("hh\\:mm") : String.Empty;
            txtOtCnPhMin.Text = entity.Overtime.CrossNightToPublicHoliday.Min != null ? entity.Overtime.CrossNightToPublicHoliday.Min.Value.ToString("0.00") : String.Empty;
            txtOtCnPhMax.Text = entity.Overtime.CrossNightToPublicHoliday.Max != null ? entity.Overtime.CrossNightToPublicHoliday.Max.Value.ToString("0.00") : String.Empty;

            ViewState["dtOtCnPhRatio"] = entity.Overtime.CrossNightToPublicHoliday.Ratios.ToDataTable();
            BindData((DataTable)(ViewState["dtOtCnPhRatio"]), gvOtCnPhRatio, string.Format("{0}", "Ceiling"), false);


            // The break sequence dropdown is set before the overtime break grid that it relates to
            // is bound.
            if (ddlOtBreakSeq.Items.FindByValue(entity.Overtime.BreakSequence) != null) ddlOtBreakSeq.Items.FindByValue(entity.Overtime.BreakSequence).Selected = true;

            // The overtime and meal break lists use the same column list as the normal breaks:
            // "SortNo,BreakMinutes,BreakMin".
            ViewState["dtOtBreak"] = entity.OtBreakList.ToDataTable();
            BindData((DataTable)(ViewState["dtOtBreak"]), gvOtBreak, string.Format("{0}", "SortNo,BreakMinutes,BreakMin"), false);

            ViewState["dtMealBreak"] = entity.MealBreakList.ToDataTable();
            BindData((DataTable)(ViewState["dtMealBreak"]), gvMealBreak, string.Format("{0}", "SortNo,BreakMinutes,BreakMin"), false);        

            
            // Late settings: the minimum, the clear flag, the round step, the round start, the
            // start time, the method and the meal flag.
            txtLtMin.Text = entity.Late.Min != null ? entity.Late.Min.Value.ToString("0.00") : String.Empty;
            chkLtClearYn.Checked = entity.Late.ClearYn;
            txtLtRound.Text = entity.Late.Round != null ? entity.Late.Round.Value.ToString("0.00") : String.Empty;
            txtLtRoundStart.Text = entity.Late.RoundStart != null ? entity.Late.RoundStart.Value.ToString("0.00") : String.Empty;
            txtLtStartTime.Text = entity.Late.StartTime != null ? entity.Late.StartTime.Value.ToString("hh\\:mm") : String.Empty;
            if (ddlLtMethod.Items.FindByValue(entity.Late.Method) != null) ddlLtMethod.Items.FindByValue(entity.Late.Method).Selected = true;
            chkLtMeal.Checked = entity.Late.Meal;

            
            // Undertime mirrors the late block, except that it uses EndTime where late uses
            // StartTime.
            txtUtMin.Text = entity.Undertime.Min != null ? entity.Undertime.Min.Value.ToString("0.00") : String.Empty;
            chkUtClearYn.Checked = entity.Undertime.ClearYn;
            txtUtRound.Text = entity.Undertime.Round != null ? entity.Undertime.Round.Value.ToString("0.00") : String.Empty;
            txtUtRoundStart.Text = entity.Undertime.RoundStart != null ? entity.Undertime.RoundStart.Value.ToString("0.00") : String.Empty;
            txtUtEndTime.Text = entity.Undertime.EndTime != null ? entity.Undertime.EndTime.Value.ToString("hh\\:mm") : String.Empty;
            if (ddlUtMethod.Items.FindByValue(entity.Undertime.Method) != null) ddlUtMethod.Items.FindByValue(entity.Undertime.Method).Selected = true;
            chkUtMeal.Checked = entity.Undertime.Meal;
            
            // Day-rate settings are filled in three groups: normal, cross-night and public
            // holiday. Each group has a start time, a minimum and a ratio table bound by
            // "Ceiling".
            txtDrStartTime.Text = entity.DayRate.StartTime != null ? entity.DayRate.StartTime.Value.ToString("hh\\:mm") : String.Empty;
            txtDrMin.Text = entity.DayRate.Min != null ? entity.DayRate.Min.Value.ToString("0.00") : String.Empty;

            ViewState["dtDayRate"] = entity.DayRate.Ratios.ToDataTable();
            BindData((DataTable)(ViewState["dtDayRate"]), gvDrRatio, string.Format("{0}", "Ceiling"), false);

            // The cross-night day-rate table is stored under the key "dtCnDayRate", which differs
            // from the "dtOt..." naming used by the overtime tables.
            txtDrCnStartTime.Text = entity.DayRate.CrossNight.StartTime != null ? entity.DayRate.CrossNight.StartTime.Value.ToString("hh\\:mm") : String.Empty;
            txtDrCnMin.Text = entity.DayRate.CrossNight.Min != null ? entity.DayRate.CrossNight.Min.Value.ToString("0.00") : String.Empty;

            ViewState["dtCnDayRate"] = entity.DayRate.CrossNight.Ratios.ToDataTable();
            BindData((DataTable)(ViewState["dtCnDayRate"]), gvDrCnRatio, string.Format("{0}", "Ceiling"), false);

            // The public-holiday day-rate uses the Pr-prefixed controls and the ViewState key
            // "dtPhDayRate".
            txtPrStartTime.Text = entity.DayRate.PublicHoliday.StartTime != null ? entity.DayRate.PublicHoliday.StartTime.Value.ToString("hh\\:mm") : String.Empty;
            txtPrMin.Text = entity.DayRate.PublicHoliday.Min != null ? entity.DayRate.PublicHoliday.Min.Value.ToString("0.00") : String.Empty;

            ViewState["dtPhDayRate"] = entity.DayRate.PublicHoliday.Ratios.ToDataTable();
            BindData((DataTable)(ViewState["dtPhDayRate"]), gvPrRatio, string.Format("{0}", "Ceiling"), false);            

            
            // The allowance on-leave value is matched exactly with FindByValue, unlike the
            // overtime on-leave lists, which use substring matching.
            if (ddlAlw_OnLeave.Items.FindByValue(entity.Allowance.OnLeave) != null) ddlAlw_OnLeave.Items.FindByValue(entity.Allowance.OnLeave).Selected = true;
            if (ddlAllowanceProfile.Items.FindByValue(entity.AllowanceProfile) != null) ddlAllowanceProfile.Items.FindByValue(entity.AllowanceProfile).Selected = true;

            ViewState["dtAllowance"] = entity.Allowance.Ratios.ToDataTable();
            // The allowance table is bound with the column list "SortNo,Code,Unit", so it has its
            // own column set.
            BindData((DataTable)(ViewState["dtAllowance"]), gvAllowance, string.Format("{0}", "SortNo,Code,Unit"), false);
            
            if (ddlRoundProfile.Items.FindByValue(entity.RoundProfile) != null) ddlRoundProfile.Items.FindByValue(entity.RoundProfile).Selected = true;

            // The time-in and time-out rounding tables are each bound with "SortNo,RoundTime"
            // after the round profile is selected.
            ViewState["dtRoundTi"] = entity.TimeInRounds.ToDataTable();
            BindData((DataTable)(ViewState["dtRoundTi"]), gvRoundTimeIn, string.Format("{0}", "SortNo,RoundTime"), false);

            ViewState["dtRoundTo"] = entity.TimeOutRounds.ToDataTable();
            BindData((DataTable)(ViewState["dtRoundTo"]), gvRoundTimeOut, string.Format("{0}", "SortNo,RoundTime"), false);

            
            // Auto-mapping fills the auto shift code, trimmed, and four time-window bounds, each
            // formatted "hh\:mm" or left empty.
            txtAutoShift.Text = entity.AutoMapping.AutoShift.ToTrim();
            txtAsTimeInStart.Text = entity.AutoMapping.TimeInStart != null ? entity.AutoMapping.TimeInStart.Value.ToString("hh\\:mm") : String.Empty;
            txtAsTimeInEnd.Text = entity.AutoMapping.TimeInEnd != null ? entity.AutoMapping.TimeInEnd.Value.ToString("hh\\:mm") : String.Empty;
            txtAsTimeOutStart.Text = entity.AutoMapping.TimeOutStart != null ? entity.AutoMapping.TimeOutStart.Value.ToString("hh\\:mm") : String.Empty;
            txtAsTimeOutEnd.Text = entity.AutoMapping.TimeOutEnd != null ? entity.AutoMapping.TimeOutEnd.Value.ToString("hh\\:mm") : String.Empty;
            // The split shift code is trimmed in the same way as the other shift codes on the
            // page.
            txtSplitShift.Text = entity.SplitShift.ToTrim();

            

            // EmpFilter is split on commas and must contain "RND" as a whole entry. For example,
            // "ABC,RND" passes, while "RNDX" and a null filter do not. When the check fails, none
            // of the six rounding tables are loaded into ViewState.
            if (TimeSheetToken.EmpFilter != null && TimeSheetToken.EmpFilter.Split(',').Contains("RND"))
            {
                // ddlType is reset to its first item, and the late rounding table is the one shown
                // in gvRound.
                ddlType.SelectedIndex = 0;
                ViewState["dtLtRounds"] = entity.LtRounds.ToDataTable();
                ViewState["dtUtRounds"] = entity.UtRounds.ToDataTable();                
                // The overtime, early-in overtime, day-rate and allowance rounding tables are only
                // stored in ViewState here. None of them is bound to a grid in this method.
                ViewState["dtOtRounds"] = entity.OtRounds.ToDataTable();
                ViewState["dtOtTiRounds"] = entity.OtTiRounds.ToDataTable();
                ViewState["dtDrRounds"] = entity.DrRounds.ToDataTable();
                ViewState["dtAlwRounds"] = entity.AlwRounds.ToDataTable();

                // Only dtLtRounds is bound at this point, using the column list
                // "Identifier,RoundHrs". It fills gvRound, the single grid shared by all six
                // rounding tables.
                BindData((DataTable)(ViewState["dtLtRounds"]), gvRound, string.Format("{0}", "Identifier,RoundHrs"), false);
            }
        }
        #endregion

    }
}
