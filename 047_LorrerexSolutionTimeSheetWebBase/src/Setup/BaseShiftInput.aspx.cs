/*
 * Handles the events of a shift input form. Save stops on a blank shift code or on any grid that
 * still has a row open for editing. Otherwise it copies every control, plus DataTables kept in
 * ViewState, into one ShiftEntity and inserts or updates it through ShiftManager. The hidden hidId
 * field decides which: empty means a new record, and after an insert it is filled so later saves
 * update. Cancel returns to ShiftSetup.aspx with an encrypted work group parameter. The remaining
 * handlers re-enable dependent controls, rebind the round grid, or recalculate shift hours and
 * move focus.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.TimeSheet.Web.Helpers;
using Lorrerex.Web.Misc.MsgBoxs;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public partial class BaseShiftInput : BasePage
    {
        #region ***** EVENTS ***** 
        /// <summary>
        /// Validation runs first and returns early, so nothing is sent to ShiftManager unless the
        /// shift code is present and every grid is out of edit mode. After a successful insert or
        /// update the page is rebound. After a failure only the manager's error text is shown.
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            // Only the shift code is checked here. Every other field may be blank and is passed on
            // as converted by its helper. The entity stores the code with Trim, so a code of
            // spaces is rejected rather than saved empty.
            if (string.IsNullOrEmpty(txtShift.Text.ToTrim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Shift Code"));
                return;
            }

            #region Gridview Saving Validation

            // A GridView's EditIndex is -1 when no row is in edit mode. Any higher value means the
            // user opened a row and has not confirmed it, so they are asked to save that row
            // first. The checks run in a fixed order and stop at the first open grid, so only one
            // message appears per click.
            if (gvNormalBreak.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Meal]"));
                return;
            }
            if (gvOtEntitlement.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Overtime Entitlement]"));
                return;
            }
            if (gvOtRatio.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Overtime Ratio]"));
                return;
            }
            if (gvOtTiRatio.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Early In Overtime]"));
                return;
            }
            if (gvOtCnRatio.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Cross Night Overtime]"));
                return;
            }
            if (gvOtPhRatio.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Public Holiday Overtime]"));
                return;
            }
            if (gvOtCnPhRatio.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Cross Night to Public Holiday Overtime]"));
                return;
            }
            // This is the overtime break grid, separate from gvNormalBreak above, even though both
            // feed break lists of the entity.
            if (gvOtBreak.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Overtime Break]"));
                return;
            }
            if (gvMealBreak.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Meal Break]"));
                return;
            }
            if (gvDrRatio.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Day Rate]"));
                return;
            }
            if (gvDrCnRatio.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Cross Night Day Rate]"));
                return;
            }
            if (gvPrRatio.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Public Holiday Day Rate]"));
                return;
            }
            if (gvAllowance.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Allowance]"));
                return;
            }
            if (gvRoundTimeIn.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Round Time In]"));
                return;
            }
            if (gvRoundTimeOut.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Round Time Out]"));
                return;
            }
            // gvRound is also rebound by ddlType_SelectedIndexChanged, so the edit check sees
            // whichever round table was last bound.
            if (gvRound.EditIndex > -1)
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireSave, "the record [Round]"));
                return;
            }

            #endregion

            // The manager is built with the page's Credential from BasePage and is used both for
            // the write and, after an insert, to look up the new id.
            var mng = new ShiftManager(Credential);
            // Nested initializers such as Calendar = { ... } or Meal = { ... } assign properties
            // on objects the ShiftEntity already holds and create no new ones. If any of those
            // sub-objects were null after construction, this statement would throw. Each grid list
            // comes from a DataTable read out of ViewState by key and cast. A missing key yields a
            // null table, not a cast error. The string codes passed to SaveBreak, SaveRatio and
            // SaveRound (for example "OT" with "CN", or "DR" with "CN") tag which category each
            // list belongs to. The same table key can therefore never be reused for two categories
            // without changing the codes too. The work code is taken from ddlWorkCode only when
            // TimeSheetToken.CalSync is "1" and is empty otherwise.
            var ety = new ShiftEntity
            {
                Id = hidId.Value.ToIntNull(),
                WorkGroup = valWorkGroup.Text,
                Shift = txtShift.Text.Trim(),
                WeekDay = ddlWeekDay.SelectedValue.Trim(),
                ShiftDescription = txtDescription.Text.Trim(),
                ShiftType = ddlShiftType.SelectedValue.Trim(),
                TimeIn = txtTimeIn.Text.ToTimeNull(),
                TimeOut = txtTimeOut.Text.ToTimeNull(),
                TimeInPm = txtTimeInPm.Text.ToTimeNull(),
                TimeOutAm = txtTimeOutAm.Text.ToTimeNull(),
                ShiftHours = txtShiftHours.Text.ToDoubleNull(),
                ShiftHoursAm = txtShiftHoursAm.Text.ToDoubleNull(),
                ShiftHoursPm = txtShiftHoursPm.Text.ToDoubleNull(),
                Day2Breakline = txtDay2Breakline.Text.ToTimeNull(),
                OddClockBreakline = txtOddClockBreakline.Text.ToTimeNull(),
                IsOff = chkIsOff.Checked,
                IsActive = chkActive.Checked,
                Calendar =
                {
                    WorkCode = TimeSheetToken.CalSync == "1"
                            ? ddlWorkCode.SelectedValue.Trim()
                            : string.Empty
                },
                Meal = 
                {
                    Hours = txtMealHours.Text.ToDoubleNull(),
                    Min = txtMealMin.Text.ToDoubleNull(),
                    TimeOut = txtMealTimeOut.Text.ToTimeNull(),
                    TimeIn = txtMealTimeIn.Text.ToTimeNull(),
                    Method = ddlMealMethod.SelectedValue.Trim(),
                    TimeOutStart = txtMealTimeOutStart.Text.ToTimeNull(),
                    TimeOutEnd = txtMealTimeOutEnd.Text.ToTimeNull(),
                    TimeInStart = txtMealTimeInStart.Text.ToTimeNull(),
                    TimeInEnd = txtMealTimeInEnd.Text.ToTimeNull(),
                    Minus = chkMealMinus.Checked
                },
                NormalBreakList = SaveBreak((DataTable)ViewState["dtNormalBreak"], valWorkGroup.Text, "NM"),
                PublicHoliday =
                {
                    Shift = ddlPhShift.SelectedValue.Trim(),
                    EveTimeOut = txtPhEveTimeOut.Text.ToTimeNull(),
                    Day = txtPhDay.Text.ToDoubleNull(),
                    Hours =txtPhHours.Text.ToDoubleNull(),
                    IncludeNormalHours = chkPhIncludeNormalHours.Checked
                },
                RatioProfile = ddlRatioProfile.SelectedValue.Trim(),
                Overtime =
                {
                    Min = txtOtMin.Text.ToDoubleNull(),
                    Max = txtOtMax.Text.ToDoubleNull(),
                    MinWorkHours = txtOtMinWorkHours.Text.ToDoubleNull(),
                    MinNormalHours = txtOtMinNormalHours.Text.ToDoubleNull(),
                    StartTime = txtOtStartTime.Text.ToTimeNull(),
                    StartHours = txtOtStartHours.Text.ToDoubleNull(),
                    MinusLate = ddlOtMinusLate.SelectedValue.Trim(),
                    Round = txtOtRound.Text.ToDoubleNull(),
                    OnLeave = ddlOtOnLeave.Values,
                    Requisition = chkOtReq.Checked,
                    Limit = chkOtLimit.Checked,
                    BreakSequence = ddlOtBreakSeq.SelectedValue.Trim(),
                    EntitlementRatios = SaveRatio((DataTable)ViewState["dtOtEntitlement"], valWorkGroup.Text, "OT", "ET"),
                    Ratios = SaveRatio((DataTable)ViewState["dtOtRatio"], valWorkGroup.Text, "OT", string.Empty),
                    EarlyIn = {
                        Round = txtOtTiRound.Text.ToDoubleNull(),
                        OnLeave = ddlOtTiOnLeave.Values,
                        StartTime = txtOtTiStartTime.Text.ToTimeNull(),
                        Min = txtOtTiMin.Text.ToDoubleNull(),
                        Max = txtOtTiMax.Text.ToDoubleNull(),
                        Ratios = SaveRatio((DataTable)ViewState["dtOtTiRatio"], valWorkGroup.Text, "OT", "TI")
                    },
                    CrossNight = {
                        Round = txtOtCnRound.Text.ToDoubleNull(),
                        StartTime = txtOtCnStartTime.Text.ToTimeNull(),
                        Min = txtOtCnMin.Text.ToDoubleNull(),
                        Max = txtOtCnMax.Text.ToDoubleNull(),
                        Ratios = SaveRatio((DataTable)ViewState["dtOtCnRatio"], valWorkGroup.Text, "OT", "CN")
                    },
                    PublicHoliday = {
                        Round = txtOtPhRound.Text.ToDoubleNull(),
                        StartTime = txtOtPhStartTime.Text.ToTimeNull(),
                        Min = txtOtPhMin.Text.ToDoubleNull(),
                        Max = txtOtPhMax.Text.ToDoubleNull(),
                        Ratios = SaveRatio((DataTable)ViewState["dtOtPhRatio"], valWorkGroup.Text, "OT", "PH")
                    },
                    CrossNightToPublicHoliday = {
                        Round = txtOtCnPhRound.Text.ToDoubleNull(),
                        StartTime = txtOtCnPhStartTime.Text.ToTimeNull(),
                        Min = txtOtCnPhMin.Text.ToDoubleNull(),
                        Max = txtOtCnPhMax.Text.ToDoubleNull(),
                        Ratios = SaveRatio((DataTable)ViewState["dtOtCnPhRatio"], valWorkGroup.Text, "OT", "CNPH")
                    }
                },
                OtBreakList = SaveBreak((DataTable)ViewState["dtOtBreak"], valWorkGroup.Text, "OT"),
                MealBreakList = SaveBreak((DataTable)ViewState["dtMealBreak"], valWorkGroup.Text, "MEAL"),
                Late =
                {
                    Min = txtLtMin.Text.ToDoubleNull(),
                    ClearYn = chkLtClearYn.Checked,
                    Round = txtLtRound.Text.ToDoubleNull(),
                    RoundStart = txtLtRoundStart.Text.ToDoubleNull(),
                    StartTime = txtLtStartTime.Text.ToTimeNull(),
                    Method = ddlLtMethod.SelectedValue.Trim(),
                    Meal = chkLtMeal.Checked
                },
                Undertime =
                {
                    Min = txtUtMin.Text.ToDoubleNull(),
                    ClearYn = chkUtClearYn.Checked,
                    Round = txtUtRound.Text.ToDoubleNull(),
                    RoundStart = txtUtRoundStart.Text.ToDoubleNull(),
                    EndTime = txtUtEndTime.Text.ToTimeNull(),
                    Method = ddlUtMethod.SelectedValue.Trim(),
                    Meal = chkUtMeal.Checked
                },
                DayRate =
                {
                    StartTime = txtDrStartTime.Text.ToTimeNull(),
                    Min = txtDrMin.Text.ToDoubleNull(),
                    Ratios = SaveRatio((DataTable)ViewState["dtDayRate"], valWorkGroup.Text, "DR", string.Empty),
                    CrossNight = {
                        StartTime = txtDrCnStartTime.Text.ToTimeNull(),
                        Min = txtDrCnMin.Text.ToDoubleNull(),
                        Ratios = SaveRatio((DataTable)ViewState["dtCnDayRate"], valWorkGroup.Text, "DR", "CN")
                    },
                    PublicHoliday = {
                        StartTime = txtPrStartTime.Text.ToTimeNull(),
                        Min = txtPrMin.Text.ToDoubleNull(),
                        Ratios = SaveRatio((DataTable)ViewState["dtPhDayRate"], valWorkGroup.Text, "PR", string.Empty)
                    }
                },
                AllowanceProfile = ddlAllowanceProfile.SelectedValue.Trim(),
                Allowance =
                {
                    OnLeave = ddlAlw_OnLeave.SelectedValue.Trim(),
                    Ratios = SaveAllowance((DataTable)ViewState["dtAllowance"], valWorkGroup.Text)
                },
                RoundProfile = ddlRoundProfile.SelectedValue.Trim(),
                TimeInRounds = SaveRound((DataTable)ViewState["dtRoundTi"], valWorkGroup.Text, "TI"),
                TimeOutRounds = SaveRound((DataTable)ViewState["dtRoundTo"], valWorkGroup.Text, "TO"),
                LtRounds = SaveRound((DataTable)ViewState["dtLtRounds"], valWorkGroup.Text, "LT"),
                UtRounds = SaveRound((DataTable)ViewState["dtUtRounds"], valWorkGroup.Text, "UT"),
                OtRounds = SaveRound((DataTable)ViewState["dtOtRounds"], valWorkGroup.Text, "OT"),
                OtTiRounds = SaveRound((DataTable)ViewState["dtOtTiRounds"], valWorkGroup.Text, "OTTI"),
                DrRounds = SaveRound((DataTable)ViewState["dtDrRounds"], valWorkGroup.Text, "DR"),
                AlwRounds = SaveRound((DataTable)ViewState["dtAlwRounds"], valWorkGroup.Text, "ALW"),
                AutoMapping =
                {
                    AutoShift = txtAutoShift.Text.Trim(),
                    TimeInStart = txtAsTimeInStart.Text.ToTimeNull(),
                    TimeInEnd = txtAsTimeInEnd.Text.ToTimeNull(),
                    TimeOutStart = txtAsTimeOutStart.Text.ToTimeNull(),
                    TimeOutEnd = txtAsTimeOutEnd.Text.ToTimeNull()
                },
                SplitShift = txtSplitShift.Text.Trim()
            };

            // Insert and Update share this result: any value of zero or more counts as success,
            // and a negative value means failure, reported below with mng.ErrMsg.
            int result;
            // An empty hidden id marks a record never saved from this page. ety.Id was built from
            // the same field, so it is converted from an empty value in this branch.
            if (string.IsNullOrEmpty(hidId.Value))
            {
                // New shifts are always stored active, overriding whatever chkActive shows. On
                // update the checkbox value is kept.
                ety.IsActive = true;
                result = mng.Insert(ety, Request);

                if (result > -1)
                {
                    MsgBox.Prompt(this, "Record has been inserted.");
                    // The new id is read back by work group, shift code and weekday rather than
                    // taken from result. Storing it in hidId sends the next Save on this page down
                    // the Update branch instead of inserting a duplicate.
                    hidId.Value = mng.GetShiftId(ety.WorkGroup, ety.Shift, ety.WeekDay).ToString();
                    // The form is rebound only on success, so a failed save leaves the user's
                    // entries on screen.
                    BindData();
                }
            }
            else
            {
                result = mng.Update(ety, Request);

                if (result > -1)
                {
                    MsgBox.Prompt(this, "Record has been updated.");
                    BindData();
                }
            }

            // This one check reports failure from either branch, because result is assigned on
            // both paths before it is reached.
            if (result < 0)
            {
                MsgBox.Prompt(this, mng.ErrMsg);
            }
        }
        /// <summary>
        /// Cancel saves nothing and does not run the grid edit checks, so open grid rows and
        /// unsaved fields are discarded.
        /// </summary>
        protected void btnCancel_Click(object sender, EventArgs e)
        {
            // The work group is URL-encoded inside the parameter string, then the whole "wg=..."
            // string is AES-encrypted. For a work group "A" the query becomes the encryption of
            // "wg=" plus Encode("A"), appended after "ShiftSetup.aspx?" with no parameter name of
            // its own. ShiftSetup.aspx must decrypt the whole query string to read wg.
            var parmString = "wg=" + Encode(valWorkGroup.Text);
            parmString = EncryptUtil.AesEncrypt(parmString);

            var url = "ShiftSetup.aspx?" + parmString;

            // Response.Redirect with a single argument ends the current response, so no code
            // placed after this call would run.
            Response.Redirect(url);
        }
        /// <summary>
        /// The public holiday checked change only re-applies which public holiday controls are
        /// enabled. It does not touch saved data.
        /// </summary>
        protected void rbPh_CheckedChanged(object sender, EventArgs e)
        {
            EnablePhControl();
        }
        /// <summary>
        /// Changing the shift type only toggles weekly-related controls through
        /// EnableWeeklyControl. The weekday value is still read from ddlWeekDay on save.
        /// </summary>
        protected void ddlShiftType_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableWeeklyControl();
        }
        /// <summary>
        /// The meal method choice decides which meal controls are enabled. Disabled boxes are still
        /// read into Meal on save.
        /// </summary>
        protected void ddlMealMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            EnableMealControl();
        }
        /// <summary>
        /// A new type rebuilds the round table via GetRound and rebinds gvRound.
        /// "Identifier,RoundHrs" is passed to BindData as one comma-separated string.
        /// </summary>
        protected void ddlType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var dt = GetRound();
            BindData(dt, gvRound, "Identifier,RoundHrs", false);
        }
        /// <summary>
        /// Each time box recalculates shift hours as soon as it changes, then moves focus to the
        /// next box.
        /// </summary>
        protected void txtTimeIn_TextChanged(object sender, EventArgs e)
        {
            CalculateShiftHours();
            txtTimeOut.Focus();
        }
        /// <summary>
        /// The focus order is Time In, Time Out, Time Out AM, then Time In PM, so a user can tab
        /// through the split-shift times while hours refresh after each entry.
        /// </summary>
        protected void txtTimeOut_TextChanged(object sender, EventArgs e)
        {
            CalculateShiftHours();
            txtTimeOutAm.Focus();
        }
        protected void txtTimeOutAm_TextChanged(object sender, EventArgs e)
        {
            CalculateShiftHours();
            txtTimeInPm.Focus();
        }
        /// <summary>
        /// Time In PM is the last box in that chain, so it recalculates but sets no focus.
        /// </summary>
        protected void txtTimeInPm_TextChanged(object sender, EventArgs e)
        {
            CalculateShiftHours();
        }
        /// <summary>
        /// Meal hours also trigger CalculateShiftHours, so meal time feeds the shift hours result.
        /// Focus then moves to the meal minutes box.
        /// </summary>
        protected void txtMealHours_TextChanged(object sender, EventArgs e)
        {
            CalculateShiftHours();
            txtMealMin.Focus();
        }
        #endregion
    }
}
