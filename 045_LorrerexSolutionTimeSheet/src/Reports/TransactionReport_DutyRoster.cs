/*
 * Builds the data sets behind three FlexCel reports. DutyRoster creates an employee table named
 * DATA, adds two columns for each day in the requested range, and fills them from calendar shifts
 * and, optionally, approved leave. It also returns an INDEX table of day keys and a DATA2 legend
 * table, and registers template functions that read DATA and turn day keys into dates or day
 * names. The employee list that FillData collects in the emps field is passed to the legend query,
 * so LoadData must call its helpers in the order shown. LatenessByEmp and OddClock each load
 * timesheet rows through TimeSheetManager with one extra filter. Both then append a code,
 * description and label column for every MapFieldGrouping entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Globalization;

using FlexCel.Report;

using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;

using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;

using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Reports;
using CodeHandler = Lorrerex.Solution.TimeSheet.Handlers.CodeHandler;
using CodeParam = Lorrerex.Solution.TimeSheet.Params.CodeParam;
using LeaveParam = Lorrerex.Solution.TimeSheet.Params.LeaveParam;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Report("DutyRoster")]
    public class DutyRoster : ReportItem
    {
        /// <summary>
        /// The base result is cast to ReportControl, so the base class must return that type; the
        /// only change is turning on the date range input.
        /// </summary>
        public override IControl GetControls<T>()
    {
      ReportControl control = (ReportControl) base.GetControls<T>();
      control.DateRange = true;
      return (IControl) control;
    }
    /// <summary>
    /// Returns three tables: DATA (one row per employee, widened with day columns), INDEX (one row
    /// per day key) and DATA2 (the shift legend).
    /// </summary>
    public override System.Data.DataSet LoadData(IParam iparam)
    {
      System.Data.DataSet dataSet = new System.Data.DataSet();
      ReportParam reportParam = (ReportParam) iparam;
      // The end date may be at most six calendar months after the start date, counting the year.
      // 1 March to 1 September passes; 1 March to 2 September, or any multi-year range, is
      // refused.
      if (reportParam.EndDate > reportParam.StartDate.AddMonths(6))
        throw (new System.Exception("Date range can't be more than 6 months."));

      // Unlike the other two reports, this query item sets no start date, end date or status, so
      // the range reaches the data only through the leave and calendar parameters built in
      // FillData.
      Lorrerex.Solution.TimeSheet.Items.QueryItem queryItem = new Lorrerex.Solution.TimeSheet.Items.QueryItem() { 
        Emp = new EmpItem(), 
        FlowType = "timesheet", 
        Employees = reportParam.EmpNo,
        MapFieldGrouping = reportParam.MapFieldGrouping,
        WorkGroup = reportParam.WorkGroup
      };
      // The order matters. GetDate must add the day columns to the employee table before FillData
      // writes into them, and FillEmployee must add the rows that FillData loops over.
      System.Data.DataTable employee = GetEmployee();
      System.Data.DataTable date = GetDate(employee, reportParam);
      FillEmployee(employee, reportParam, queryItem);
      FillData(employee, reportParam, queryItem);
      dataSet.Tables.Add(employee.Copy());
      dataSet.Tables.Add(date.Copy());
      // This must run after FillData, which fills emps. With employees 'E1' and 'E2' the filter is
      // "('E1','E2')". When no employee matched, an empty string is passed instead of "()".
      System.Data.DataTable dt = new Lorrerex.Solution.TimeSheet.Handlers.ShiftHandler(this.CredentialToken).GetLegend(reportParam.StartDate, reportParam.EndDate, !string.IsNullOrEmpty(this.emps) ? string.Format("({0})", this.emps) : "");
      dt.TableName = "DATA2";
      dataSet.Tables.Add(dt.Copy());
      return dataSet;
    }

    /// <summary>
    /// Fixed columns only: GetDate later appends two columns per day, and FillEmployee fills the
    /// code and description pairs.
    /// </summary>
    protected System.Data.DataTable GetEmployee()
    {
      return new System.Data.DataTable { Columns = { "EMP_NO", "EMP_NAME", "DEPARTMENT_CODE", "DEPARTMENT_DESC", "COST_CENTRE_CODE", "COST_CENTRE_DESC", "SECTION_CODE", "SECTION_DESC", "DIVISION_CODE", "DIVISION_DESC", "CATEGORY_CODE", "CATEGORY_DESC", "JOB_GRADE_CODE", "JOB_GRADE_DESC", "OCCUPATION_CODE", "OCCUPATION_DESC", "COMPANY_CODE", "COMPANY_DESC", "WORKGROUP", "WORKGROUP_DESC", "YEARMONTHDAY", "LOCATION" }, TableName = "DATA" };
    }
    /// <summary>
    /// Produces one key per day from StartDate through EndDate, both included. The end test runs
    /// after a key is added, so at least one key is made even when EndDate is before StartDate. A
    /// range from 30 January to 1 February gives three keys.
    /// </summary>
    protected System.Data.DataTable GetDate(System.Data.DataTable dt, IParam iparam)
    {
      ReportParam reportParam = (ReportParam) iparam;
      List<int> list = new List<int>();
      bool flag = true;
      int num = 0;
      while (flag)
      {
        System.DateTime date = reportParam.StartDate.AddDays((double) num);
        // The key is the eight-digit yyyyMMdd text parsed to an int, so it sorts and compares in
        // date order.
        int key = int.Parse(date.ToString("yyyyMMdd"));
        list.Add(key);
        if (date >= reportParam.EndDate)
          flag = false;
        num++;
      }
      System.Data.DataTable indexTable = new System.Data.DataTable();
      indexTable.Columns.Add("COLINDEX");
      indexTable.TableName = "INDEX";
      foreach (int day in list)
      {
        System.Data.DataRow row = indexTable.NewRow();
        row["COLINDEX"] = day;
        indexTable.Rows.Add(row);
        // Each day gets a column named by the key, which holds the shift text, and a "LOC" + key
        // column for the location. FillData builds the same names with the invariant culture, so
        // the two formats must stay identical.
        dt.Columns.Add(day.ToString(System.Globalization.CultureInfo.InvariantCulture));
        dt.Columns.Add("LOC" + day.ToString(System.Globalization.CultureInfo.InvariantCulture));
      }
      return indexTable;
    }
    /// <summary>
    /// Adds one DATA row per employee returned for the query item. It copies the nine organisation
    /// codes and the name, then looks up a description for each code in the code table.
    /// </summary>
    protected void FillEmployee(System.Data.DataTable dt, IParam iparam, Lorrerex.Solution.TimeSheet.Items.QueryItem itm)
    {
      ReportParam reportParam = (ReportParam) iparam;
      // FillData calls GetByRole again with the same query item and matches its rows back to these
      // by EMP_NO.
      System.Data.DataTable byRole = new EmpManager(this.CredentialToken).GetByRole(itm);
      List<string> inCategory = new List<string>() { "DEP", "CST", "SEC", "DIV", "CAT", "JOB", "OCU", "COM", "WGP" };
      CodeParam codeParam = new CodeParam() { 
        Field = CodeParam.Fields.Basic, 
        Query = { InCategory = inCategory }, 
        OrderBy = CodeParam.OrderBys.Category
      };
      // The LINQ query is deferred, so each lookup below scans the whole code result again, nine
      // scans per employee. Category, code and description are trimmed, and so are the employee's
      // codes, so padded values still match.
      var enumerable = new CodeHandler(this.CredentialToken).Get(codeParam).AsEnumerable().Select(row => new {
        Category = row.Field<string>("CATEGORY").ToTrim(),
        Code = row.Field<string>("CODE").ToTrim(),
        Description = row.Field<string>("DESC").ToTrim()
      });
      foreach (System.Data.DataRow dr in byRole.Rows)
      {
          System.Data.DataRow dataRow = dt.NewRow();
          dataRow["DEPARTMENT_CODE"] = dr["DEPARTMENT_CODE"];
          dataRow["COST_CENTRE_CODE"] = dr["COST_CENTRE_CODE"];
          dataRow["SECTION_CODE"] = dr["SECTION_CODE"];
          dataRow["DIVISION_CODE"] = dr["DIVISION_CODE"];
          dataRow["CATEGORY_CODE"] = dr["CATEGORY_CODE"];
          dataRow["JOB_GRADE_CODE"] = dr["JOB_GRADE_CODE"];
          dataRow["OCCUPATION_CODE"] = dr["OCCUPATION_CODE"];
          dataRow["COMPANY_CODE"] = dr["COMPANY_CODE"];
          dataRow["WORKGROUP"] = dr["WORKGROUP"];
          dataRow["EMP_NAME"] = (object) dr["EMP_NAME"].ToTrim();
          dataRow["EMP_NO"] = dr["EMP_NO"];
          // FirstOrDefault gives null when no code row matches, and the matching description
          // column then stays DBNull.
          var department = enumerable.Where(c => c.Category == "DEP" && c.Code == dr["DEPARTMENT_CODE"].ToTrim()).FirstOrDefault();
          var costCentre = enumerable.Where(c => c.Category == "CST" && c.Code == dr["COST_CENTRE_CODE"].ToTrim()).FirstOrDefault();
          var section = enumerable.Where(c => c.Category == "SEC" && c.Code == dr["SECTION_CODE"].ToTrim()).FirstOrDefault();
          var division = enumerable.Where(c => c.Category == "DIV" && c.Code == dr["DIVISION_CODE"].ToTrim()).FirstOrDefault();
          var category = enumerable.Where(c => c.Category == "CAT" && c.Code == dr["CATEGORY_CODE"].ToTrim()).FirstOrDefault();
          var jobGrade = enumerable.Where(c => c.Category == "JOB" && c.Code == dr["JOB_GRADE_CODE"].ToTrim()).FirstOrDefault();
          var occupation = enumerable.Where(c => c.Category == "OCU" && c.Code == dr["OCCUPATION_CODE"].ToTrim()).FirstOrDefault();
          var company = enumerable.Where(c => c.Category == "COM" && c.Code == dr["COMPANY_CODE"].ToTrim()).FirstOrDefault();
          var workGroup = enumerable.Where(c => c.Category == "WGP" && c.Code == dr["WORKGROUP"].ToTrim()).FirstOrDefault();
          if (department != null)
            dataRow["DEPARTMENT_DESC"] = (object) department.Description;
          if (costCentre != null)
            dataRow["COST_CENTRE_DESC"] = (object) costCentre.Description;
          if (section != null)
            dataRow["SECTION_DESC"] = (object) section.Description;
          if (division != null)
            dataRow["DIVISION_DESC"] = (object) division.Description;
          if (category != null)
            dataRow["CATEGORY_DESC"] = (object) category.Description;
          if (jobGrade != null)
            dataRow["JOB_GRADE_DESC"] = (object) jobGrade.Description;
          if (occupation != null)
            dataRow["OCCUPATION_DESC"] = (object) occupation.Description;
          if (company != null)
            dataRow["COMPANY_DESC"] = (object) company.Description;
          if (workGroup != null)
            dataRow["WORKGROUP_DESC"] = (object) workGroup.Description;
          dt.Rows.Add(dataRow);
      }
    }
    /// <summary>
    /// Writes each employee's shift and location into the day columns, adding leave codes when the
    /// token's CalShowLv is "1". Every matching pair of DATA row and role row runs its own calendar
    /// query, and the employee number is appended to emps.
    /// </summary>
    protected void FillData(System.Data.DataTable dt, IParam iparam, Lorrerex.Solution.TimeSheet.Items.QueryItem itm)
    {
      ReportParam reportParam = (ReportParam) iparam;
      Lorrerex.Solution.TimeSheet.Handlers.CalendarHandler calendarHandler = new Lorrerex.Solution.TimeSheet.Handlers.CalendarHandler(this.CredentialToken);
      System.Data.DataTable byRole = new EmpManager(this.CredentialToken).GetByRole(itm);
      // Approved leave for the whole range and for all employees is loaded once. The loop below
      // filters it per employee and day.
      LeaveParam leaveParam = new LeaveParam() { 
        Field = LeaveParam.Fields.Basic,
        Query = { 
          GreaterEqualDate = new System.Nullable<System.DateTime>(reportParam.StartDate), 
          LesserEqualDate = new System.Nullable<System.DateTime>(reportParam.EndDate), 
          Approved = "Y" 
        },
        OrderBy = LeaveParam.OrderBys.EmpNo_Date_AmPm_LeaveCode
      };
      System.Data.DataTable dataTable = new LeaveHandler(this.CredentialToken).Get(leaveParam);
      foreach (System.Data.DataRow empRow in dt.Rows)
      {
        foreach (System.Data.DataRow roleRow in byRole.Rows)
        {
          if (empRow["EMP_NO"].ToTrim() == roleRow["EMP_NO"].ToTrim())
          {
            Lorrerex.Solution.TimeSheet.Params.CalendarParam calendarParam = new Lorrerex.Solution.TimeSheet.Params.CalendarParam() { 
              Query = { 
                GreaterEqualDate = new System.Nullable<System.DateTime>(reportParam.StartDate), 
                LesserEqualDate = new System.Nullable<System.DateTime>(reportParam.EndDate), 
                EmpNo = roleRow["EMP_NO"].ToTrim() 
              },
              OrderBy = Lorrerex.Solution.TimeSheet.Params.CalendarParam.OrderBys.EmpNo_Date
            };
            // The calendar query uses the same range as GetDate, so each returned date should map
            // to an existing day column. A date outside that range would make the indexer throw.
            foreach (System.Data.DataRow calendarRow in calendarHandler.Get(calendarParam).Rows)
            {
              int dateKey = int.Parse(calendarRow["DATE"].ToDate().Value.ToString("yyyyMMdd"));
              string key = dateKey.ToString(System.Globalization.CultureInfo.InvariantCulture);
              empRow[key] = (object) calendarRow["SHIFT"].ToTrim();
              empRow["LOC" + key] = (object) calendarRow["LOCATION"].ToTrim();
              // Leave is shown only when CalShowLv is "1"; otherwise a day cell holds just the
              // shift code.
              if (((TimeSheetToken) this.Token).CalShowLv == "1")
              {
                // Matches leave rows by employee code and by the calendar date written as
                // yyyy-MM-dd.
                var enumerable = dataTable.Select("EMPCODE = '" + roleRow["EMP_NO"].ToTrim() + "' and [DATE] = '" + calendarRow["DATE"].ToDateTime().ToString("yyyy-MM-dd") + "' ");
                string str = string.Empty;
                // With one leave row the text is the code plus "-" and the AM/PM value when there
                // is one, for example "A-AM". With several rows only the codes are joined with " +
                // ", as in "A + B". A shift "S1" then becomes "S1 (A-AM)".
                if (enumerable.Length == 1)
                {
                  string amPm = !string.IsNullOrEmpty(enumerable[0]["AM_PM"].ToTrim()) ? "-" + enumerable[0]["AM_PM"].ToTrim() : string.Empty;
                  str = enumerable[0]["LEAVE_CODE"].ToTrim() + amPm;
                }
                else if (enumerable.Length > 1)
                  str = enumerable.Aggregate<System.Data.DataRow, string>(string.Empty, (current, r) => current + (string.IsNullOrEmpty(current) ? "" : " + ") + r["LEAVE_CODE"].ToTrim());
                if (!string.IsNullOrEmpty(str))
                {
                  // An empty DBNull cell turns into an empty string here, giving a result such as
                  // " (A)".
                  empRow[dateKey.ToString(System.Globalization.CultureInfo.InvariantCulture)] = empRow[dateKey.ToString(System.Globalization.CultureInfo.InvariantCulture)]?.ToString() + " (" + str + ")";
                }
              }
            }
            // emps becomes a comma-separated list of single-quoted numbers with inner quotes
            // doubled, so E1 then O'B gives 'E1','O''B'. An employee in two DATA rows is added
            // twice.
            if (emps == "")
            {
              emps = string.Format("'{0}'", roleRow["EMP_NO"].ToTrim().Replace("'", "''"));
            }
            else
            {
              emps = emps + "," + string.Format("'{0}'", roleRow["EMP_NO"].ToTrim().Replace("'", "''"));
            }
          }
        }
      }
    }

    /// <summary>
    /// Instance state that FillData appends to and LoadData reads for the legend; it starts empty.
    /// </summary>
    private string emps = string.Empty;
    /// <summary>
    /// SetValueByIndex is registered only when the data set passed in contains DATA. SetDate and
    /// SetDynDate are always registered, using the credential language.
    /// </summary>
    public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, System.Data.DataSet ds = null)
    {
      ReportParam reportParam = (ReportParam) iparam;
      base.AddObjectToFlexcell((IParam) reportParam, ref flexObj, null);
      if (ds != null && ds.Tables.Contains("DATA"))
        flexObj.SetUserFunction("SetValueByIndex", (TFlexCelUserFunction) new DutyRoster.SetValueByIndex(ds.Tables["DATA"]));
      flexObj.SetUserFunction("SetDate", (TFlexCelUserFunction) new DutyRoster.SetDate(this.CredentialToken.Language));
      flexObj.SetUserFunction("SetDynDate", (TFlexCelUserFunction) new DutyRoster.SetDynDate(this.CredentialToken.Language));
    }
    /// <summary>
    /// Template function taking an employee number and a column name. It returns that column from
    /// the first DATA row whose EMP_NO equals the trimmed number, for example a day key for the
    /// shift text. It returns "" when either argument is blank, the count is not two, or no row
    /// matches. An unknown column name throws from the row indexer.
    /// </summary>
    protected class SetValueByIndex : TFlexCelUserFunction
    {
      private System.Data.DataTable _data;

      public SetValueByIndex(System.Data.DataTable dt)
      {
        this._data = dt;
      }
      public override object Evaluate(object[] parameters)
      {
        if (parameters.Count() == 2 && parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToTrim()) && parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToTrim()))
        {
          var dataRows = _data.Select("EMP_NO = '" + parameters[0].ToTrim() + "'");
          if (dataRows.Any())
            return dataRows[0][parameters[1].ToTrim()];
        }
        return "";
      } 
    }
    /// <summary>
    /// Template function taking an eight-character yyyyMMdd key and a mode. Mode "FULL" returns the
    /// date as yyyy-MM-dd. Any other non-blank mode returns the localised day name.
    /// </summary>
    protected class SetDynDate : TFlexCelUserFunction
    {
      private string _language;

      public SetDynDate(string language)
      {
        this._language = language;
      }
      public override object Evaluate(object[] parameters)
      {
        // DayOfWeek counts from Sunday as 0, so this array order lines up with the Convert.ToInt32
        // index below.
        string[] dayName = new string[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
        if (parameters.Count() == 2 && parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToTrim()) && parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToTrim()))
        {
          string dateText = parameters[0].ToTrim();
          // Keys of any other length fall through to the empty result.
          if (dateText.Length == 8)
          {
            System.DateTime myDate;
            try
            {
              // Non-digit text makes int.Parse throw, and an impossible date such as month 13
              // makes the DateTime constructor throw. Both are caught and return an empty string.
              int year = int.Parse(dateText.Substring(0, 4));
              int month = int.Parse(dateText.Substring(4, 2));
              int day = int.Parse(dateText.Substring(6, 2));
              myDate = new System.DateTime(year, month, day);
            }
            catch
            {
              return string.Empty;
            }
            if (parameters[1].ToTrim().Equals("FULL"))
              return myDate.ToString("yyyy-MM-dd");
            string dayKey = dayName[System.Convert.ToInt32(myDate.DayOfWeek)].ToString(System.Globalization.CultureInfo.InvariantCulture);
            // The resource lookup uses the three-letter English key as the resource name. An
            // unknown language name throws from the CultureInfo constructor, which is outside the
            // try.
            return Global.ResourceManager.GetString(dayKey, new CultureInfo(this._language));
          }
        }
        return "";
      }
    }
    /// <summary>
    /// Template function taking year, month and day as three separate arguments and returning the
    /// localised day name. The argument count is not checked, so fewer than three arguments throws.
    /// </summary>
    protected class SetDate : TFlexCelUserFunction
    {
      private string _language;

      public SetDate(string language)
      {
        this._language = language;
      }
      public override object Evaluate(object[] parameters)
      {
        string[] dayName = new string[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
        if (parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToTrim()) && parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToTrim()) && parameters[2] != null && !string.IsNullOrEmpty(parameters[2].ToTrim()))
        {
          // Convert.ToInt32 runs before the try, so non-numeric text throws instead of returning
          // empty. Only an impossible date, such as 30 February, is caught.
          int year = System.Convert.ToInt32(parameters[0].ToTrim());
          int month = System.Convert.ToInt32(parameters[1].ToTrim());
          int day = System.Convert.ToInt32(parameters[2].ToTrim());
          System.DateTime myDate;
          try
          {
            myDate = new System.DateTime(year, month, day);
          }
          catch
          {
            return string.Empty;
          }
          string dayKey = dayName[System.Convert.ToInt32(myDate.DayOfWeek)].ToString(System.Globalization.CultureInfo.InvariantCulture);
          return Global.ResourceManager.GetString(dayKey, new CultureInfo(this._language));
        }
        return "";
      }
    }
    }

	[Report("Lateness")]
    public class LatenessByEmp : ReportItem
    {
        /// <summary>
        /// Enables both the date range input and the status input, and both values are passed
        /// through the query item below.
        /// </summary>
        public override IControl GetControls<T>()
		{
			ReportControl control = (ReportControl)base.GetControls<T>();
			control.DateRange = true;
            control.Status = true;
			return control;
		}

		public override System.Data.DataSet LoadData(IParam iparam)
		{
			ReportParam param = (ReportParam)iparam;
			Lorrerex.Solution.TimeSheet.Items.QueryItem itm = new Lorrerex.Solution.TimeSheet.Items.QueryItem
			{
				Emp = new EmpItem(),
				Employees = param.EmpNo,
				StartDate = param.StartDate,
				EndDate = param.EndDate,
				Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
			};
			TimeSheetManager mng = new TimeSheetManager(this.CredentialToken);
			TimeSheetParam p = mng.GetParam(itm);
			// The only difference from OddClock's data load is that the parameter built from the
			// query item gets a GreaterLate value of 0.0.
			p.Query.GreaterLate = 0.0;
			var tbl = mng.Get(p);
			tbl.TableName = "DATA";

            int i = 1;
            // Each grouping entry gives a code category (Key), a column in the timesheet rows
            // (Field) and a label (Description). Entry n adds LINK_CODEn, LINK_DESCn and
            // LINK_LABELn, so two entries add six columns.
            var datamap = param.MapFieldGrouping;
            var categorylist = new List<string>();
            System.Data.DataTable categoryTable = null;
            foreach (var x in datamap) { categorylist.Add(x.Key.Trim()); }
            CodeHandler h = new CodeHandler(this.CredentialToken);
            CodeParam pCode = new CodeParam { Query = { InCategory = categorylist } };
            // The code table is fetched only when there are entries. Otherwise categoryTable stays
            // null and every description would be "".
            if (categorylist.Count > 0)
            {
                categoryTable = h.Get(pCode);
            }

            foreach (var x in datamap)
            {
                tbl.Columns.Add("LINK_CODE" + i.ToString());
                tbl.Columns.Add("LINK_DESC" + i.ToString());
                tbl.Columns.Add("LINK_LABEL" + i.ToString());
                i++;
            }
            foreach (DataRow row in tbl.Rows)
            {
                int j = 1;
                foreach (var x in datamap)
                {
                    // row[x.Field] throws if the timesheet table has no such column, and a DBNull
                    // value becomes "".
                    row["LINK_CODE" + j.ToString()] = row[x.Field].ToString().Trim();
                    row["LINK_LABEL" + j.ToString()] = x.Description.Trim();

                    string desc = "";
                    if (categoryTable != null && categoryTable.Rows.Count > 0)
                    {
                        // Quotes in the code are doubled so the filter parses. The first matching
                        // row's description is used, and an empty description is left when nothing
                        // matches.
                        var drCategory = categoryTable.Select("CODE = '" + row[x.Field].ToString().Trim().Replace("'", "''") + "' AND CATEGORY = '" + x.Key + "'");
                        if (drCategory.Any())
                            desc = drCategory[0]["DESC"].ToString().Trim();
                    }
                    row["LINK_DESC" + j.ToString()] = desc;
                    j++;
                }
            }

			// The finished table is copied into a new data set as its only table, named DATA.
			return new System.Data.DataSet { Tables = { tbl.Copy() } };
		}
	}

    [Report("OddClock")]
    public class OddClock : ReportItem
    {
        /// <summary>
        /// Same inputs as LatenessByEmp: date range and status.
        /// </summary>
        public override IControl GetControls<T>()
        {
            ReportControl control = (ReportControl)base.GetControls<T>();
            control.DateRange = true;
            control.Status = true;
            return control;
        }

        public override System.Data.DataSet LoadData(IParam iparam)
        {
            ReportParam param = (ReportParam)iparam;
            Lorrerex.Solution.TimeSheet.Items.QueryItem itm = new Lorrerex.Solution.TimeSheet.Items.QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };
            TimeSheetManager mng = new TimeSheetManager(this.CredentialToken);
            TimeSheetParam p = mng.GetParam(itm);
            // The timesheet parameter gets Odd = "ODD" instead of a lateness filter. The rest of
            // the method matches LatenessByEmp line for line.
            p.Query.Odd = "ODD";
            var tbl = mng.Get(p);
            tbl.TableName = "DATA";

            int i = 1;
            var datamap = param.MapFieldGrouping;
            var categorylist = new List<string>();
            System.Data.DataTable categoryTable = null;
            foreach (var x in datamap) { categorylist.Add(x.Key.Trim()); }
            CodeHandler h = new CodeHandler(this.CredentialToken);
            CodeParam pCode = new CodeParam { Query = { InCategory = categorylist } };
            if (categorylist.Count > 0)
            {
                categoryTable = h.Get(pCode);
            }

            // Adds the same LINK_CODE, LINK_DESC and LINK_LABEL column triples per grouping entry
            // as LatenessByEmp, numbered from 1.
            foreach (var x in datamap)
            {
                tbl.Columns.Add("LINK_CODE" + i.ToString());
                tbl.Columns.Add("LINK_DESC" + i.ToString());
                tbl.Columns.Add("LINK_LABEL" + i.ToString());
                i++;
            }
            foreach (DataRow row in tbl.Rows)
            {
                int j = 1;
                foreach (var x in datamap)
                {
                    row["LINK_CODE" + j.ToString()] = row[x.Field].ToString().Trim();
                    row["LINK_LABEL" + j.ToString()] = x.Description.Trim();

                    string desc = "";
                    if (categoryTable != null && categoryTable.Rows.Count > 0)
                    {
                        // Same lookup as in LatenessByEmp: code with quotes doubled, category
                        // taken from the entry key, and the first match wins.
                        var drCategory = categoryTable.Select("CODE = '" + row[x.Field].ToString().Trim().Replace("'", "''") + "' AND CATEGORY = '" + x.Key + "'");
                        if (drCategory.Any())
                            desc = drCategory[0]["DESC"].ToString().Trim();
                    }
                    row["LINK_DESC" + j.ToString()] = desc;
                    j++;
                }
            }

            return new System.Data.DataSet { Tables = { tbl.Copy() } };
        }
    }
}
