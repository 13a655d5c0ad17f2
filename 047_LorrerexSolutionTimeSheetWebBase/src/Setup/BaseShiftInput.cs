/*
 * Handles the grid edits on a shift setup page for four lists: allowances, round-time-in,
 * round-time-out and round entries. Each list is held as a DataTable. Three of them live in
 * ViewState, and the round table is read and written through GetRound and SetRound. After every
 * change the grid is rebound from its table. Add binds a copy of the table with the last argument
 * true and leaves the stored table unchanged, so an update counts as a new row when the grid's row
 * count differs from the stored table's. An update is validated first, then written into the
 * table, then checked for duplicates, and finally either rejected or accepted and stored.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Data;
using Lorrerex.Solution.TimeSheet.Data.Caching;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Misc;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public partial class BaseShiftInput : BasePage
    {
        #region Allowance

        /// <summary>
        /// Writes the allowance being edited back into the ViewState table. Edit mode ends only
        /// when validation and the duplicate check both pass, so on failure the grid stays in edit
        /// mode with the user's input.
        /// </summary>
        protected void gvAllowance_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // Validation reads only the grid row, so a rejected entry returns before the stored
            // table is touched.
            if (!ValidateAllowance(gvAllowance.Rows[e.RowIndex]))
            {
                return;
            }

            var dtAllowance = (DataTable)ViewState["dtAllowance"];

            // A count mismatch means the row being saved is the extra row from Add. For example,
            // with 3 stored rows and 4 grid rows, a new row is built and given Rows.Count + 1,
            // which is 4, as its third argument.
            if (dtAllowance.Rows.Count != gvAllowance.Rows.Count)
            {
                var drNew = dtAllowance.NewRow();
                BindDataRow_Allowance(ref drNew, gvAllowance.Rows[e.RowIndex], dtAllowance.Rows.Count + 1);
                dtAllowance.Rows.Add(drNew);
            }
            else
            {
                // The existing row is found by matching all seven data-key values, not by grid
                // index, because the grid is bound in "SortNo,Code,Unit" order. The nullable
                // comparisons let a null key match a null cell. At least one row must match, since
                // only drs[0] is updated.
                var dataKey = gvAllowance.DataKeys[e.RowIndex];
                var drs = dtAllowance.Rows.Cast<DataRow>().Where(dr =>
                    dataKey?.Values != null &&
                    dr.Field<string>("Code") == dataKey.Values[0].ToString() &&
                    dr.Field<string>("Method") == dataKey.Values[1].ToString() &&
                    dr.Field<double?>("Unit") == dataKey.Values[2].ToDoubleNull() &&
                    dr.Field<double?>("Ceiling") == dataKey.Values[3].ToDoubleNull() &&
                    dr.Field<TimeSpan?>("Time1") == dataKey.Values[4].ToTimeNull() &&
                    dr.Field<TimeSpan?>("Time2") == dataKey.Values[5].ToTimeNull() &&
                    dr.Field<string>("Lv") == dataKey.Values[6].ToString()
                ).ToArray();
                BindDataRow_Allowance(ref drs[0], gvAllowance.Rows[e.RowIndex], null);
            }

            // The duplicate check runs after the row is written, so it compares the new values
            // against every other row. RejectChanges then rolls back everything since the last
            // AcceptChanges: a new row is removed and an existing row gets its old values back.
            if (!CheckDuplicateAllowance(dtAllowance, gvAllowance.Rows[e.RowIndex]))
            {
                dtAllowance.RejectChanges();
                return;
            }

            // AcceptChanges commits the edit so a later RejectChanges cannot undo it. Setting
            // EditIndex to -1 leaves edit mode before the rebind.
            dtAllowance.AcceptChanges();
            ViewState["dtAllowance"] = dtAllowance;
            gvAllowance.EditIndex = -1;
            BindData((DataTable)ViewState["dtAllowance"], gvAllowance, "SortNo,Code,Unit");
        }

        /// <summary>
        /// Deletes the allowance whose data-key values match the clicked grid row, then stores and
        /// rebinds the table.
        /// </summary>
        protected void gvAllowance_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var dtAllowance = (DataTable)ViewState["dtAllowance"];
            var dataKey = gvAllowance.DataKeys[e.RowIndex];
            var drs = dtAllowance.Rows.Cast<DataRow>().Where(dr =>
                dataKey?.Values != null &&
                dr.Field<string>("Code") == dataKey.Values[0].ToString() &&
                dr.Field<string>("Method") == dataKey.Values[1].ToString() &&
                dr.Field<double?>("Unit") == dataKey.Values[2].ToDoubleNull() &&
                dr.Field<double?>("Ceiling") == dataKey.Values[3].ToDoubleNull() &&
                dr.Field<TimeSpan?>("Time1") == dataKey.Values[4].ToTimeNull() &&
                dr.Field<TimeSpan?>("Time2") == dataKey.Values[5].ToTimeNull() &&
                 dr.Field<string>("Lv") == dataKey.Values[6].ToString()
            ).ToArray();
            // The deleted row's SortNo is read and passed to MoveAllUp while the row is still in
            // the table, before Remove.
            MoveAllUp(dtAllowance, drs[0]["SortNo"].ToInt());
            dtAllowance.Rows.Remove(drs[0]);
            ViewState["dtAllowance"] = dtAllowance;
            BindData((DataTable)ViewState["dtAllowance"], gvAllowance, "SortNo,Code,Unit");
        }

        #endregion

        #region RoundTimeIn

        /// <summary>
        /// The up/down controls are configured only when no row is being edited.
        /// EnableUpDownControl receives the stored table's row count, not the grid's, so during an
        /// Add the extra unsaved row is not counted.
        /// </summary>
        protected void gvRoundTimeIn_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (gvRoundTimeIn.EditIndex > -1)
                {
                    return;
                }
                EnableUpDownControl(e.Row, ((DataTable)ViewState["dtRoundTi"]).Rows.Count);
            }
        }

        /// <summary>
        /// CommandArgument is parsed as the row index that Up and Down use. Add is ignored while
        /// any row is in edit mode, which allows at most one unsaved row at a time.
        /// </summary>
        protected void gvRoundTimeIn_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            var index = e.CommandArgument.ToTrim().ToInt();
            switch (e.CommandName)
            {
                case "Add":
                    if (gvRoundTimeIn.EditIndex > -1)
                    {
                        return;
                    }
                    // Binding a copy keeps the unsaved row out of the ViewState table until
                    // RowUpdating accepts it.
                    BindData(((DataTable)ViewState["dtRoundTi"]).Copy(), gvRoundTimeIn, "SortNo,RoundTime", true);
                    break;
                case "Up":
                    // MoveUp and MoveDown change the ViewState table itself, and the rebind in
                    // SortNo order then shows the new order.
                    MoveUp((DataTable)ViewState["dtRoundTi"], index);
                    BindData((DataTable)ViewState["dtRoundTi"], gvRoundTimeIn, "SortNo,RoundTime");
                    break;
                case "Down":
                    MoveDown((DataTable)ViewState["dtRoundTi"], index);
                    BindData((DataTable)ViewState["dtRoundTi"], gvRoundTimeIn, "SortNo,RoundTime");
                    break;
            }
        }

        /// <summary>
        /// Edit mode only changes EditIndex and rebinds from the stored table.
        /// </summary>
        protected void gvRoundTimeIn_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvRoundTimeIn.EditIndex = e.NewEditIndex;
            BindData((DataTable)ViewState["dtRoundTi"], gvRoundTimeIn, "SortNo,RoundTime");
        }

        /// <summary>
        /// Rebinding from the stored table also drops a pending Add row, because that row existed
        /// only in the bound copy.
        /// </summary>
        protected void gvRoundTimeIn_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvRoundTimeIn.EditIndex = -1;
            BindData((DataTable)ViewState["dtRoundTi"], gvRoundTimeIn, "SortNo,RoundTime");
        }

        /// <summary>
        /// Same flow as the allowance update, but a round-time-in row is identified by its single
        /// RoundTime key.
        /// </summary>
        protected void gvRoundTimeIn_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            if (!ValidateRoundTime(gvRoundTimeIn.Rows[e.RowIndex]))
            {
                return;
            }

            var dtRoundTi = (DataTable)ViewState["dtRoundTi"];

            // For example, with 2 stored rows and 3 grid rows, the new row is built with 3 as its
            // position argument.
            if (dtRoundTi.Rows.Count != gvRoundTimeIn.Rows.Count)
            {
                var drNew = dtRoundTi.NewRow();
                BindDataRow_RoundTime(ref drNew, gvRoundTimeIn.Rows[e.RowIndex], dtRoundTi.Rows.Count + 1);
                dtRoundTi.Rows.Add(drNew);
            }
            else
            {
                var dataKey = gvRoundTimeIn.DataKeys[e.RowIndex];
                // Matching on RoundTime alone assumes the times are unique, which the duplicate
                // check below is meant to keep true. Only the first match is edited.
                var drs = dtRoundTi.Rows.Cast<DataRow>().Where(dr =>
                    dataKey?.Values != null &&
                    dr.Field<TimeSpan?>("RoundTime") == dataKey.Values[0].ToTimeNull()).ToArray();
                BindDataRow_RoundTime(ref drs[0], gvRoundTimeIn.Rows[e.RowIndex], null);
            }

            // On a duplicate, RejectChanges removes the new row or restores the edited one, and
            // the grid stays in edit mode.
            if (!CheckDuplicateRoundTime(dtRoundTi, gvRoundTimeIn.Rows[e.RowIndex]))
            {
                dtRoundTi.RejectChanges();
                return;
            }

            dtRoundTi.AcceptChanges();
            ViewState["dtRoundTi"] = dtRoundTi;
            gvRoundTimeIn.EditIndex = -1;
            BindData((DataTable)ViewState["dtRoundTi"], gvRoundTimeIn, "SortNo,RoundTime");
        }

        /// <summary>
        /// Removes the round-time-in row whose RoundTime equals the clicked row's key, after
        /// passing its SortNo to MoveAllUp.
        /// </summary>
        protected void gvRoundTimeIn_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var dtRoundTi = (DataTable)ViewState["dtRoundTi"];
            var dataKey = gvRoundTimeIn.DataKeys[e.RowIndex];
            var drs = dtRoundTi.Rows.Cast<DataRow>().Where(dr =>
                dataKey?.Values != null &&
                dr.Field<TimeSpan?>("RoundTime") == dataKey.Values[0].ToTimeNull()).ToArray();
            MoveAllUp(dtRoundTi, drs[0]["SortNo"].ToInt());
            dtRoundTi.Rows.Remove(drs[0]);
            ViewState["dtRoundTi"] = dtRoundTi;
            BindData((DataTable)ViewState["dtRoundTi"], gvRoundTimeIn, "SortNo,RoundTime");
        }
        #endregion

        #region RoundTimeOut

        /// <summary>
        /// Mirrors the round-time-in commands but works on the dtRoundTo table and the
        /// gvRoundTimeOut grid.
        /// </summary>
        protected void gvRoundTimeOut_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            var index = e.CommandArgument.ToTrim().ToInt();
            switch (e.CommandName)
            {
                case "Add":
                    if (gvRoundTimeOut.EditIndex > -1)
                    {
                        return;
                    }
                    BindData(((DataTable)ViewState["dtRoundTo"]).Copy(), gvRoundTimeOut, "SortNo,RoundTime", true);
                    break;
                case "Up":
                    MoveUp((DataTable)ViewState["dtRoundTo"], index);
                    BindData((DataTable)ViewState["dtRoundTo"], gvRoundTimeOut, "SortNo,RoundTime");
                    break;
                case "Down":
                    MoveDown((DataTable)ViewState["dtRoundTo"], index);
                    BindData((DataTable)ViewState["dtRoundTo"], gvRoundTimeOut, "SortNo,RoundTime");
                    break;
            }
        }

        /// <summary>
        /// The up/down controls are set only outside edit mode, using the stored dtRoundTo row
        /// count.
        /// </summary>
        protected void gvRoundTimeOut_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                if (gvRoundTimeOut.EditIndex > -1)
                {
                    return;
                }
                EnableUpDownControl(e.Row, ((DataTable)ViewState["dtRoundTo"]).Rows.Count);
            }
        }

        /// <summary>
        /// Enters edit mode for the chosen row and rebinds from the stored table.
        /// </summary>
        protected void gvRoundTimeOut_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvRoundTimeOut.EditIndex = e.NewEditIndex;
            BindData((DataTable)ViewState["dtRoundTo"], gvRoundTimeOut, "SortNo,RoundTime");
        }

        /// <summary>
        /// Leaving edit mode by rebinding from the stored table discards any pending Add row.
        /// </summary>
        protected void gvRoundTimeOut_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            gvRoundTimeOut.EditIndex = -1;
            BindData((DataTable)ViewState["dtRoundTo"], gvRoundTimeOut, "SortNo,RoundTime");
        }

        /// <summary>
        /// Saves a round-time-out row with the same validate, write, duplicate-check and commit
        /// order used for round-time-in.
        /// </summary>
        protected void gvRoundTimeOut_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            if (!ValidateRoundTime(gvRoundTimeOut.Rows[e.RowIndex]))
            {
                return;
            }

            var dtRoundTo = (DataTable)ViewState["dtRoundTo"];

            // A row-count mismatch means a new row; it gets Rows.Count + 1 as its position
            // argument.
            if (dtRoundTo.Rows.Count != gvRoundTimeOut.Rows.Count)
            {
                var drNew = dtRoundTo.NewRow();
                BindDataRow_RoundTime(ref drNew, gvRoundTimeOut.Rows[e.RowIndex], dtRoundTo.Rows.Count + 1);
                dtRoundTo.Rows.Add(drNew);
            }
            else
            {
                var dataKey = gvRoundTimeOut.DataKeys[e.RowIndex];
                var drs = dtRoundTo.Rows.Cast<DataRow>().Where(dr =>
                    dataKey?.Values != null &&
                    dr.Field<TimeSpan?>("RoundTime") == dataKey.Values[0].ToTimeNull()).ToArray();
                BindDataRow_RoundTime(ref drs[0], gvRoundTimeOut.Rows[e.RowIndex], null);
            }

            // A duplicate rolls the table back and keeps the grid in edit mode.
            if (!CheckDuplicateRoundTime(dtRoundTo, gvRoundTimeOut.Rows[e.RowIndex]))
            {
                dtRoundTo.RejectChanges();
                return;
            }

            dtRoundTo.AcceptChanges();
            ViewState["dtRoundTo"] = dtRoundTo;
            gvRoundTimeOut.EditIndex = -1;
            BindData((DataTable)ViewState["dtRoundTo"], gvRoundTimeOut, "SortNo,RoundTime");
        }

        /// <summary>
        /// Deletes the round-time-out row matching the RoundTime key, after passing its SortNo to
        /// MoveAllUp.
        /// </summary>
        protected void gvRoundTimeOut_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var dtRoundTo = (DataTable)ViewState["dtRoundTo"];
            var dataKey = gvRoundTimeOut.DataKeys[e.RowIndex];
            var drs = dtRoundTo.Rows.Cast<DataRow>().Where(dr =>
                dataKey?.Values != null &&
                dr.Field<TimeSpan?>("RoundTime") == dataKey.Values[0].ToTimeNull()).ToArray();
            MoveAllUp(dtRoundTo, drs[0]["SortNo"].ToInt());
            dtRoundTo.Rows.Remove(drs[0]);
            ViewState["dtRoundTo"] = dtRoundTo;
            BindData((DataTable)ViewState["dtRoundTo"], gvRoundTimeOut, "SortNo,RoundTime");
        }
        #endregion

        #region Round

        /// <summary>
        /// Selects the dropdown value from the third data-key value, Values[2]. Rows whose template
        /// has no ddlEmpField, or rows without key values, are left as they are.
        /// </summary>
        protected void gvRound_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var ddlEmpField = (DropDownList)e.Row.FindControl("ddlEmpField");
                if (ddlEmpField != null)
                {
                    var dataKey = gvRound.DataKeys[e.Row.RowIndex];
                    if (dataKey?.Values != null)
                    {
                        ddlEmpField.SelectedValue = dataKey.Values[2].ToTrim();
                    }
                }
            }
        }

        /// <summary>
        /// The round table comes from GetRound. Add works only when no row is in edit mode, and
        /// binds a copy sorted by "Identifier,RoundHrs".
        /// </summary>
        protected void gvRound_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            var dtRound = GetRound();
            if (e.CommandName == "Add" && (gvRound.EditIndex <= -1))
            {
                BindData(dtRound.Copy(), gvRound, "Identifier,RoundHrs", true);
            }
        }

        /// <summary>
        /// Enters edit mode on the round grid using the table returned by GetRound.
        /// </summary>
        protected void gvRound_RowEditing(object sender, GridViewEditEventArgs e)
        {
            var dtRound = GetRound();
            gvRound.EditIndex = e.NewEditIndex;
            BindData(dtRound, gvRound, "SortNo,RoundTime");
        }

        /// <summary>
        /// Rebinding from GetRound after clearing EditIndex drops any pending Add row, because that
        /// row was only in the bound copy.
        /// </summary>
        protected void gvRound_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            var dtRound = GetRound();
            gvRound.EditIndex = -1;
            BindData(dtRound, gvRound, "SortNo,RoundTime");
        }

        /// <summary>
        /// Saves a round row. BindDataRow_Round takes no position argument, unlike the time-based
        /// lists.
        /// </summary>
        protected void gvRound_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            if (!ValidateRound(gvRound.Rows[e.RowIndex]))
            {
                return;
            }

            var dtRound = GetRound();
            if (dtRound.Rows.Count != gvRound.Rows.Count)
            {
                var drNew = dtRound.NewRow();
                BindDataRow_Round(ref drNew, gvRound.Rows[e.RowIndex]);
                dtRound.Rows.Add(drNew);
            }
            else
            {
                // The keys are read in reverse order: Values[1] is compared with Identifier and
                // Values[0] with RoundHrs. Only the first match is updated.
                var dataKey = gvRound.DataKeys[e.RowIndex];
                var drs = dtRound.Rows.Cast<DataRow>().Where(dr =>
                    dataKey?.Values != null &&
                    dr.Field<string>("Identifier") == dataKey.Values[1].ToString() &&
                    dr.Field<double?>("RoundHrs") == dataKey.Values[0].ToDoubleNull()).ToArray();
                BindDataRow_Round(ref drs[0], gvRound.Rows[e.RowIndex]);
            }

            if (!CheckDuplicateRound(dtRound, gvRound.Rows[e.RowIndex]))
            {
                dtRound.RejectChanges();
                return;
            }

            // The accepted table is stored through SetRound, and the grid is rebound from a fresh
            // GetRound call.
            dtRound.AcceptChanges();
            SetRound(dtRound);
            gvRound.EditIndex = -1;
            BindData(GetRound(), gvRound, "SortNo,RoundTime");
        }

        /// <summary>
        /// Deletes the round row matching Identifier and RoundHrs. It does not call MoveAllUp,
        /// unlike the other three lists, and stores the result through SetRound.
        /// </summary>
        protected void gvRound_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            var dtRound = GetRound();
            var dataKey = gvRound.DataKeys[e.RowIndex];
            var drs =  dtRound.Rows.Cast<DataRow>().Where(dr =>
                dataKey?.Values != null &&
                dr.Field<string>("Identifier") == dataKey.Values[1].ToString() &&
                dr.Field<double?>("RoundHrs") == dataKey.Values[0].ToDoubleNull()).ToArray();
            dtRound.Rows.Remove(drs[0]);
            SetRound(dtRound);
            BindData(GetRound(), gvRound, "SortNo,RoundTime");
        }
        #endregion
    }
}
