/*
 * Lets a user list, add, edit, delete and reorder rounding rows grouped by profile, but only when
 * the shift profile token includes RND. Rows are loaded once into a DataTable in ViewState, and
 * the profile list is built from that table. BindData filters the table to the chosen profile and
 * orders it by SORT_NO. Up, Down and delete change sort numbers through the handler, and each
 * change is followed by a reload and a rebind. Edits are copied into the ViewState row and saved
 * as an update or an insert, and a new row takes its sort number from the row count of its
 * profile.
 */
using System;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;
using Extensions = Lorrerex.Misc.Extensions;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseProfileRoundSetup : BasePage
    {
        protected DropDownList ddlProfile;
        protected GridView gvRoundProfile;

        /// <summary>
        /// ViewState key for the loaded rounding table; every method reaches the table through this
        /// key.
        /// </summary>
        private static string RoundProfile = "dtRoundProf";

        #region Event Handler

        protected void Page_Load(object sender, EventArgs e)
        {
            var siteMapBar = FindSiteMapBar();

            // remove the layout for popup page
            if (siteMapBar != null)
            {
                siteMapBar.Visible = false;
            }

            // Entries are trimmed so a token such as "RATIO, RND" still matches RND; without a
            // match the page loads nothing.
            var profile = TimeSheetToken.ShiftProfile.Split(',');
            if (profile.Length > 0)
            {
                for (int i = 0; i < profile.Length; i++)
                {
                    profile[i] = profile[i].Trim();
                }
            }
            if (!profile.Contains("RND")) return;

            // Loading runs only on the first request; postbacks rely on the table in ViewState.
            if (Page.IsPostBack) return;

            GetData();
            FillDdlProfile();
            BindData();
        }

        protected void ddlProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void gvRoundProfile_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Reloading from the handler discards a pending blank row and any unsaved values
            // copied into the table.
            gvRoundProfile.EditIndex = -1;
            GetData();
            BindData();
        }

        protected void gvRoundProfile_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // The command argument is split on commas; Up and Down pass its second part and then
            // its first part to the handler, together with the selected profile.
            var arg = Extensions.ToTrim(e.CommandArgument).Split(',');

            switch (e.CommandName)
            {
                case "Add":
                    // Add is ignored while a row is in edit mode, so no second blank row is
                    // appended.
                    if (gvRoundProfile.EditIndex > -1) return;
                    BindData(true);
                    break;
                case "Up":

                    new RoundHandler(Credential).UpdateSortNo_Up(
                        Extensions.ToTrim(ddlProfile.SelectedValue),
                        Extensions.ToInt(arg[1]), Extensions.ToInt(arg[0]));
                    // The table is reloaded after reordering so that the grid shows the handler's
                    // new order.
                    GetData();
                    BindData();
                    break;
                case "Down":
                    new RoundHandler(Credential).UpdateSortNo_Down(
                        Extensions.ToTrim(ddlProfile.SelectedValue),
                        Extensions.ToInt(arg[1]), Extensions.ToInt(arg[0]));
                    GetData();
                    BindData();
                    break;
            }
        }

        protected void gvRoundProfile_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                DataKey dk = gvRoundProfile.DataKeys[e.Row.RowIndex];

                var ddlCategory = ((DropDownList)e.Row.FindControl("ddlCategory"));
                var hidCategory = ((HiddenField)e.Row.FindControl("hidCategory"));
                if (ddlCategory != null && hidCategory != null)
                {
                    // An unknown stored value yields index -1, which clears the selection.
                    ddlCategory.SelectedIndex = ddlCategory.Items.IndexOf(ddlCategory.Items.FindByValue(
                        hidCategory.Value.Trim()));
                }

                var ddlEmpField = ((DropDownList)e.Row.FindControl("ddlEmpField"));
                var hidEmpField = ((HiddenField)e.Row.FindControl("hidEmpField"));
                if (ddlEmpField != null && hidEmpField != null)
                {
                    ddlEmpField.Items.Clear();
                    ddlEmpField.Items.Add(new ListItem("", ""));
                    // The list starts with a blank entry meaning no field, followed by employee
                    // codes whose value contains _CODE.
                    foreach (var emp in Resource.EmpCodes)
                    {
                        if (emp.Value.Trim().Contain("_CODE"))
                        {
                            ddlEmpField.Items.Add(new ListItem(emp.Value.Trim(), emp.Value.Trim()));
                        }
                    }
                    ddlEmpField.SelectedIndex = ddlEmpField.Items.IndexOf(ddlEmpField.Items.FindByValue(
                        hidEmpField.Value.Trim()));
                }

                // Up and down links are adjusted only outside edit mode.
                if (gvRoundProfile.EditIndex > -1) return;

                var lbtnUp = ((LinkButton)e.Row.FindControl("lbtnUp"));
                var lbtnDown = ((LinkButton)e.Row.FindControl("lbtnDown"));
                if (lbtnUp != null) { lbtnUp.Visible = e.Row.RowIndex != 0; }
                if (lbtnDown != null)
                {
                    // Counts the selected profile's rows in the whole table, the same set the grid
                    // shows; with 5 rows, Down is hidden on row index 4.
                    var rows = ((DataTable)ViewState[RoundProfile]).Select(
                        $"PROFILE = '{ddlProfile.SelectedValue.ToTrim().Replace("'", "''")}'");
                    lbtnDown.Visible = e.Row.RowIndex != rows.Length - 1;
                }
            }
        }

        protected void gvRoundProfile_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The data keys hold the ID first and the sort number second; the sort number goes to
            // UpdateSortNo along with the profile.
            var pk = Extensions.ToInt(gvRoundProfile.DataKeys[e.RowIndex].Values[0]);
            var so = Extensions.ToInt(gvRoundProfile.DataKeys[e.RowIndex].Values[1]);

            RoundEntity ee = new RoundEntity { Id = pk };
            RoundHandler h = new RoundHandler(Credential);

            // Both calls run before either result is checked; a negative result from either shows
            // the error and skips the reload.
            var d = h.Delete<RoundEntity>(ee);
            var u = h.UpdateSortNo(ddlProfile.SelectedValue.Trim(), so);

            if (d < 0 || u < 0)
            {
                MsgBox.Prompt(this, "Fail to delete record.");
                return;
            }

            GetData();
            FillDdlProfile();
            BindData();
        }

        protected void gvRoundProfile_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvRoundProfile.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvRoundProfile_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            if (!Validate(gvRoundProfile.Rows[e.RowIndex])) return;

            DataTable dt = (DataTable)ViewState[RoundProfile];
            var dk = gvRoundProfile.DataKeys[e.RowIndex];
            // The row to save is found in the ViewState table by matching its ID against the
            // grid's data key, and the grid inputs are copied into it before the entity is built.
            var drs = dt.Rows.Cast<DataRow>().Where(dr =>
            {
                if (dk != null) return dr.Field<int?>("ID") == Extensions.ToIntNull(dk.Value);
                return false;
            }).ToArray();

            BindRowData(ref drs[0], gvRoundProfile.Rows[e.RowIndex]);
            var dr = drs[0];
            RoundEntity ee = new RoundEntity
            {
                Id = Extensions.ToIntNull(dr["ID"]),
                Profile = Extensions.ToTrim(dr["PROFILE"]),
                Category = Extensions.ToTrim(dr["CATEGORY"]),
                EmpField = Extensions.ToTrim(dr["EMP_FIELD"]),
                EmpValue = Extensions.ToTrim(dr["EMP_VALUE"]),
                RoundHrs = Extensions.ToDoubleNull(dr["RND_HRS"]),
                From = Extensions.ToDoubleNull(dr["FROM"]),
                To = Extensions.ToDoubleNull(dr["TO"]),
                SortNo = Extensions.ToInt(dr["SORT_NO"])
            };

            // A new row's sort number is the count of table rows with its profile, and that count
            // includes the new row itself because the row is already in the table; with 3 saved
            // rows in profile A, the new row gets 4.
            if (!ee.Id.HasValue)
            {
                DataRow[] rows = dt.Select($"PROFILE = '{ee.Profile.Replace("'", "''")}'");
                ee.SortNo = rows.Length;
            }

            // A row with an ID is updated and a row without one is inserted; a negative result
            // stops here, leaving the edit row open.
            if ((ee.Id.HasValue ? Handler.Update<RoundEntity>(ee) : Handler.Insert<RoundEntity>(ee)) < 0)
            {
                MsgBox.Prompt(this, "Fail to save data.");
                return;
            }
            dt.AcceptChanges();

            ViewState[RoundProfile] = dt;
            gvRoundProfile.EditIndex = -1;
            GetData();
            // The saved profile is reselected, which matters when the row was typed with a new
            // profile name.
            FillDdlProfile(ee.Profile);
            BindData();
        }

        #endregion

        #region Control Method

        private void GetData()
        {
            RoundParam p = new RoundParam();
            // The three _Blank values are passed as the work group, shift and week day filters; no
            // order is requested because BindData sorts the view itself.
            p.Query.WorkGroup = "_Blank";
            p.Query.Shift = "_Blank";
            p.Query.WeekDay = "_Blank";

            DataTable dt = new RoundHandler(Credential).Get(p);

            ViewState.Add(RoundProfile, dt);
        }

        private void FillDdlProfile(string selected = "")
        {
            // Anonymous objects compare by value, so Distinct removes repeated names; blank
            // profiles are left out of the list.
            var profileAll = ((DataTable)ViewState[RoundProfile]).Rows.Cast<DataRow>().Select(row
                => new { Profile = Extensions.ToTrim(row["PROFILE"]) }).Distinct().OrderBy(p => p.Profile);

            ddlProfile.Items.Clear();
            foreach (var cProf in profileAll)
            {
                if (!string.IsNullOrEmpty(cProf.Profile.ToTrim())) ddlProfile.Items.Add(cProf.Profile.ToTrim());
            }
            if (!string.IsNullOrEmpty(selected)) ddlProfile.SelectedValue = selected;
        }

        public void BindData(bool isEmpty = false)
        {
            DataTable dt = (DataTable)ViewState[RoundProfile];

            if (isEmpty)
            {
                // The blank row has no SORT_NO, and a DataView sorts a null ahead of numbers, so
                // the row shows first and edit index 0 points at it; it carries the current
                // profile so that it passes the filter.
                DataRow newDR = dt.NewRow();
                newDR["PROFILE"] = ddlProfile.SelectedValue.ToTrim();
                dt.Rows.Add(newDR);
                gvRoundProfile.EditIndex = 0;
            }

            DataView dv = dt.DefaultView;
            // Single quotes are doubled for the filter expression; a profile A'B becomes 'A''B'.
            dv.RowFilter = $"PROFILE = '{ddlProfile.SelectedValue.ToTrim().Replace("'", "''")}'";
            dv.Sort = "PROFILE,SORT_NO";

            gvRoundProfile.DataSource = dv;
            gvRoundProfile.DataBind();
        }

        public bool Validate(GridViewRow gvr)
        {
            // Always accepts the row, so no input checks run before saving.
            return true;
        }

        /// <summary>
        /// Copies the edit row's controls into the data row, storing DBNull when a numeric
        /// conversion gives null. SORT_NO is written only when sortNo is given; otherwise it keeps
        /// the value loaded from the table.
        /// </summary>
        public void BindRowData(ref DataRow dr, GridViewRow gvRow, int? sortNo = null)
        {
            dr["PROFILE"] = ((TextBox)gvRow.FindControl("txtProfile")).Text.Trim();
            dr["CATEGORY"] = ((DropDownList)gvRow.FindControl("ddlCategory")).SelectedValue.Trim();
            dr["EMP_FIELD"] = ((DropDownList)gvRow.FindControl("ddlEmpField")).SelectedValue.Trim();
            dr["EMP_VALUE"] = ((TextBox)gvRow.FindControl("txtEmpValue")).Text.Trim();

            dr["RND_HRS"] = Extensions.ToDoubleNull(
                ((BaseCustomTextBox)gvRow.FindControl("txtRoundHours")).Text) ?? (object)DBNull.Value;
            dr["FROM"] = Extensions.ToDoubleNull(
                ((BaseCustomTextBox)gvRow.FindControl("txtFrom")).Text) ?? (object)DBNull.Value;
            dr["TO"] = Extensions.ToDoubleNull(
                ((BaseCustomTextBox)gvRow.FindControl("txtTo")).Text) ?? (object)DBNull.Value;

            if (sortNo != null) dr["SORT_NO"] = sortNo;
        }

        #endregion
    }
}
