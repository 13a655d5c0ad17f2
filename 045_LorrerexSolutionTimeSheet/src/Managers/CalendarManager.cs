/*
 * Builds calendar query parameters from a QueryItem, reads calendar rows through CalendarHandler,
 * and writes calendar rows either by expanding a shift pattern over a date range or by saving one
 * entity. The Get overload that takes raw arguments packs them into a QueryItem. GetParam then
 * fills a parameter object through dynamic members, and the handler returns a DataTable. The
 * pattern update logs an action through ActionManager before it passes the generated rows to
 * CalendarHandler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.Shared.Managers.Approval;
using static Lorrerex.Misc.FastReflectionLib.FastReflectionExtensions;
using SharedParams = Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.TimeSheet.Managers
{
	public class CalendarManager : BaseManager
	{
		public CalendarManager(CredentialToken credentialToken) : base(credentialToken) { }

		public CalendarParam GetParam(QueryItem itm)
		{
			return GetParam<CalendarParam>(itm);
		}

		public T GetParam<T>(QueryItem itm)
		{
			// Creates T through its parameterless constructor; T must expose Emp, Base, Filter,
			// Query and OrderBy at runtime, or the dynamic assignments below fail.
			dynamic prm = (T)typeof(T).GetConstructor(Type.EmptyTypes).FastInvoke();

			prm.Emp = GetEmpItem(itm);
			prm.Base.EmpNo = CredentialToken.UserId;
			prm.Base.Module = CredentialToken.Module;
			prm.Base.FlowType = "timesheet";
			prm.Filter.Top = itm.Top;
			prm.Filter.StartAt = itm.StartAt;
			prm.Query.GreaterEqualDate = itm.StartDate;
			prm.Query.LesserEqualDate = itm.EndDate;

			// Two or more comma-separated entries become an IN filter ordered by employee; a
			// single entry filters that employee ordered by date; no entry orders by date. For
			// example, "A1,B2" gives InEmpNo [A1, B2].
			if (!string.IsNullOrEmpty(itm.Employees))
				if (itm.Employees.Split(',').Length > 1)
				{
					prm.Query.InEmpNo = new List<string>(itm.Employees.Split(','));
					prm.OrderBy = SharedParams.CalendarParam.OrderBys.EmpNo;
				}
				else
				{
					prm.Query.EmpNo = itm.Employees;
					prm.OrderBy = SharedParams.CalendarParam.OrderBys.Date;
				}
			else
				prm.OrderBy = SharedParams.CalendarParam.OrderBys.Date;

			// The role-based subquery is attached only when an employee item was built.
			if (prm.Emp != null)
			{
				string subQuery = TimeSheetToken.Role.GetRoleQueryCode(CredentialToken.Role, "timesheet");
				prm.Base.SubQuery = new QueryManager(CredentialToken).GetExpression(subQuery, "E");
			}

			return prm;
		}

		public DataTable Get(DateTime startDate, DateTime endDate, string empNos, string status = "", string filter = "", bool route = false, int? top = null, int? startAt = null)
		{
			// A lone comma means no employee filter, yet it still creates an EmpItem because it
			// contains a comma.
			QueryItem itm = new QueryItem {
				StartDate = startDate,
				EndDate = endDate,
				Employees = empNos == "," ? null : empNos,
				Status = status,
				Filter = filter,
				Emp = empNos.Contains(",") || route ? new EmpItem() : null,
				Route = route ? new RouteItem() : null,
				Top = top,
				StartAt = startAt
			};

			return Get(itm);
		}

		public DataTable Get(QueryItem itm)
		{
			CalendarParam prm = GetParam(itm);

			return new CalendarHandler(CredentialToken, TimeSheetToken).Get(prm);
		}

		public void Update(string empNo, string workGroup, string pattern, DateTime fromDate, DateTime toDate)
		{
			// Nothing is written or logged when the work group or pattern is empty, or when the
			// pattern has no rows.
			if (string.IsNullOrEmpty(workGroup) || string.IsNullOrEmpty(pattern))
				return;

			List<Tuple<string, DateTime, string, string>> data = new List<Tuple<string, DateTime, string, string>>();

			DateTime curDate = fromDate;
			ShiftPatternHandler spt = new ShiftPatternHandler(CredentialToken);

			DataTable dtb = spt.Get(workGroup, pattern, false);
			if (dtb.Rows.Count == 0)
				return;

			int maxRow = dtb.Rows.Count;
			int row = 0;
			// Starts at the first row whose STARTWEEK is "1", else at row 0.
			for (int j = 0; j < dtb.Rows.Count; j++)
				if (dtb.Rows[j]["STARTWEEK"].ToTrim() == "1")
				{
					row = j;
					break;
				}

			while (curDate <= toDate)
			{
				// The column name is the upper-cased three-letter day name, so Monday reads column
				// "MON".
				string col = curDate.DayOfWeek.ToString().ToUpper().Substring(0, 3);
				string ptn = dtb.Rows[row][col].ToTrim();

				Tuple<string, DateTime, string, string> dat = Tuple.Create(empNo, curDate, workGroup, ptn);
				data.Add(dat);

				// Moves to the next pattern row after each Sunday and wraps to row 0; with 2 rows,
				// weeks use rows 0, 1, 0, 1.
				if (curDate.DayOfWeek == DayOfWeek.Sunday)
				{
					row++;
					row = row >= maxRow ? 0 : row;
				}

				curDate = curDate.AddDays(1);
			}

			Dictionary<string, object> dic = new Dictionary<string, object>() {
				{ "UserId", CredentialToken.UserId },
				{ "IP", CredentialToken.Ip },
				{ "Emp No", empNo },
				{ "WorkGroup", workGroup },
				{ "Pattern", pattern },
				{ "From Date", fromDate.ToString("yyyy-MM-dd") },
				{ "To Date", toDate.ToString("yyyy-MM-dd") },
			};

			// The action entry is inserted before the calendar rows are updated.
			new ActionManager(CredentialToken).Insert("Update Calendar", dic);
			new CalendarHandler(CredentialToken).Update(data);
		}

		public int Update(Entities.CalendarEntity ent)
		{
			// Audit fields are prepared on the entity before it is saved.
			PrepareRecordAudit(ent);

			return new CalendarHandler(CredentialToken).Update(ent, true);
		}
	}
}
