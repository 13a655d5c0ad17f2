/*
 * Two report definitions turn time-sheet data into DataSets for FlexCel templates. AdvanceReport
 * removes terminated employees, fills an AdvanceReportParam from the report parameters and the
 * role's query expression, and returns a single table. AdvanceReport2 first loads six custom
 * values from the stored report record into p.CustomItem, uses Value1 and Value2 as column lists
 * to derive two header tables, and keeps the full result as RAWDATA. AddObjectToFlexcell then
 * exposes a GetValue template function over RAWDATA, driven by the same CustomItem. It only
 * registers the function when LoadData returned a DataSet containing RAWDATA.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Data.SqlClient;
using System.Security.Cryptography;
using FlexCel.Report;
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
using AdvanceReportHandler = Lorrerex.Solution.TimeSheet.Handlers.AdvanceReportHandler;

namespace Lorrerex.Solution.TimeSheet.Reports
{
	[Report("AdvanceReport")]
	public class AdvanceReport : ReportItem
	{
		/// <summary>
		/// Turns on the date-range input so StartDate and EndDate reach LoadData.
		/// </summary>
		public override IControl GetControls<T>()
		{
			var c = ((ReportControl)base.GetControls<T>());
			c.DateRange = true;
			return c;
		}

		public override DataSet LoadData(IParam iparam)
		{
			var p = (ReportParam)iparam;

			// 删除离职员工
			var a = new TimeSheetHandler(this.CredentialToken);
			a.DeleteTerminated();

			var ar = new AdvanceReportParam();
			// Set Params
			if (!string.IsNullOrEmpty(p.EmpNo))
			{
				ar.Query.InEmpNo = p.EmpNo.Split(',').ToList();
			}
			ar.Query.MapFieldGrouping = p.MapFieldGrouping;
			// An unset date arrives as DateTime.MinValue and is passed on as an empty string, not
			// as the minimum date.
			ar.Query.GreaterEqualDate = p.StartDate > DateTime.MinValue ? p.StartDate.ToString("yyyy-MM-dd") : string.Empty;
			ar.Query.LesserEqualDate = p.EndDate > DateTime.MinValue ? p.EndDate.ToString("yyyy-MM-dd") : string.Empty;
			ar.Query.Sql = p.Sql;
			ar.Query.UserId = p.UserId;
			ar.Query.Amount1 = p.Amount1;
			
			// The role's "timesheet" query code becomes a filter expression with alias "E", stored
			// as SubQuery so the handler limits rows by role.
			var expressionCode = this.Token.Role.GetRoleQueryCode(this.CredentialToken.Role, "timesheet");
			ar.Query.SubQuery = (new QueryManager(this.CredentialToken)).GetExpression(expressionCode, "E");

			var d = new AdvanceReportHandler(this.CredentialToken).Get(ar, "DATA");

			var ds = new DataSet();
			// A DataTable can belong to only one DataSet, so a copy is added rather than the
			// handler's table.
			ds.Tables.Add(d.Copy());

			return ds;
		}
	}

	[Report("AdvanceReport2")]
	public class AdvanceReport2 : ReportItem
	{
		/// <summary>
		/// These names are shared by LoadData, AddObjectToFlexcell and the template's data ranges.
		/// </summary>
		public class DataSourceName
		{
			public const string Data1 = "DATA";
			public const string Data2 = "DATA2";
			public const string RawData = "RAWDATA";
		}

		/// <summary>
		/// A template function that returns the Value3 column of the first RAWDATA row whose Value4
		/// column equals the first argument and whose Value5 column equals the second. Value6
		/// optionally formats the result. For example, with Value4 as a string column and Value5 as
		/// an int column, the arguments A1 and 2 give the filter "col4 = 'A1' AND col5 = 2".
		/// </summary>
		protected class GetValue : TFlexCelUserFunction
		{
			private DataTable dt;
			private Dictionary<string, object> items;
			
			public GetValue(DataTable dtParam, Dictionary<string, object> customItems)
			{
				dt = dtParam;
				items = customItems;
			}
			
			public override object Evaluate(object[] parameters)
			{
				string sResult = string.Empty;
				// If either argument is null or empty, the empty string is returned without any
				// lookup.
				if (parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) &&
					parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToString()))
				{
					string rvalue = string.Empty;
					if (items.ContainsKey("Value3")) rvalue = items["Value3"].ToString();

					string t1value = string.Empty;
					if (items.ContainsKey("Value4")) t1value = items["Value4"].ToString();
					
					string t2value = string.Empty;
					if (items.ContainsKey("Value5")) t2value = items["Value5"].ToString();

					string formatValue = string.Empty;
					if (items.ContainsKey("Value6")) formatValue = items["Value6"].ToString();

					Type t1valueType = dt.Columns[t1value].DataType;
					Type t2valueType = dt.Columns[t2value].DataType;
					Type rvalueType = dt.Columns[rvalue].DataType;
					
					string t1condition = parameters[0].ToString().Trim();
					string t2condition = parameters[1].ToString().Trim();

					// String keys are wrapped in single quotes with inner quotes doubled, as
					// DataTable.Select expects. DateTime keys are parsed and rewritten as quoted
					// yyyy-MM-dd. Any other type is inserted as typed.
					if (t1valueType == typeof(string))
						t1condition = string.Concat("'", t1condition.Replace("'", "''"), "'");
					else if (t1valueType == typeof(DateTime))
						t1condition = string.Concat("'", DateTime.Parse(t1condition).ToString("yyyy-MM-dd"), "'");
					if (t2valueType == typeof(string))
						t2condition = string.Concat("'", t2condition.Replace("'", "''"), "'");
					else if (t2valueType == typeof(DateTime))
						t2condition = string.Concat("'", DateTime.Parse(t2condition).ToString("yyyy-MM-dd"), "'");

					string condition = string.Concat(t1value, " = ", t1condition, " AND ", t2value, " = ", t2condition);

					DataRow[] drs = dt.Select(condition);
					// When several rows match, only the first is used. When no row matches, the
					// result stays empty.
					if (drs.Any())
					{
						sResult = drs[0][rvalue].ToTrim();
						if (!string.IsNullOrEmpty(formatValue))
						{
							// For a double column, Value6 is read as a number of decimal places,
							// so 3.14159 with "2" gives 3.14. For a DateTime column it is a format
							// string. For other types Value6 is ignored.
							if (rvalueType == typeof(double))
								sResult = Math.Round(double.Parse(drs[0][rvalue].ToTrim()), int.Parse(formatValue)).ToString();
							else if (rvalueType == typeof(DateTime))
								sResult = DateTime.Parse(drs[0][rvalue].ToTrim()).ToString(formatValue);
						}
					}
				}

				return sResult;
			}
		}

		public override IControl GetControls<T>()
		{
			var c = ((ReportControl)base.GetControls<T>());
			c.DateRange = true;
			return c;
		}

		public override DataSet LoadData(IParam iparam)
		{
			var p = (ReportParam)iparam;

			#region "Get advance report custom item setup"
			// Reads the stored setup for ReportId. When no row comes back, p.CustomItem keeps
			// whatever value it already had.
			Lorrerex.Solution.Shared.Params.ReportParam rp = new Lorrerex.Solution.Shared.Params.ReportParam();
			rp.Query.Id = p.ReportId;
			var dt = new Lorrerex.Solution.Shared.Handlers.ReportHandler(this.CredentialToken).Get(rp);
			if (dt != null && dt.Rows.Count > 0)
			{
				p.CustomItem = new ReportCustomItem
				{
					Value1 = dt.Rows[0]["CUSTOM_VALUE1"].ToTrim(),
					Value2 = dt.Rows[0]["CUSTOM_VALUE2"].ToTrim(),
					Value3 = dt.Rows[0]["CUSTOM_VALUE3"].ToTrim(),
					Value4 = dt.Rows[0]["CUSTOM_VALUE4"].ToTrim(),
					Value5 = dt.Rows[0]["CUSTOM_VALUE5"].ToTrim(),
					Value6 = dt.Rows[0]["CUSTOM_VALUE6"].ToTrim()
				};
			}
			#endregion
			List<string> l1field = new List<string>();
			if (!string.IsNullOrEmpty(p.CustomItem.Value1))
				l1field = p.CustomItem.Value1.Split(',').ToList();
			List<string> l2field = new List<string>();
			if (!string.IsNullOrEmpty(p.CustomItem.Value2))
				l2field = p.CustomItem.Value2.Split(',').ToList();

			// Both field lists and Value3 to Value5 are required. Otherwise null is returned, and
			// AddObjectToFlexcell then registers no GetValue function.
			if (l1field.Count <= 0 || l2field.Count <= 0 || string.IsNullOrEmpty(p.CustomItem.Value3) ||
				string.IsNullOrEmpty(p.CustomItem.Value4) || string.IsNullOrEmpty(p.CustomItem.Value5))
			{
				return null;
			}

			// Each name is trimmed, so a setting such as "A, B" still matches column names.
			for (int i = 0; i < l1field.Count; i++)
				l1field[i] = l1field[i].ToTrim();
			for (int i = 0; i < l2field.Count; i++)
				l2field[i] = l2field[i].ToTrim();

			// 删除离职员工
			var a = new TimeSheetHandler(this.CredentialToken);
			a.DeleteTerminated();

			// Use for Data
			var ar = new AdvanceReportParam();

			// Set Params
			if (!string.IsNullOrEmpty(p.EmpNo))
			{
				ar.Query.InEmpNo = p.EmpNo.Split(',').ToList();
			}
			ar.Query.MapFieldGrouping = p.MapFieldGrouping;
			ar.Query.GreaterEqualDate = p.StartDate > DateTime.MinValue ? p.StartDate.ToString("yyyy-MM-dd") : string.Empty;
			ar.Query.LesserEqualDate = p.EndDate > DateTime.MinValue ? p.EndDate.ToString("yyyy-MM-dd") : string.Empty;
			ar.Query.Sql = p.Sql;
			ar.Query.UserId = p.UserId;

			var expressionCode = this.Token.Role.GetRoleQueryCode(this.CredentialToken.Role, "timesheet");
			ar.Query.SubQuery = (new QueryManager(this.CredentialToken)).GetExpression(expressionCode, "E");

			var ahandler = new AdvanceReportHandler(this.CredentialToken);

			// The table name passed here is null, whereas AdvanceReport passes "DATA". The raw
			// result feeds both header tables and RAWDATA.
			var data = ahandler.Get(ar, null);
			var t1 = data.DistinctColumns(l1field);
			var t2 = data.DistinctColumns(l2field).DefaultView;
			// Rows of the second header table are ordered by the first Value2 column before being
			// copied out with ToTable.
			t2.Sort = l2field[0];
			
			var t3 = t2.ToTable();
			var ds = new DataSet();
			t1.TableName = DataSourceName.Data1;
			t3.TableName = DataSourceName.Data2;
			data.TableName = DataSourceName.RawData;

			// Copies go into the DataSet, so the originals can be disposed right after.
			ds.Tables.Add(t1.Copy());
			ds.Tables.Add(t3.Copy());
			ds.Tables.Add(data.Copy());
			t1.Dispose();
			t3.Dispose();
			data.Dispose();

			return ds;
		}

		public override void AddObjectToFlexcell(IParam iparam, ref FlexCel.Report.FlexCelReport flexObj, DataSet ds)
		{
			var p = (ReportParam)iparam;

			if (ds != null && ds.Tables.Contains(DataSourceName.RawData))
			{
				// Public CustomItem properties are reflected into a name-to-value map. This is how
				// GetValue finds the "Value3" to "Value6" keys.
				Dictionary<string, object> items = p.CustomItem.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
				.ToDictionary(prop => prop.Name, prop => prop.GetValue(p.CustomItem, null));

				flexObj.SetUserFunction("GetValue", new GetValue(ds.Tables[DataSourceName.RawData], items));
			}
			
			base.AddObjectToFlexcell(iparam, ref flexObj, ds);
		}
	}
}
