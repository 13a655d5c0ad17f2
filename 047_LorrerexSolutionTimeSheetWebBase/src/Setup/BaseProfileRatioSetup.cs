/*
 * Lets a user list, add, edit and delete ratio rows grouped by profile, but only when the
 * comma-separated shift profile token includes RATIO. GetData loads the rows once into a DataTable
 * kept in ViewState. FillDdlProfile builds the profile list from that table, and BindData filters
 * the table to the chosen profile and binds the grid. Grid edits are first copied into the
 * ViewState row and then saved through the handler. After a save, the table is reloaded and the
 * profile list rebuilt, so the table must be in ViewState before any binding or grid event runs.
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
    public class BaseProfileRatioSetup : BasePage
    {
        protected DropDownList ddlProfile;
        protected GridView gvRatioProfile;

        /// <summary>
        /// ViewState key for the loaded ratio table; every method reaches the table through this
        /// key.
        /// </summary>
        private static string RatioProfile = "dtRatioProf";

        #region Event Handler

        protected void Page_Load(object sender, EventArgs e)
        {
            var siteMapBar = FindSiteMapBar();

            // remove the layout for popup page
            if (siteMapBar != null)
            {
                siteMapBar.Visible = false;
            }

            // Each entry is trimmed, so a token such as "SHIFT, RATIO" still matches RATIO
            // exactly; without a match the page returns before loading anything.
            var profile = TimeSheetToken.ShiftProfile.Split(',');
            if (profile.Length > 0)
            {
                for (int i = 0; i < profile.Length; i++)
                {
                    profile[i] = profile[i].Trim();
                }
            }
            if (!profile.Contains("RATIO")) return;
            // Loading runs only on the first request; on postbacks the table comes back from
            // ViewState and the event handlers rebind it.
            if (Page.IsPostBack) return;

            GetData();
            FillDdlProfile();
            BindData();
        }

        protected void ddlProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            BindData();
        }

        protected void gvRatioProfile_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Leaving edit mode and reloading from the handler drops any blank row added by Add
            // and any unsaved values copied into the ViewState table.
            gvRatioProfile.EditIndex = -1;
            GetData();
            BindData();
        }

        protected void gvRatioProfile_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Add":
                    // Add is ignored while a row is in edit mode, so a second blank row is not
                    // appended while one is being edited.
                    if (gvRatioProfile.EditIndex > -1) return;
                    BindData(true);
                    break;
            }
        }

        protected void gvRatioProfile_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var ddlCategory = ((DropDownList)e.Row.FindControl("ddlCategory"));
                var hidCategory = ((HiddenField)e.Row.FindControl("hidCategory"));
                if (ddlCategory != null && hidCategory != null)
                {
                    // LIEU is offered only when the lieu token is set. It is added before the
                    // stored value is selected, so a saved LIEU category can be matched.
                    if(!string.IsNullOrEmpty(TimeSheetToken.LieuAuto))
                    {
                        ddlCategory.Items.Add(new ListItem { Value = "LIEU", Text = "LIEU" });
                    }

                    // FindByValue returns null for an unknown value and IndexOf then gives -1,
                    // which clears the selection.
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
                if (gvRatioProfile.EditIndex > -1) return;

                var lbtnUp = ((LinkButton)e.Row.FindControl("lbtnUp"));
                var lbtnDown = ((LinkButton)e.Row.FindControl("lbtnDown"));
                if (lbtnUp != null) { lbtnUp.Visible = e.Row.RowIndex != 0; }
                if (lbtnDown != null)
                {
                    // The last-row test counts the selected profile's rows in the whole table,
                    // which is the same set the grid shows; with 4 rows, Down is hidden on row
                    // index 3.
                    var rows = ((DataTable)ViewState[RatioProfile]).Select(
                        $"PROFILE = '{ddlProfile.SelectedValue.ToTrim().Replace("'", "''")}'");
                    lbtnDown.Visible = e.Row.RowIndex != rows.Length - 1;
                }
            }
        }

        protected void gvRatioProfile_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // The first data key value is the record ID; a negative handler result counts as
            // failure and leaves the grid as it was.
            var pk = Extensions.ToInt(gvRatioProfile.DataKeys[e.RowIndex].Values[0]);

            RatioEntity ee = new RatioEntity { Id = pk };

            if (new RatioHandler(Credential).Delete<RatioEntity>(ee) < 0)
            {
                MsgBox.Prompt(this, "Fail to delete record.");
                return;
            }

            // The profile list is rebuilt because deleting a profile's last row removes that
            // profile from the table.
            GetData();
            FillDdlProfile();
            BindData();
        }

        protected void gvRatioProfile_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvRatioProfile.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvRatioProfile_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            if (!Validate(gvRatioProfile.Rows[e.RowIndex])) return;

            DataTable dt = (DataTable)ViewState[RatioProfile];
            var dk = gvRatioProfile.DataKeys[e.RowIndex];
            // The row to save is found in the ViewState table by matching its ID against the
            // grid's data key, and the grid inputs are copied into that row before the entity is
            // built from it.
            var drs = dt.Rows.Cast<DataRow>().Where(dr =>
            {
                if (dk != null) return dr.Field<int?>("ID") == Extensions.ToIntNull(dk.Value);
                return false;
            }).ToArray();

            BindRowData(ref drs[0], gvRatioProfile.Rows[e.RowIndex]);

            var dr = drs[0];
            RatioEntity ee = new RatioEntity
            {
                Id = Extensions.ToIntNull(dr["ID"]),
                Profile = Extensions.ToTrim(dr["PROFILE"]),
                Category = Extensions.ToTrim(dr["CATEGORY"]),
                Genre = Extensions.ToTrim(dr["GENRE"]),
                Rate = Extensions.ToDoubleNull(dr["RATE"]),
                EmpField = Extensions.ToTrim(dr["EMP_FIELD"]),
                EmpValue = Extensions.ToTrim(dr["EMP_VALUE"]),
                Ceiling = Extensions.ToDoubleNull(dr["CEILING"]),
                FixedRate = Extensions.ToDoubleNull(dr["FIXED_RATE"])
            };

            // Identifier carries the rate as text, or an empty string when no rate was entered.
            ee.Identifier = ee.Rate == null ? "" : ee.Rate.ToString();

            // A row with an ID is updated and a row without one is inserted; a negative result
            // stops here, leaving the edit row open.
            if ((ee.Id.HasValue ? Handler.Update<RatioEntity>(ee) : Handler.Insert<RatioEntity>(ee)) < 0)
            {
                MsgBox.Prompt(this, "Fail to save data.");
                return;
            }
            dt.AcceptChanges();

            ViewState[RatioProfile] = dt;
            gvRatioProfile.EditIndex = -1;
            GetData();
            // The saved profile is reselected so the grid stays on it, even when the row was typed
            // with a new profile name.
            FillDdlProfile(ee.Profile);
            BindData();
        }

        #endregion

        #region Control Method

        private void GetData()
        {
            RatioParam p = new RatioParam();
            // The three _Blank values are passed as the work group, shift and week day filters,
            // and the rows come back ordered by profile and then by ceiling.
            p.Query.WorkGroup = "_Blank";
            p.Query.Shift = "_Blank";
            p.Query.WeekDay = "_Blank";
            p.OrderBy = RatioParam.OrderBys.ProfileCeilingAes;

            DataTable dt = new RatioHandler(Credential).Get(p);

            ViewState.Add(RatioProfile, dt);
        }

        private void FillDdlProfile(string selected = "")
        {
            // Anonymous objects compare by value, so Distinct removes repeated profile names;
            // blank names are skipped, so rows without a profile never appear in the list.
            var profileAll = ((DataTable)ViewState[RatioProfile]).Rows.Cast<DataRow>().Select(row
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
            DataTable dt = (DataTable)ViewState[RatioProfile];

            // The blank row carries the current profile so that it passes the grid's profile
            // filter.
            if (isEmpty)
            {
                DataRow newDR = dt.NewRow();
                newDR["PROFILE"] = ddlProfile.SelectedValue.ToTrim();
                dt.Rows.Add(newDR);
            }

            DataView dv = dt.DefaultView;
            // Single quotes are doubled to escape them in the filter expression; a profile A'B
            // becomes 'A''B'.
            dv.RowFilter = $"PROFILE = '{ddlProfile.SelectedValue.ToTrim().Replace("'", "''")}'";
            // Sorting is skipped when adding, so the new row stays last in the view, where the
            // edit index below points; for a profile with 3 rows the blank row gets index 3.
            if(!isEmpty)
            {
                dv.Sort = "PROFILE,CEILING";
            }

            if (isEmpty && dv != null)
            {
                gvRatioProfile.EditIndex = dv.ToTable().Rows.Count - 1;
            }

            gvRatioProfile.DataSource = dv;
            gvRatioProfile.DataBind();
        }

        /// <summary>
        /// Always accepts the row, so no input checks run before saving.
        /// </summary>
        public bool Validate(GridViewRow gvr)
        {
            return true;
        }

        /// <summary>
        /// Copies the edit row's controls into the data row; a numeric box whose conversion gives
        /// null is stored as DBNull, so that column holds no value.
        /// </summary>
        public void BindRowData(ref DataRow dr, GridViewRow gvRow)
        {
            dr["PROFILE"] = ((TextBox)gvRow.FindControl("txtProfile")).Text.Trim();
            dr["CATEGORY"] = ((DropDownList)gvRow.FindControl("ddlCategory")).SelectedValue.Trim();
            dr["GENRE"] = ((TextBox)gvRow.FindControl("txtGenre")).Text.Trim();
            dr["RATE"] = Extensions.ToDoubleNull(((BaseCustomTextBox)gvRow.FindControl("txtRate")).Text) ?? (object)DBNull.Value;
            dr["EMP_FIELD"] = ((DropDownList)gvRow.FindControl("ddlEmpField")).SelectedValue.Trim();
            dr["EMP_VALUE"] = ((TextBox)gvRow.FindControl("txtEmpValue")).Text.Trim();
            dr["CEILING"] = Extensions.ToDoubleNull(((BaseCustomTextBox)gvRow.FindControl("txtCeiling")).Text) ?? (object)DBNull.Value;
            dr["FIXED_RATE"] = Extensions.ToDoubleNull(((BaseCustomTextBox)gvRow.FindControl("txtFixedRate")).Text) ?? (object)DBNull.Value;
        }

        #endregion
    }
}
