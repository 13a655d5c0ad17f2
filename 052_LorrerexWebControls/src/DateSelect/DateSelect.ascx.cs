/*
 * A user control that holds a list of dated time slots and shows them as rows in a grid. The slots
 * come either from the parent through DateSelectInitializeItm or from a date range, a time range
 * and weekday checkboxes. Everything it keeps, including the item list, the Layout table
 * describing extra columns, the range bounds and the mode flags, lives in ViewState so it survives
 * postbacks. BindData converts the items to a table, rebuilds the grid columns and header scripts
 * through InitControls, and binds, which fires gvData_RowDataBound to build each row's inputs.
 * GetValues reads the rows back into items, and the Insert command relies on it to keep edits
 * before appending a blank row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls.GridViewTemplate;

namespace Lorrerex.Web.Controls.DateSelect
{
    /// <summary>
    /// Date selection javascript calendar control
    /// </summary>
    public class DateSelect : UserControl
    {
        /// <summary>
        /// Number of leading fixed columns; gvData_RowDataBound skips extra-field handling when the
        /// grid has no more columns than this.
        /// </summary>
        private const int StaticColumnIndex = 5;

        #region uiElements

        /// <summary>
        /// Wrapper around the range date pickers; HideDate sets its display style.
        /// </summary>
        protected HtmlGenericControl DatePicker;
        protected Label lblDateRange;
        protected UiDatePicker uiStartDate;
        protected UiDatePicker uiEndDate;
        /// <summary>
        /// Wrapper around the range time boxes; HideTime sets its display style.
        /// </summary>
        protected HtmlGenericControl TimePicker;
        protected Label lblTimeRange;
        protected CustomTextBox txtStartTime;
        protected CustomTextBox txtEndTime;
        /// <summary>
        /// Holds the weekday checkboxes; Page_Load hides it in read-only mode.
        /// </summary>
        protected HtmlGenericControl dvSelection;
        protected Label lblRecurring;
        protected CheckBox chkMon;
        protected CheckBox chkTue;
        protected CheckBox chkWed;
        protected CheckBox chkThu;
        protected CheckBox chkFri;
        protected CheckBox chkSat;
        protected CheckBox chkSun;
        protected Button btnGenerate;
        /// <summary>
        /// Grid that shows the items; InitControls clears and rebuilds its columns on every
        /// BindData.
        /// </summary>
        protected GridView gvData;
        /// <summary>
        /// Column source: InitControls copies each of its columns into gvData ahead of the Layout
        /// columns, and the first copied column is the one hidden in read-only mode.
        /// </summary>
        protected GridView tempGV;

        #endregion

        #region Properties

        /// <summary>
        /// Temporary layout information store in view state
        /// </summary>
        public DataTable Layout
        {
            // Each row describes one extra column through FIELD_NAME, DISPLAY_NAME, EDITABLE,
            // WIDTH and an optional VALUE that holds a List<DateSelectFieldItem> of options. The
            // getter returns null until the parent assigns a table, and every reader in this
            // control checks for that.
            get
            {
                if (ViewState["LayoutInfo"] == null)
                {
                    return null;
                }

                return (DataTable)ViewState["LayoutInfo"];
            }
            set { ViewState["LayoutInfo"] = value; }
        }

        /// <summary>
        /// Date Selected Items Used for initialization
        /// </summary>
        public List<DateSelectItem> DateSelectInitializeItm
        {
            // A missing entry is replaced by a new empty list that is stored in ViewState, so
            // callers can Add to the result directly, as gvData_RowCommand does.
            get
            {
                if (ViewState["DateSelectInitializeItems"] == null)
                {
                    ViewState["DateSelectInitializeItems"] = new List<DateSelectItem>();
                }

                return (List<DateSelectItem>)ViewState["DateSelectInitializeItems"];
            }
            set { ViewState["DateSelectInitializeItems"] = value; }
        }

        /// <summary>
        /// Get / Set start date
        /// </summary>
        public DateTime? StartDate
        {
            // Reads only ViewState, so it reflects the last assignment (from the parent or
            // btnGenerate_Click), not whatever the user has typed into uiStartDate since.
            get
            {
                return ViewState["StartDateText"] == null
                           ? (DateTime?)null
                           : (DateTime?)ViewState["StartDateText"];
            }
            // Keeps the picker in step with the stored value; a null clears the picker's text
            // instead of setting a date.
            set
            {
                ViewState["StartDateText"] = value;

                if (value != null)
                    uiStartDate.CalendarDate = value.Value;
                else
                    uiStartDate.Text = "";

            }
        }

        /// <summary>
        /// Get / Set end date
        /// </summary>
        public DateTime? EndDate
        {
            get
            {
                return ViewState["EndDateText"] == null
                           ? (DateTime?)null
                           : (DateTime?)ViewState["EndDateText"];
            }
            // Mirrors StartDate: it stores the value and pushes it to uiEndDate, clearing the
            // picker's text on null.
            set
            {
                ViewState["EndDateText"] = value;

                if (value != null)
                {
                    uiEndDate.CalendarDate = value.Value;
                }
                else
                {
                    uiEndDate.Text = "";

                }
            }
        }

        /// <summary>
        /// Get / Set start time
        /// </summary>
        public TimeSpan? StartTime
        {
            get
            {
                return ViewState["StartTimeText"] == null
                           ? (TimeSpan?)null
                           : (TimeSpan?)ViewState["StartTimeText"];
            }
            // The text box receives TimeSpan's default string form, e.g. nine-thirty appears as
            // "09:30:00", while BindData writes grid cells as "hh:mm".
            set
            {
                ViewState["StartTimeText"] = value;
                txtStartTime.Text = value == null ? "" : value.ToString();
            }
        }

        /// <summary>
        /// Get / Set end time
        /// </summary>
        public TimeSpan? EndTime
        {
            get
            {
                return ViewState["EndTimeText"] == null
                           ? (TimeSpan?)null
                           : (TimeSpan?)ViewState["EndTimeText"];
            }
            // Same pattern as StartTime: ViewState and the range text box are updated together.
            set
            {
                ViewState["EndTimeText"] = value;
                txtEndTime.Text = value == null ? "" : value.ToString();
            }
        }

        /// <summary>
        /// Get / Set hour
        /// </summary>
        public double? Hour
        {
            get
            {
                return ViewState["HourText"] == null
                           ? (double?)null
                           : (double?)ViewState["HourText"];
            }
            // A non-null value is stored as given. A null asks for the span between StartTime and
            // EndTime in hours, e.g. 09:00 to 17:30 gives 8.5. If either time is missing, the
            // stored hour is left unchanged rather than cleared. The hour is not recalculated when
            // the times change later.
            set
            {
                if (value != null)
                    ViewState["HourText"] = value;
                else if (EndTime != null && StartTime != null)
                    ViewState["HourText"] = (EndTime.Value.Subtract(StartTime.Value)).TotalHours;
            }
        }

        /// <summary>
        /// Hide Date control
        /// </summary>
        public bool HideDate
        {
            // Lazily stores false, so a control that never set the flag shows the date pickers.
            get
            {
                if (ViewState["hfDate"] == null)
                {
                    ViewState["hfDate"] = false;
                }
                return (bool)ViewState["hfDate"];
            }
            // Writes both the flag and the inline style; btnGenerate_Click reads the flag, and the
            // style controls rendering.
            set
            {
                ViewState["hfDate"] = value;
                DatePicker.Style.Add("display", value ? "none" : "");
            }
        }
        
        /// <summary>
        /// Hide time control
        /// </summary>
        public bool HideTime
        {
            get
            {
                if (ViewState["hfTime"] == null)
                {
                    ViewState["hfTime"] = false;
                }
                return (bool)ViewState["hfTime"];
            }
            // Same pattern as HideDate, applied to the time pickers.
            set
            {
                ViewState["hfTime"] = value;
                TimePicker.Style.Add("display", value ? "none" : "");
            }
        }

        /// <summary>
        /// Get values in grid view method
        /// </summary>
        public List<DateSelectItem> GetValues
        {
            // Builds items from the rendered rows, so it needs the row controls to exist for this
            // request, as they do in a postback event handler. A row is taken when its chkID box
            // is ticked or SkipChecked is on. Its times are parsed first so that rows whose start
            // is later than their end can be dropped.
            get
            {
                var dateSelectItems = new List<DateSelectItem>(); 

                foreach (GridViewRow row in gvData.Rows)
                {
                    var itemFieldItem = new List<DateSelectFieldItem>();
                    var guids = (CheckBox)row.FindControl("chkID");
                    var hfId = (HiddenField) row.FindControl("hidID");
                    var txtDate = (UiDatePicker) row.FindControl("uiDate");
                    var txtStart = (CustomTextBox) row.FindControl("CustomTextBox1");
                    var txtEnd = (CustomTextBox) row.FindControl("CustomTextBox2");
                    var txtHour = (CustomTextBox) row.FindControl("CustomTextBox3");

                    // guids is null when a row has no chkID control; such a row is read only when
                    // SkipChecked is on.
                    if ((guids != null && guids.Checked) || SkipChecked)
                    {
                        TimeSpan dtStart = txtStart.Text.ToTime();
                        TimeSpan dtEnd = txtEnd.Text.ToTime();

                        // Skips a row whose start is after its end; later rows are still read.
                        if (dtStart > dtEnd) continue;

                        // Id comes from the hidden field, not the checkbox. Hour uses a nullable
                        // conversion, unlike the other fields.
                        var item = new DateSelectItem
                        {
                            Id = hfId.Value.ToInt(),
                            Date = txtDate.Text.ToDateTime(),
                            StartTime = txtStart.Text.ToTime(),
                            EndTime = txtEnd.Text.ToTime(),
                            Hour = txtHour.Text.ToDoubleNull()
                        };

                        //populate other columns
                        if (Layout != null)
                        {
                            // Adds one field item per Layout row, named by FIELD_NAME. The control
                            // looked up must match the one InitControls and GetControls created
                            // for that column.
                            foreach (DataRow tmpl in Layout.Rows)
                            {
                                var displayName = tmpl["FIELD_NAME"].ToTrim();
                                var isEditable = tmpl["EDITABLE"].ToTrim();

                                // In read-only mode InitControls gives every Layout column a label
                                // template, and the label is found here by the bare field name.
                                if (IsReadOnly)
                                {
                                    var lbl = (Label) row.FindControl(displayName);

                                    itemFieldItem.Add(new DateSelectFieldItem
                                    {
                                        Value = lbl.Text.Trim(),
                                        FieldName = displayName
                                    });
                                }
                                else
                                {
                                    // Any EDITABLE value beginning with txt, such as txt_numeric,
                                    // is read from the box that GetControls names "txt_" plus the
                                    // field.
                                    if (isEditable.StartsWith("txt"))
                                    {
                                        var txt = (CustomTextBox) row.FindControl("txt_" + displayName);
                                        itemFieldItem.Add(new DateSelectFieldItem
                                        {
                                            Value = txt.Text.Trim(),
                                            FieldName = displayName
                                        });
                                    }
                                    else if (isEditable == "ddl")
                                    {
                                        // GetControls turns a ddl column that has no option list
                                        // into a text box. When no drop-down exists, the value is
                                        // therefore read from the txt_ box. A drop-down yields the
                                        // option's value, not its display text.
                                        var ddl = (DropDownList) row.FindControl("ddl_" + displayName);
                                        var ddlTxt = ddl == null ? (CustomTextBox) row.FindControl("txt_" + displayName) : null;
                                        itemFieldItem.Add(new DateSelectFieldItem
                                        {
                                            Value = ddl != null ? ddl.SelectedValue : ddlTxt.Text.Trim(),
                                            FieldName = displayName
                                        });

                                    }
                                    else if (isEditable == "date")
                                    {
                                        // The date picker ID has no separator after "date",
                                        // matching GetControls. The stored value is CalendarDate
                                        // in DateTime's default string form.
                                        var dt = (UiDatePicker) row.FindControl("date" + displayName);
                                        itemFieldItem.Add(new DateSelectFieldItem
                                        {
                                            Value = dt.CalendarDate.ToString(),
                                            FieldName = displayName
                                        });
                                    }

                                }
                            }
                        }

                        item.FieldItem = itemFieldItem;
                        dateSelectItems.Add(item);
                    }
                }

                return dateSelectItems;
            }
        }

        /// <summary>
        /// Readonly mode
        /// </summary>
        public bool IsReadOnly
        {
            // Should be set before the first BindData. It drives Page_Load, the column templates
            // in InitControls, each row's layout in gvData_RowDataBound, and which controls
            // GetValues reads.
            get
            {
                if (ViewState["IsReadOnly"] == null)
                {
                    ViewState["IsReadOnly"] = false;
                }

                return (bool)ViewState["IsReadOnly"];
            }
            set { ViewState["IsReadOnly"] = value; }
        }
        /// <summary>
        /// Skip check property during the retrieval of each checked values
        /// </summary>
        public bool SkipChecked
        {
            // When true, GetValues returns every row whatever the state of its chkID checkbox.
            get
            {
                if (ViewState["SkipChecked"] == null)
                {
                    ViewState["SkipChecked"] = false;
                }

                return (bool)ViewState["SkipChecked"];
            }
            set { ViewState["SkipChecked"] = value; }
        }
        #endregion
       
        #region Events

        /// <summary>
        /// On Initialization
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
        }

        /// <summary>
        /// On Page Load
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The mode is applied here only on the first request, so changing IsReadOnly on a
            // postback does not reach the button or the weekday panel through this handler.
            if (!IsPostBack)
            {
                if (IsReadOnly)
                {
                    btnGenerate.Visible = false;
                    dvSelection.Attributes.Add("style", "display:none");
                }
                else
                {
                    btnGenerate.Visible = true;
                    dvSelection.Attributes.Add("style", "display:");
                }
            }
        }

        /// <summary>
        /// Runs for each row bound by BindData. A data row shows either the editable controls or
        /// the labels for the fixed fields, depending on IsReadOnly. Then each Layout column beyond
        /// the fixed ones is filled: a placeholder gets its input from GetControls, and a label
        /// gets display text from GetText.
        /// </summary>
        protected void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                var dtDate = (UiDatePicker)e.Row.FindControl("uiDate");
                var txtStart = (CustomTextBox)e.Row.FindControl("CustomTextBox1");
                var txtEnd = (CustomTextBox)e.Row.FindControl("CustomTextBox2");
                var txtHour = (CustomTextBox)e.Row.FindControl("CustomTextBox3");
                var lblEnd = (Label)e.Row.FindControl("lblEndTime");
                var lblStart = (Label)e.Row.FindControl("lblStartTime");
                var lblHour = (Label)e.Row.FindControl("lblHour");
                var lblDate = (Label)e.Row.FindControl("lblDate");

                if (IsReadOnly)
                {
                    dtDate.Visible = false;
                    txtStart.Visible = false;
                    txtEnd.Visible = false;
                    txtHour.Visible = false;

                    lblEnd.Visible = true;
                    lblStart.Visible = true;
                    lblHour.Visible = true;
                    lblDate.Visible = true;
                }
                else
                {
                    dtDate.Visible = true;
                    txtStart.Visible = true;
                    txtEnd.Visible = true;
                    txtHour.Visible = true;

                    lblEnd.Visible = false;
                    lblStart.Visible = false;
                    lblHour.Visible = false;
                    lblDate.Visible = false;
                }
                
                if (gvData.Columns.Count <= StaticColumnIndex)
                    return;

                // Layout columns are taken to start at index 6, one past StaticColumnIndex.
                int index = 5 + 1; // header title index
                
                for (int i = index; i < gvData.Columns.Count; i++)
                {
                    DataControlField field = gvData.Columns[i];
                    // The column's field name serves as the control ID to look up in this row.
                    string fieldName = GetField(field);

                    var ctrl = e.Row.FindControl(fieldName);
                    if (ctrl != null && ctrl is PlaceHolder)
                    {
                        GetControls(e, fieldName);
                    }
                    else
                    {
                        Label lbl = (Label) e.Row.FindControl(fieldName);

                        // A missing label ends handling of the whole row, so any later Layout
                        // columns in that row are left as bound.
                        if (lbl == null) return;

                        lbl.Text = GetText(e, fieldName);
                    }
                }
            }
        }

        /// <summary>
        /// gridview command event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void gvData_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            // Adding a row round-trips through the stored list: current grid values replace the
            // list only when at least one row was read, a blank item is appended, and
            // BindData(true) opens that last row for editing.
            if (e.CommandName == "Insert")
            {
                //get values from gridview before call Binddata function
                List<DateSelectItem> values = GetValues;
                
                //if there has value to bind
                if (values.Count > 0)
                    DateSelectInitializeItm = values;

                //new row
                var newrow = new DateSelectItem();
                // When no row was read back, the blank item is appended to the previously stored
                // list, which the getter creates if it is absent.
                DateSelectInitializeItm.Add(newrow);

                //bind
                BindData(true);
            }
        }

        /// <summary>
        /// Creates one item per ticked weekday in the range and replaces the stored list with them,
        /// which discards any rows already in the grid.
        /// </summary>
        protected void btnGenerate_Click(object sender, EventArgs e)
        {
            var list = new List<DateSelectItem>();

            // When both the date and time sections are hidden the range cannot be typed in, so the
            // bounds already stored in ViewState, e.g. assigned by the parent, are used instead.
            if (!(HideDate && HideTime))
            {
                StartDate = uiStartDate.Text.ToDateTime();
                EndDate = uiEndDate.Text.ToDateTime();

                StartTime = txtStartTime.Text.ToTime();
                EndTime = txtEndTime.Text.ToTime();
            }

            //Date is not selected
            if (StartDate == DateTime.MinValue || EndDate == DateTime.MinValue)
            {
                return;
            }

            //Time is not selected
            if (StartTime == TimeSpan.Zero || EndTime == TimeSpan.Zero)
            {
                // A start or end time of 00:00 equals TimeSpan.Zero, so a slot beginning at
                // midnight also stops generation here.
                return;
            }

            // Every failed check returns without touching DateSelectInitializeItm or the grid.
            if (StartDate > EndDate)
            {
                return;
            }

            if (StartTime > EndTime)
            {
                return;
            }

            // Walks the range one day at a time, both ends included. For example, a seven-day
            // range starting on a Monday with only Mon and Wed ticked yields two items. Each item
            // takes the stored Hour, which is not recomputed from the times just read.
            for (DateTime date = StartDate.Value; date <= EndDate; date = date.AddDays(1))
            {
                switch (date.DayOfWeek)
                {
                    case DayOfWeek.Monday:
                        if (chkMon.Checked)
                        {
                            list.Add(new DateSelectItem
                            {
                                Date = date,
                                StartTime = StartTime,
                                EndTime = EndTime,
                                Hour = Hour
                            });
                        }
                        break;
                    case DayOfWeek.Tuesday:
                        if (chkTue.Checked)
                        {
                            list.Add(new DateSelectItem
                            {
                                Date = date,
                                StartTime = StartTime,
                                EndTime = EndTime,
                                Hour = Hour
                            });
                        }
                        break;
                    case DayOfWeek.Wednesday:
                        if (chkWed.Checked)
                        {
                            list.Add(new DateSelectItem
                            {
                                Date = date,
                                StartTime = StartTime,
                                EndTime = EndTime,
                                Hour = Hour
                            });
                        }
                        break;
                    case DayOfWeek.Thursday:
                        if (chkThu.Checked)
                        {
                            list.Add(new DateSelectItem
                            {
                                Date = date,
                                StartTime = StartTime,
                                EndTime = EndTime,
                                Hour = Hour
                            });
                        }
                        break;
                    case DayOfWeek.Friday:
                        if (chkFri.Checked)
                        {
                            list.Add(new DateSelectItem
                            {
                                Date = date,
                                StartTime = StartTime,
                                EndTime = EndTime,
                                Hour = Hour
                            });
                        }
                        break;
                    case DayOfWeek.Saturday:
                        if (chkSat.Checked)
                        {
                            list.Add(new DateSelectItem
                            {
                                Date = date,
                                StartTime = StartTime,
                                EndTime = EndTime,
                                Hour = Hour
                            });
                        }
                        break;
                    case DayOfWeek.Sunday:
                        if (chkSun.Checked)
                        {
                            list.Add(new DateSelectItem
                            {
                                Date = date,
                                StartTime = StartTime,
                                EndTime = EndTime,
                                Hour = Hour
                            });
                        }
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            // Assigned even when no day matched, so an empty result clears the grid on BindData.
            DateSelectInitializeItm = list;
            BindData();
        }

        /// <summary>
        /// Prepare data template for control type
        /// </summary>
        /// <param name="e"></param>
        /// <param name="field"></param>
        private void GetControls(GridViewRowEventArgs e, string field)
        {
            // The placeholder comes from the column's template; gvData_RowDataBound calls this
            // method only after finding one.
            var ph = (PlaceHolder)e.Row.FindControl(field);

            var editable = "";
            int width = 100;
            BaseCustomTextBox.TextBoxType inputType = BaseCustomTextBox.TextBoxType.None;
            object value = null; 
            
            // Takes the type, width and option list from the Layout row whose FIELD_NAME equals
            // the field. Quotes are doubled so the name fits inside the RowFilter string literal.
            // Without a match the defaults stay: an empty type, width 100 and no input mask.
            if (Layout != null && Layout.Rows.Count > 0)
            {
                var dv = new DataView(Layout) {RowFilter = "FIELD_NAME='" + (field ?? "").Replace("'", "''") + "'"};
                if (dv.Count > 0)
                {
                    if (dv[0]["VALUE"] != null && dv[0]["VALUE"] != DBNull.Value)
                    {
                        value = dv[0]["VALUE"] as List<DateSelectFieldItem>;
                    }

                    editable = dv[0]["EDITABLE"].ToTrim();
                    width = dv[0]["WIDTH"].ToInt();

                    // The input type is chosen by suffix: e.g. EDITABLE "txt_currency" gives
                    // Currency, while a plain "txt" keeps None.
                    if (editable.EndsWith("txt_time"))
                        inputType = BaseCustomTextBox.TextBoxType.Time;
                    else if (editable.EndsWith("txt_numeric"))
                        inputType = BaseCustomTextBox.TextBoxType.Numeric;
                    else if (editable.EndsWith("txt_alphanumeric"))
                        inputType = BaseCustomTextBox.TextBoxType.AlphaNumeric;
                    else if (editable.EndsWith("txt_currency"))
                        inputType = BaseCustomTextBox.TextBoxType.Currency;
                }
            }

            // A ddl column without a stored option list is rendered as a plain text box, and
            // GetValues falls back to that txt_ box.
            if (editable == "ddl")
            {
                if (value == null && string.IsNullOrEmpty(value as string))
                {
                    editable = "txt";
                }
            }

            if (editable.StartsWith("txt"))
            {
                // The txt_, ddl_ and date ID prefixes must stay as they are, because GetValues and
                // the header copy scripts find controls by them.
                var txt = new CustomTextBox
                              {
                                  ID = "txt_" + field,
                                  InputType = inputType,
                                  Text = GetText(e, field),
                                  Width = width
                              };

                ph.Controls.Add(txt);
            }
            else if (editable == "ddl")
            {
                var ddl = new DropDownList { ID = "ddl_" + field, Width = width };

                // A leading blank item lets the list show no choice. The current value is then
                // selected by matching display text, which GetText has already mapped from the
                // stored value.
                ddl.Items.Add("");
                if (value != null)
                {
                    foreach (DateSelectFieldItem item in (List<DateSelectFieldItem>)value)
                    {
                        ddl.Items.Add(new ListItem(item.Text, item.Value));
                    }
                }

                var tempval = (GetText(e, field));
                if (ddl.Items.FindByText(tempval) != null)
                {
                    ddl.Items.FindByText(tempval).Selected = true;
                }

                if (this.IsReadOnly)
                {
                    ddl.Enabled = false;
                }

                ph.Controls.Add(ddl);
            }

            else if (editable == "date")
            {
                // The date picker is filled from the row data when a value is stored.
                var date = new UiDatePicker
                               {
                                   ID = "date" + field,
                                   CssClass = "date" + field,
                                   Width = width
                               };

                // When GetText returns an empty string, the picker is left without a date.
                var dateText = GetText(e, field);
                if (!string.IsNullOrEmpty(dateText))
                    date.CalendarDate = dateText.ToDateTime();

                ph.Controls.Add(date);
            }
        }

        //headers
        protected string GetField(object column)
        {
            // Returns the template's FieldName for a TemplateField whose ItemTemplate is a
            // GvBaseTemplate, a DataColumn's ColumnName, and an empty string for anything else.
            var field = string.Empty;
            if (column is TemplateField)
            {
                if (((TemplateField) column).ItemTemplate is GvBaseTemplate)
                {
                    field = ((TemplateField) column).ItemTemplate != null
                                  ? (((TemplateField) column).ItemTemplate as GvBaseTemplate).FieldName
                                  : "";
                }
            }
            else if (column is DataColumn)
            {
                field = ((DataColumn) column).ColumnName;
            }
            return field;
        }

        protected string GetText(GridViewRowEventArgs e, string field)
        {
            // Reads the raw cell from the row's DataRowView by column name. A DateTime cell is
            // formatted dd/MM/yyyy; cells built by BindData are strings, because CreateDataTable
            // adds untyped string columns.
            if (((DataRowView)e.Row.DataItem).Row[field]==null)
                return string.Empty;

            if (((DataRowView) e.Row.DataItem).Row[field] is DateTime)
            {
                return ((DataRowView) e.Row.DataItem).Row[field].ToDateTime().ToString("dd/MM/yyyy");
            }
            
            object value=null;

            // The option list is looked up the same way as in GetControls, with quotes doubled
            // inside the filter.
            if (Layout != null && Layout.Rows.Count > 0)
            {
                var dv = new DataView(Layout) { RowFilter = "FIELD_NAME='" + (field ?? "").Replace("'", "''") + "'" };
                if (dv.Count > 0)
                {
                    if (dv[0]["VALUE"] != null && dv[0]["VALUE"] != DBNull.Value)
                    {
                        value = dv[0]["VALUE"] as List<DateSelectFieldItem>;
                    }
                }
            }

            // For columns with an option list, the stored value is replaced by its display text.
            // For example, a cell "2" with an option whose Value is "2" and Text is "Morning"
            // returns "Morning". Unmatched values come back trimmed, and if several options share
            // a value the last match wins.
            string templateValue = ((DataRowView)e.Row.DataItem).Row[field].ToTrim();
            
            if (value != null)
            {
                foreach (DateSelectFieldItem item in (List<DateSelectFieldItem>)value)
                {
                    if (templateValue.Equals(item.Value.Trim()))
                    {
                        templateValue = item.Text.Trim();
                    }
                }
            }
            
            return templateValue;
        }

        /// <summary>
        /// Initialize controls
        /// </summary>
        /// <param name="layout"> </param>
        private void InitControls(DataTable layout)
        {
            // The columns are rebuilt on every BindData. tempGV's columns are copied in first and
            // the Layout columns follow, which is the order gvData_RowDataBound's index assumes.
            gvData.Columns.Clear();

            // A single script block collects the copy functions plus a document-ready handler that
            // applies input masks to the header inputs. It is registered under a key built from
            // ClientID.
            var allJs = new StringBuilder();
            allJs.Append("<script type='text/javascript'> \n ");

            var allInit = new StringBuilder();
            allInit.Append("$(document).ready(function () { \n ");

            for (int i = 0; i < tempGV.Columns.Count; i++)
            {
                DataControlField field = tempGV.Columns[i];
                if (i == 0 && IsReadOnly)
                {
                    field.Visible = false;
                }

                gvData.Columns.Add(field);
            }

            //add in each field
            if (layout != null && layout.Rows.Count > 0)
            {
                foreach (DataRow col in layout.Rows)
                {
                    int width = col["WIDTH"].ToInt();
                    string header = col["DISPLAY_NAME"].ToTrim();
                    string field = col["FIELD_NAME"].ToTrim();
                    string editable = col["EDITABLE"].ToTrim();
                    object value = null;

                    if (col["VALUE"] != null && col["VALUE"] != DBNull.Value)
                    {
                        value = col["VALUE"] as List<DateSelectFieldItem>;
                    }

                    var templateField = new TemplateField { HeaderText = header };

                    templateField.ItemStyle.Width = width.ToInt();
                    templateField.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

                    // In read-only mode every type except ddl becomes lbl, and because the next
                    // test also requires edit mode, every read-only column gets a plain item
                    // template.
                    if (this.IsReadOnly)
                    {
                        if (editable == "ddl")
                        {
                            //do nothing
                        }
                        else
                        {
                            editable = "lbl";
                        }
                    }

                    // An editable column gets a placeholder that GetControls fills for each row.
                    // Its header gains a master input and a copy function that pushes the header's
                    // value to every matching control in the grid.
                    if (!this.IsReadOnly && (editable.StartsWith("txt") || editable == "ddl" || editable == "date"))
                    {
                        templateField.ItemTemplate = new GvPlaceHolderTemplate(field);

                        string strAllHeaders = "";
                        // The ClientID prefix gives each instance on a page its own header inputs
                        // and functions.
                        string typeName = this.ClientID + field + "_header";
                        string disableClass = (this.IsReadOnly ? "disabled=disabled" : "");

                        // Text columns, and ddl columns without options (which GetControls renders
                        // as text boxes), get a header text box and a button. The button calls the
                        // copy function, which asks for confirmation first.
                        if (editable.StartsWith("txt") || (editable == "ddl" && value == null))
                        {
                            string methodName = this.ClientID + field + "_CopyMethod";
                            string mainControlName = "txt_" + field;

                            strAllHeaders = header + "<br /><input type='text' " + disableClass + " name='" + typeName + "' id='" + typeName + "'><button type='button' " + disableClass + " onclick=\"return " +
                                                     methodName + "('" + typeName + "', '" +
                                                     mainControlName + "', '');\" style='width:40px;'>...</button>";

                            allJs.Append(GenerateTextboxCopyJs(methodName));

                            // The header mask follows the same EDITABLE suffix rule that
                            // GetControls uses for the row inputs.
                            if (editable.EndsWith("txt_time"))
                                allInit.Append("$('#" + typeName + "').inputmask('hh:mm', { showMaskOnFocus: false, showMaskOnHover: false });");
                            else if (editable.EndsWith("txt_numeric"))
                                allInit.Append("$('#" + typeName + "').inputmask('numeric', { radixPoint: '.', digits: 0, autoGroup: true, groupSeparator: ',', groupSize: 3,  allowMinus: true });");
                            else if (editable.EndsWith("txt_alphanumeric"))
                                allInit.Append("$('#" + typeName + "').inputmask('Regex', { regex: '[a-zA-Z0-9]+' });");
                            else if (editable.EndsWith("txt_currency"))
                                allInit.Append("$('#" + typeName + "').inputmask('numeric', { radixPoint: '.', digits: 2, autoGroup: true, groupSeparator: ',', groupSize: 3,  allowMinus: true, digitsOptional: false, placeholder: '0' });");
                        }
                        else if (editable == "ddl")
                        {
                            // A ddl column with options gets a header select listing the same
                            // options after a blank one. Changing the selection calls the copy
                            // function directly, and the button is rendered hidden.
                            string methodName = this.ClientID + field + "_CopyMethod";
                            string mainControlName = "ddl_" + field;

                            var strAllOptions = new StringBuilder();
                            strAllOptions.Append("<select " + disableClass + " onchange=\"" + methodName + "('" + typeName + "', '" +
                                                    mainControlName + "', '');\" name='" + typeName + "' id='" + typeName + "'>");

                            strAllOptions.Append("    <option value=''></option>    ");
                            if (value != null)
                            {
                                foreach (DateSelectFieldItem item in (List<DateSelectFieldItem>)value)
                                {
                                    strAllOptions.Append("    <option value='" + item.Value + "'>" + item.Text + "</option>    ");
                                }
                            }
                            strAllOptions.Append("</select>");

                            strAllHeaders = header + "<br />" + strAllOptions.ToString().Trim() +
                                            "<button type='button' style='display:none;' onclick=\"return " + methodName + "('" + typeName + "', '" + mainControlName + "', '');\" style='width:40px;'>...</button>";

                            allJs.Append(GenerateDropdownlistCopyJs(methodName));
                        }
                        else
                        {
                            strAllHeaders = header;
                        }

                        templateField.HeaderText = strAllHeaders;
                    }
                    else
                    {
                        // Read-only and non-editable columns show the bound text through
                        // GvItemTemplate.
                        templateField.ItemTemplate = new GvItemTemplate(field, false);
                    }

                    gvData.Columns.Add(templateField);
                }
            }

            allInit.Append("}); "); // doc ready
            allJs.Append(allInit.ToString());
            allJs.Append("</script>");

            this.Page.RegisterStartupScript(this.ClientID + "DateGenerateHeaderScript", allJs.ToString().Trim());
        }

        /// <summary>
        /// Builds the text copy function. After a confirm prompt, with a default message when the
        /// one passed is empty, it sets the value of every element inside the grid whose id
        /// contains the given name, e.g. each txt_ box of the column. Matching is by substring, so
        /// a name contained in another field's name matches that field too.
        /// </summary>
        private string GenerateTextboxCopyJs(string methodName)
        {
            var allJs = new StringBuilder();
            allJs.Append("function " + methodName + "(mainCtrlId, childControlName, confirmMessage) { \n ");
            allJs.Append("     if(confirmMessage == '') { confirmMessage = 'Do you want to copy to all the controls?'; } \n ");
            allJs.Append("     var answer = confirm(confirmMessage); \n ");
            allJs.Append("     var mainObj = '" + this.gvData.ClientID + "'; \n ");
            allJs.Append("     if (answer) { \n ");
            allJs.Append("         var mainControl = document.getElementById(mainCtrlId); \n ");
            allJs.Append("         if (document.getElementById(mainObj) == null) { return false; } \n ");
            allJs.Append("         var elm = document.getElementById(mainObj).getElementsByTagName('*'); \n ");
            allJs.Append("         for (var i = 0, maxI = elm.length; i < maxI; ++i) { \n ");
            allJs.Append("            var element = elm[i]; \n ");
            allJs.Append("            var Type = element.type; \n ");
            allJs.Append("            var Id = element.id; \n ");
            allJs.Append("            if (Id.indexOf(childControlName) != -1) { \n ");
            allJs.Append("                element.value = mainControl.value; \n ");
            allJs.Append("                element.focus(); \n ");
            allJs.Append("            } \n ");
            allJs.Append("         } \n ");
            allJs.Append("     } \n ");
            allJs.Append("     return false; \n ");
            allJs.Append("} \n ");
            return allJs.ToString().Trim();
        }

        /// <summary>
        /// Works like the text version, but reads the header select's chosen option through jQuery
        /// and applies it with .val() to each matching element.
        /// </summary>
        private string GenerateDropdownlistCopyJs(string methodName)
        {
            var allJs = new StringBuilder();
            allJs.Append("function " + methodName + "(mainCtrlId, childControlName, confirmMessage) { \n ");
            allJs.Append("     if(confirmMessage == '') { confirmMessage = 'Do you want to copy to all the controls?'; } \n ");
            allJs.Append("     var answer = confirm(confirmMessage); \n ");
            allJs.Append("     var mainObj = '" + this.gvData.ClientID + "'; \n ");
            allJs.Append("     if (answer) { \n ");
            allJs.Append("         var mainControlValue = $('#' + mainCtrlId + ' option:selected').val(); \n ");
            allJs.Append("         if (document.getElementById(mainObj) == null) { return false; } \n ");
            allJs.Append("         var elm = document.getElementById(mainObj).getElementsByTagName('*'); \n ");
            allJs.Append("         for (var i = 0, maxI = elm.length; i < maxI; ++i) { \n ");
            allJs.Append("            var element = elm[i]; \n ");
            allJs.Append("            var Type = element.type; \n ");
            allJs.Append("            var Name = element.name; var ddlId = element.id; \n ");
            allJs.Append("            if (ddlId.indexOf(childControlName) != -1) { \n ");
            allJs.Append("                $('#' + ddlId).val(mainControlValue); \n ");
            allJs.Append("                element.focus(); \n ");
            allJs.Append("            } \n ");
            allJs.Append("         } \n ");
            allJs.Append("     } \n ");
            allJs.Append("     return false; \n ");
            allJs.Append("} \n ");
            return allJs.ToString().Trim();
        }

        /// <summary>
        /// Builds an all-string table with six fixed columns, then one column per Layout
        /// FIELD_NAME. Names already present are skipped, so a Layout field named DATE reuses the
        /// fixed column.
        /// </summary>
        private DataTable CreateDataTable()
        {
            var dtOri = new DataTable();

            dtOri.Columns.Add("ID");
            dtOri.Columns.Add("DATE");
            dtOri.Columns.Add("DAY");
            dtOri.Columns.Add("STARTTIME");
            dtOri.Columns.Add("ENDTIME");
            dtOri.Columns.Add("HOUR");

            //colum of other layouts
            if (Layout != null)
            {
                foreach (DataRow col in Layout.Rows)
                {
                    var displayName = col["FIELD_NAME"].ToTrim();
                    if (!dtOri.Columns.Contains(displayName))
                        dtOri.Columns.Add(displayName);
                }
            }
            
            return dtOri;
        }
        /// <summary>
        /// Main method of date selection control
        /// If data is to be populated from outside parent
        /// Please do call the method
        /// </summary>
        /// <param name="isNew">
        /// if is set to new, the latest row will be put into edit mode
        /// </param>
        public void BindData(bool isNew = false)
        {
            // The table is built from the current Layout, so Layout must be set before this call
            // for the extra columns to exist.
            var convertedDt = CreateDataTable();
            if (this.DateSelectInitializeItm == null)
            {
                return;
            }

            //intialize controls
            InitControls(Layout);

            //convert string selected items into date table

            foreach (DateSelectItem item in DateSelectInitializeItm)
            {
                // Each item becomes one row: DATE as dd/MM/yyyy, DAY as the first three letters of
                // the weekday name (Monday gives Mon), times as hh:mm (e.g. 09:05), and empty text
                // or null for missing values.
                var dr = convertedDt.NewRow();
                
                dr["ID"] = item.Id;
                dr["DATE"] = item.Date == null ? null : item.Date.Value.ToString("dd/MM/yyyy");
                dr["DAY"] = item.Date == null ? null : item.Date.Value.DayOfWeek.ToString().Substring(0,3);
                dr["STARTTIME"] = item.StartTime == null ? string.Empty : item.StartTime.Value.ToString("hh\\:mm");
                dr["ENDTIME"] = item.EndTime == null ? string.Empty : item.EndTime.Value.ToString("hh\\:mm"); ;
                dr["HOUR"] = item.Hour;
                
                //populate other columns
                if (item.FieldItem != null && Layout != null)
                {
                    // Only fields named in Layout are copied; the first FieldItem with a given
                    // name wins and any others are ignored.
                    foreach (DataRow tmpl in Layout.Rows)
                    {
                        var displayName = tmpl["FIELD_NAME"].ToTrim();
                        var value = item.FieldItem.Where(fieldItem => fieldItem.FieldName == displayName).Select(fieldItem => fieldItem.Value);

                        if (value.Any())
                            dr[displayName] = value.First();
                    }
                }

                convertedDt.Rows.Add(dr);
            }

            // EditIndex points at the last row, e.g. four items give index 3. With no items it
            // becomes -1, which means no row is in edit mode.
            if(isNew)
                gvData.EditIndex = convertedDt.Rows.Count - 1;

            // Binding raises gvData_RowDataBound for each row, which builds the per-row inputs and
            // labels.
            gvData.DataSource = convertedDt;
            gvData.DataBind();
        }

        #endregion
    }
}
