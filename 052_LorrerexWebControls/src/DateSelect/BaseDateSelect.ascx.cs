/*
 * Renders a date-and-time scheduling grid. The user enters a date range, a time range and weekday
 * checkboxes, and the generate button turns each matching day into a DateSelectItem shown as one
 * gvData row. Extra per-row columns come from the Layout table, whose FIELD_NAME, DISPLAY_NAME,
 * WIDTH, EDITABLE and VALUE columns drive column creation in InitControls, editor creation in
 * gvData_RowDataBound and value read-back in GetValues. The row list, layout and flags are kept in
 * ViewState properties, so they survive postbacks. BindData rebuilds the columns first, then fills
 * a DataTable from DateSelectInitializeItm and binds it, and GetValues reads the edited rows back
 * into DateSelectItem objects.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.UI.WebControls;
using Lorrerex.Misc;
using Lorrerex.Web.Controls.GridViewTemplate;

namespace Lorrerex.Web.Controls.DateSelect
{
	public class BaseDateSelect : System.Web.UI.UserControl
	{
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl DatePicker;
		protected global::System.Web.UI.WebControls.Label lblDateRange;
		protected global::Lorrerex.Web.Controls.BaseUiDatePicker uiStartDate;
		protected global::Lorrerex.Web.Controls.BaseUiDatePicker uiEndDate;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl TimePicker;
		protected global::System.Web.UI.WebControls.Label lblTimeRange;
		protected global::Lorrerex.Web.Controls.BaseCustomTextBox txtStartTime;
		protected global::Lorrerex.Web.Controls.BaseCustomTextBox txtEndTime;
		protected global::System.Web.UI.HtmlControls.HtmlGenericControl dvSelection;
		protected global::System.Web.UI.WebControls.Label lblRecurring;
		protected global::System.Web.UI.WebControls.CheckBox chkMon;
		protected global::System.Web.UI.WebControls.CheckBox chkTue;
		protected global::System.Web.UI.WebControls.CheckBox chkWed;
		protected global::System.Web.UI.WebControls.CheckBox chkThu;
		protected global::System.Web.UI.WebControls.CheckBox chkFri;
		protected global::System.Web.UI.WebControls.CheckBox chkSat;
		protected global::System.Web.UI.WebControls.CheckBox chkSun;
		protected global::System.Web.UI.WebControls.Button btnGenerate;
		/// <summary>
		/// Grid the user edits. Its columns are rebuilt on every BindData call, and its rows are
		/// what GetValues reads.
		/// </summary>
		protected global::System.Web.UI.WebControls.GridView gvData;
		/// <summary>
		/// Holds the fixed leading columns that InitControls copies into gvData, in order, ahead of
		/// the columns generated from Layout.
		/// </summary>
		protected global::System.Web.UI.WebControls.GridView tempGV;

		/// <summary>
		/// Index of the last fixed column. gvData_RowDataBound fills generated editors and labels
		/// only for columns from index 6 onward, so tempGV is expected to supply columns 0 to 5.
		/// </summary>
		private const int StaticColumnIndex = 5;

		/// <summary>
		/// To store the layout settings for GridView and the value for DropDownList
		/// </summary>
		public DataTable Layout
		{
			// Returns null until a layout is assigned. Every consumer in this class checks for
			// null and then treats the grid as having only the fixed columns.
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
		/// The getter never yields null: on first read it stores a new empty list in ViewState and
		/// returns that same instance. Callers that Add to the returned list, as gvData_RowCommand
		/// does, therefore change the stored list directly.
		/// </summary>
		public List<DateSelectItem> DateSelectInitializeItm
		{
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
		/// Stored in ViewState and mirrored into uiStartDate by the setter. btnGenerate_Click
		/// assigns it from the picker text and then reads it back for the date loop.
		/// </summary>
		public DateTime? StartDate
		{
			get
			{
				if (ViewState["StartDateText"] == null) return null;

				return (DateTime)ViewState["StartDateText"];
			}
			set
			{
				ViewState["StartDateText"] = value;

				// A null clears the picker text instead of setting a calendar date.
				if (value != null)
					uiStartDate.CalendarDate = (DateTime)value;
				else
					uiStartDate.Text = "";
			}
		}

		/// <summary>
		/// Same ViewState-and-picker pairing as StartDate, for the end of the inclusive date range.
		/// </summary>
		public DateTime? EndDate
		{
			get
			{
				if (ViewState["EndDateText"] == null) return null;

				return (DateTime)ViewState["EndDateText"];
			}
			set
			{
				ViewState["EndDateText"] = value;
				
				if (value != null)
				{
					uiEndDate.CalendarDate = (DateTime) value;
				} else
				{
					uiEndDate.Text = "";
				}
			}
		}

		/// <summary>
		/// The setter writes TimeSpan's default text into txtStartTime, so 9:30 appears as
		/// 09:30:00. A null clears the box.
		/// </summary>
		public TimeSpan? StartTime
		{
			get
			{
				if (ViewState["StartTimeText"] == null) return null;

				return (TimeSpan)ViewState["StartTimeText"];
			}
			set
			{
				ViewState["StartTimeText"] = value;

				txtStartTime.Text = value == null ? "" : value.ToString();
			}
		}

		/// <summary>
		/// Mirrors StartTime for the end of the daily time window.
		/// </summary>
		public TimeSpan? EndTime
		{
			get
			{
				if (ViewState["EndTimeText"] == null) return null;

				return (TimeSpan)ViewState["EndTimeText"];
			}
			set
			{
				ViewState["EndTimeText"] = value;
				txtEndTime.Text = value == null ? "" : value.ToString();
			}
		}

		/// <summary>
		/// Hours per generated row, capped at the span between StartTime and EndTime. Set both
		/// times before Hour, because the cap is worked out when Hour is assigned, not when it is
		/// read.
		/// </summary>
		public double? Hour
		{
			get
			{
				if (ViewState["HourText"] == null) return null;

				return (double)ViewState["HourText"];
			}
			set
			{
				if (value != null)
				{
					if (EndTime != null && StartTime != null)
					{
						// Example: StartTime 09:00 and EndTime 17:00 give calc 8, so assigning 10
						// stores 8 while assigning 6 stores 6.
						var calc = (((TimeSpan) EndTime) - ((TimeSpan) StartTime)).TotalHours;

						if (value > calc)
							ViewState["HourText"] = calc;
						else
							ViewState["HourText"] = value;
					}
					else
						ViewState["HourText"] = value;
				}
				else
				{
					// A null value stores the full span when both times exist. With either time
					// missing, the previously stored value is left unchanged and the getter keeps
					// returning it.
					if (EndTime != null && StartTime != null)
						ViewState["HourText"] = (((TimeSpan)EndTime) - ((TimeSpan)StartTime)).TotalHours;
				}
			}
		}

		/// <summary>
		/// Defaults to false. The setter hides DatePicker with display:none, and btnGenerate_Click
		/// skips reading the range inputs only when this and HideTime are both true.
		/// </summary>
		public bool HideDate
		{
			get
			{
				if (ViewState["hfDate"] == null)
				{
					ViewState["hfDate"] = false;
				}
				return (bool) ViewState["hfDate"];
			}
			set
			{
				ViewState["hfDate"] = value;
				DatePicker.Style.Add("display", value ? "none" : "");
			}
		}

		/// <summary>
		/// Same pattern as HideDate, applied to TimePicker.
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
			set
			{
				ViewState["hfTime"] = value;
				TimePicker.Style.Add("display", value ? "none" : "");
			}
		}

		/// <summary>
		/// Reads gvData back into a fresh list on each access. Control IDs here must match those
		/// created by GetControls (the txt_, ddl_ and date prefixes) and the fixed template
		/// controls chkID, hidID, uiDate and CustomTextBox1 to 3. A row is taken when its chkID box
		/// is ticked, or every row is taken when SkipChecked is true.
		/// </summary>
		public List<DateSelectItem> GetValues
		{
			get
			{
				var dateSelectItem = new List<DateSelectItem>();

				foreach (GridViewRow row in gvData.Rows)
				{
					var fieldItem = new List<DateSelectFieldItem>();
					var chk = (CheckBox)row.FindControl("chkID");
					var hf = (HiddenField)row.FindControl("hidID");
					var date = (BaseUiDatePicker)row.FindControl("uiDate");
					var stTime = (BaseCustomTextBox)row.FindControl("CustomTextBox1");
					var edTime = (BaseCustomTextBox)row.FindControl("CustomTextBox2");
					var hour = (BaseCustomTextBox)row.FindControl("CustomTextBox3");

					if ((chk != null && chk.Checked) || SkipChecked)
					{
						// A selected row whose start time is after its end time is left out of the
						// result; the rows after it are still read.
						if (stTime.Text.ToTime() > edTime.Text.ToTime())
						{
							continue;
						}

						var d = new DateSelectItem()
								{
									Id = hf.Value.ToInt(),
									Date = date.Text.ToDateTime(),
									StartTime = stTime.Text.ToTime(),
									EndTime = edTime.Text.ToTime(),
									Hour = hour.Text.ToDoubleNull()
								};

						// Extra fields are read in Layout order, one DateSelectFieldItem per
						// layout row, so FieldItem lines up with the generated columns.
						if (Layout != null)
						{
							foreach (DataRow layoutRow in Layout.Rows)
							{
								var fieldname = layoutRow["FIELD_NAME"].ToTrim();
								var editable = layoutRow["EDITABLE"].ToTrim();

								// In read-only mode InitControls gives every layout column a
								// GvItemTemplate, and this branch expects each row to hold a Label
								// whose ID is the field name.
								if (IsReadOnly)
								{
									var lb = (Label) row.FindControl(fieldname);

									fieldItem.Add(new DateSelectFieldItem() { Value = lb.Text.Trim(), FieldName = fieldname });
								}
								else
								{
									// A ddl whose VALUE is not a list was rendered as a textbox by
									// GetControls, so it is read from its txt_ control like the
									// text types.
									if (editable.StartsWith("txt") || (editable == "ddl" && !(layoutRow["VALUE"] is List<DateSelectFieldItem>)))
									{
										var txt = (BaseCustomTextBox)row.FindControl("txt_" + fieldname);

										fieldItem.Add(new DateSelectFieldItem() { Value = txt.Text.Trim(), FieldName = fieldname });
									}
									else if (editable == "ddl")
									{
										var ddl = (DropDownList)row.FindControl("ddl_" + fieldname);

										fieldItem.Add(new DateSelectFieldItem() { Value = ddl.SelectedValue, FieldName = fieldname });
									}
									else if (editable == "date")
									{
										var dt = (BaseUiDatePicker)row.FindControl("date" + fieldname);

										// Date fields are read from the picker's CalendarDate
										// rather than from its Text.
										fieldItem.Add(new DateSelectFieldItem() { Value = dt.CalendarDate.ToString(), FieldName = fieldname });
									}
								}
							}
						}

						d.FieldItem = fieldItem;

						dateSelectItem.Add(d);
					}
				}

				return dateSelectItem;
			}
		}

		/// <summary>
		/// Defaults to false. It is read by Page_Load on the first request and by InitControls and
		/// gvData_RowDataBound on every bind, so set it before the first BindData. It swaps editors
		/// for labels, hides the first fixed column and hides the generate controls.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				if (ViewState["IsReadOnly"] == null)
				{
					ViewState["IsReadOnly"] = false;
				}
				return (bool) ViewState["IsReadOnly"];
			}
			set { ViewState["IsReadOnly"] = value; }
		}

		/// <summary>
		/// To enable Skip Checked on GetValues
		/// </summary>
		public bool SkipChecked
		{
			// Defaults to false. When true, GetValues takes every row whether or not its checkbox
			// is ticked, including rows that have no chkID control.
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

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
		}
		/// <summary>
		/// Runs its work only on the first request. Afterwards the button's visibility and the
		/// selection area's style come back from their own view state, so changing IsReadOnly on a
		/// postback does not change them here.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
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
		/// Runs for each row during gvData.DataBind. For data rows it shows either the fixed
		/// editors or their label twins, depending on IsReadOnly. It then fills each layout column:
		/// a PlaceHolder cell gets an editor built by GetControls, and any other cell gets its
		/// Label text from GetText.
		/// </summary>
		protected void gvData_RowDataBound(object sender, GridViewRowEventArgs e)
		{
			if (e.Row.RowType == DataControlRowType.DataRow)
			{
			    var date = (BaseUiDatePicker)e.Row.FindControl("uiDate");
			    var stTime = (BaseCustomTextBox)e.Row.FindControl("CustomTextBox1");
			    var edTime = (BaseCustomTextBox)e.Row.FindControl("CustomTextBox2");
			    var hour = (BaseCustomTextBox)e.Row.FindControl("CustomTextBox3");
				var lblED = (Label)e.Row.FindControl("lblEndTime");
				var lblST = (Label)e.Row.FindControl("lblStartTime");
				var lblH = (Label)e.Row.FindControl("lblHour");
				var lblDt = (Label)e.Row.FindControl("lblDate");

				if (IsReadOnly)
				{
					date.Visible = false;
					stTime.Visible = false;
					edTime.Visible = false;
					hour.Visible = false;
					lblED.Visible = true;
					lblST.Visible = true;
					lblH.Visible = true;
					lblDt.Visible = true;
				}
				else
				{
					date.Visible = true;
					stTime.Visible = true;
					edTime.Visible = true;
					hour.Visible = true;
					lblED.Visible = false;
					lblST.Visible = false;
					lblH.Visible = false;
					lblDt.Visible = false;
				}

				// With no generated columns there is nothing more to fill.
				if (gvData.Columns.Count <= StaticColumnIndex) return;
				var staticColumnIndex = StaticColumnIndex + 1;

				for (var i = staticColumnIndex; i < gvData.Columns.Count; i++)
				{
					var col = gvData.Columns[i];
					// Control lookup uses the field name that GetField takes from the column's
					// template, so the template must have created a control with that ID in the
					// row.
					var field = GetField(col);

					var ctrl = e.Row.FindControl(field);

					if (ctrl is PlaceHolder)
					{
						GetControls(e, field);
					}
					else
					{
						var lblCtrl = (Label)e.Row.FindControl(field);
						// A missing label ends processing of the whole row, not just this column,
						// so any later columns stay unfilled.
						if (lblCtrl == null) return;
						lblCtrl.Text = GetText(e, field);
					}
				}
			}
		}

		/// <summary>
		/// The Insert command keeps the rows read by GetValues, appends a blank DateSelectItem and
		/// rebinds with the new last row in edit mode.
		/// </summary>
		protected void gvData_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			if (e.CommandName == "Insert")
			{
				// When GetValues returns nothing (for example, no rows ticked and SkipChecked
				// false), the stored list is kept as it was and the grid's edits are not saved
				// into it.
				var ctrl = GetValues;
				if (ctrl.Count > 0)
					DateSelectInitializeItm = ctrl;

				var newItem = new DateSelectItem();
				// Adding to the getter's result changes the list held in ViewState, so no
				// reassignment is needed.
				DateSelectInitializeItm.Add(newItem);

				BindData(isNew: true);
			}
		}

		/// <summary>
		/// Builds one DateSelectItem for each day from StartDate to EndDate whose weekday box is
		/// ticked, each with the shared times and Hour. It then replaces DateSelectInitializeItm
		/// with that list and rebinds, so earlier rows and their extra field values are dropped.
		/// </summary>
		protected void btnGenerate_Click(object sender, EventArgs e)
		{
			var newDateSelectList = new List<DateSelectItem>();

			// With both pickers hidden, the range comes from the StartDate, EndDate, StartTime and
			// EndTime values already held in ViewState, which must have been assigned beforehand.
			if (HideDate && HideTime)
			{
			}
			else
			{
				// Assigning through the properties stores the parsed values and also writes them
				// back into the pickers and time boxes.
				StartDate = uiStartDate.Text.ToDateTime();
				EndDate = uiEndDate.Text.ToDateTime();
				StartTime = txtStartTime.Text.ToTime();
				EndTime = txtEndTime.Text.ToTime();
			}

			// DateTime.MinValue and TimeSpan.Zero are treated as no input, so a start or end time
			// of exactly 00:00 also stops generation, with no message shown.
			if (StartDate == DateTime.MinValue || EndDate == DateTime.MinValue)
			{
				return;
			}

			if (StartTime == TimeSpan.Zero || EndTime == TimeSpan.Zero)
			{
				return;
			}

			// If start date is after end date, return
			if (StartDate > EndDate)
			{
				return;
			}

			// If start time is after end time, return
			if (StartTime > EndTime)
			{
				return;
			}

			// The loop includes EndDate. For a Monday-to-Sunday range with only Mon and Wed
			// ticked, it yields two items. Hour is the stored value, capped against the times in
			// place when it was assigned, not against the times just read.
			for (DateTime d = StartDate.Value; d <= EndDate; d = d.AddDays(1))
			{
				switch (d.DayOfWeek)
				{
					case DayOfWeek.Monday:
						if (chkMon.Checked)
						{
							newDateSelectList.Add(new DateSelectItem { Date = d, StartTime = StartTime, EndTime = EndTime, Hour = Hour});
						}

						break;
					case DayOfWeek.Tuesday:
						if (chkTue.Checked)
						{
							newDateSelectList.Add(new DateSelectItem { Date = d, StartTime = StartTime, EndTime = EndTime, Hour = Hour});
						}

						break;
					case DayOfWeek.Wednesday:
						if (chkWed.Checked)
						{
							newDateSelectList.Add(new DateSelectItem { Date = d, StartTime = StartTime, EndTime = EndTime, Hour = Hour});
						}

						break;
					case DayOfWeek.Thursday:
						if (chkThu.Checked)
						{
							newDateSelectList.Add(new DateSelectItem { Date = d, StartTime = StartTime, EndTime = EndTime, Hour = Hour});
						}

						break;
					case DayOfWeek.Friday:
						if (chkFri.Checked)
						{
							newDateSelectList.Add(new DateSelectItem { Date = d, StartTime = StartTime, EndTime = EndTime, Hour = Hour});
						}

						break;
					case DayOfWeek.Saturday:
						if (chkSat.Checked)
						{
							newDateSelectList.Add(new DateSelectItem { Date = d, StartTime = StartTime, EndTime = EndTime, Hour = Hour});
						}

						break;
					case DayOfWeek.Sunday:
						if (chkSun.Checked)
						{
							newDateSelectList.Add(new DateSelectItem { Date = d, StartTime = StartTime, EndTime = EndTime, Hour = Hour});
						}

						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}


			DateSelectInitializeItm = newDateSelectList;

			BindData();
		}

		/// <summary>
		/// Creates the editor for one layout column in a row's PlaceHolder, choosing the control
		/// from the field's Layout row. EDITABLE values starting with txt give a BaseCustomTextBox,
		/// ddl gives a DropDownList and date gives a date picker. No control is added when the
		/// field has no layout row or has another EDITABLE value.
		/// </summary>
		private void GetControls(GridViewRowEventArgs e, string field)
		{
			var ph = (PlaceHolder)e.Row.FindControl(field);
			var controlType = "";
			var width = 100;
			var textType = BaseCustomTextBox.TextBoxType.None;
			object dllData = null;

			if (Layout != null && Layout.Rows.Count > 0)
			{
				// Only the first Layout row for the field is used when FIELD_NAME repeats.
				var dv = new DataView(Layout) { RowFilter = "FIELD_NAME='" + field + "'" };

				if (dv.Count > 0)
				{
					if (dv[0]["VALUE"] != null && dv[0]["VALUE"] != DBNull.Value)
					{
						dllData = dv[0]["VALUE"] as List<DateSelectFieldItem>;
					}

					controlType = dv[0]["EDITABLE"].ToTrim();
					width = dv[0]["WIDTH"].ToInt();

					// The suffix picks the input type; for example, txt_currency gives
					// TextBoxType.Currency, while a plain txt keeps None.
					if (controlType.EndsWith("txt_time"))
						textType = BaseCustomTextBox.TextBoxType.Time;
					else if (controlType.EndsWith("txt_numeric"))
						textType = BaseCustomTextBox.TextBoxType.Numeric;
					else if (controlType.EndsWith("txt_alphanumeric"))
						textType = BaseCustomTextBox.TextBoxType.AlphaNumeric;
					else if (controlType.EndsWith("txt_currency"))
						textType = BaseCustomTextBox.TextBoxType.Currency;
				}
			}

			// A ddl without a list in VALUE falls back to a textbox, matching the same fallback in
			// InitControls and GetValues.
			if (controlType == "ddl" && dllData == null)
				controlType = "txt";

			if (controlType.StartsWith("txt"))
			{
				var newControl = new BaseCustomTextBox
					{
						ID = "txt_" + field,
						InputType = textType,
						Text = GetText(e, field),
						Width = width
					};
				ph.Controls.Add(newControl);
			}
			else if (controlType == "ddl")
			{
				var newControl = new DropDownList()
					{
						ID = "ddl_" + field,
						Width = width
					};
				newControl.Items.Add("");

				if (dllData != null)
				{
					foreach (var data in (List<DateSelectFieldItem>)dllData)
					{
						newControl.Items.Add(new ListItem(data.Text, data.Value));
					}
				}
			
				// GetText has already mapped the stored value to its list text, so selection is by
				// text. For example, a list item with Text Red and Value R, and a row value of R,
				// give Red, which selects that item. An unmatched value leaves the blank first
				// item selected.
				var value = GetText(e, field);

				if (newControl.Items.FindByText(value) != null)
				{
					newControl.Items.FindByText(value).Selected = true;
				}

				if (IsReadOnly)
				{
					newControl.Enabled = false;
				}

				ph.Controls.Add(newControl);
			}
			else if (controlType == "date")
			{
				// Date pickers are set from the row data when it holds a value.
				var newControl = new BaseUiDatePicker();
				newControl.ID = "date" + field;
				newControl.CssClass = "date" + field;
				newControl.Width = width;
				var dateText = GetText(e, field);
				if (dateText != "")
					newControl.CalendarDate = dateText.ToDateTime();
				ph.Controls.Add(newControl);
			}
		}

		/// <summary>
		/// Retrieve column name from each grid view column
		/// </summary>
		/// <param name="column">Represent each grid view column</param>
		/// <returns>Text of the column field</returns>
		protected string GetField(object column)
		{
			// Returns an empty string for columns that are neither a TemplateField with a
			// GvBaseTemplate item template nor a DataColumn.
			var str = string.Empty;

			if (column is TemplateField)
			{
				if (((TemplateField)column).ItemTemplate is GvBaseTemplate)
				{
					str = (((TemplateField)column).ItemTemplate as GvBaseTemplate).FieldName;
				}
			}
			else if (column is DataColumn)
			{
				str = ((DataColumn)column).ColumnName;
			}

			return str;
		}

		/// <summary>
		/// Get the text from the grid view data item
		/// </summary>
		/// <param name="e">A GridViewRowEventArgs that contains the event data.</param>
		/// <param name="field">Fieldname of each grid view column</param>
		protected string GetText(GridViewRowEventArgs e, string field)
		{
			// Reads the row's DataRowView, so it only works while the row is being data bound and
			// DataItem is set.
			if (((DataRowView)e.Row.DataItem).Row[field] == null) return string.Empty;

			// A DateTime cell becomes dd/MM/yyyy text, the same format BindData writes into the
			// DATE column.
			if (((DataRowView)e.Row.DataItem).Row[field] is DateTime)
			{
				return ((DataRowView)e.Row.DataItem).Row[field].ToDateTime().ToString("dd/MM/yyyy");
			}

			object dllData = null;

			if (Layout != null && Layout.Rows.Count > 0)
			{
				var dv = new DataView(Layout) { RowFilter = "FIELD_NAME='" + field + "'" };

				if (dv.Count > 0)
				{
					if (dv[0]["VALUE"] != null && dv[0]["VALUE"] != DBNull.Value)
					{
						dllData = dv[0]["VALUE"] as List<DateSelectFieldItem>;
					}
				}
			}

			var txt = ((DataRowView)e.Row.DataItem).Row[field].ToTrim();

			// When the field's Layout VALUE holds a list, the stored value is replaced by the text
			// of the item whose trimmed Value matches it. The loop has no break, so if several
			// items share a value, the last one's text wins.
			if (dllData != null)
			{
				foreach (var item in (List<DateSelectFieldItem>)dllData)
				{
					if (txt.Equals(item.Value.Trim()))
					{
						txt = item.Text.Trim();
					}
				}
			}

			return txt;
		}

		/// <summary>
		/// Rebuilds gvData's columns from scratch: the tempGV columns first, then one TemplateField
		/// per Layout row. Editable fields get a GvPlaceHolderTemplate, filled per row by
		/// GetControls, plus a header holding an input or select and a copy function that pushes
		/// the header value into every row's control. All other fields, and every field when
		/// IsReadOnly is set, get a GvItemTemplate. All scripts are gathered into one startup
		/// block.
		/// </summary>
		private void InitControls(DataTable layout)
		{
			gvData.Columns.Clear();
			var text = new StringBuilder();
			text.Append("<script type='text/javascript'> \n ");

			var text2 = new StringBuilder();
			text2.Append("$(document).ready(function () { \n ");
			
			// Start with template columns
			for (var i = 0; i < tempGV.Columns.Count; i++)
			{
				var col = tempGV.Columns[i];

				// In read-only mode the first template column is hidden.
				if (i == 0 && IsReadOnly)
				{
					col.Visible = false;
				}

				gvData.Columns.Add(col);
			}

			if (layout != null && layout.Rows.Count > 0)
			{
				foreach (DataRow row in layout.Rows)
				{
					// Get column width
					var width = row["WIDTH"].ToInt();

					// Create header displayname
					var headerName = row["DISPLAY_NAME"].ToTrim();

					// Get real fieldname from DataTable
					var fieldname = row["FIELD_NAME"].ToTrim();

					// Get editable state
					var editable = row["EDITABLE"].ToTrim();

					// Get list data for ddl
					object dllData = null;
					
					if (row["VALUE"] != null && row["VALUE"] != DBNull.Value)
					{
						dllData = row["VALUE"] as List<DateSelectFieldItem>;
					}

					// Create TemplateField for the column
					var data = new TemplateField()
					{
						HeaderText = headerName
					};
					data.ItemStyle.Width = (Unit)width.ToInt();
					data.ItemStyle.HorizontalAlign = HorizontalAlign.Center;

					if (IsReadOnly)
					{
						if (editable == "ddl")
						{

						}
						else
						{
							editable = "lbl";
						}
					}
					
					// Only a field with a txt, ddl or date EDITABLE value, on a grid that is not
					// read-only, gets a placeholder editor and a header control.
					if (!IsReadOnly && (editable.StartsWith("txt") || editable == "ddl" || editable == "date"))
					{
						data.ItemTemplate = new GvPlaceHolderTemplate(fieldname);

						var s = "";

						// Header control IDs combine the control's ClientID and the field name.
						// For example, ClientID ctl1 and field QTY give ctl1QTY_header, which
						// keeps the headers of several instances on one page apart.
						var mainId = this.ClientID + fieldname + "_header";
						var ro = IsReadOnly ? "disabled=disabled" : "";
						
						// Textboxes, and ddl fields without a list, get a text input and a ...
						// button whose click calls the copy function with the row control prefix
						// txt_ plus the field name.
						if (editable.StartsWith("txt") || (editable == "ddl" && dllData == null))
						{
							var methodName = this.ClientID + fieldname + "_CopyMethod";
							var ctrlName = "txt_" + fieldname;

							s = headerName
							+ "<br /><input type='text' " + ro + " name='" + mainId + "' id='" + mainId + "'>"
							+ "<button type='button' " + ro + " onclick=\"return " + methodName + "('" + mainId + "', '" + ctrlName + "', '');\" style='width:40px;'>" + "..." + "</button>";

							// Each field gets its own copy function, named from ClientID and field
							// name so that functions of different fields and instances do not
							// clash. Mask set-up for the header input goes into the document-ready
							// block.
							text.Append(GenerateTextboxCopyJs(methodName));
							
							// Apply mask
							if (editable.EndsWith("txt_time")) text2.Append("$('#" + mainId + "').inputmask('hh:mm', { showMaskOnFocus: false, showMaskOnHover: false });");
							else if (editable.EndsWith("txt_numeric")) text2.Append("$('#" + mainId + "').inputmask('numeric', { radixPoint: '.', digits: 0, autoGroup: true, groupSeparator: ',', groupSize: 3,  allowMinus: true });");
							else if (editable.EndsWith("txt_alphanumeric")) text2.Append("$('#" + mainId + "').inputmask('Regex', { regex: '[a-zA-Z0-9]+' });");
							else if (editable.EndsWith("txt_currency")) text2.Append("$('#" + mainId + "').inputmask('numeric', { radixPoint: '.', digits: 2, autoGroup: true, groupSeparator: ',', groupSize: 3,  allowMinus: true, digitsOptional: false, placeholder: '0' });");
						}
						else if (editable == "ddl")
						{
							var methodName = this.ClientID + fieldname + "_CopyMethod";
							var ctrlName = "ddl_" + fieldname;
							var ddl = new StringBuilder();
							
							// For list fields the select's onchange runs the copy straight away,
							// and the ... button is rendered hidden.
							ddl.Append("<select " + ro + " onchange=\"" + methodName + "('" + mainId + "', '" + ctrlName + "', '');\" name='" + mainId + "' id='" + mainId + "'>");
							ddl.Append("    <option value=''></option>    ");

							if (dllData != null)
							{
								foreach (var dataItem in (List<DateSelectFieldItem>)dllData)
								{
									ddl.Append("    <option value='" + dataItem.Value + "'>" + dataItem.Text + "</option>    ");
								}
							}

							ddl.Append("</select>");
							
							s = headerName + "<br />"
								+ ddl.ToString().Trim()
								+ "<button type='button' style='display:none;' onclick=\"return " + methodName + "('" + mainId + "', '" + ctrlName + "', '');\" style='width:40px;'>" + "..." + "</button>";

							text.Append(GenerateDropdownlistCopyJs(methodName));
						}
						else
						{
							s = headerName;
						}

						data.HeaderText = s;
					}
					else
					{
						data.ItemTemplate = new GvItemTemplate(fieldname, false, null);
					}

					gvData.Columns.Add(data);
				}
			}
			
			text2.Append("}); ");
			text.Append(text2.ToString());
			text.Append("</script>");
			// Registration is keyed by ClientID, so each instance adds one block per page. A
			// second registration under the same key in the same request is ignored by the page.
			Page.RegisterStartupScript(ClientID + "DateGenerateHeaderScript", text.ToString().Trim());
		}

		/// <summary>
		/// Emits a client function that shows a confirm prompt, using a default question when none
		/// is given. On confirmation it sets every element inside gvData whose id contains the
		/// given control name to the header input's value. The function returns false, which the
		/// button's onclick hands back.
		/// </summary>
		private string GenerateTextboxCopyJs(string methodName)
		{
			var copyJs = @"
                        function " + methodName + @" (mainCtrlId, childControlName, confirmMessage) { 
                        if(confirmMessage == '') { confirmMessage = 'Do you want to copy to all the controls?'; }
                        var answer = confirm(confirmMessage);
                        var mainObj = '" + gvData.ClientID + @"';
                        if (answer) {
                            var mainControl = document.getElementById(mainCtrlId); 
                            if (document.getElementById(mainObj) == null) { return false; }
                            var elm = document.getElementById(mainObj).getElementsByTagName('*'); 
                                for (var i = 0, maxI = elm.length; i < maxI; ++i) {

                                    var element = elm[i];
                                    var Type = element.type; 
                                    var Id = element.id; 

                                    if (Id.indexOf(childControlName) != -1) { 
                                        element.value = mainControl.value; 
                                        element.focus();
                                    }
                                }
                            }
                            return false;
                        }";

			return copyJs;
		}

		/// <summary>
		/// Same as the textbox copy, but it reads the header select's chosen value with jQuery and
		/// applies it to each matching element through val().
		/// </summary>
		private string GenerateDropdownlistCopyJs(string methodName)
		{

			var copyJs = @"
                        function " + methodName + @" (mainCtrlId, childControlName, confirmMessage) {
                            if (confirmMessage == '') { confirmMessage = 'Do you want to copy to all the controls?'; }
                            var answer = confirm(confirmMessage); 
                            var mainObj = '" + gvData.ClientID + @"'; 

                            if (answer) {
                                var mainControlValue = $('#' + mainCtrlId + ' option:selected').val();
                                if (document.getElementById(mainObj) == null) { return false; } 
                                var elm = document.getElementById(mainObj).getElementsByTagName('*');
                                for (var i = 0, maxI = elm.length; i < maxI; ++i) {

                                    var element = elm[i]; 
                                    var Type = element.type; 
                                    var Name = element.name; var ddlId = element.id; 

                                    if (ddlId.indexOf(childControlName) != -1) {            
                                        $('#' + ddlId).val(mainControlValue); 
                                        element.focus();            
                                    }
                                } 
                            } 
                            return false;
                        }";

			return copyJs;
		}

		/// <summary>
		/// Builds the untyped table that BindData fills: six fixed columns, then one per distinct
		/// Layout FIELD_NAME. A field name that repeats, or that equals a fixed column name such as
		/// HOUR, reuses the existing column.
		/// </summary>
		private DataTable CreateDataTable()
		{
			var dt = new DataTable();
			dt.Columns.Add("ID");
			dt.Columns.Add("DATE");
			dt.Columns.Add("DAY");
			dt.Columns.Add("STARTTIME");
			dt.Columns.Add("ENDTIME");
			dt.Columns.Add("HOUR");

			if (Layout != null)
			{
				foreach (DataRow layoutRow in Layout.Rows)
				{
					var fieldname = layoutRow["FIELD_NAME"].ToTrim();

					if (!dt.Columns.Contains(fieldname))
						dt.Columns.Add(fieldname);
				}
			}

			return dt;
		}

		/// <summary>
		/// Columns must exist before binding, so InitControls runs first. Each
		/// DateSelectInitializeItm entry then becomes one DataTable row, and the table is bound to
		/// gvData, which fires gvData_RowDataBound for each row.
		/// </summary>
		public void BindData(bool isNew = false)
		{
			if (DateSelectInitializeItm == null)
			{

			}
			else
			{
				// Create Control First
				InitControls(Layout);

				var dt = CreateDataTable();

				foreach (var item in DateSelectInitializeItm)
				{
					var dr = dt.NewRow();
					dr["ID"] = item.Id;
					dr["DATE"] = item.Date.HasValue ? ((DateTime)item.Date).ToString("dd/MM/yyyy") : null;
					// DAY keeps the first three letters of the weekday name, so Wednesday becomes
					// Wed.
					dr["DAY"] = item.Date.HasValue ?  ((DateTime)item.Date).DayOfWeek.ToString().Substring(0, 3) : null;
					// Times are written as hh:mm, so 09:30:00 becomes 09:30. A null time is stored
					// as an empty string, while a null date or hour leaves the cell without a
					// value.
					dr["STARTTIME"] = ((item.StartTime != null ? ((TimeSpan)item.StartTime).ToString(@"hh\:mm") : null)) ?? String.Empty;
					dr["ENDTIME"] = ((item.EndTime != null ? ((TimeSpan)item.EndTime).ToString(@"hh\:mm") : null)) ?? String.Empty;
					dr["HOUR"] = item.Hour;

					if (item.FieldItem != null && Layout != null)
					{
						foreach (DataRow layoutRow in Layout.Rows)
						{
							var displayName = layoutRow["FIELD_NAME"].ToTrim();

							// Field values are matched to Layout by FieldName. When several
							// entries share a name the first is used, and layout fields the item
							// lacks stay empty.
							var values = from fieldItem
								in item.FieldItem where fieldItem.FieldName == displayName
								select fieldItem.Value;

							if (values.Any())
								dr[displayName] = values.First();
						}
					}

					dt.Rows.Add(dr);
				}

				// After an Insert, the new last row opens in edit mode.
				if (isNew)
					gvData.EditIndex = dt.Rows.Count - 1;

				gvData.DataSource = dt;
				gvData.DataBind();
			}
		}
	}
}
