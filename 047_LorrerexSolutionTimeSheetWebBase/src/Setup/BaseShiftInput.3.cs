/*
 * Moves shift setup data between editable GridViews and DataTables. BindData sorts a table into a
 * grid and fills the edit row's drop-downs. The BindDataRow_ helpers copy an edited grid row's
 * controls back into a DataRow. The CheckDuplicate helpers reject entered values that match more
 * than one table row, and SaveRatio and SaveBreak turn a table into entity lists. Blank or
 * unparsable numbers and times are stored as DBNull in the tables and read back as null. The
 * page-level txtShift, ddlWeekDay and ddlType controls are read along with the row data, so they
 * must hold the current selection when these methods run.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.ServiceContracts;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Misc.ExtFunctions;
using Lorrerex.Web.Misc.MsgBoxs;

#endregion

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public partial class BaseShiftInput : BasePage
    {
        #region DataBindEvent
        /// <summary>
        /// Binds a DataTable to a grid through its sorted DefaultView, then sets up whichever row
        /// is in edit mode. The sort argument is a DataView sort expression such as "SortNo ASC".
        /// Passing isEmpty true first appends a blank row and turns on edit mode, so the grid still
        /// shows an editable row.
        /// </summary>
        void BindData(DataTable dt, GridView gv, string sort, bool isEmpty = false)
        {
            // The new row has every column at its default, usually DBNull. It is added to the
            // table itself, so it stays in the table after binding.
            if (isEmpty)
            {
                dt.Rows.Add(dt.NewRow());
                // EditIndex is set before DataBind, so the grid renders row 0 with its edit
                // template.
                gv.EditIndex = 0;
            }
            // Sorting works on the view, not the table, so row order in dt is left unchanged. Grid
            // row indexes follow the sorted view.
            var dv = dt.DefaultView;
            dv.Sort = sort;
            gv.DataSource = dv;
            gv.DataBind();

            // Column 2 of gvRound is shown only while the page's type drop-down selects "ALW" and
            // is hidden for any other type. It is re-evaluated on every bind of that grid.
            if (gv.ID == "gvRound")
            {
                if (ddlType.SelectedValue.ToTrim() == "ALW")
                {
                    gvRound.Columns[2].Visible = true;
                }
                else
                {
                    gvRound.Columns[2].Visible = false;
                }
            }
            // The drop-downs in an edit template only exist after DataBind, so they can only be
            // filled at this point. EditIndex is -1 when no row is being edited.
            if (gv.EditIndex > -1)
            {
                // The DataKeys positions read below depend on the order of each grid's
                // DataKeyNames. The ratio grids and gvRound keep the employee field at position 2,
                // while gvAllowance keeps it at position 7 and the leave code at position 6.
                var dk = gv.DataKeys[gv.EditIndex];
                var empField = string.Empty;
                var lvCode = string.Empty;
                switch (gv.ID)
                {
                    case "gvOtRatio":
                    case "gvOtTiRatio":
                    case "gvOtCnRatio":
                    case "gvOtPhRatio":
                    case "gvOtCnPhRatio":
                    case "gvDrRatio":
                    case "gvDrCnRatio":
                    case "gvPrRatio":
                    case "gvRound":
                        // When there is no key data, empField stays empty and the drop-down is
                        // filled with nothing preselected from the row.
                        if (dk != null && dk.Values != null)
                        {
                            empField = dk.Values[2].ToTrim();
                        }
                        FillDdlEmpField((DropDownList)gv.Rows[gv.EditIndex].FindControl("ddlEmpField"), empField);
                        break;

                    // gvAllowance needs both the employee-field list and the leave list in its
                    // edit row. Grid IDs not named in this switch get no drop-down setup.
                    case "gvAllowance":
                        if (dk != null && dk.Values != null)
                        {
                            empField = dk.Values[7].ToTrim();
                            lvCode = dk.Values[6].ToTrim();
                        }
                        FillDdlEmpField((DropDownList)gv.Rows[gv.EditIndex].FindControl("ddlEmpField"), empField);
                        FillDdlLeaveProfile((DropDownList)gv.Rows[gv.EditIndex].FindControl("ddlLv"), lvCode);
                        break;
                }
            }
        }
        #endregion

        #region BindData_DataRow
        /// <summary>
        /// Copies one edited break row into dr. category is always written, and sortNo is written
        /// only when supplied, so an existing row keeps its SortNo if null is passed. Most controls
        /// are optional and are skipped when the row's template does not contain them.
        /// </summary>
        void BindDataRow_Break(ref DataRow dr, GridViewRow gvRow, string category, int? sortNo = null)
        {
            var txtCode = (TextBox)gvRow.FindControl("txtCode");
            var txtTimeIn = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTimeIn");
            var txtTimeOut = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTimeOut");
            var txtBreakMin = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtBreakMin");
            var txtRate = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRate");
            var ddlGenre = (DropDownList)gvRow.FindControl("ddlGenre");

            dr["Category"] = category;
            // txtBreakMinutes is the only control cast without a null check, so every break
            // template must contain it. Its value is stored as an int through ToInt.
            dr["BreakMinutes"] = ((TextBox)gvRow.FindControl("txtBreakMinutes")).Text.ToInt();
            if (sortNo != null) { dr["SortNo"] = sortNo; }
            if (txtCode != null) { dr["Code"] = txtCode.Text.Trim(); }
            // Each nullable field follows the same pattern: parse the text, store the parsed value
            // if there is one, otherwise store DBNull. For example, empty text becomes DBNull, not
            // zero. The text is parsed twice, once for the check and once for the value.
            if (txtBreakMin != null) { dr["BreakMin"] = txtBreakMin.Text.ToDoubleNull().HasValue ? (object)txtBreakMin.Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value; }
            if (txtTimeIn != null) { dr["TimeIn"] = txtTimeIn.Text.ToTimeNull().HasValue ? (object)txtTimeIn.Text.ToTimeNull().GetValueOrDefault() : DBNull.Value; }
            if (txtTimeOut != null) { dr["TimeOut"] = txtTimeOut.Text.ToTimeNull().HasValue ? (object)txtTimeOut.Text.ToTimeNull().GetValueOrDefault() : DBNull.Value; }
            if (txtRate != null) { dr["Rate"] = txtRate.Text.ToDoubleNull().HasValue ? (object)txtRate.Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value; }
            if (ddlGenre != null) { dr["Genre"] = ddlGenre.SelectedValue.Trim(); }
        }

        /// <summary>
        /// Copies an edited ratio row into dr. Rate, FixedRate and the employee field/value pair
        /// are optional controls.
        /// </summary>
        void BindDataRow_Ratio(ref DataRow dr, GridViewRow gvRow)
        {
            var txtRate = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRate");
            var txtFixedRate = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtFixedRate");
            var ddlEmpField = (DropDownList)gvRow.FindControl("ddlEmpField");
            var txtEmpValue = (TextBox)gvRow.FindControl("txtEmpValue");
            var txtCeiling = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtCeiling");

            // txtCeiling has no null check, so every ratio template must provide it. A blank
            // ceiling is stored as DBNull.
            dr["Ceiling"] = txtCeiling.Text.ToDoubleNull().HasValue ? (object)txtCeiling.Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value;
            if (txtRate != null) { dr["Rate"] = txtRate.Text.ToDoubleNull().HasValue ? (object)txtRate.Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value; }
            if (txtFixedRate != null) { dr["FixedRate"] = txtFixedRate.Text.ToDoubleNull().HasValue ? (object)txtFixedRate.Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value; }
            if (ddlEmpField != null) { dr["EmpField"] = ddlEmpField.SelectedValue.ToTrim(); }
            if (txtEmpValue != null) { dr["EmpValue"] = txtEmpValue.Text.ToTrim(); }
        }

        /// <summary>
        /// Copies an edited allowance row into dr. Apart from ddlEmpField and txtEmpValue, every
        /// control is cast and read directly, so all of them must exist in the row. Method and Lv
        /// store the selected values as they are, without trimming.
        /// </summary>
        void BindDataRow_Allowance(ref DataRow dr, GridViewRow gvRow, int? sortNo = null)
        {
            var ddlEmpField = (DropDownList)gvRow.FindControl("ddlEmpField");
            var txtEmpValue = (TextBox)gvRow.FindControl("txtEmpValue");

            if (sortNo != null) { dr["SortNo"] = sortNo; }
            dr["Code"] = ((TextBox)gvRow.FindControl("txtCode")).Text.Trim();
            dr["Method"] = ((DropDownList)gvRow.FindControl("ddlMethod")).SelectedValue;
            // Unit, Ceiling and Round are stored as doubles, and Time1 and Time2 as times. Text
            // that does not parse becomes DBNull, so a row can be saved with these fields blank.
            dr["Unit"] = ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtUnit")).Text.ToDoubleNull().HasValue ? (object)((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtUnit")).Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value;
            dr["Ceiling"] = ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtCeiling")).Text.ToDoubleNull().HasValue ? (object)((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtCeiling")).Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value;
            dr["Time1"] = ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTime1")).Text.ToTimeNull().HasValue ? (object)((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTime1")).Text.ToTimeNull().GetValueOrDefault() : DBNull.Value;
            dr["Time2"] = ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTime2")).Text.ToTimeNull().HasValue ? (object)((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTime2")).Text.ToTimeNull().GetValueOrDefault() : DBNull.Value;
            dr["Lv"] = ((DropDownList)gvRow.FindControl("ddlLv")).SelectedValue;
            dr["Group"] = ((TextBox)gvRow.FindControl("txtGroup")).Text.Trim();
            dr["Round"] = ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRound")).Text.ToDoubleNull().HasValue ? (object)((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRound")).Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value;
            if (ddlEmpField != null) { dr["EmpField"] = ddlEmpField.SelectedValue.ToTrim(); }
            if (txtEmpValue != null) { dr["EmpValue"] = txtEmpValue.Text.ToTrim(); }
        }

        /// <summary>
        /// Copies an edited round-time row into dr. All three time boxes are required controls, and
        /// blank text in any of them becomes DBNull. SortNo is only written when supplied.
        /// </summary>
        void BindDataRow_RoundTime(ref DataRow dr, GridViewRow gvRow, int? sortNo = null)
        {
            if (sortNo != null) { dr["SortNo"] = sortNo; }
            dr["RoundTime"] = ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRoundTime")).Text.ToTimeNull().HasValue ? (object)((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRoundTime")).Text.ToTimeNull().GetValueOrDefault() : DBNull.Value;
            dr["TimeIn"] = ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTimeIn")).Text.ToTimeNull().HasValue ? (object)((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTimeIn")).Text.ToTimeNull().GetValueOrDefault() : DBNull.Value;
            dr["TimeOut"] = ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTimeOut")).Text.ToTimeNull().HasValue ? (object)((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTimeOut")).Text.ToTimeNull().GetValueOrDefault() : DBNull.Value;
        }

        /// <summary>
        /// Copies an edited round row into dr. Only txtIdentifier is optional, and the other five
        /// controls must exist in the row.
        /// </summary>
        void BindDataRow_Round(ref DataRow dr, GridViewRow gvRow)
        {
            var txtIdentifier = (TextBox)gvRow.FindControl("txtIdentifier");
            var txtRoundHours = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRoundHours");
            var txtFrom = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtFrom");
            var txtTo = (Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTo");
            var ddlEmpField = (DropDownList)gvRow.FindControl("ddlEmpField");
            var txtEmpValue = (TextBox)gvRow.FindControl("txtEmpValue");

            // The category comes from the page-level type drop-down, not from the row, so every
            // row saved while a type is selected gets that type.
            dr["Category"] = ddlType.SelectedValue.ToTrim();
            if (txtIdentifier != null) { dr["Identifier"] = txtIdentifier.Text.Trim(); }
            dr["RoundHrs"] = txtRoundHours.Text.ToDoubleNull().HasValue ? (object)txtRoundHours.Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value;
            dr["From"] = txtFrom.Text.ToDoubleNull().HasValue ? (object)txtFrom.Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value;
            dr["To"] = txtTo.Text.ToDoubleNull().HasValue ? (object)txtTo.Text.ToDoubleNull().GetValueOrDefault() : DBNull.Value;
            dr["EmpField"] = ddlEmpField.SelectedValue.ToTrim();
            dr["EmpValue"] = txtEmpValue.Text.ToTrim();
        }
        #endregion

        #region CheckDuplicateData
        /// <summary>
        /// Returns false and shows a prompt when more than one table row has the entered ceiling. A
        /// single match passes, which allows one row, such as the one just written from these
        /// controls, to carry the same value. Two null ceilings compare equal here, so two blank
        /// ceilings count as a duplicate.
        /// </summary>
        bool CheckDuplicateCeiling(DataTable dt, GridViewRow gvRow)
        {
            // The control lookup and parse run inside the lambda, so they repeat once for every
            // table row.
            if (dt.AsEnumerable().Count(dr =>
                dr.Field<double?>("Ceiling") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtCeiling")).Text.ToDoubleNull()) > 1)
            {
                MsgBox.Prompt(this, "Same record exists.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// A duplicate needs both Ceiling and Rate to match. For example, rows (ceiling 8, rate
        /// 1.5) and (ceiling 8, rate 2) do not clash.
        /// </summary>
        bool CheckDuplicateRatio(DataTable dt, GridViewRow gvRow)
        {
            if (dt.AsEnumerable().Count(dr =>
                dr.Field<double?>("Ceiling") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtCeiling")).Text.ToDoubleNull()
                &&
                dr.Field<double?>("Rate") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRate")).Text.ToDoubleNull()) > 1)
            {
                MsgBox.Prompt(this, "Same record exists.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every one of the nine fields must match for a row to count. Strings are compared exactly
        /// after the control text is trimmed, and nulls match nulls. Method and Lv are compared
        /// through the drop-downs' Text, which for a ListControl is the selected value.
        /// </summary>
        bool CheckDuplicateAllowance(DataTable dt, GridViewRow gvRow)
        {
            if (dt.AsEnumerable().Count(dr =>
                dr.Field<string>("Code") == ((TextBox)gvRow.FindControl("txtCode")).Text.Trim()
                &&
                dr.Field<string>("Method") == ((DropDownList)gvRow.FindControl("ddlMethod")).Text.Trim()
                &&
                dr.Field<double?>("Unit") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtUnit")).Text.ToDoubleNull()
                &&
                dr.Field<double?>("Ceiling") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtCeiling")).Text.ToDoubleNull()
                &&
                dr.Field<TimeSpan?>("Time1") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTime1")).Text.ToTimeNull()
                &&
                dr.Field<TimeSpan?>("Time2") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtTime2")).Text.ToTimeNull()
                &&
                dr.Field<string>("Lv") == ((DropDownList)gvRow.FindControl("ddlLv")).Text.Trim()
                &&
                dr.Field<string>("Group") == ((TextBox)gvRow.FindControl("txtGroup")).Text.Trim()
                &&
                dr.Field<double?>("Round") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRound")).Text.ToDoubleNull()
                ) > 1)
            {
                MsgBox.Prompt(this, "Same record exists.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks only RoundTime, so two rows with the same round time but different TimeIn or
        /// TimeOut are still duplicates.
        /// </summary>
        bool CheckDuplicateRoundTime(DataTable dt, GridViewRow gvRow)
        {
            if (dt.AsEnumerable().Count(dr =>
                dr.Field<TimeSpan?>("RoundTime") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRoundTime")).Text.ToTimeNull()) > 1)
            {
                MsgBox.Prompt(this, "Same record exists.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// A duplicate needs both Identifier and RoundHrs to match. The Category written by
        /// BindDataRow_Round is not part of the comparison.
        /// </summary>
        bool CheckDuplicateRound(DataTable dt, GridViewRow gvRow)
        {
            if (dt.AsEnumerable().Count(dr =>
                dr.Field<string>("Identifier") == ((TextBox)gvRow.FindControl("txtIdentifier")).Text.Trim()
                &&
                dr.Field<double?>("RoundHrs") == ((Lorrerex.Web.Controls.BaseCustomTextBox)gvRow.FindControl("txtRoundHours")).Text.ToDoubleNull()
                ) > 1)
            {
                MsgBox.Prompt(this, "Same record exists.");
                return false;
            }
            return true;
        }
        #endregion

        #region SaveData_Signard
        /// <summary>
        /// Turns every row of dt into a RatioEntity, in table order. workGroup, category and genre
        /// are given by the caller and are the same for all rows, while Shift and WeekDay come from
        /// the page controls at call time. An Id that reads as null is left null on the entity.
        /// Each column read here must exist in dt, or the DataRow indexer throws.
        /// </summary>
        IEnumerable<RatioEntity> SaveRatio(DataTable dt, string workGroup, string category, string genre)
        {
            var list = new List<RatioEntity>();
            for (var i = 0; i < dt.Rows.Count; i++)
            {
                var item = new RatioEntity
                {
                    Id = dt.Rows[i]["Id"].ToIntNull(),
                    WorkGroup = workGroup,
                    Shift = txtShift.Text.Trim(),
                    WeekDay = ddlWeekDay.SelectedValue.Trim(),
                    Category = category,
                    Genre = genre,
                    Rate = dt.Rows[i]["Rate"].ToDoubleNull(),
                    Ceiling = dt.Rows[i]["Ceiling"].ToDoubleNull(),
                    FixedRate = dt.Rows[i]["FixedRate"].ToDoubleNull(),
                    Identifier = dt.Rows[i]["Rate"].ToTrim(),
                    EmpField = dt.Rows[i]["EmpField"].ToTrim(),
                    EmpValue = dt.Rows[i]["EmpValue"].ToTrim()
                };
                list.Add(item);
            }

            // The list is fully built before it is returned, so later changes to dt or the page
            // controls do not affect the result.
            return list.AsEnumerable();
        }

        /// <summary>
        /// Turns every row of dt into a BreakEntity, with workGroup and category shared by all rows
        /// and Shift and Weekday read from the page. SortNo and BreakMinutes go through ToInt into
        /// non-nullable ints. IsCrossNight goes through ToBoolean. The times and doubles stay
        /// nullable, matching the DBNull values the binders store.
        /// </summary>
        IEnumerable<BreakEntity> SaveBreak(DataTable dt, string workGroup, string category)
        {
            var list = new List<BreakEntity>();
            for (var i = 0; i < dt.Rows.Count; i++)
            {
                // The table must have an IsCrossNight column for this read to work, even though
                // BindDataRow_Break never sets it.
                var item = new BreakEntity
                {
                    Id = dt.Rows[i]["Id"].ToIntNull(),
                    WorkGroup = workGroup,
                    Shift = txtShift.Text.Trim(),
                    Weekday = ddlWeekDay.SelectedValue.Trim(),
                    Category = category,
                    SortNo = dt.Rows[i]["SortNo"].ToInt(),
                    Code = dt.Rows[i]["Code"].ToTrim(),
                    BreakMinutes = dt.Rows[i]["BreakMinutes"].ToInt(),
                    BreakMin = dt.Rows[i]["BreakMin"].ToDoubleNull(),
                    TimeIn = dt.Rows[i]["TimeIn"].ToTimeNull(),
                    TimeOut = dt.Rows[i]["TimeOut"].ToTimeNull(),
                    Rate = dt.Rows[i]["Rate"].ToDoubleNull(),
                    IsCrossNight = dt.Rows[i]["IsCrossNight"].ToBoolean(),
                    Genre = dt.Rows[i]["Genre"].ToTrim()
                };
                list.Add(item);
            }

            return list.AsEnumerable();
        }
        #endregion
    }
}
