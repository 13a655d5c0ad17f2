/*
 * Builds the attendance detail report. It queries time-sheet rows with extra employee columns,
 * then rewrites each row's department, cost centre, section and company from the employee's
 * progression history in effect on that row's date. The rows are then sorted and normalized into
 * DATA. When job import is enabled, a DATA2 table of job-sheet rows is added, with optional mobile
 * punch locations and job, activity and task descriptions. Finally, each mapped field adds a
 * numbered LINK_CODE, LINK_DESC and LINK_LABEL column trio to DATA.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;
using System.Security.Cryptography;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Reports;
using FlexCel.Core;
using FlexCel.Pdf;
using CodeHandler = Lorrerex.Solution.TimeSheet.Handlers.CodeHandler;
using CodeParam = Lorrerex.Solution.TimeSheet.Params.CodeParam;
using EmpProsHandler = Lorrerex.Solution.TimeSheet.Handlers.EmpProsHandler;

namespace Lorrerex.Solution.TimeSheet.Reports
{
	[Report("Attendance")]
	public class AttendanceInDetails : ReportItem
	{
		/// <summary>
		/// Enables the date-range and status inputs used to build the QueryItem.
		/// </summary>
		public override IControl GetControls<T>()
		{
			var c = ((ReportControl)base.GetControls<T>());
			c.DateRange = true;
			c.Status = true;
			return c;
		}

		public override DataSet LoadData(IParam iparam)
		{
			var p = (ReportParam)iparam;
			var q = new QueryItem()
			{
				Emp = new EmpItem(),
				Employees = p.EmpNo,
				StartDate = p.StartDate,
				EndDate = p.EndDate,
				Status = p.Status,
				MapFieldGrouping = p.MapFieldGrouping,
				WorkGroup = p.WorkGroup
			};

			var h = new TimeSheetManager(this.CredentialToken);
			TimeSheetParam tp = h.GetParam(q);

			var mfl = p.MapFieldGrouping;
			// Fixed employee columns read through the "E" alias. They are appended to the column
			// list of the time-sheet query.
			string customField = ", E.EMP_ALIAS, E.BATCH_NO, E.INCOME_TAX_AC_NO, E.FUND_LEVY, E.DOB, E.SEX, E.LEAVE_SCHEME, E.NATIONAL_CODE";
			using (var commandBuilder = new SqlCommandBuilder())
			{
				foreach (MapFieldItem item in mfl)
				{
					// Mapped field names are passed through QuoteIdentifier before being added to
					// the column list.
					customField = string.Concat(customField, ", E.", commandBuilder.QuoteIdentifier(item.Field.Trim()));
				}
			}
			// Later steps write DEPARTMENT_CODE and SECTION_CODE and sort on DEPARTMENT_CODE, so
			// these columns are appended when no mapped field already produced them.
			if (!customField.Contains("DEPARTMENT_CODE"))
				customField = string.Concat(customField, ", E.DEPARTMENT_CODE");
			if (!customField.Contains("SECTION_CODE"))
				customField = string.Concat(customField, ", E.SECTION_CODE");
			if (!customField.Contains("CATEGORY_CODE"))
				customField = string.Concat(customField, ", E.CATEGORY_CODE");
			if (!customField.Contains("WORKGROUP"))
				customField = string.Concat(customField, ", E.WORKGROUP");
			if (!customField.Contains("PATTERN_CODE"))
				customField = string.Concat(customField, ", E.PATTERN_CODE");

			tp.Column.CustomField = string.Concat(tp.Column.CustomField, customField);

			var dt = h.Get(tp);

			#region Process the DEPARTMENT_CODE column, use the DEPARTMENT_CODE in the last row
			// The mapped field keys are used as code categories. Codes are fetched only when at
			// least one field is mapped. Otherwise dtMapFieldCode stays null, and the LINK_DESC
			// step leaves descriptions empty.
			List<string> categoryList = new List<string>();
			DataTable dtMapFieldCode = null;
			foreach (MapFieldItem item in mfl)
			{
				categoryList.Add(item.Key.Trim());
			}
			CodeParam cParam = new CodeParam();
			cParam.Query.InCategory = categoryList;
			if (categoryList.Count > 0)
			{
				CodeHandler mfch = new CodeHandler(this.CredentialToken);
				dtMapFieldCode = mfch.Get(cParam);
			}

			if (dt.Columns.Contains("APPROVED_BY"))
			{
				h.GetApprovedByName(dt);
			}

			// Distinct employee numbers are processed three at a time, so each progression query
			// covers at most three employees.
			var empArr = dt.AsEnumerable().Select(row => row.Field<string>("EMP_NO")).Distinct().ToList();
			EmpProsParam ep;

			while (empArr.Any())
			{
				List<string> keys = empArr.Take(3).ToList();
				ep = new EmpProsParam()
				{
					Field = EmpProsParam.Fields.EmpCode_PROGRESSION_DATE,
					Query =
					{
						InEmpCode = keys
					}
				};
				var empPros = new EmpProsHandler(CredentialToken).Get(ep);

				foreach (var emp in keys)
				{
					var emp1 = emp;
					// Only progression rows with a date take part.
					var rows = from row in empPros.AsEnumerable() where row.Field<string>("EMP_CODE") == emp1 && row.Field<DateTime?>("PROGRESSION_DATE") != null select row;
					// Progressions are walked newest first. Each one covers rows from its date up
					// to the day before the next newer one, starting from the day after the report
					// end. For example, with the report ending on day 31 and progressions on day
					// 20 and day 5, rows for days 20–31 take the first one, and rows for days 5–19
					// take the second.
					var endDate = p.EndDate.AddDays(1);
					foreach (var pros in from row in rows
										 orderby row.Field<DateTime?>("PROGRESSION_DATE") descending, row.Field<int>("ID") descending
										 select new { PDate = row.Field<DateTime?>("PROGRESSION_DATE"), Department = row.Field<string>("DEPARTMENT"), CostCentre = row.Field<string>("COST_CENTRE"), Section = row.Field<string>("SECTION"), Company = row.Field<string>("COMPANY") })
					{
						foreach (var row in dt.AsEnumerable().Where(r => r.Field<string>("EMP_NO") == emp1 && r.Field<DateTime>("DATE") >= pros.PDate && r.Field<DateTime>("DATE") < endDate))
						{
							row["DEPARTMENT_CODE"] = pros.Department;
							row["COST_CENTRE_CODE"] = pros.CostCentre;
							row["SECTION_CODE"] = pros.Section;
							row["COMPANY_CODE"] = pros.Company;
						}
						// Once a progression date is at or before the report start, older entries
						// could only cover dates outside the report, so the walk stops.
						endDate = (DateTime)pros.PDate;
						if (endDate <= p.StartDate) break;
					}
				}
				// Drops the batch just handled. This is what lets the while loop end.
				empArr.RemoveRange(0, empArr.Count > 3 ? 3 : empArr.Count);
			}

			// Sorting happens after the reassignment, so department grouping follows the
			// historical department rather than the current one.
			var dt1 = new DataView(dt) { Sort = "DEPARTMENT_CODE, EMP_NO, DATE, SHIFT" }.ToTable();
			dt1.TableName = "DATA";

			DataTable dt2;
			// String cells are trimmed, and DateTime cells are passed through ToDateTime in every
			// row of DATA.
			for (int i = 0; i < dt1.Rows.Count; i++)
			{
				for (int j = 0; j < dt1.Columns.Count; j++)
				{
					if (dt1.Columns[j].DataType == Type.GetType("System.String"))
					{
						dt1.Rows[i][j] = dt1.Rows[i][j].ToTrim();
					}
					else if (dt1.Columns[j].DataType == Type.GetType("System.DateTime"))
					{
						dt1.Rows[i][j] = dt1.Rows[i][j].ToDateTime();
					}
				}
			}
			var ds = new DataSet();

			// The job-sheet table DATA2 is built only when the token's ImportJob flag is "1".
			if (((TimeSheetToken)Token).ImportJob == "1")
			{
				var jh = new JobSheetHandler(CredentialToken);
				var jp = new JobSheetParam
				{
					Query = { GreaterEqualDate = p.StartDate, LesserEqualDate = p.EndDate },
					OrderBy = JobSheetParam.OrderBys.EmpNo_Date_Period_Id
				};
				if (!string.IsNullOrEmpty(p.EmpNo))
				{
					jp.Query.InEmpNo = p.EmpNo.Split(',').ToList();
				}
				dt2 = jh.Get(jp);
				dt2.TableName = "DATA2";
				jh.Merge(dt1, dt2);

				#region "是否显示MOBILE打卡的地址"
				if (((TimeSheetToken)Token).MobileInOut == "1")
				{
					dt2.Columns.Add("LOCATION");
					var jurnalParam = new JournalParam
					{
						OrderBy = JournalParam.OrderBys.EmpNo_DateTime,
						Query = { GreaterEqualDateTime = p.StartDate, LesserEqualDateTime = p.EndDate }
					};
					if (!string.IsNullOrEmpty(p.EmpNo))
					{
						jurnalParam.Query.InEmpNo = p.EmpNo.Split(',').ToList();
					}
					var journal = new JournalHandler(CredentialToken).Get(jurnalParam);
					// For each DATA2 row, the journal is scanned for the same employee at the same
					// minute as TIMEIN on the row's DATE. The first match supplies LOCATION. The
					// scan relies on the journal being ordered by employee and then time, and
					// stops early once the journal has moved past this employee.
					foreach (DataRow row in dt2.Rows)
					{
						string empNo = row["EMP_NO"].ToTrim();
						var dtTimeIn = row["TIMEIN"].ToDateTime();
						string timeIn = row["DATE"].ToDateTime().ToString("yyyy-MM-dd") + dtTimeIn.ToString(" HH:mm");
						
						foreach (DataRow rowj in journal.Rows)
						{
							string empNoJ = rowj["EMP_NO"].ToTrim();
							var dtTime = rowj["DATE_TIME"].ToDateTime();
							string time = dtTime.ToString("yyyy-MM-dd HH:mm");
							if (string.CompareOrdinal(empNo, empNoJ) == -1) break;
							if (empNo == empNoJ && timeIn == time)
							{
								row["LOCATION"] = rowj["LOCATION"].ToTrim();
								break;
							}
						}
					}
					dt2.AcceptChanges();
				}
				#endregion

				dt2.Columns.Add("JOB_DESC");
				dt2.Columns.Add("ACTIVITY_DESC");
				dt2.Columns.Add("TASK_DESC");
				List<string> codeNoArr;
				// One code query serves all descriptions. The job key is always included, and the
				// activity and task keys are added only when configured.
				codeNoArr = new List<string> { ((TimeSheetToken)Token).JobNoKey };
				if (!string.IsNullOrEmpty(((TimeSheetToken)Token).ActivityNoKey))
					codeNoArr.Add(((TimeSheetToken)Token).ActivityNoKey);
				if (!string.IsNullOrEmpty(((TimeSheetToken)Token).TaskNoKey))
					codeNoArr.Add(((TimeSheetToken)Token).TaskNoKey);
				var cHandler = new CodeHandler(CredentialToken);
				var cp = new CodeParam();
				cp.Query.InCategory = codeNoArr;
				var dtCodes = cHandler.Get(cp);
				Dictionary<string, string> codeDict = new Dictionary<string, string>();
				// Only the first description seen for a code is kept. Codes not found fall back to
				// the code itself as their description.
				foreach (DataRow row in dtCodes.Select(string.Concat("CATEGORY = '", ((TimeSheetToken)Token).JobNoKey, "'")))
				{
					if (!codeDict.ContainsKey(row["CODE"].ToTrim()))
					{
						codeDict.Add(row["CODE"].ToString().Trim(), row["DESC"].ToString().Trim());
					}
				}
				foreach (DataRow row in dt2.Rows)
				{
					row["JOB_NO"] = row["JOB_NO"].ToString().Trim();
					var jobNo = row["JOB_NO"].ToString().Trim();
					string desc = jobNo;
					if (codeDict.ContainsKey(jobNo))
					{
						desc = codeDict[jobNo];
					}
					row["JOB_DESC"] = desc;
				}
				// Activity descriptions follow the same rules as job descriptions and are filled
				// only when ActivityNoKey is set. Otherwise ACTIVITY_DESC stays empty.
				if (!string.IsNullOrEmpty(((TimeSheetToken)Token).ActivityNoKey))
				{
					Dictionary<string, string> codeActDict = new Dictionary<string, string>();
					foreach (DataRow row in dtCodes.Select(string.Concat("CATEGORY = '", ((TimeSheetToken)Token).ActivityNoKey, "'")))
					{
						if (!codeActDict.ContainsKey(row["CODE"].ToTrim()))
						{
							codeActDict.Add(row["CODE"].ToString().Trim(), row["DESC"].ToString().Trim());
						}
					}
					foreach (DataRow row in dt2.Rows)
					{
						row["ACTIVITY_NO"] = row["ACTIVITY_NO"].ToString().Trim();
						var jobNo = row["ACTIVITY_NO"].ToString().Trim();
						string desc = jobNo;
						if (codeActDict.ContainsKey(jobNo))
						{
							desc = codeActDict[jobNo];
						}
						row["ACTIVITY_DESC"] = desc;
					}
				}
				// Task descriptions follow the same rules as job descriptions and are filled only
				// when TaskNoKey is set.
				if (!string.IsNullOrEmpty(((TimeSheetToken)Token).TaskNoKey))
				{
					Dictionary<string, string> codeTaskDict = new Dictionary<string, string>();
					foreach (DataRow row in dtCodes.Select(string.Concat("CATEGORY = '", ((TimeSheetToken)Token).TaskNoKey, "'")))
					{
						if (!codeTaskDict.ContainsKey(row["CODE"].ToTrim()))
						{
							codeTaskDict.Add(row["CODE"].ToString().Trim(), row["DESC"].ToString().Trim());
						}
					}
					foreach (DataRow row in dt2.Rows)
					{
						row["TASK_NO"] = row["TASK_NO"].ToString().Trim();
						var jobNo = row["TASK_NO"].ToString().Trim();
						string desc = jobNo;
						if (codeTaskDict.ContainsKey(jobNo))
						{
							desc = codeTaskDict[jobNo];
						}
						row["TASK_DESC"] = desc;
					}
				}

				ds.Tables.Add(dt2.Copy());
			}

			int cnt = 1;
			// Columns are numbered from 1 in map-field order. For example, two mapped fields add
			// LINK_CODE1, LINK_DESC1, LINK_LABEL1, then LINK_CODE2, LINK_DESC2 and LINK_LABEL2.
			foreach (MapFieldItem item in mfl)
			{
				dt1.Columns.Add(string.Concat("LINK_CODE", cnt.ToString()));
				dt1.Columns.Add(string.Concat("LINK_DESC", cnt.ToString()));
				dt1.Columns.Add(string.Concat("LINK_LABEL", cnt.ToString()));
				cnt++;
			}
			foreach (DataRow row in dt1.Rows)
			{
				int cnt1 = 1;
				foreach (MapFieldItem item in mfl)
				{
					row[string.Concat("LINK_CODE", cnt1.ToString())] = row[item.Field].ToString().Trim();
					row[string.Concat("LINK_LABEL", cnt1.ToString())] = item.Description.Trim();
					string desc = string.Empty;
					if (dtMapFieldCode != null && dtMapFieldCode.Rows.Count > 0)
					{
						// The description is the first code whose CODE and CATEGORY match the
						// row's value and the field's key. It stays empty when nothing matches.
						var codeArr = dtMapFieldCode.Select(string.Concat("CODE = '", row[item.Field].ToString().Trim(), "' AND CATEGORY = '", item.Key, "'"));
						if (codeArr.Any())
							desc = codeArr[0]["DESC"].ToString().Trim();
					}
					row[string.Concat("LINK_DESC", cnt1.ToString())] = desc;
					cnt1++;
				}
			}

			// When job import is on, DATA is added to the DataSet after DATA2.
			ds.Tables.Add(dt1.Copy());
			#endregion

			return ds;
		}

		public override void AddObjectToFlexcell(IParam iparam, ref FlexCel.Report.FlexCelReport flexObj, DataSet ds = null)
		{
			var p = (ReportParam)iparam;
			// The base call is given only the parameter and the report object, so ds is not passed
			// on.
			base.AddObjectToFlexcell(p, ref flexObj);
			// MIN_DATE lets the template compare date cells against DateTime.MinValue.
			flexObj.SetValue("MIN_DATE", DateTime.MinValue);
		}
	}
}
