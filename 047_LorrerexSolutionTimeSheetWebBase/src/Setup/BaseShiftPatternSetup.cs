/*
 * A page for keeping weekly shift patterns for each work group. Picking a work group fills the
 * shift list and the pattern list. The grid then shows the rows of the chosen pattern, one shift
 * per weekday, and saves edits through ShiftPatternHandler. NewMode and RestoreMode switch between
 * typing a new pattern code in txtPattern and choosing one in ddlPattern. The other methods check
 * which of the two is visible to know where the pattern code comes from. The work group must be
 * filled and selected before the shift and pattern lists, since both read
 * ddlWorkGroup.SelectedValue.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Solution.Web.Base.Core;
using Lorrerex.Solution.Web.Controls;
using Lorrerex.Web.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet;
using BasePage = Lorrerex.Solution.TimeSheet.Web.Base.Core.BasePage;
using CodeParam = Lorrerex.Solution.TimeSheet.Params.CodeParam;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
	public class BaseShiftPatternSetup : BasePage
	{
		#region Protected Fields

		protected DropDownList ddlWorkGroup;
		protected DropDownList ddlShift;
		protected DropDownList ddlPattern;
		protected GridView gvPattern;
		protected LinkButton lnkAddPattern;
		protected LinkButton lnkCancel;
		protected TextBox txtPattern;

		#endregion
		#region Events

		/// <summary>
		/// On first load, query keys wg and shift preselect the work group and the pattern. Later
		/// loads keep the control state.
		/// </summary>
		protected void Page_Load(object sender, EventArgs e)
		{
			if (!IsPostBack)
			{
				FillDdlWorkGroup();
				FillDdlShift(ddlWorkGroup.SelectedValue);

				FillDdlPattern(RequestKeys["shift"].ToTrim());
				BindData(-1);
			}
		}

		protected void gvPattern_RowCommand(object sender, GridViewCommandEventArgs e)
		{
			var command = e.CommandName;
			var id = e.CommandArgument.ToString();
			// The command source must be a LinkButton; its naming container is the grid row that
			// raised the command.
			var row = (GridViewRow)((LinkButton)e.CommandSource).NamingContainer;
			var handler = new ShiftPatternHandler(Credential);

			switch (command)
			{
				case "EditShift":
					BindData(row.RowIndex);
					break;
				case "DeleteShift":
					handler.Delete(e.CommandArgument.ToInt());
					// If only one row was shown, the delete may leave the pattern empty, so the
					// pattern list is reloaded. When the group has no patterns left, that also
					// switches to NewMode.
					if (gvPattern.Rows.Count == 1) FillDdlPattern();
					BindData(-1);
					break;
				case "CancelEdit":
					gvPattern.EditIndex = -1;
					BindData(-1);
					break;
				// Add saves both new and existing rows. An empty command argument marks a new
				// blank row; any other value updates the row whose ID is in lblID.
				case "Add":
					var shiftPatternEntity = new ShiftPatternEntity();
					var lblID = (Label)row.FindControl("lblID");
					var txtSortNo = (TextBox)row.FindControl("txtSortNo");
					var ddlMon = (DropDownList)row.FindControl("ddlMon");
					var ddlTue = (DropDownList)row.FindControl("ddlTue");
					var ddlWed = (DropDownList)row.FindControl("ddlWed");
					var ddlThu = (DropDownList)row.FindControl("ddlThu");
					var ddlFri = (DropDownList)row.FindControl("ddlFri");
					var ddlSat = (DropDownList)row.FindControl("ddlSat");
					var ddlSun = (DropDownList)row.FindControl("ddlSun");

					var workGroup = ddlWorkGroup.SelectedValue;
					// The code is read before RestoreMode clears txtPattern, so a newly typed
					// pattern code still reaches the insert.
					var code = txtPattern.Visible ? txtPattern.Text.Trim() : ddlPattern.SelectedValue;

					shiftPatternEntity.Code = code;
					shiftPatternEntity.Mon = ddlMon.SelectedValue;
					shiftPatternEntity.Tue = ddlTue.SelectedValue;
					shiftPatternEntity.Wed = ddlWed.SelectedValue;
					shiftPatternEntity.Thu = ddlThu.SelectedValue;
					shiftPatternEntity.Fri = ddlFri.SelectedValue;
					shiftPatternEntity.Sat = ddlSat.SelectedValue;
					shiftPatternEntity.Sun = ddlSun.SelectedValue;
					shiftPatternEntity.WorkGroup = workGroup;
					shiftPatternEntity.SortNo = txtSortNo.Text.ToInt();
					if (!string.IsNullOrEmpty(id))
					{
						shiftPatternEntity.Id = lblID.Text.ToIntNull();
						handler.Update(shiftPatternEntity);
					}
					else
					{
						// A new row with no pattern code is dropped without saving.
						if (!string.IsNullOrEmpty(code))
						{
							handler.Insert(shiftPatternEntity);
							// After inserting, the page leaves new mode and selects the saved code
							// in the reloaded pattern list.
							RestoreMode();
							FillDdlPattern(code);
						}
					}

					BindData(-1);
					break;
			}
		}

		protected void gvPattern_RowDataBound(object sender, GridViewRowEventArgs e)
		{

			#region Week
			var lblWeek = (Label)e.Row.FindControl("lblWeek");
			var rdbStartWeek = (RadioButton)e.Row.FindControl("rdbStartWeek");
			var lblID = (Label)e.Row.FindControl("lblID");
			if (lblWeek != null && rdbStartWeek != null)
			{
				// Rows without an ID have not been saved yet, so their start-week radio is hidden.
				// Saved rows are checked when the week label reads 1.
				if (lblID != null && !string.IsNullOrEmpty(lblID.Text))
				{
					rdbStartWeek.Checked = lblWeek.Text.Trim() == "1";
				}
				else rdbStartWeek.Visible = false;
			}

			#endregion

			// Only the row in edit mode has the weekday drop-downs.
			if ((e.Row.RowState & DataControlRowState.Edit) > 0)
			{
				#region DropDown Items

				var ddlMon = (DropDownList)e.Row.FindControl("ddlMon");
				var ddlTue = (DropDownList)e.Row.FindControl("ddlTue");
				var ddlWed = (DropDownList)e.Row.FindControl("ddlWed");
				var ddlThu = (DropDownList)e.Row.FindControl("ddlThu");
				var ddlFri = (DropDownList)e.Row.FindControl("ddlFri");
				var ddlSat = (DropDownList)e.Row.FindControl("ddlSat");
				var ddlSun = (DropDownList)e.Row.FindControl("ddlSun");

				// The blank first item lets a day have no shift. The items that follow come from
				// ddlShift, so that list must already hold the current work group's shifts.
				ddlMon.Items.Add("");
				ddlTue.Items.Add("");
				ddlWed.Items.Add("");
				ddlThu.Items.Add("");
				ddlFri.Items.Add("");
				ddlSat.Items.Add("");
				ddlSun.Items.Add("");

				foreach (ListItem shift in ddlShift.Items)
				{
					ddlMon.Items.Add(shift.Value);
					ddlTue.Items.Add(shift.Value);
					ddlWed.Items.Add(shift.Value);
					ddlThu.Items.Add(shift.Value);
					ddlFri.Items.Add(shift.Value);
					ddlSat.Items.Add(shift.Value);
					ddlSun.Items.Add(shift.Value);
				}
				#endregion

				#region Selection

				var valMon = (Label)e.Row.FindControl("valMon");
				var valTue = (Label)e.Row.FindControl("valTue");
				var valWed = (Label)e.Row.FindControl("valWed");
				var valThu = (Label)e.Row.FindControl("valThu");
				var valFri = (Label)e.Row.FindControl("valFri");
				var valSat = (Label)e.Row.FindControl("valSat");
				var valSun = (Label)e.Row.FindControl("valSun");

				// The saved value is only selected if it is in the list. Setting SelectedValue to
				// a value that is missing would make the control throw.
				if (!string.IsNullOrEmpty(valMon.Text) && ddlMon.Items.FindByValue(valMon.Text) != null)
				{
					ddlMon.SelectedValue = valMon.Text;
				}
				if (!string.IsNullOrEmpty(valTue.Text) && ddlTue.Items.FindByValue(valTue.Text) != null)
				{
					ddlTue.SelectedValue = valTue.Text;
				}
				if (!string.IsNullOrEmpty(valWed.Text) && ddlWed.Items.FindByValue(valWed.Text) != null)
				{
					ddlWed.SelectedValue = valWed.Text;
				}
				if (!string.IsNullOrEmpty(valThu.Text) && ddlThu.Items.FindByValue(valThu.Text) != null)
				{
					ddlThu.SelectedValue = valThu.Text;
				}
				if (!string.IsNullOrEmpty(valFri.Text) && ddlFri.Items.FindByValue(valFri.Text) != null)
				{
					ddlFri.SelectedValue = valFri.Text;
				}
				if (!string.IsNullOrEmpty(valSat.Text) && ddlSat.Items.FindByValue(valSat.Text) != null)
				{
					ddlSat.SelectedValue = valSat.Text;
				}
				if (!string.IsNullOrEmpty(valSun.Text) && ddlSun.Items.FindByValue(valSun.Text) != null)
				{
					ddlSun.SelectedValue = valSun.Text;
				}

				#endregion
			}
		}

		/// <summary>
		/// FindControl on the radio button searches its own naming container, so it finds the lblID
		/// of the same grid row. Unchecking does nothing.
		/// </summary>
		protected void rdbStartWeek_CheckedChanged(object sender, EventArgs e)
		{
			var rdbStartWeek = (RadioButton)sender;
			var lblID = (Label)rdbStartWeek.FindControl("lblID");
			if (lblID != null && rdbStartWeek.Checked)
			{
				var wg = ddlWorkGroup.SelectedValue;
				var shift = ddlPattern.SelectedValue;
				var handler = new ShiftPatternHandler(Credential);
				handler.UpdateStartWeek(wg, shift, lblID.Text.ToInt());
			}
		}

		protected void ddlPattern_SelectedIndexChanged(object sender, EventArgs e)
		{
			BindData(-1);
		}

		/// <summary>
		/// RestoreMode runs first so that FillDdlPattern can switch back to NewMode when the new
		/// group has no patterns. The shift list is refilled so edit rows offer this group's
		/// shifts.
		/// </summary>
		protected void ddlWorkGroup_SelectedIndexChanged(object sender, EventArgs e)
		{
			RestoreMode();
			FillDdlShift(ddlWorkGroup.SelectedValue);
			FillDdlPattern();
			BindData(-1);
		}

		/// <summary>
		/// Appends a blank row to the stored rows and opens it for editing. It has no ID, so saving
		/// it with Add inserts it.
		/// </summary>
		protected void lnkAdd_Click(object sender, EventArgs e)
		{
			var wg = ddlWorkGroup.SelectedValue;
			var shift = ddlPattern.Visible ? ddlPattern.SelectedValue : txtPattern.Text.Trim();
			if (!string.IsNullOrEmpty(wg) && !string.IsNullOrEmpty(shift))
			{
				var handler = new ShiftPatternHandler(Credential);
				var dt = handler.Get(wg, shift, false);

				var dr = dt.NewRow();
				dt.Rows.Add(dr);
				gvPattern.DataSource = dt;
				gvPattern.EditIndex = dt.Rows.Count - 1;
				gvPattern.DataBind();
			}
		}

		protected void lnkAddPattern_Click(object sender, EventArgs e)
		{
			NewMode();
			BindData(-1);
		}

		protected void lnkCancel_Click(object sender, EventArgs e)
		{
			RestoreMode();
			BindData(-1);
		}

		#endregion
		#region Private Methods

		private void FillDdlWorkGroup()
		{
			var param = new CodeParam
			{
				Query = { Category = "WGP" },
				OrderBy = CodeParam.OrderBys.Code
			};
			var dt = new Lorrerex.Solution.TimeSheet.Handlers.CodeHandler(Credential).Get(param);
			ddlWorkGroup.Items.Clear();
			foreach (DataRow workGroup in dt.Rows)
			{
				// The trimmed CODE is both the text and the value of each work group item.
				ddlWorkGroup.Items.Add(new ListItem(workGroup["CODE"].ToTrim(), workGroup["CODE"].ToTrim()));
			}

			// The wg query key is used only on first load, so a later refill does not undo the
			// user's choice.
			if (!IsPostBack)
			{
				var workgroup = RequestKeys["wg"].ToTrim();
				if (!string.IsNullOrEmpty(workgroup) && ddlWorkGroup.Items.FindByValue(workgroup) != null)
					ddlWorkGroup.SelectedValue = workgroup;
			}
		}

		private void FillDdlShift(string workGroup)
		{
			var shiftMgr = new ShiftManager(Credential);
			var shifts = shiftMgr.GetShifts(workGroup);
			ddlShift.Items.Clear();
			foreach (var shift in shifts)
			{
				ddlShift.Items.Add(shift);
			}
		}

		/// <summary>
		/// Nothing changes when no work group is selected. A group with patterns shows their codes
		/// in ddlPattern and selects selectedPattern if it is there; a group with none switches to
		/// NewMode.
		/// </summary>
		private void FillDdlPattern(string selectedPattern = null)
		{
			if (!string.IsNullOrEmpty(ddlWorkGroup.SelectedValue))
			{
				var wg = ddlWorkGroup.SelectedValue;
				var handler = new ShiftPatternHandler(Credential);

				var dt = handler.Get(wg);

				if (dt.Rows.Count > 0)
				{
					txtPattern.Visible = false;
					ddlPattern.Visible = true;
					ddlPattern.Items.Clear();
					foreach (DataRow row in dt.Rows)
					{
						ddlPattern.Items.Add(row["CODE"].ToTrim());
					}
					if (!string.IsNullOrEmpty(selectedPattern) && ddlPattern.Items.FindByValue(selectedPattern.Trim()) != null)
						ddlPattern.SelectedValue = selectedPattern;
				}
				else
				{
					NewMode();
				}
			}
		}

		/// <summary>
		/// index is the grid row to open for editing; -1 opens none.
		/// </summary>
		private void BindData(int index)
		{
			var wg = ddlWorkGroup.SelectedValue;
			var shift = ddlPattern.Visible ? ddlPattern.SelectedValue : txtPattern.Text.Trim();
			if (!string.IsNullOrEmpty(wg))
			{
				var handler = new ShiftPatternHandler(Credential);

				// The third argument is true only when no pattern code is available.
				var dt = handler.Get(wg, shift, string.IsNullOrEmpty(shift));

				foreach (DataRow row in dt.Rows)
				{
					foreach (DataColumn column in dt.Columns)
					{
						// String columns are trimmed so their values match the trimmed drop-down
						// items and the week label test.
						if (dt.Columns[column.ColumnName].DataType == typeof(string) && row[column.ColumnName] != DBNull.Value && row[column.ColumnName] != null)
						{
							row[column.ColumnName] = row[column.ColumnName].ToTrim();
						}
					}
				}

				// With no rows, a blank row is added and opened for editing, so the first week of
				// a new pattern can be entered.
				if (dt.Rows.Count <= 0)
				{
					var dr = dt.NewRow();
					dt.Rows.Add(dr);
					gvPattern.EditIndex = 0;
				}
				else
				{
					gvPattern.EditIndex = index;
				}

				gvPattern.DataSource = dt;
				gvPattern.DataBind();
			}

		}

		/// <summary>
		/// New mode hides the pattern list and shows an empty code box and a cancel link, so later
		/// reads take the pattern code from txtPattern.
		/// </summary>
		private void NewMode()
		{
			lnkAddPattern.Visible = false;
			lnkCancel.Visible = true;
			ddlPattern.Visible = false;
			txtPattern.Visible = true;
			txtPattern.Text = "";
		}

		/// <summary>
		/// Returns to choosing an existing pattern from ddlPattern and clears any typed code.
		/// </summary>
		private void RestoreMode()
		{
			lnkAddPattern.Visible = true;
			lnkCancel.Visible = false;
			ddlPattern.Visible = true;
			txtPattern.Visible = false;
			txtPattern.Text = "";
			lnkAddPattern.Visible = true;
		}

		#endregion
	}
}
