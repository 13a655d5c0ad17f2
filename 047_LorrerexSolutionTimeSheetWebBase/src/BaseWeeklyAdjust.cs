/*
 * Shows weekly time sheet rows in a grid whose columns come from a layout table, and lets one row
 * at a time be edited and saved. Page_Load fills the year and period lists on the first request
 * and rebinds on every request. InitGrid turns visible layout rows into template columns, and
 * GridViewRowBound fills each row with labels or, in the row being edited, with text boxes,
 * checkboxes and Save/Cancel links. gvView_RowCommand switches edit mode and, on SAVE, gathers the
 * edited values into a one-row DataTable keyed by layout field name, updates the record and
 * recalculates enabled rows. InitGrid, GridViewRowBound and the SAVE branch must all build control
 * IDs the same way from the stripped field name, or the edited values are not found.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Web.UI;
using System.Web.UI.WebControls;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Controls;
using Lorrerex.Web.Controls.GridViewTemplate;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.TimeSheet.Web.Base
{
    public partial class BaseWeeklyAdjust : BasePage
    {
        protected BaseCustomGridView gvView;
        protected DropDownList ddlYear;
        protected DropDownList ddlPeriod;

        private DataTable _layout;
        /// <summary>
        /// Loaded on first access and then cached in _layout. Each request gets a new page
        /// instance, so the layout is fetched again once per request.
        /// </summary>
        private DataTable Layout
        {
            get
            {
                if (_layout != null)
                {
                    return _layout;
                }

                var layoutParam = new LayoutParam { Query = { Module = "TimeSheet", Type = "weeklysheet" } };
                _layout = new Shared.Handlers.LayoutHandler(Credential).GetByLanguage(layoutParam);
                return _layout;
            }
        }

        [Serializable]
        public class Emp
        {
            public string EmpName { get; set; }
            public string EmpAlias { get; set; }
        }

        private Dictionary<string, Emp> Emps { get; set; }

        #region Events

        /// <summary>
        /// Sets up the grouping dropdown before the rest of the page uses it. The bind mode is set
        /// only when the token has a CoMode, so otherwise the control keeps its own setting.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            ddlGrouping.ModuleToken = TimeSheetToken;
            ddlGrouping.FlowType = "timesheet";
            ddlGrouping.MapFieldGroupingSetting = Handler.GetGrouping("timeSheet", "");
            if (!string.IsNullOrEmpty(TimeSheetToken.CoMode))
            {
                ddlGrouping.GroupingBindMode = TimeSheetToken.CoMode;
            }
        }
        /// <summary>
        /// The year and period lists are filled only on the first request so that a postback keeps
        /// the user's selection. BindData runs on every request, postbacks included, and Page_Load
        /// runs before control events such as gvView_RowCommand.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            if(!Page.IsPostBack)
            {
                InitControls();
                FillDdlYear();
                FillDdlPeriod();
            }
            BindData();
        }


        /// <summary>
        /// CommandArgument holds the row ID that GridViewRowBound put on the Edit button and the
        /// Save/Cancel links. EDIT puts the clicked row into edit mode, SAVE writes the edited row,
        /// and CANCEL leaves edit mode.
        /// </summary>
        protected void gvView_RowCommand(object sender, GridViewCommandEventArgs e) {
            var id = e.CommandArgument.ToString();
            if (e.CommandName == "EDIT") {

                // The image button's NamingContainer is the grid row, which gives the index to
                // edit.
                var row = (GridViewRow) ((ImageButton) e.CommandSource).NamingContainer;
                gvView.EditIndex = row.RowIndex;
                BindData();

            }else if (e.CommandName == "SAVE") {

                // Save is a LinkButton added by GridViewRowBound inside the edit row's
                // placeholder.
                var row = (GridViewRow) ((LinkButton) e.CommandSource).NamingContainer;
                var table = new DataTable();
                // Unlike InitGrid, this loop reads every layout row whatever its TABLE_NAME.
                // Columns keep the raw FIELD_NAME, including any "$" or prefix. A visible
                // FIELD_NAME listed twice would make Columns.Add throw a DuplicateNameException.
                foreach (DataRow dr in Layout.Rows) {
                    var field=Extensions.ToTrim(dr["FIELD_NAME"]);
                    if (Extensions.ToTrim(dr["VISIBLE"]) == "1") {
                        table.Columns.Add(new DataColumn(field));
                    }
                }
                var newRow = table.NewRow();
                foreach (DataColumn column in table.Columns)
                {
                    // Columns start empty, and the edit controls below then fill them. Fields
                    // with no edit control stay null.
                    newRow[column.ColumnName] = DBNull.Value;
                }
                // Controls are looked up by the stripped name. For example, FIELD_NAME
                // "$W.MON_HRS" looks for placeholder "MON_HRS" and its child "txt_MON_HRS", and
                // the value is written to column "$W.MON_HRS". Fields without a matching column
                // are skipped.
                foreach (DataRow dr in Layout.Rows) {
                    var field=Extensions.ToTrim(dr["FIELD_NAME"]);
                    var ctrlName = StripField(field);
                    var tmpl = row.FindControl(ctrlName);

                    if (tmpl!=null && tmpl is PlaceHolder) {
                        var txt = tmpl.FindControl("txt_" + ctrlName);
                        if (txt != null && table.Columns.Contains(field)) {
                            newRow[field] = ((BaseCustomTextBox)txt).Text;
                        }
                        var chk = tmpl.FindControl("chk_" + ctrlName);
                        if (chk != null && table.Columns.Contains(field)) {
                            // "Y" and "" are the two values that GetChecked reads back as checked
                            // and unchecked.
                            newRow[field] = ((CheckBox)chk).Checked ? "Y" : "";
                        }
                    }
                }
                table.Rows.Add(newRow);
                var manager = new WeeklySheetManager(Credential);
                var entity = manager.GetEntity(Extensions.ToInt(id), table);
                var handler = new WeeklySheetHandler(Credential);
                handler.Update(entity, null);
                // An empty DISABLED value means the row is enabled, so only enabled rows are
                // recalculated. The saved entity holds the edited value, or the stored one when
                // the layout hides DISABLED.
                if (Extensions.ToTrim(entity.Disabled)=="")
                {
                    manager.Reprocess(Extensions.ToInt(id), null);
                }
                // Leaving edit mode before rebinding makes the saved row show as labels again.
                gvView.EditIndex = -1;
                BindData();
            } else if (e.CommandName == "CANCEL") {

                gvView.EditIndex = -1;
                BindData();

            }

        }
        protected void gvView_RowDataBound(object sender, GridViewRowEventArgs e) {
            GridViewRowBound(sender, e);
        }
        /// <summary>
        /// GridView treats the command names EDIT and CANCEL, in any case, as its built-in Edit and
        /// Cancel commands and raises these events after RowCommand. It throws if they are
        /// unhandled, so the empty handlers are needed. Edit state is managed in gvView_RowCommand.
        /// </summary>
        protected void gvView_RowEditing(object sender, GridViewEditEventArgs e) {

        }
        protected void gvView_RowCancelingEdit(object sender, GridViewCancelEditEventArgs e) {

        }
        protected void gvView_RowDeleting(object sender, GridViewDeleteEventArgs e) {

        }
        protected void btnQuery_Click(object sender, EventArgs e) {
            BindData();
        }
        /// <summary>
        /// Rebuilds the period list. FillDdlPeriod takes its year range and default period from the
        /// sign-in token, not from ddlYear.
        /// </summary>
        protected void ddlYear_SelectedIndexChanged(object sender, EventArgs e){
            FillDdlPeriod();
        }
        protected void ddlPeriod_SelectedIndexChanged(object sender, EventArgs e) {
            BindData();
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds four years, from three years before the sign-in year up to that year. Items are
        /// appended without clearing, so this is called only on the first request.
        /// </summary>
        protected void FillDdlYear() {
            var intYear=Extensions.ToInt(SignInToken.Year);
            for (int i = intYear - 3; i <= intYear; i++) {
                ddlYear.Items.Add(new ListItem(i.ToString(System.Globalization.CultureInfo.InvariantCulture), i.ToString(System.Globalization.CultureInfo.InvariantCulture)));
            }
            // The sign-in year is selected only if it is one of the listed values.
            if (ddlYear.Items.FindByValue(SignInToken.Year) != null) {
                ddlYear.SelectedValue = SignInToken.Year;
            }
        }
        /// <summary>
        /// Lists DutyRoster periods across the same four-year range, in ascending period order, and
        /// preselects the period whose date range contains the first day of the sign-in month.
        /// </summary>
        private void FillDdlPeriod() {
            var param = new PeriodParam { Query =
            {
                GreaterEqualYear = (Extensions.ToInt(SignInToken.Year) - 3).ToString(System.Globalization.CultureInfo.InvariantCulture) 
                , LesserEqualYear = SignInToken.Year
                , Category = "DutyRoster"
            }, OrderBy = PeriodParam.OrderBys.Period_Asc};

            var dt = new PeriodHandler(Credential).Get(param);

            ddlPeriod.Items.Clear();

            // The first day of the sign-in month; Extensions.ToInt parses the token's year and
            // month.
            var periodStart = new DateTime(Extensions.ToInt(SignInToken.Year), Extensions.ToInt(SignInToken.Month), 1);
            var periodEnd = DateUtil.GetMonthLastDate(periodStart);
            var periodNow = string.Empty;

            // Each item shows as "PERIOD [start - end]" with dates in dd/MM/yyyy, and its value is
            // the bare PERIOD. If several periods contain the month's first day, the later row
            // wins.
            foreach (DataRow dr in dt.Rows)
            {
                var value = string.Format("{0} [{1} - {2}]"
                    , Extensions.ToTrim(dr["PERIOD"])
                    , Extensions.ToDateTime(dr["START_DATE"]).ToString("dd/MM/yyyy")
                    , Extensions.ToDateTime(dr["END_DATE"]).ToString("dd/MM/yyyy"));

                if (periodStart >= Extensions.ToDateTime(dr["START_DATE"]) && periodStart <= Extensions.ToDateTime(dr["END_DATE"]))
                {
                    periodNow = Extensions.ToTrim(dr["PERIOD"]);
                }
                if (periodEnd >= Extensions.ToDateTime(dr["START_DATE"]) && periodEnd <= Extensions.ToDateTime(dr["END_DATE"]))
                {
                    var periodEndTmp = Extensions.ToTrim(dr["PERIOD"]);
                }

                ddlPeriod.Items.Add(new ListItem { Value = Extensions.ToTrim(dr["PERIOD"]), Text = value });
            }
            // If no period matched, periodNow stays empty. FindByValue then finds no item unless
            // one has an empty value, IndexOf returns -1, and the selection is cleared.
            ddlPeriod.SelectedIndex = ddlPeriod.Items.IndexOf(ddlPeriod.Items.FindByValue(periodNow));
        }


        /// <summary>
        /// Rebuilds the grid's columns from the layout rows for tableName, in SORT_NO order. Only
        /// rows with VISIBLE "1" get a column.
        /// </summary>
        private void InitGrid(DataTable table, GridView gv, string tableName)
        {
            gv.Columns.Clear();

            var view = new DataView(Layout)
            {
                Sort = "SORT_NO",
                RowFilter = "TABLE_NAME='" + tableName + "'"
            };

            for (var i = 0; i < view.Count; i++)
            {
                var visible = Extensions.ToTrim(view[i]["VISIBLE"]);
                var displayName = Extensions.ToTrim(view[i]["DISPLAY_NAME"]);
                var fieldName = Extensions.ToTrim(view[i]["FIELD_NAME"]);

                // Same normalisation as StripField: "$W.MON_HRS" becomes "MON_HRS", and any prefix
                // before the first dot is dropped.
                fieldName = fieldName.Replace("$", "");

                if (fieldName.Contains("."))
                {
                    fieldName = Extensions.ToTrim(fieldName.Split('.')[1]);
                }

                switch (fieldName)
                {
                    // These columns are left out when the bound table lacks them, because reading
                    // a missing column from a DataRow in GetText would throw.
                    case "EMP_NAME":
                        if (!table.Columns.Contains("EMP_NAME")) { continue; }
                        break;
                    case "EMP_ALIAS":
                        if (!table.Columns.Contains("EMP_ALIAS")) { continue; }
                        break;
                }

                //Control Type
                var controlType = fieldName;
                // Hours fields and fields starting with "_" get an editable text column. For
                // example, "MON_HRS" becomes TXT, while "REMARK" falls to the read-only default.
                if (fieldName.EndsWith("_HRS") || fieldName.StartsWith("_"))
                {
                    controlType = "TXT";
                }

                if (visible == "1")
                {
                    var col = new TemplateField();

                    switch (controlType)
                    {
                        // The ID column exists but is hidden. GridViewRowBound reads the row ID
                        // from the data item, not from this column.
                        case "ID":

                            col.Visible = false;
                            col.HeaderText = displayName;
                            col.ItemTemplate = new GvItemTemplate(fieldName, false);
                            break;

                        // The edit column shows an image button normally and a placeholder in the
                        // edit row, which GridViewRowBound fills with Save and Cancel links.
                        case "EDIT":

                            col.HeaderText = displayName;
                            col.ItemTemplate = new GvImageButtonTemplate(fieldName);
                            col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            col.EditItemTemplate = new GvPlaceHolderTemplate(fieldName);
                            break;
                        case "DISABLED":
                        case "TXT":

                            col.HeaderText = displayName;
                            col.ItemTemplate = new GvItemTemplate(fieldName, false);
                            col.ItemStyle.HorizontalAlign = HorizontalAlign.Center;
                            col.EditItemTemplate = new GvPlaceHolderTemplate(fieldName);
                            break;
                        default:
                            col.HeaderText = displayName;
                            col.ItemTemplate = new GvItemTemplate(fieldName, false);
                            break;
                    }

                    gv.Columns.Add(col);
                }
            }

        }
        /// <summary>
        /// For each data row, finds each column's control by its field name. In the edit row the
        /// placeholder from the edit template turns into an input control; elsewhere labels get the
        /// formatted value.
        /// </summary>
        private void GridViewRowBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                // Every data source bound here must have an ID column, or this lookup throws.
                var id = Extensions.ToTrim(((DataRowView)e.Row.DataItem).Row["ID"]);
                foreach (var column in gvView.Columns)
                {
                    var field = GetField(column);
                    switch (field)
                    {
                        case "EDIT":

                            // Outside edit mode the EDIT field resolves to the image button, which
                            // gets its icon, the EDIT command and the row ID.
                            var edit = e.Row.FindControl(field);
                            if (edit != null && edit is ImageButton)
                            {
                                ((ImageButton)edit).ImageUrl = "/" + PathUtil.GetSolutionName() + "/Images/edit.gif";
                                ((ImageButton)edit).CommandName = "EDIT";
                                ((ImageButton)edit).CommandArgument = id;
                            }
                            // In the edit row the same ID resolves to the placeholder. Save and
                            // Cancel are added on each bind, so they exist again when the postback
                            // is processed.
                            var holder = e.Row.FindControl(field);
                            if (holder != null && holder is PlaceHolder)
                            {
                                var column1 = (PlaceHolder)e.Row.FindControl(field);
                                var save = new LinkButton { CommandName = "SAVE", CommandArgument = id, Text = "Save" };
                                var cancel = new LinkButton { CommandName = "CANCEL", CommandArgument = id, Text = "Cancel" };
                                column1.Controls.Add(save);
                                column1.Controls.Add(new Literal { Text = "&nbsp;" });
                                column1.Controls.Add(cancel);

                            }
                            break;
                        case "DISABLED":

                            // DISABLED is edited with a checkbox, not a text box, so it matches
                            // the "Y"/"" values written on save.
                            var checkHolder = e.Row.FindControl(field);
                            if (checkHolder != null && checkHolder is PlaceHolder)
                            {
                                GetCheckBox(e, field);
                            }
                            else
                            {
                                var checkLabel = e.Row.FindControl(field);
                                if (checkLabel != null && checkLabel is Label)
                                {
                                    ((Label)checkLabel).Text = GetText(e, field);
                                }
                            }

                            break;
                        default:

                            //Edit Control
                            var control = e.Row.FindControl(field);
                            if (control != null && control is PlaceHolder)
                            {
                                GetTextBox(e, field);
                            }
                            else
                            {
                                //Normal Control
                                var lbl = e.Row.FindControl(field);
                                if (lbl != null && lbl is Label)
                                {
                                    ((Label)lbl).Text = GetText(e, field);
                                }
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a 100-wide string text box that starts with the current value. The SAVE branch of
        /// gvView_RowCommand looks it up as "txt_" plus the field and casts it to
        /// BaseCustomTextBox, so an override must keep that ID and type.
        /// </summary>
        protected virtual void GetTextBox(GridViewRowEventArgs e, string field)
        {
            var plh = (PlaceHolder)e.Row.FindControl(field);

            const int width = 100;
            const BaseCustomTextBox.TextBoxType type = BaseCustomTextBox.TextBoxType.String;

            var txt = new CustomTextBox { ID = "txt_" + field, InputType = type, Text = GetText(e, field), Width = width };

            plh.Controls.Add(txt);
        }
        /// <summary>
        /// The "chk_" prefix is the name the SAVE branch looks up inside the placeholder.
        /// </summary>
        private void GetCheckBox(GridViewRowEventArgs e, string field)
        {
            var plh = (PlaceHolder)e.Row.FindControl(field);

            var chk = new CheckBox { ID = "chk_" + field, Checked = GetChecked(e, field) };

            plh.Controls.Add(chk);
        }

        #endregion

        #region Utility

        /// <summary>
        /// Removes every "$" and keeps only the part after the first dot, trimmed. "$A.B" gives
        /// "B", and "A.B.C" also gives "B".
        /// </summary>
        private static string StripField(string field)
        {
            field = field.Replace("$", "");
            return field.Contains(".") ? Extensions.ToTrim(field.Split('.')[1]) : field;
        }

        /// <summary>
        /// Returns the field name carried by a template column's GvBaseTemplate item template. Any
        /// other column gives an empty string.
        /// </summary>
        protected string GetField(object column)
        {
            var field = string.Empty;
            if (column is TemplateField)
            {
                if (((TemplateField)column).ItemTemplate is GvBaseTemplate)
                {
                    field = (((TemplateField)column).ItemTemplate as GvBaseTemplate).FieldName;
                }
            }
            else if (column is DataColumn)
            {
                field = ((DataColumn)column).ColumnName;
            }
            return field;
        }
        /// <summary>
        /// DateTime values are shown as dd/MM/yyyy; all other values are turned into text by
        /// Extensions.ToTrim.
        /// </summary>
        protected string GetText(GridViewRowEventArgs e, string field) {
            if (((DataRowView)e.Row.DataItem).Row[field] == null) { return string.Empty; }
            return ((DataRowView)e.Row.DataItem).Row[field] is DateTime ? Extensions.ToDateTime(((DataRowView)e.Row.DataItem).Row[field]).ToString("dd/MM/yyyy") :
                Extensions.ToTrim(((DataRowView)e.Row.DataItem).Row[field]);
        }
        /// <summary>
        /// "N" or an empty value means false, and "Y" or "T" means true. Any other value is passed
        /// to Extensions.ToBoolean.
        /// </summary>
        protected bool GetChecked(GridViewRowEventArgs e, string field)
        {
            if (((DataRowView)e.Row.DataItem).Row[field] == null) { return false; }
            var value= Extensions.ToTrim(((DataRowView)e.Row.DataItem).Row[field]);
            if (value== "N" || string.IsNullOrEmpty(value)) { return false; }
            if (value == "Y" || value == "T") { return true; }

            return Extensions.ToBoolean(((DataRowView)e.Row.DataItem).Row[field]);
        }
        #endregion

    }
}
