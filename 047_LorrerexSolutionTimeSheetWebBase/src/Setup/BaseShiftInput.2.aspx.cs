/*
 * Builds allowance and rounding entities from grid DataTables, formats grid values for display,
 * switches editor controls on or off to match the selected options, checks grid rows for required
 * input, and renumbers rows moved upward. The two save helpers stamp each entity with the shift
 * code and weekday on the form at the moment they run, so txtShift and ddlWeekDay must already
 * hold the target shift. Each validator accepts a null row, checks its fields in a fixed order,
 * and on the first empty field shows one prompt through MsgBox and returns false. The Enable
 * helpers clear the values of controls they disable, so disabled inputs do not keep stale values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using static Lorrerex.Solution.TimeSheet.Core.Resource;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public partial class BaseShiftInput : BasePage
    {
        /// <summary>
        /// Creates one AllowanceEntity per table row, in row order; dt must not be null here,
        /// unlike in SaveRound. Every column named below must exist in the table, since the DataRow
        /// string indexer throws ArgumentException for an unknown column name.
        /// </summary>
        private IEnumerable<AllowanceEntity> SaveAllowance(DataTable dt, string workGroup)
        {
            var list = new List<AllowanceEntity>();

            // An empty table gives an empty sequence, never null.
            for (var i = 0; i < dt.Rows.Count; i++)
            {
                // Shift and WeekDay come from the page controls rather than the row, so every
                // entity in one call shares the same shift and weekday; workGroup is likewise
                // copied to each one.
                var ae = new AllowanceEntity
                         {
                             Id = dt.Rows[i]["Id"].ToIntNull(),
                             WorkGroup = workGroup,
                             Shift = txtShift.Text.Trim(),
                             WeekDay = ddlWeekDay.SelectedValue.Trim(),
                             Code = dt.Rows[i]["Code"].ToTrim(),
                             Method = dt.Rows[i]["Method"].ToTrim(),
                             Unit = dt.Rows[i]["Unit"].ToDoubleNull(),
                             Time1 = dt.Rows[i]["Time1"].ToTimeNull(),
                             Time2 = dt.Rows[i]["Time2"].ToTimeNull(),
                             Ceiling = dt.Rows[i]["Ceiling"].ToDoubleNull(),
                             Lv = dt.Rows[i]["Lv"].ToTrim(),
                             SortNo = dt.Rows[i]["SortNo"].ToInt(),
                             EmpField = dt.Rows[i]["EmpField"].ToTrim(),
                             EmpValue = dt.Rows[i]["EmpValue"].ToTrim(),
                             Group = dt.Rows[i]["Group"].ToTrim(),
                             Round = dt.Rows[i]["Round"].ToDoubleNull()
                         };

                list.Add(ae);
            }

            return list.AsEnumerable();
        }

        /// <summary>
        /// Builds one RoundEntity per row, and the given category is copied to each one so one
        /// table maps to one category. Unlike SaveAllowance, a null table returns null rather than
        /// an empty sequence, so callers must test for null before enumerating.
        /// </summary>
        private IEnumerable<RoundEntity> SaveRound(DataTable dt, string workGroup, string category)
        {
            if (dt == null)
            {
                return null;
            }

            var list = new List<RoundEntity>();

            for (var i = 0; i < dt.Rows.Count; i++)
            {
                // Shift and Weekday are read from the page controls at call time, as in
                // SaveAllowance.
                var re = new RoundEntity
                         {
                             Id = dt.Rows[i]["Id"].ToIntNull(),
                             WorkGroup = workGroup,
                             Shift = txtShift.Text.Trim(),
                             Weekday = ddlWeekDay.SelectedValue.Trim(),
                             Category = category,
                             RoundTime = dt.Rows[i]["RoundTime"].ToTimeNull(),
                             TimeIn = dt.Rows[i]["TimeIn"].ToTimeNull(),
                             TimeOut = dt.Rows[i]["TimeOut"].ToTimeNull(),
                             SortNo = dt.Rows[i]["SortNo"].ToInt(),
                             Identifier = dt.Rows[i]["Identifier"].ToTrim(),
                             RoundHrs = dt.Rows[i]["RoundHrs"].ToDoubleNull(),
                             From = dt.Rows[i]["From"].ToDoubleNull(),
                             To = dt.Rows[i]["To"].ToDoubleNull(),
                             EmpField = dt.Rows[i]["EmpField"].ToTrim(),
                             EmpValue = dt.Rows[i]["EmpValue"].ToTrim()
                         };
                list.Add(re);
            }

            return list.AsEnumerable();
        }

        protected string FormatTime(object obj)
        {
            // DBNull, as bound from an empty database column, shows as an empty string. Any other
            // value is converted with ToTime and written as two-digit hours, a literal colon
            // (escaped by the backslash) and two-digit minutes, so eight hours five minutes prints
            // "08:05".
            return !Convert.IsDBNull(obj) ? obj.ToTime().ToString("hh\\:mm") : string.Empty;
        }

        protected string FormatGenre(object obj)
        {
            // Maps the stored genre code to its label: "TI", "OT" and "OTTI" have their own text
            // after trimming. Any other value, including an empty one, falls through to "Both
            // Early In and Normal".
            return obj.ToTrim() == "TI" ? "Early In Only" : obj.ToTrim() == "OT" ? "Normal Only" : obj.ToTrim() == "OTTI" ? "Total of Early In and Normal" : "Both Early In and Normal";
        }

        /// <summary>
        /// Only the genre "OTTI" disables the row's in and out time boxes. Their text is cleared at
        /// the same moment, so a disabled row cannot carry times. Other genres re-enable the boxes
        /// but do not restore any cleared text.
        /// </summary>
        private void EnableBreakControl(DropDownList ddlGenre, BaseCustomTextBox txtIn, BaseCustomTextBox txtOut)
        {
            if (ddlGenre.SelectedValue == "OTTI")
            {
                txtIn.Enabled = false;
                txtOut.Enabled = false;
                txtIn.Text = string.Empty;
                txtOut.Text = string.Empty;
            }
            else
            {
                txtIn.Enabled = true;
                txtOut.Enabled = true;
            }
        }

        /// <summary>
        /// Sets which allowance inputs are usable for the selected method. The TryParse result is
        /// ignored: an unparsable value leaves method at the enum's default value, so the controls
        /// are set as for the member whose value is zero, or left untouched if no case matches it.
        /// </summary>
        private void EnableAllowanceControl(DropDownList ddlMethod, BaseCustomTextBox txtCeiling, BaseCustomTextBox txtTime1, BaseCustomTextBox txtTime2, Label lblTime1, Label lblTime2, DropDownList ddlLv, BaseCustomTextBox txtRound)
        {
            AllowanceMethod method;
            Enum.TryParse(ddlMethod.SelectedValue, out method);

            switch (method)
            {
                // Ceiling-based methods: Ceiling and Level are editable, and both times and their
                // comparison labels are cleared.
                case AllowanceMethod.CE:
                case AllowanceMethod.CHEF:
                case AllowanceMethod.CED:
                    txtCeiling.Enabled = true;
                    txtTime1.Enabled = false;
                    txtTime2.Enabled = false;
                    ddlLv.Enabled = true;
                    txtRound.Enabled = false;
                    txtTime1.Text = string.Empty;
                    txtTime2.Text = string.Empty;
                    lblTime1.Text = string.Empty;
                    lblTime2.Text = string.Empty;
                    break;
                // These methods also use Ceiling, but allow Round instead of Level.
                case AllowanceMethod.EH:
                case AllowanceMethod.EF:
                case AllowanceMethod.ECE:
                    txtCeiling.Enabled = true;
                    txtTime1.Enabled = false;
                    txtTime2.Enabled = false;
                    ddlLv.Enabled = false;
                    txtRound.Enabled = true;
                    txtTime1.Text = string.Empty;
                    txtTime2.Text = string.Empty;
                    lblTime1.Text = string.Empty;
                    lblTime2.Text = string.Empty;
                    break;
                // Time-window methods: Ceiling is cleared and the labels show Time1 as the lower
                // bound (>=) and Time2 as the upper bound (<=).
                case AllowanceMethod.HI:
                case AllowanceMethod.HO:
                    txtCeiling.Enabled = false;
                    txtTime1.Enabled = true;
                    txtTime2.Enabled = true;
                    ddlLv.Enabled = false;
                    txtRound.Enabled = false;
                    txtCeiling.Text = string.Empty;
                    lblTime1.Text = ">=";
                    lblTime2.Text = "<=";
                    break;
                // Same time window as HI and HO, with Round also editable.
                case AllowanceMethod.HD:
                    txtCeiling.Enabled = false;
                    txtTime1.Enabled = true;
                    txtTime2.Enabled = true;
                    ddlLv.Enabled = false;
                    txtRound.Enabled = true;
                    txtCeiling.Text = string.Empty;
                    lblTime1.Text = ">=";
                    lblTime2.Text = "<=";
                    break;
                // BO swaps the labels, so Time1 reads as an upper bound (<=) and Time2 as a lower
                // bound (>=), and Level is editable.
                case AllowanceMethod.BO:
                    txtCeiling.Enabled = false;
                    txtTime1.Enabled = true;
                    txtTime2.Enabled = true;
                    ddlLv.Enabled = true;
                    txtRound.Enabled = false;
                    txtCeiling.Text = string.Empty;
                    lblTime1.Text = "<=";
                    lblTime2.Text = ">=";
                    break;
            }
        }

        /// <summary>
        /// Each of the three PH radio buttons enables only its own input. The inputs of the
        /// unchecked options are emptied, so only the chosen option carries a value when the page
        /// is saved.
        /// </summary>
        private void EnablePhControl()
        {
            txtPhDay.Enabled = rbPhDay.Checked;
            txtPhHours.Enabled = rbPhHours.Checked;
            chkPhIncludeNormalHours.Enabled = rbPhIncludeNormalHours.Checked;

            if (!rbPhDay.Checked)
            {
                txtPhDay.Text = string.Empty;
            }

            if (!rbPhHours.Checked)
            {
                txtPhHours.Text = string.Empty;
            }

            if (!rbPhIncludeNormalHours.Checked)
            {
                chkPhIncludeNormalHours.Checked = false;
            }
        }

        private void EnableMealControl()
        {
            var enabled = false;
            MealMethod item;
            // Only method P enables the four meal time-window boxes; any other or unparsable value
            // disables them without clearing their text. SelectedItem is null when the list has no
            // items, so the list must hold at least one item before this runs.
            if (Enum.TryParse(ddlMealMethod.SelectedItem.Value, out item) && item == MealMethod.P)
            {
                enabled = true;
            }

            txtMealTimeOutStart.Enabled = enabled;
            txtMealTimeOutEnd.Enabled = enabled;
            txtMealTimeInStart.Enabled = enabled;
            txtMealTimeInEnd.Enabled = enabled;
        }

        private void EnableWeeklyControl()
        {
            // A shift counts as custom when its code starts with "$". Either weekly or custom
            // shows both method panels.
            var weekly = ddlShiftType.SelectedValue.Trim() == "W";
            var custom = txtShift.Text.Trim().StartsWith("$");

            divLtMethod.Visible = weekly || custom;
            divUtMethod.Visible = weekly || custom;

            // Weekly is tested first, so a "$" shift whose type is "W" gets the Weekly/Daily
            // options. Clearing and rebuilding the items drops the previous selection, which
            // leaves the first item ("W" or "S") selected. When the shift is neither, the panels
            // are hidden and their items are left as they were.
            if (weekly)
            {
                ddlLtMethod.Items.Clear();
                ddlLtMethod.Items.Add(new ListItem { Value = "W", Text = "Weekly" });
                ddlLtMethod.Items.Add(new ListItem { Value = "D", Text = "Daily" });

                ddlUtMethod.Items.Clear();
                ddlUtMethod.Items.Add(new ListItem { Value = "W", Text = "Weekly" });
                ddlUtMethod.Items.Add(new ListItem { Value = "D", Text = "Daily" });
            }
            else if (custom)
            {
                ddlLtMethod.Items.Clear();
                ddlLtMethod.Items.Add(new ListItem { Value = "S", Text = "Split Shift" });
                ddlLtMethod.Items.Add(new ListItem { Value = "D", Text = "Daily" });

                ddlUtMethod.Items.Clear();
                ddlUtMethod.Items.Add(new ListItem { Value = "S", Text = "Split Shift" });
                ddlUtMethod.Items.Add(new ListItem { Value = "D", Text = "Daily" });
            }
        }

        /// <summary>
        /// count is the total number of grid rows. With count 3, row 0 shows only Down, row 1 shows
        /// both buttons and row 2 shows only Up. With count 1 both are hidden. Rows whose template
        /// lacks a button are skipped through the null checks.
        /// </summary>
        private void EnableUpDownControl(GridViewRow row, int count)
        {
            var lbtnUp = (LinkButton)row.FindControl("lbtnUp");
            var lbtnDown = (LinkButton)row.FindControl("lbtnDown");

            if (lbtnUp != null)
            {
                lbtnUp.Visible = row.RowIndex != 0;
            }

            if (lbtnDown != null)
            {
                lbtnDown.Visible = row.RowIndex != count - 1;
            }
        }

        /// <summary>
        /// The ceiling box is required and is assumed to exist in the row, since its Text is read
        /// without a null check. Rate is checked only when the row's template contains it.
        /// </summary>
        private bool ValidateRatio(GridViewRow gvRow)
        {
            if (gvRow == null)
            {
                return true;
            }

            var txtCeiling = (BaseCustomTextBox)gvRow.FindControl("txtCeiling");

            if (string.IsNullOrEmpty(txtCeiling.Text.ToTrim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Ceiling"));
                return false;
            }

            var txtRate = (BaseCustomTextBox)gvRow.FindControl("txtRate");

            if (txtRate != null && string.IsNullOrEmpty(txtRate.Text.ToTrim()))
            {
                MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Rate"));
                return false;
            }

            return true;
        }

        private bool ValidateBreak(GridViewRow gvRow)
        {
            if (gvRow == null)
            {
                return true;
            }

            // Any of these can be null when the row template does not include that field, and each
            // check below runs only for fields that exist.
            var txtCode = (TextBox)gvRow.FindControl("txtCode");
            var txtBreakMinutes = (BaseCustomTextBox)gvRow.FindControl("txtBreakMinutes");
            var txtBreakMin = (BaseCustomTextBox)gvRow.FindControl("txtBreakMin");
            var txtTimeIn = (BaseCustomTextBox)gvRow.FindControl("txtTimeIn");
            var txtTimeOut = (BaseCustomTextBox)gvRow.FindControl("txtTimeOut");
            var txtRate = (BaseCustomTextBox)gvRow.FindControl("txtRate");

            if (txtCode != null)
            {
                if (string.IsNullOrEmpty(txtCode.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Code"));
                    return false;
                }
            }

            if (txtBreakMinutes != null)
            {
                if (string.IsNullOrEmpty(txtBreakMinutes.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Break (In Minutes)"));
                    return false;
                }
            }

            // Rows that have a Code box must have both Time In and Time Out filled.
            if (txtCode != null)
            {
                if (txtTimeIn != null)
                {
                    if (string.IsNullOrEmpty(txtTimeIn.Text.Trim()))
                    {
                        MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Time In"));
                        return false;
                    }
                }

                if (txtTimeOut != null)
                {
                    if (string.IsNullOrEmpty(txtTimeOut.Text.Trim()))
                    {
                        MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Time Out"));
                        return false;
                    }
                }
            }

            // Rate is mandatory only while the MealBreakRate setting is "1".
            if (TimeSheetToken.MealBreakRate == "1" && txtRate != null)
            {
                if (string.IsNullOrEmpty(txtRate.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Rate"));
                    return false;
                }
            }

            // When the row has a minimum-break box, at least one of it, Time In or Time Out must
            // be filled. For example, a row with only the minimum filled passes here, provided it
            // has no Code box, since the earlier check would already have asked for both times.
            if (txtBreakMin != null && txtTimeIn != null && txtTimeOut != null)
            {
                if (string.IsNullOrEmpty(txtBreakMin.Text.Trim()) && string.IsNullOrEmpty(txtTimeIn.Text.Trim()) && string.IsNullOrEmpty(txtTimeOut.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "either Minimum Hours or Time In or Time Out"));
                    return false;
                }
            }
            else if (txtCode == null && txtTimeIn != null && txtTimeOut != null)
            {
                if (string.IsNullOrEmpty(txtTimeIn.Text.Trim()) && string.IsNullOrEmpty(txtTimeOut.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "either Time In or Time Out"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Requires Code when present, an amount except for method HD, and at least one of Ceiling,
        /// Time1 or Time2 when all three boxes exist.
        /// </summary>
        private bool ValidateAllowance(GridViewRow gvRow)
        {
            if (gvRow == null)
            {
                return true;
            }

            var txtCode = (TextBox)gvRow.FindControl("txtCode");
            var ddlMethod = (DropDownList)gvRow.FindControl("ddlMethod");
            var txtUnit = (BaseCustomTextBox)gvRow.FindControl("txtUnit");
            var txtCeiling = (BaseCustomTextBox)gvRow.FindControl("txtCeiling");
            var txtTime1 = (BaseCustomTextBox)gvRow.FindControl("txtTime1");
            var txtTime2 = (BaseCustomTextBox)gvRow.FindControl("txtTime2");

            if (txtCode != null)
            {
                if (string.IsNullOrEmpty(txtCode.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Code"));
                    return false;
                }
            }

            if (txtUnit != null)
            {
                if (string.IsNullOrEmpty(txtUnit.Text.Trim()))
                {
                    // ddlMethod must exist whenever the amount box is present and empty. A method
                    // that fails to parse keeps the enum default, which demands an amount unless
                    // that default is HD.
                    AllowanceMethod method;
                    Enum.TryParse(ddlMethod.SelectedValue, out method);

                    if (method != AllowanceMethod.HD)
                    {
                        MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Amount"));
                        return false;
                    }
                }
            }

            // One filled field is enough; for example, a ceiling with both times empty passes.
            if (txtCeiling != null && txtTime1 != null && txtTime2 != null)
            {
                if (string.IsNullOrEmpty(txtCeiling.Text.Trim()) && string.IsNullOrEmpty(txtTime1.Text.Trim()) && string.IsNullOrEmpty(txtTime2.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "either Ceiling or Time(<=) or Time(>=)"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each of the three boxes that exists in the row must be non-empty; unlike ValidateBreak,
        /// no either-or case is accepted.
        /// </summary>
        private bool ValidateRoundTime(GridViewRow gvRow)
        {
            if (gvRow == null)
            {
                return true;
            }

            var txtRoundTime = (BaseCustomTextBox)gvRow.FindControl("txtRoundTime");
            var txtTimeIn = (BaseCustomTextBox)gvRow.FindControl("txtTimeIn");
            var txtTimeOut = (BaseCustomTextBox)gvRow.FindControl("txtTimeOut");

            if (txtRoundTime != null)
            {
                if (string.IsNullOrEmpty(txtRoundTime.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Round To"));
                    return false;
                }
            }

            if (txtTimeIn != null)
            {
                if (string.IsNullOrEmpty(txtTimeIn.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Time In (>=)"));
                    return false;
                }
            }

            if (txtTimeOut != null)
            {
                if (string.IsNullOrEmpty(txtTimeOut.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Time In (<=)"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Code is required only while the page-level type selector is "ALW". Round Hours, From and
        /// To are required whenever the row has them.
        /// </summary>
        private bool ValidateRound(GridViewRow gvRow)
        {
            if (gvRow == null)
            {
                return true;
            }

            var txtCode = (TextBox)gvRow.FindControl("txtCode");
            var txtRoundHours = (BaseCustomTextBox)gvRow.FindControl("txtRoundHours");
            var txtFrom = (BaseCustomTextBox)gvRow.FindControl("txtFrom");
            var txtTo = (BaseCustomTextBox)gvRow.FindControl("txtTo");

            if (ddlType.SelectedValue.ToTrim() == "ALW")
            {
                if (txtCode != null)
                {
                    if (string.IsNullOrEmpty(txtCode.Text.Trim()))
                    {
                        MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Code"));
                        return false;
                    }
                }
            }

            if (txtRoundHours != null)
            {
                if (string.IsNullOrEmpty(txtRoundHours.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "Round Hours"));
                    return false;
                }
            }

            if (txtFrom != null)
            {
                if (string.IsNullOrEmpty(txtFrom.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "From"));
                    return false;
                }
            }

            if (txtTo != null)
            {
                if (string.IsNullOrEmpty(txtTo.Text.Trim()))
                {
                    MsgBox.Prompt(this, string.Format(Alert.RequireInput, "To"));
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Swaps the SortNo of the selected row with the one above it by changing numbers only, so
        /// the table's physical row order stays the same and display order depends on sorting by
        /// SortNo. For sortNo 3 with rows numbered 1 to 4, the row numbered 2 becomes 3 and the row
        /// numbered 3 becomes 2. The loop visits each row once, so a row just raised to sortNo is
        /// not lowered again in the same pass. Every row holding a matching number is changed.
        /// </summary>
        private void MoveUp(DataTable dt, int sortNo)
        {
            foreach (DataRow dr in dt.Rows)
            {
                if (dr["SortNo"].ToInt() == sortNo - 1)
                {
                    dr["SortNo"] = dr["SortNo"].ToInt() + 1;
                }
                else if (dr["SortNo"].ToInt() == sortNo)
                {
                    dr["SortNo"] = dr["SortNo"].ToInt() - 1;
                }          
            }
        }
    }
}
