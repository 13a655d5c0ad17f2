/*
 * An ASP.NET Web Forms page for maintaining allowance rules, grouped by profile. Page_Load does
 * nothing unless the comma-separated shift profile token contains "ALW". On the first request it
 * loads every allowance row into the ViewState table "dtAlwProfile", fills the profile dropdown
 * from that table, and binds the grid filtered to the selected profile. Each grid event writes
 * through a handler and then calls GetData, FillDdlProfile and BindData in that order, because
 * both later methods read the ViewState table and BindData filters by ddlProfile.
 * EnableAllowanceControl enables or disables a row's inputs by allowance method, both when rows
 * bind and when the method dropdown changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

using Lorrerex.Shared.Result;
using Lorrerex.Shared.Handlers;
using static Lorrerex.Shared.Resource;
using Lorrerex.Misc;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Web.Misc.MsgBoxs;

using Lorrerex.Solution.TimeSheet.Dao;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using static Lorrerex.Solution.TimeSheet.Core.Resource;
using Lorrerex.Solution.TimeSheet.Web;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
    public class BaseProfileAllowanceSetup : BasePage
    {
        protected DropDownList ddlProfile;
        protected GridView gvAlwProfile;

        protected void Page_Load(object sender, EventArgs e)
        {
            // Hides the site map bar on this page when the base page finds one.
            Control ctl = FindSiteMapBar();
            if (ctl != null) ctl.Visible = false;

            // Each entry is trimmed so a spaced token still matches "ALW"; for example, "SHF, ALW"
            // becomes "SHF" and "ALW".
            string[] profiles = TimeSheetToken.ShiftProfile.Split(',');
            if (profiles.Length > 0)
            {
                for (int i = 0; i < profiles.Length; i++) profiles[i] = profiles[i].Trim();
            }
            // Returning here only skips the first-load setup below; postback event handlers are
            // still raised by the page lifecycle.
            if (!profiles.Contains("ALW")) return;

            // Initial population happens once; on later postbacks the grid and dropdowns keep
            // their state and the handlers reload data as needed.
            if (!Page.IsPostBack)
            {
                InitControls();

                // GetData must run first because FillDdlProfile and BindData both read the
                // ViewState table, and BindData filters on the profile that FillDdlProfile
                // selects.
                GetData();
                FillDdlProfile();
                BindData();
            }
        }

        /// <summary>
        /// Switching profile leaves edit mode and reloads from the database, which also drops any
        /// unsaved row added by "Add".
        /// </summary>
        protected void ddlProfile_SelectedIndexChanged(object sender, EventArgs e)
        {
            gvAlwProfile.EditIndex = -1;
            GetData();
            BindData();
        }

        protected void ddlMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The dropdown's NamingContainer is its GridViewRow, so FindControl returns the
            // controls of that same row rather than those of another row.
            DropDownList ddlMethod = (DropDownList)sender;
            BaseCustomTextBox txtCeiling = (BaseCustomTextBox)ddlMethod.NamingContainer.FindControl("txtCeiling");
            BaseCustomTextBox txtTime1 = (BaseCustomTextBox)ddlMethod.NamingContainer.FindControl("txtTime1");
            BaseCustomTextBox txtTime2 = (BaseCustomTextBox)ddlMethod.NamingContainer.FindControl("txtTime2");
            Label lblTime1 = (Label)ddlMethod.NamingContainer.FindControl("lblTime1");
            Label lblTime2 = (Label)ddlMethod.NamingContainer.FindControl("lblTime2");
            DropDownList ddlLv = (DropDownList)ddlMethod.NamingContainer.FindControl("ddlLv");
            BaseCustomTextBox txtRound = (BaseCustomTextBox)ddlMethod.NamingContainer.FindControl("txtRound");

            EnableAllowanceControl(ddlMethod, txtCeiling, txtTime1, txtTime2, lblTime1, lblTime2, ddlLv, txtRound);
        }

        protected void gvAlwProfile_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e)
        {
            // Reloading from the database discards the blank row that "Add" appended only to the
            // ViewState table.
            gvAlwProfile.EditIndex = -1;
            GetData();
            BindData();
        }

        protected void gvAlwProfile_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Up and Down expect two comma-separated integers; the second value is passed to the
            // handler before the first.
            string[] argument = e.CommandArgument.ToTrim().Split(',');

            switch (e.CommandName)
            {
                case "Add":
                    // "Add" is ignored while any row is in edit mode, so at most one unsaved row
                    // exists at a time.
                    if (gvAlwProfile.EditIndex > -1) return;

                    // Appends a blank row for the current profile and opens it for editing at
                    // index 0.
                    BindData(true);

                    break;
                case "Up":
                    AllowanceHandler allowanceHandler = new AllowanceHandler(Credential);
                    // The sort number change is made in the database, so the table is reloaded
                    // before rebinding to show the new order.
                    allowanceHandler.UpdateSortNo_Up(ddlProfile.SelectedValue.ToTrim(), argument[1].ToInt(), argument[0].ToInt());
                    GetData();
                    BindData();
                    
                    break;
                case "Down":
                    allowanceHandler = new AllowanceHandler(Credential);
                    allowanceHandler.UpdateSortNo_Down(ddlProfile.SelectedValue.ToTrim(), argument[1].ToInt(), argument[0].ToInt());
                    GetData();
                    BindData();

                    break;
            }
        }

        protected void gvAlwProfile_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // ddlMethod is only present in the row being edited, so the method-dependent setup
                // applies to that row alone.
                DropDownList ddlMethod = (DropDownList)e.Row.FindControl("ddlMethod");
                if (ddlMethod != null)
                {
                    BaseCustomTextBox txtCeiling = (BaseCustomTextBox)e.Row.FindControl("txtCeiling");
                    BaseCustomTextBox txtTime1 = (BaseCustomTextBox)e.Row.FindControl("txtTime1");
                    BaseCustomTextBox txtTime2 = (BaseCustomTextBox)e.Row.FindControl("txtTime2");
                    Label lblTime1 = (Label)e.Row.FindControl("lblTime1");
                    Label lblTime2 = (Label)e.Row.FindControl("lblTime2");
                    DropDownList ddlLv = (DropDownList)e.Row.FindControl("ddlLv");
                    BaseCustomTextBox txtRound = (BaseCustomTextBox)e.Row.FindControl("txtRound");

                    DataKey drKey = gvAlwProfile.DataKeys[e.Row.RowIndex];
                    if (drKey != null && drKey.Values != null)
                    {
                        // The third data key value is preselected as the method before
                        // EnableAllowanceControl reads it, so the enabled inputs match the saved
                        // method.
                        ddlMethod.SelectedValue = drKey.Values[2].ToTrim();
                    }

                    EnableAllowanceControl(ddlMethod, txtCeiling, txtTime1, txtTime2, lblTime1, lblTime2, ddlLv, txtRound);
                }

                DropDownList ddlEmpField = (DropDownList)e.Row.FindControl("ddlEmpField");
                HiddenField hidEmpField = (HiddenField)e.Row.FindControl("hidEmpField");
                if (ddlEmpField != null && hidEmpField != null)
                {
                    // The list is rebuilt on every bind: a blank entry first, then only EmpCodes
                    // values that contain "_CODE".
                    ddlEmpField.Items.Clear();
                    ddlEmpField.Items.Add(new ListItem("", ""));

                    foreach (KeyValuePair<string, string> item in Lorrerex.Solution.Shared.Resource.EmpCodes)
                    {
                        if (item.Value.Trim().Contain("_CODE"))
                        {
                            ddlEmpField.Items.Add(new ListItem(item.Value.Trim(), item.Value.Trim()));
                        }
                    }

                    // hidEmpField carries the saved value; if that value is not in the list,
                    // FindByValue gives null, IndexOf gives -1, and no item is selected.
                    ddlEmpField.SelectedIndex = ddlEmpField.Items.IndexOf(ddlEmpField.Items.FindByValue(hidEmpField.Value.Trim()));
                }

                // While a row is being edited, the Up and Down links keep their default
                // visibility.
                if (gvAlwProfile.EditIndex > -1) return;

                LinkButton lbtnUp = (LinkButton)e.Row.FindControl("lbtnUp");
                LinkButton lbtnDown = (LinkButton)e.Row.FindControl("lbtnDown");

                // The first row cannot move up.
                if (lbtnUp != null) lbtnUp.Visible = e.Row.RowIndex != 0;

                if (lbtnDown != null)
                {
                    // The Down link is hidden on the last row, counted from the ViewState rows of
                    // the selected profile with quotes doubled; with 3 rows, Down is hidden at
                    // index 2.
                    DataTable dt = (DataTable)ViewState["dtAlwProfile"];
                    DataRow[] rows = dt.Select(string.Format("PROFILE = '{0}'", ddlProfile.SelectedValue.ToTrim().Replace("'", "''")));
                    lbtnDown.Visible = !(e.Row.RowIndex == rows.Length - 1);
                }
            }
        }

        protected void gvAlwProfile_RowDeleting(object sender, GridViewDeleteEventArgs e)
        {
            // Data key values 0 and 1 are read as the row's id and sort number.
            int id = gvAlwProfile.DataKeys[e.RowIndex].Values[0].ToInt();
            int sortNo = gvAlwProfile.DataKeys[e.RowIndex].Values[1].ToInt();

            AllowanceEntity entity = new AllowanceEntity { Id = id };
            int result = Handler.Delete<AllowanceEntity>(entity);
            // This call runs even if the delete failed, and a negative result from either call
            // shows the error.
            int updatedEffRow = new AllowanceHandler(Credential).UpdateSortNo(ddlProfile.SelectedValue.Trim(), sortNo);

            if (result < 0 || updatedEffRow < 0)
            {
                MsgBox.Prompt(this, "Fail to delete record.", PromptTypes.Error);
                return;
            }
            else
            {
                GetData();
                // The profile list is rebuilt because the deleted row may have been the last one
                // in its profile.
                FillDdlProfile();
                BindData();
            }
        }

        protected void gvAlwProfile_RowEditing(object sender, GridViewEditEventArgs e)
        {
            gvAlwProfile.EditIndex = e.NewEditIndex;
            BindData();
        }

        protected void gvAlwProfile_RowUpdating(object sender, GridViewUpdateEventArgs e)
        {
            // Validate shows its own message, so a failed check only stops the update here.
            if (!Validate(gvAlwProfile.Rows[e.RowIndex])) return;

            DataTable dtValueParser = (DataTable)ViewState["dtAlwProfile"];
            DataKey key = gvAlwProfile.DataKeys[e.RowIndex];
            // The first ViewState row whose ID equals the edited row's key is taken; exactly one
            // match is expected.
            DataRow drValueParser = dtValueParser.Rows.Cast<DataRow>().Where(dr => key != null && dr.Field<int?>("ID") == key.Value.ToIntNull()).ToArray()[0];

            // Copies the row's input controls into the ViewState row before the entity is built
            // from it.
            BindRowData(ref drValueParser, gvAlwProfile.Rows[e.RowIndex]);

            // DataTable column lookup by name falls back to a case-insensitive match, so "Rnd"
            // here and "RND" in BindRowData reach the same column.
            AllowanceEntity entity = new AllowanceEntity
            {
                Id = drValueParser["ID"].ToIntNull(),
                Profile = drValueParser["PROFILE"].ToTrim(),
                Code = drValueParser["CODE"].ToTrim(),
                Method = drValueParser["METHOD"].ToTrim(),
                Unit = drValueParser["UNIT"].ToDoubleNull(),
                Ceiling = drValueParser["CEILING"].ToDoubleNull(),
                Time1 = drValueParser["TIME1"].ToTimeNull(),
                Time2 = drValueParser["TIME2"].ToTimeNull(),
                Lv = drValueParser["LV"].ToTrim(),
                SortNo = drValueParser["SORT_NO"].ToInt(),
                Group = drValueParser["Group"].ToTrim(),
                Round = drValueParser["Rnd"].ToDoubleNull(),
                EmpField = drValueParser["EMP_FIELD"].ToTrim(),
                EmpValue = drValueParser["EMP_VALUE"].ToTrim()
            };

            if (!entity.Id.HasValue)
            {
                // A new row gets the count of its profile's rows, which includes the new row
                // itself; for example, 3 saved rows plus the new one gives SortNo 4.
                DataRow[] rows = dtValueParser.Select(string.Format("PROFILE = '{0}'", entity.Profile.Replace("'", "''")));
                entity.SortNo = rows.Length;
            }

            // A present Id means an existing record to update; a null Id means the blank row from
            // "Add", which is inserted.
            int result = entity.Id.HasValue ? Handler.Update<AllowanceEntity>(entity) : Handler.Insert<AllowanceEntity>(entity);

            if (result < 0)
            {
                MsgBox.Prompt(this, "Fail to save data.", PromptTypes.Error);
                return;
            }

            dtValueParser.AcceptChanges();
            ViewState["dtAlwProfile"] = dtValueParser;

            gvAlwProfile.EditIndex = -1;
            GetData();
            // Reselects the saved profile, so a profile name typed into the row becomes the
            // visible selection after the list is rebuilt.
            FillDdlProfile(entity.Profile);
            BindData();
        }

        private void InitControls()
        {
            // This only switches optional columns on; the indexes 10 to 13 depend on the column
            // order of the grid.
            if (TimeSheetToken.EmpFilter.Split(',').Contains("ALW"))
            {
                gvAlwProfile.Columns[10].Visible = true;
                gvAlwProfile.Columns[11].Visible = true;
            }

            if (TimeSheetToken.AllowanceGroup == "1") gvAlwProfile.Columns[12].Visible = true;

            if (TimeSheetToken.AllowanceRound == "1") gvAlwProfile.Columns[13].Visible = true;
        }

        private void GetData()
        {
            // The literal "_Blank" is passed for three query fields; all profiles come back, and
            // BindData filters them later.
            AllowanceParam ap = new AllowanceParam();
            ap.Query.WorkGroup = "_Blank";
            ap.Query.Shift = "_Blank";
            ap.Query.WeekDay = "_Blank";

            DataTable tempMasterAttParamData = Handler.Get<AllowanceEntity>(ap);

            // StateBag.Add replaces any existing entry, so each call overwrites the previous
            // table.
            ViewState.Add("dtAlwProfile", tempMasterAttParamData);
        }

        /// <summary>
        /// Fill ddlProfile
        /// </summary>
        private void FillDdlProfile(string selected = "")
        {
            // Anonymous types compare by value, so Distinct leaves one entry per profile, sorted
            // by name; blank profiles are skipped below.
            var codes = ((DataTable)ViewState["dtAlwProfile"]).Rows.Cast<DataRow>().Select(row => new { Profile = row["PROFILE"].ToTrim() }).Distinct().OrderBy(p => p.Profile);
            ddlProfile.Items.Clear();

            foreach (var code in codes)
            {
                if (!string.IsNullOrEmpty(code.Profile.ToTrim())) ddlProfile.Items.Add(code.Profile.ToTrim());
            }

            // Without a selected value, the rebuilt list keeps its default selection.
            if (!string.IsNullOrEmpty(selected)) ddlProfile.SelectedValue = selected;
        }

        /// <summary>
        /// Bind Grid View
        /// </summary>
        /// <param name="isEmpty">Is Empty</param>
        public void BindData(bool isEmpty = false)
        {
            DataTable dt = (DataTable)ViewState["dtAlwProfile"];

            if (isEmpty)
            {
                // The blank row exists only in the ViewState table until it is saved; its null
                // SORT_NO sorts ahead of any value, so it appears first and matches EditIndex 0.
                DataRow interRow = dt.NewRow();
                interRow["PROFILE"] = ddlProfile.SelectedValue.ToTrim();
                dt.Rows.Add(interRow);

                gvAlwProfile.EditIndex = 0;
            }

            DataView dvDict = dt.DefaultView;
            // Quotes are doubled for the filter syntax, so a profile O'Neil becomes 'O''Neil'.
            dvDict.RowFilter = string.Format("PROFILE = '{0}'", ddlProfile.SelectedValue.ToTrim().Replace("'", "''"));
            dvDict.Sort = "PROFILE,SORT_NO,CODE,UNIT";
            gvAlwProfile.DataSource = dvDict;
            gvAlwProfile.DataBind();

            // Only the row being edited has ddlLv; it is filled with the "LVP" codes after a blank
            // entry, and left as it is when no codes are returned.
            if (gvAlwProfile.EditIndex > -1)
            {
                DropDownList ddlLv = (DropDownList)gvAlwProfile.Rows[gvAlwProfile.EditIndex].FindControl("ddlLv");
                if (ddlLv == null) return;

                CodeParam codeParam = new CodeParam();
                codeParam.Field = CodeParam.Fields.Code;
                codeParam.Query.Category = "LVP";
                codeParam.OrderBy = CodeParam.OrderBys.Category;
                DataTable dtResult = new CodeHandler(Credential).Get(codeParam);

                if (dtResult.Rows.Count > 0)
                {
                    ddlLv.Items.Clear();
                    ddlLv.Items.Add("");

                    foreach (DataRow dr in dtResult.Rows)
                    {
                        ddlLv.Items.Add(dr["CODE"].ToTrim());
                    }
                }
            }
        }

        /// <summary>
        /// Validate
        /// </summary>
        /// <param name="gvr">GridView Row</param>
        public bool Validate(GridViewRow gvr)
        {
            // Checks run in order, and the first failure shows its message and returns false.
            TextBox txtProfile = (TextBox)gvr.FindControl("txtProfile");
            TextBox txtCode = (TextBox)gvr.FindControl("txtCode");
            DropDownList ddlMethod = (DropDownList)gvr.FindControl("ddlMethod");
            BaseCustomTextBox txtUnit = (BaseCustomTextBox)gvr.FindControl("txtUnit");
            BaseCustomTextBox txtCeiling = (BaseCustomTextBox)gvr.FindControl("txtCeiling");
            BaseCustomTextBox txtTime1 = (BaseCustomTextBox)gvr.FindControl("txtTime1");
            BaseCustomTextBox txtTime2 = (BaseCustomTextBox)gvr.FindControl("txtTime2");

            if (txtProfile != null && string.IsNullOrEmpty(txtProfile.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Profile"), PromptTypes.Error);
                return false;
            }

            if (txtCode != null && string.IsNullOrEmpty(txtCode.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Code"), PromptTypes.Error);
                return false;
            }

            if (txtUnit != null && string.IsNullOrEmpty(txtUnit.Text.Trim()))
            {
                AllowanceMethod allowanceMethod;
                // If the selected value does not parse, TryParse leaves the enum's default value,
                // which then counts as a method other than NoPay.
                Enum.TryParse(ddlMethod.SelectedValue, out allowanceMethod);

                // An empty amount is accepted only for the NoPay method.
                if (allowanceMethod != AllowanceMethod.NoPay)
                {
                    MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "Amount"), PromptTypes.Error);
                    return false;
                }
            }

            // At least one of ceiling, the first time and the second time must be filled, and this
            // is checked only when all three controls exist.
            if (txtCeiling != null && txtTime1 != null && txtTime2 != null && string.IsNullOrEmpty(txtCeiling.Text.Trim()) && string.IsNullOrEmpty(txtTime1.Text.Trim()) && string.IsNullOrEmpty(txtTime2.Text.Trim()))
            {
                MsgBox.Prompt(this, string.Format(Lorrerex.Shared.Resource.Messages.Alert.RequireInput, "either Ceiling or Time(<=) or Time(>=)"), PromptTypes.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Bind Row Data
        /// </summary>
        /// <param name="dr">Parser DataRow (By Reference)</param>
        /// <param name="gvRow">GridView Row</param>
        /// <param name="sortNo">Sort No</param>
        public void BindRowData(ref DataRow dr, GridViewRow gvRow, int? sortNo = null)
        {
            // Casts are direct, so every listed control must exist in the row; empty numeric or
            // time inputs are stored as DBNull.
            dr["PROFILE"] = ((TextBox)gvRow.FindControl("txtProfile")).Text.ToTrim();
            dr["CODE"] = ((TextBox)gvRow.FindControl("txtCode")).Text.ToTrim();
            dr["METHOD"] = ((DropDownList)gvRow.FindControl("ddlMethod")).SelectedValue.ToTrim();
            dr["UNIT"] = ((BaseCustomTextBox)gvRow.FindControl("txtUnit")).Text.ToDoubleNull() ?? (object)DBNull.Value;
            dr["CEILING"] = ((BaseCustomTextBox)gvRow.FindControl("txtCeiling")).Text.ToDoubleNull() ?? (object)DBNull.Value;
            dr["TIME1"] = ((BaseCustomTextBox)gvRow.FindControl("txtTime1")).Text.ToTimeNull() ?? (object)DBNull.Value;
            dr["TIME2"] = ((BaseCustomTextBox)gvRow.FindControl("txtTime2")).Text.ToTimeNull() ?? (object)DBNull.Value;
            dr["LV"] = ((DropDownList)gvRow.FindControl("ddlLv")).SelectedValue.ToTrim();
            dr["Group"] = ((TextBox)gvRow.FindControl("txtGroup")).Text.ToTrim();
            dr["RND"] = ((BaseCustomTextBox)gvRow.FindControl("txtRound")).Text.ToDoubleNull() ?? (object)DBNull.Value;
            dr["EMP_FIELD"] = ((DropDownList)gvRow.FindControl("ddlEmpField")).SelectedValue.Trim();
            dr["EMP_VALUE"] = ((TextBox)gvRow.FindControl("txtEmpValue")).Text.Trim();

            // SORT_NO is written only when a value is given; the update path here passes none.
            if (sortNo != null) dr["SORT_NO"] = sortNo;
        }

        protected string FormatTime(object obj)
        {
            // Returns an empty string for DBNull; otherwise the value is formatted as hours and
            // minutes separated by a colon.
            return Convert.IsDBNull(obj) ? "" : obj.ToTime().ToString("hh\\:mm");
        }

        private void EnableAllowanceControl(DropDownList ddlMethod, BaseCustomTextBox txtCeiling, BaseCustomTextBox txtTime1, BaseCustomTextBox txtTime2, Label lblTime1, Label lblTime2, DropDownList ddlLv, BaseCustomTextBox txtRound)
        {
            AllowanceMethod allowanceMethod;
            // If the value does not parse, the default enum value is used; any method not listed
            // below leaves the controls unchanged.
            Enum.TryParse(ddlMethod.SelectedValue, out allowanceMethod);

            switch (allowanceMethod)
            {
                // These methods use a ceiling and a leave code; the time inputs and labels are
                // cleared so stale times are not saved.
                case AllowanceMethod.Fix:
                case AllowanceMethod.ExcessRate:
                case AllowanceMethod.ExcessFix:
                    txtCeiling.Enabled = true;
                    txtTime1.Enabled = false;
                    txtTime2.Enabled = false;
                    ddlLv.Enabled = true;
                    txtRound.Enabled = false;

                    txtTime1.Text = "";
                    txtTime2.Text = "";
                    lblTime1.Text = "";
                    lblTime2.Text = "";

                    break;
                // The rounding methods use a ceiling and a rounding value, with no leave code and
                // cleared times.
                case AllowanceMethod.FixRound:
                case AllowanceMethod.PreciseRound:
                case AllowanceMethod.PerHourRnd:
                    txtCeiling.Enabled = true;
                    txtTime1.Enabled = false;
                    txtTime2.Enabled = false;
                    ddlLv.Enabled = false;
                    txtRound.Enabled = true;

                    txtTime1.Text = "";
                    txtTime2.Text = "";
                    lblTime1.Text = "";
                    lblTime2.Text = "";

                    break;
                // These methods use only the two time bounds; the ceiling is cleared, and the
                // labels show ">=" then "<=".
                case AllowanceMethod.AirTax1:
                case AllowanceMethod.AirTax2:
                    txtCeiling.Enabled = false;
                    txtTime1.Enabled = true;
                    txtTime2.Enabled = true;
                    ddlLv.Enabled = false;
                    txtRound.Enabled = false;

                    txtCeiling.Text = "";
                    lblTime1.Text = ">=";
                    lblTime2.Text = "<=";

                    break;
                // NoPay uses the time bounds plus rounding, and Validate lets its amount stay
                // empty.
                case AllowanceMethod.NoPay:
                    txtCeiling.Enabled = false;
                    txtTime1.Enabled = true;
                    txtTime2.Enabled = true;
                    ddlLv.Enabled = false;
                    txtRound.Enabled = true;

                    txtCeiling.Text = "";
                    lblTime1.Text = ">=";
                    lblTime2.Text = "<=";

                    break;
                // ByTime enables the times and the leave code, with the label order reversed: "<="
                // then ">=".
                case AllowanceMethod.ByTime:
                    txtCeiling.Enabled = false;
                    txtTime1.Enabled = true;
                    txtTime2.Enabled = true;
                    ddlLv.Enabled = true;
                    txtRound.Enabled = false;

                    txtCeiling.Text = "";
                    lblTime1.Text = "<=";
                    lblTime2.Text = ">=";

                    break;
            }
        }
    }
}
