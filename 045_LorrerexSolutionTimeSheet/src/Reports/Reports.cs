/*
 * Builds the data for five reports, each registered by name through the Report attribute. For
 * every report, GetControls turns on the input controls the user fills in, and LoadData reads the
 * resulting ReportParam and returns a DataSet of named tables. The two undertime reports and
 * WorkHrs pull rows through TimeSheetManager. The undertime reports add numbered link columns for
 * each mapped grouping field. WeeklyRoster returns a PERIOD table and a CALENDAR table, and
 * registers FlexCel functions that look up shifts in CALENDAR. WeeklySheet adds up timesheet hours
 * per weekday for each employee and period, and WorkHrs keeps one row per employee and day whose
 * summed hours reach a threshold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using FlexCel.Report;
using FlexCel.Core;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Misc;
using Lorrerex.Data;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Report("UnderTime")]
    public class UnderTimeByDate : ReportItem
    {
        /// <summary>
        /// The cast assumes the base returns a ReportControl; any other type throws
        /// InvalidCastException. Only the date range and status pickers are switched on here.
        /// </summary>
        public override IControl GetControls<T>()
        {
            ReportControl ctrl = (ReportControl)base.GetControls<T>();
            ctrl.DateRange = true;
            ctrl.Status = true;

            return ctrl;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;
            // A fresh EmpItem is passed together with the user's employee, date, status, grouping
            // and work group choices. The manager turns these into its own parameter object.
            var query = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            TimeSheetManager manager = new TimeSheetManager(this.CredentialToken);
            TimeSheetParam parameter = manager.GetParam(query);
            // This is set after GetParam has built the parameter, so it replaces any value
            // GetParam put there.
            parameter.Query.GreaterUnderTime = 0;

            DataTable dt = manager.Get(parameter);
            // The returned DataSet holds this table under the name DATA.
            dt.TableName = "DATA";

            #region "[LINK LABEL]"
            // Link columns are numbered from 1, so the first mapping gets LINK_CODE1, LINK_DESC1
            // and LINK_LABEL1.
            int index = 1;
            List<MapFieldItem> mapGrouping = param.MapFieldGrouping;
            List<string> categories = new List<string>();
            DataTable codeTable = null;
            // The trimmed keys of the mappings become the code categories to fetch.
            foreach (MapFieldItem map in mapGrouping)
            {
                categories.Add(map.Key.Trim());
            }
            Lorrerex.Solution.Shared.Params.CodeParam codeParam = new Lorrerex.Solution.Shared.Params.CodeParam { Query = { InCategory = categories } };
            // With no mappings, codeTable stays null, no code lookup is made and no link columns
            // are added.
            if (categories.Count > 0)
            {
                codeTable = new Lorrerex.Solution.Shared.Handlers.CodeHandler(this.CredentialToken).Get(codeParam);
            }
            // Adds three string columns per mapping, in mapping order. With two mappings the table
            // gains LINK_CODE1, LINK_DESC1, LINK_LABEL1, LINK_CODE2, LINK_DESC2 and LINK_LABEL2.
            foreach (MapFieldItem map in mapGrouping)
            {
                dt.Columns.Add("LINK_CODE" + index);
                dt.Columns.Add("LINK_DESC" + index);
                dt.Columns.Add("LINK_LABEL" + index);

                index++;
            }
            foreach (DataRow dr in dt.Rows)
            {
                // The counter restarts at 1 for every row, so each mapping writes into the same
                // numbered columns created above.
                int index2 = 1;
                foreach (MapFieldItem map in mapGrouping)
                {
                    // map.Field must name a column of the timesheet table, or the indexer throws.
                    // A DBNull value becomes an empty code.
                    dr["LINK_CODE" + index2] = dr[map.Field].ToString().Trim();
                    // The label is the mapping's description, so it is the same on every row.
                    dr["LINK_LABEL" + index2] = map.Description.Trim();
                    string Desc = "";
                    if (codeTable != null && codeTable.Rows.Count > 0)
                    {
                        // The code is quoted into the filter text with single quotes doubled. Only
                        // the first matching row's DESC is used.
                        DataRow[] rSearchMap = codeTable.Select("CODE = '" + dr[map.Field].ToString().Trim().Replace("'", "''") + "' AND CATEGORY = '" + map.Key + "'");
                        if (rSearchMap.Any()) Desc = rSearchMap[0]["DESC"].ToString().Trim();

                    }
                    // Desc stays empty when there is no code table or no matching code.
                    dr["LINK_DESC" + index2] = Desc;
                    index2++;
                }
            }

            #endregion

            // The table is copied because a DataTable can belong to only one DataSet.
            DataSet ds = new DataSet { Tables = { dt.Copy() } };

            return ds;
        }
    }

    [Report("UnderTime2")]
    public class UnderTime2 : ReportItem
    {
        public override IControl GetControls<T>()
        {
            ReportControl ctrl = (ReportControl)base.GetControls<T>();
            ctrl.DateRange = true;
            ctrl.Status = true;

            return ctrl;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;
            var query = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            TimeSheetManager manager = new TimeSheetManager(this.CredentialToken);
            TimeSheetParam parameter = manager.GetParam(query);
            // The undertime selection is made through this flag rather than through a
            // GreaterUnderTime threshold.
            parameter.Query.IsUndertime = true;

            DataTable dt = manager.Get(parameter);
            dt.TableName = "DATA";

            #region "[LINK LABEL]"
            // Adds the same LINK_CODE, LINK_DESC and LINK_LABEL columns per mapping as in
            // UnderTimeByDate, filled in the same way.
            int index = 1;
            List<MapFieldItem> mapGrouping = param.MapFieldGrouping;
            List<string> categories = new List<string>();
            DataTable codeTable = null;
            foreach (MapFieldItem map in mapGrouping)
            {
                categories.Add(map.Key.Trim());
            }
            Lorrerex.Solution.Shared.Params.CodeParam codeParam = new Lorrerex.Solution.Shared.Params.CodeParam { Query = { InCategory = categories } };
            if (categories.Count > 0)
            {
                codeTable = new Lorrerex.Solution.Shared.Handlers.CodeHandler(this.CredentialToken).Get(codeParam);
            }
            foreach (MapFieldItem map in mapGrouping)
            {
                dt.Columns.Add("LINK_CODE" + index);
                dt.Columns.Add("LINK_DESC" + index);
                dt.Columns.Add("LINK_LABEL" + index);

                index++;
            }
            foreach (DataRow dr in dt.Rows)
            {
                int index2 = 1;
                foreach (MapFieldItem map in mapGrouping)
                {
                    dr["LINK_CODE" + index2] = dr[map.Field].ToString().Trim();
                    dr["LINK_LABEL" + index2] = map.Description.Trim();
                    string Desc = "";
                    if (codeTable != null && codeTable.Rows.Count > 0)
                    {
                        // Single quotes in the code are doubled so it can sit inside the filter
                        // text. Only the first match's DESC is used.
                        DataRow[] rSearchMap = codeTable.Select("CODE = '" + dr[map.Field].ToString().Trim().Replace("'", "''") + "' AND CATEGORY = '" + map.Key + "'");
                        if (rSearchMap.Any()) Desc = rSearchMap[0]["DESC"].ToString().Trim();

                    }
                    dr["LINK_DESC" + index2] = Desc;
                    index2++;
                }
            }

            #endregion

            DataSet ds = new DataSet { Tables = { dt.Copy() } };

            return ds;
        }
    }

    [Report("WeeklyRoster")]
    public class WeeklyRoster : ReportItem
    {
        /// <summary>
        /// Template function that takes two values and returns them as two dd/MM/yyyy dates joined
        /// by " - ". It returns an empty string when either value is null or empty.
        /// </summary>
        protected class FormatDate : TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                if (parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) &&
                    parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToString()))
                {
                    return String.Format("{0} - {1}",
                        parameters[0].ToDateTime().ToString("dd/MM/yyyy"),
                        parameters[1].ToDateTime().ToString("dd/MM/yyyy"));
                }

                return string.Empty;
            }
        }
        /// <summary>
        /// Template function over the DataSet given at construction, which must hold a CALENDAR
        /// table with EMP_NO, PERIOD and SHIFT columns. Evaluate takes an employee number and a
        /// period and returns the trimmed SHIFT of the first matching row. It returns an empty
        /// string when either argument is blank or no row matches.
        /// </summary>
        protected class GetWeeklyRoster : TFlexCelUserFunction
        {
            private DataSet ds;

            public GetWeeklyRoster(DataSet dsParam)
            {
                ds = dsParam;
            }

            public override object Evaluate(object[] parameters)
            {
                var shift = string.Empty;

                if (parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) &&
                    parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToString()))
                {
                    var sFilter = string.Format("EMP_NO='{0}' AND PERIOD='{1}'",
                            parameters[0].ToTrim(),
                            parameters[1].ToTrim());

                    var drRows = ds.Tables["CALENDAR"].Select(sFilter);

                    if (drRows.Length > 0)
                    {
                        shift = drRows[0]["SHIFT"].ToTrim();
                    }
                }

                return shift;
            }
        }
        /// <summary>
        /// Only the period range picker is enabled; dates come from the DutyRoster periods instead.
        /// </summary>
        public override IControl GetControls<T>()
        {
            ReportControl ctrl = (ReportControl)base.GetControls<T>();
            ctrl.PeriodRange = true;

            return ctrl;
        }
        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;
            // No dates go into this query. It only selects the employees whose rosters are shown.
            var query = new QueryItem
            {
                Emp = new EmpItem(),
                FlowType = "timesheet",
                Employees = param.EmpNo,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            var empDt = new EmpManager(this.CredentialToken).GetByRole(query);
            // Builds a quoted, comma-separated list in parentheses, such as ('E1','E2') for two
            // employees. With no employees it becomes ('').
            var sEmpNo = string.Format("('{0}')", string.Join("','",
                    empDt.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToList()
                ));


            // Fetches DutyRoster periods from StartPeriod to EndPeriod inclusive, ordered by
            // Year_Period.
            var periodParam = new PeriodParam
            {
                Query={
                    GreaterEqualPeriod = param.StartPeriod,
                    LesserEqualPeriod = param.EndPeriod,
                    Category = "DutyRoster"
                },
                OrderBy = PeriodParam.OrderBys.Year_Period
            };


            var periodDt = new PeriodHandler(this.CredentialToken).Get(periodParam);
            periodDt.TableName = "PERIOD";

            var resultDs = new DataSet { Tables = { periodDt.Copy() } };


            // The roster rows for the period range and employee list become the CALENDAR table,
            // which the GetWeeklyRoster function filters.
            var empPeriodDt = new EmpPeriodHandler(this.CredentialToken).GetWeeklyRoster(param.StartPeriod, param.EndPeriod, sEmpNo);
            empPeriodDt.TableName = "CALENDAR";

            resultDs.Tables.Add(empPeriodDt.Copy());
            return resultDs;
        }

        /// <summary>
        /// The base is called with a null DataSet, while the ds argument goes only to the
        /// GetWeeklyRoster function. Period is set to the start and end periods joined by " - ".
        /// </summary>
        public override void AddObjectToFlexcell(IParam iparam, ref FlexCel.Report.FlexCelReport flexObj, System.Data.DataSet ds = null)
        {
            var param = (ReportParam)iparam;


            base.AddObjectToFlexcell(param, ref flexObj, null);

            flexObj.SetValue("Period", String.Format("{0} - {1}", param.StartPeriod, param.EndPeriod));

            flexObj.SetUserFunction("FormatDate", new FormatDate());
            flexObj.SetUserFunction("GetWeeklyRoster", new GetWeeklyRoster(ds));
        }


    }

    [Report("WeeklySheet")]
    public class WeeklySheet : ReportItem
    {

        public override IControl GetControls<T>()
        {
            ReportControl ctrl = (ReportControl)base.GetControls<T>();
            ctrl.PeriodRange = true;

            return ctrl;
        }
        /// <summary>
        /// Holds the name given to the returned table.
        /// </summary>
        private class DataSource
        {
            public static string MainData = "DATA";
        }


        /// <summary>
        /// Gets one row per employee and period from WeeklySheetManager. Each row is given the
        /// period's dates, the NM_HRS totals for every weekday and a department description.
        /// Returns null when the sheet rows, the periods or the timesheet rows are missing.
        /// </summary>
        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;

            var sPeriod = param.StartPeriod;
            var ePeriod = param.EndPeriod;
            var query = new QueryItem
            {
                Emp = new EmpItem(),
                FlowType = "timesheet",
                Employees = param.EmpNo,
                StartPeriod = sPeriod,
                EndPeriod = ePeriod,
                CustomField = "*",
                MapFieldGrouping = param.MapFieldGrouping
            };

            // The rows must have PERIOD, EMP_NO and DEPARTMENT_CODE columns, which are read below.
            var dt = new WeeklySheetManager(this.CredentialToken).Get(query);
            if (dt == null) return null;

            var pParam = new PeriodParam
            {
                Query={
                    GreaterEqualPeriod = sPeriod,
                    LesserEqualPeriod = ePeriod,
                    Category = "DutyRoster"
                },
                OrderBy = PeriodParam.OrderBys.Year_Period
            };
            var periodDt = new PeriodHandler(this.CredentialToken).Get(pParam);

            // This CodeParam comes from the TimeSheet namespace, unlike the shared one used by the
            // undertime reports. It fetches the DEP (department) codes.
            var codeParam = new Lorrerex.Solution.TimeSheet.Params.CodeParam();
            codeParam.Query.Category = "DEP";

            var codeTable = new Lorrerex.Solution.TimeSheet.Handlers.CodeHandler(this.CredentialToken).Get(codeParam);

            var codeDictionary = new Dictionary<string, string>();

            // Maps each trimmed code to its trimmed description; when codes repeat, the first one
            // is kept.
            if (codeTable != null && codeTable.Rows.Count > 0)
            {
                foreach (var drCode in codeTable.Rows.OfType<DataRow>())
                {
                    if (!codeDictionary.ContainsKey(drCode["CODE"].ToTrim())) codeDictionary.Add(drCode["CODE"].ToTrim(), drCode["DESC"].ToTrim());
                }
            }

            // This check comes after the code table has been fetched. An empty period list makes
            // the whole report null.
            if (periodDt == null || periodDt.Rows.Count <= 0) return null;

            // The date span runs from the first period's START_DATE to the last period's END_DATE.
            // This relies on the Year_Period ordering above.
            var sStartDate = periodDt.Rows[0]["START_DATE"].ToString().ToDateTime();
            var sEndDate = periodDt.Rows[periodDt.Rows.Count - 1]["END_DATE"].ToString().ToDateTime();

            // Only dates are given, so this fetches every employee's timesheet rows in the span;
            // rows are split per employee below.
            var tParam = new TimeSheetParam
            {
                Query = {
                    GreaterEqualDate = sStartDate,
                    LesserEqualDate = sEndDate
                }
            };
            var timesheetTable = new TimeSheetHandler(this.CredentialToken).Get(tParam);
            if (timesheetTable == null) return null;

            // Add throws if two periods share the same trimmed PERIOD value.
            var periodDict = new Dictionary<string, Tuple<DateTime, DateTime>>();
            foreach (var dr in periodDt.Rows.OfType<DataRow>())
            {
                periodDict.Add(dr["PERIOD"].ToTrim(), new Tuple<DateTime, DateTime>(dr["START_DATE"].ToDateTime(), dr["END_DATE"].ToDateTime()));
            }


            // Each timesheet row is tagged with the first period whose start and end dates, both
            // inclusive, contain its DATE. A row outside every period gets an empty T_PERIOD and
            // is never matched below.
            timesheetTable.Columns.Add("T_PERIOD");
            foreach (var drTimesheet in timesheetTable.Rows.OfType<DataRow>())
            {
                var date = drTimesheet["DATE"].ToDateTime();

                var period = string.Empty;
                foreach (var item in periodDict)
                {
                    if ((item.Value.Item1 <= date) && (date <= item.Value.Item2))
                    {
                        period = item.Key;
                        break;
                    }
                }
                drTimesheet["T_PERIOD"] = period;
            }

            var colSDate = new DataColumn { ColumnName = "PERIOD_START_DATE", DataType = typeof(DateTime) };
            dt.Columns.Add(colSDate);

            var colEDate = new DataColumn { ColumnName = "PERIOD_END_DATE", DataType = typeof(DateTime) };
            dt.Columns.Add(colEDate);

            // The weekday columns stay DBNull when an employee has no timesheet rows in the
            // period, or when the row's period is not in periodDict.
            dt.Columns.Add(new DataColumn { ColumnName = "MON", DataType = typeof(double), AllowDBNull = true });
            dt.Columns.Add(new DataColumn { ColumnName = "TUE", DataType = typeof(double), AllowDBNull = true });
            dt.Columns.Add(new DataColumn { ColumnName = "WED", DataType = typeof(double), AllowDBNull = true });
            dt.Columns.Add(new DataColumn { ColumnName = "THUR", DataType = typeof(double), AllowDBNull = true });
            dt.Columns.Add(new DataColumn { ColumnName = "FRI", DataType = typeof(double), AllowDBNull = true });
            dt.Columns.Add(new DataColumn { ColumnName = "SAT", DataType = typeof(double), AllowDBNull = true });
            dt.Columns.Add(new DataColumn { ColumnName = "SUN", DataType = typeof(double), AllowDBNull = true });
            dt.Columns.Add("DEPARTMENT_DESC");


            foreach (var dr in dt.Rows.OfType<DataRow>())
            {
                var period = dr["PERIOD"].ToString().Trim();
                var empNo = dr["EMP_NO"].ToString().Trim();

                if (periodDt != null && periodDt.Rows.Count > 0)
                {
                    if (periodDict.ContainsKey(period))
                    {

                        DateTime startDate = periodDict[period].Item1;
                        DateTime endDate = periodDict[period].Item2;

                        dr["PERIOD_START_DATE"] = startDate;
                        dr["PERIOD_END_DATE"] = endDate;

                        // The employee number and period go into the filter text without doubling
                        // any quotes.
                        string tFilter = "EMP_NO='" + empNo + "' AND T_PERIOD = '" + period + "' ";
                        DataRow[] rows = timesheetTable.Select(tFilter);
                        if (rows.Any())
                        {
                            double MON = 0D;
                            double TUE = 0D;
                            double WED = 0D;
                            double THUR = 0D;
                            double FRI = 0D;
                            double SAT = 0D;
                            double SUN = 0D;

                            // NM_HRS is added up by the WDAY abbreviation, and any other WDAY
                            // value is ignored. For example, two Mon rows of 4 and 3.5 hours give
                            // MON = 7.5.
                            foreach (var row in rows)
                            {
                                var wday = row["WDAY"].ToString().Trim();
                                var workhours = row["NM_HRS"].ToDouble();

                                switch (wday)
                                {
                                    case "Mon":
                                        MON += workhours;
                                        break;
                                    case "Tue":
                                        TUE += workhours;
                                        break;
                                    case "Wed":
                                        WED += workhours;
                                        break;
                                    case "Thu":
                                        THUR += workhours;
                                        break;
                                    case "Fri":
                                        FRI += workhours;
                                        break;
                                    case "Sat":
                                        SAT += workhours;
                                        break;
                                    case "Sun":
                                        SUN += workhours;
                                        break;
                                    default:
                                        break;
                                }
                            }



                            dr["MON"] = MON;
                            dr["TUE"] = TUE;
                            dr["WED"] = WED;
                            dr["THUR"] = THUR;
                            dr["FRI"] = FRI;
                            dr["SAT"] = SAT;
                            dr["SUN"] = SUN;

                        }
                    }
                }

                // The department code is trimmed in place. Its description falls back to the code
                // itself when no DEP entry matches.
                dr["DEPARTMENT_CODE"] = dr["DEPARTMENT_CODE"].ToTrim();

                var empDepartmentCode = dr["DEPARTMENT_CODE"].ToTrim();
                var empDepartmentDesc = empDepartmentCode;

                if (codeDictionary.ContainsKey(empDepartmentCode))
                {
                    empDepartmentDesc = codeDictionary[empDepartmentCode];
                }

                dr["DEPARTMENT_DESC"] = empDepartmentDesc;
            }


            dt.TableName = DataSource.MainData;

            // The result holds a copy of dt, so the source tables can be disposed afterwards.
            var result = new DataSet();
            result.Tables.Add(dt.Copy());


            if (codeTable != null) codeTable.Dispose();
            dt.Dispose();
            periodDt.Dispose();
            timesheetTable.Dispose();

            codeDictionary = null;

            return result;
        }
    }

    /// <summary>
    /// Lists one row per employee and day whose summed WK_HRS is at least the number the user
    /// enters in the filter box.
    /// </summary>
    [Report("WorkHrs")]
    public class WorkHrs : ReportItem
    {
        public override IControl GetControls<T>()
        {
            ReportControl ctrl = (ReportControl)base.GetControls<T>();
            ctrl.DateRange = true;
            ctrl.Status = true;
            // Labels the free-text filter control that supplies param.Filter.
            ctrl.FilterName = "Work Hours Per Day >=";
            ctrl.Filter = true;

            return ctrl;
        }

        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;
            var query = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            TimeSheetManager manager = new TimeSheetManager(this.CredentialToken);
            TimeSheetParam parameter = manager.GetParam(query);

            DataTable dt = manager.Get(parameter);
            // Clone copies only the columns, so dtPass starts empty with the same layout as dt.
            DataTable dtPass = dt.Clone();

            double? filter = null;
            // If the filter text does not parse, filter stays null and the report returns an empty
            // DATA table.
            try
            {
                filter = double.Parse(param.Filter);
            }
            catch { }


            if (filter != null)
            {
                // Gets the distinct pairs of employee and date to evaluate.
                var dtDB = new DataView(dt).ToTable(true, "EMP_NO", "DATE");
                foreach (DataRow drDate in dtDB.Rows)
                {
                    string strEmpNo = drDate["EMP_NO"].ToString().Trim();
                    DateTime strDate = DateTime.Parse(drDate["DATE"].ToString());

                    // The rows are matched on employee and on the date written as yyyy-MM-dd. Each
                    // pair comes from dt itself.
                    DataRow[] rRecord = dt.Select("EMP_NO = '" + strEmpNo + "' AND [DATE] = '" + strDate.ToString("yyyy-MM-dd") + "'").CopyToDataTable().Select();
                    double workHrsPerDay = 0;
                    // A WK_HRS value that fails to parse is skipped, so rows of 4, 3.5 and an
                    // empty value add up to 7.5.
                    foreach (DataRow drRecord in rRecord)
                    {
                        try
                        {
                            double workHrs = double.Parse(drRecord["WK_HRS"].ToString());
                            workHrsPerDay = workHrsPerDay + workHrs;
                        }
                        catch { }
                    }

                    if (workHrsPerDay >= filter)
                    {
                        // The output row copies every column from the first record of that day,
                        // then its WK_HRS is replaced by the day's total.
                        DataRow newRow = dtPass.NewRow();
                        for (int i = 0; i < dtPass.Columns.Count; i++)
                        {
                            newRow[dtPass.Columns[i].ColumnName] = rRecord[0][dtPass.Columns[i].ColumnName];
                        }

                        newRow["WK_HRS"] = workHrsPerDay;
                        dtPass.Rows.Add(newRow);
                    }
                }
            }


            dtPass.TableName = "DATA";

            DataSet ds = new DataSet { Tables = { dtPass.Copy() } };

            return ds;
        }
    }
}
