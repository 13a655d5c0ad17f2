/*
 * Helpers for the shift input page. They move rows up and down by renumbering a SortNo column in a
 * DataTable, and work out shift hours from the time boxes. They also load code lookups into
 * ViewState and read or store the rounding table for the type picked in ddlType. The lookup and
 * rounding tables live in ViewState under fixed keys, so they last across postbacks.
 */
using System;
using System.Data;
using System.Globalization;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Configuration;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Setup;
using Lorrerex.Solution.TimeSheet.Web.Base.Core;
using Lorrerex.Web.Misc;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Entities;
using Lorrerex.Web.Controls;
using Lorrerex.Solution.TimeSheet;
namespace Lorrerex.Solution.TimeSheet.Web.Base.Setup
{
	public partial class BaseShiftInput : BasePage
	{
		#region Structures

		public struct Command
		{
			public const string Add = "Add";
			public const string Up = "Up";
			public const string Down = "Down";
		}

		private struct SortMethod
		{
			public const string Ratio = "Ceiling";
			public const string Break = "SortNo,BreakMinutes,BreakMin";
			public const string Allowance = "SortNo,Code,Unit";
			public const string RoundTime = "SortNo,RoundTime";
			public const string Round = "Identifier,RoundHrs";
		}

		#endregion
		#region Private Methods

		/// <summary>
		/// Swaps the row at sortNo with the row after it. Each row is visited once and changed at
		/// most once, so a row just moved is not moved back. Example: SortNo 1,2,3 with sortNo 2
		/// gives 3→2 and 2→3.
		/// </summary>
		private void MoveDown(DataTable dt, int sortNo)
		{
			foreach (DataRow row in dt.Rows)
			{
				if (row["SortNo"].ToInt() == sortNo + 1)
				{
					row["SortNo"] = row["SortNo"].ToInt() - 1;
				}
				else if (row["SortNo"].ToInt() == sortNo)
				{
					row["SortNo"] = row["SortNo"].ToInt() + 1;
				}
			}
		}

		/// <summary>
		/// Pulls down every row above sortNo by one. Example: 1,3,4 with sortNo 2 becomes 1,2,3.
		/// </summary>
		private void MoveAllUp(DataTable dt, int sortNo)
		{
			foreach (DataRow row in dt.Select("SortNo > " + sortNo))
			{
				row["SortNo"] = row["SortNo"].ToInt() - 1;
			}
		}

		/// <summary>
		/// A total box is only updated when both of its times are present; otherwise its old text
		/// stays.
		/// </summary>
		private void CalculateShiftHours()
		{
			var timeIn = txtTimeIn.Text.ToTimeNull();
			var timeOut = txtTimeOut.Text.ToTimeNull();
			var timeOutAm = txtTimeOutAm.Text.ToTimeNull();
			var timeInPm = txtTimeInPm.Text.ToTimeNull();

			if (timeIn != null && timeOut != null)
			{
				var meal = string.IsNullOrEmpty(txtMealHours.Text.Trim()) ? 0 : txtMealHours.Text.ToDouble();

				// An out time earlier than the in time counts as the next day. Example: in 22:00,
				// out 06:00 gives 30−22 = 8 hours; rounded to two places, less a meal of 1, that
				// is 7.
				var shifthours = timeOut >= timeIn ? (timeOut.Value - timeIn.Value).TotalHours : ((timeOut.Value + new TimeSpan(1, 0, 0, 0)) - timeIn.Value).TotalHours;
				shifthours = Math.Round(shifthours, 2, MidpointRounding.AwayFromZero);
				shifthours -= meal;
				// Invariant culture keeps '.' as the decimal separator whatever the server culture
				// is.
				txtShiftHours.Text = shifthours.ToString(CultureInfo.InvariantCulture);
			}

			if (timeIn != null && timeOutAm != null)
			{
				// The AM and PM parts use the same next-day rule as the full shift, but no meal
				// hours are taken off them.
				var shifthours = timeOutAm >= timeIn ? (timeOutAm.Value - timeIn.Value).TotalHours : ((timeOutAm.Value + new TimeSpan(1, 0, 0, 0)) - timeIn.Value).TotalHours;
				shifthours = Math.Round(shifthours, 2, MidpointRounding.AwayFromZero);
				txtShiftHoursAm.Text = shifthours.ToString(CultureInfo.InvariantCulture);
			}
			if (timeInPm != null && timeOut != null)
			{
				var shifthours = timeOut >= timeInPm ? (timeOut.Value - timeInPm.Value).TotalHours : ((timeOut.Value + new TimeSpan(1, 0, 0, 0)) - timeInPm.Value).TotalHours;
				shifthours = Math.Round(shifthours, 2, MidpointRounding.AwayFromZero);
				txtShiftHoursPm.Text = shifthours.ToString(CultureInfo.InvariantCulture);
			}
		}

		private void GetEmpField()
		{
			var param = new CodeParam
			{
				Field = CodeParam.Fields.Code | CodeParam.Fields.Description,
				Query = { CategoryCode = "TimeSheet", Category = "EFL" },
				OrderBy = CodeParam.OrderBys.TimeSheet
			};
			var dt = Handler.Get<CodeEntity>(param);
			ViewState["dtEmpField"] = dt;
		}


		private void GetLeaveProfile()
		{
			var param = new CodeParam
			{
				Field = CodeParam.Fields.Code | CodeParam.Fields.Description,
				Query = { Category = "LVP" },
				OrderBy = CodeParam.OrderBys.Code
			};

			var dt = new Lorrerex.Solution.Shared.Handlers.CodeHandler(Credential).Get(param);
			ViewState["dtLeaveProfile"] = dt;
		}

		/// <summary>
		/// Picks the rounding table kept for the type code in ddlType; an unknown code gives null.
		/// GetRound and SetRound must run while the same type is selected, or the table is saved
		/// under another key.
		/// </summary>
		private DataTable GetRound()
		{
			switch (ddlType.SelectedValue.ToTrim())
			{
				case "LT":
					return (DataTable)ViewState["dtLtRounds"];
				case "UT":
					return (DataTable)ViewState["dtUtRounds"];
				case "OT":
					return (DataTable)ViewState["dtOtRounds"];
				case "OTTI":
					return (DataTable)ViewState["dtOtTiRounds"];
				case "DR":
					return (DataTable)ViewState["dtDrRounds"];
				case "ALW":
					return (DataTable)ViewState["dtAlwRounds"];
				default:
					return null;
			}
		}

		/// <summary>
		/// Any type code not listed here stores nothing.
		/// </summary>
		private void SetRound(DataTable dt)
		{
			switch (ddlType.SelectedValue.ToTrim())
			{
				case "LT":
					ViewState["dtLtRounds"] = dt;
					break;
				case "UT":
					ViewState["dtUtRounds"] = dt;
					break;
				case "OT":
					ViewState["dtOtRounds"] = dt;
					break;
				case "OTTI":
					ViewState["dtOtTiRounds"] = dt;
					break;
				case "DR":
					ViewState["dtDrRounds"] = dt;
					break;
				case "ALW":
					ViewState["dtAlwRounds"] = dt;
					break;
			}
		}
		#endregion
	}
}
