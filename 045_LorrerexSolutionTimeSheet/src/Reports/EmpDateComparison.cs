/*
 * Builds a time-sheet dataset for a report that compares hours per employee and date, and gives
 * its template four functions to query it. LoadData fills a DATA table and trims trailing blanks
 * from its string cells. The rows come from AdvanceReport when the parameter carries Sql, and from
 * TimeSheetManager otherwise. LoadData then adds a PERIOD table with one row per calendar month of
 * the range. AddObjectToFlexcell must then receive that dataset, because each user function keeps
 * the DATA table it was given and filters it with DataView row filters on DATE and EMP_NO. The two
 * static helpers turn a filtered view into either summed hours or a count of zero-hour rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Report("EmpDateComparison")]
    public class EmpDateComparison: ReportItem
    {
        /// <summary>
        /// Turns on the date range and status inputs on top of the base controls; StartDate,
        /// EndDate and Status from these feed the queries below.
        /// </summary>
        public override IControl GetControls<T>()
        {
            ReportControl control = (ReportControl)base.GetControls<T>();
            control.DateRange = true;
            control.Status = true;
            return control;
        }

        /// <summary>
        /// Returns a dataset with two tables, DATA and then PERIOD. Only the copy of DATA is
        /// trimmed, so the table the loader returned keeps its padding.
        /// </summary>
        public override DataSet LoadData(IParam iparam)
        {
            ReportParam param = (ReportParam) iparam;
            var result = new DataSet();

            // Case with defined sql
            if (!string.IsNullOrEmpty(param.Sql))
            {
                // Only the DATA table of the AdvanceReport result is kept; any other tables it
                // returns are dropped.
                var dt = new AdvanceReport().LoadData(param).Tables["DATA"];
                dt.TableName = "DATA";
                result.Tables.Add(this.Trim(dt.Copy()));
            }
            // Case without defined sql
            else
            {
                // Without Sql, rows come from GetData. Because GetData is virtual, a derived
                // report can change the source and still get the trimming and PERIOD steps.
                var dt = this.GetData(param);
                dt.TableName = "DATA";
                result.Tables.Add(this.Trim(dt.Copy()));
            }

            // Get period
            result.Tables.Add(this.GetPeriods(param.StartDate, param.EndDate));

            return result;
        }

        /// <summary>
        /// Maps the report parameters onto a QueryItem and lets TimeSheetManager turn it into its
        /// request parameter. It returns the rows the manager loads, and both calls use this
        /// report's credential token.
        /// </summary>
        public virtual DataTable GetData(IParam iparam)
        {
            ReportParam param = (ReportParam) iparam;
            QueryItem query = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup
            };

            var manager = new TimeSheetManager(this.CredentialToken);
            var paramRequest = manager.GetParam(query);
            return manager.Get(paramRequest);
        }

        /// <summary>
        /// Lists each month the range touches, first to last inclusive, ignoring the day of month.
        /// The count is years apart times 12, plus months apart, plus one: November of one year to
        /// February of the next gives 1*12 + (2-11+1) = 4 rows (Nov, Dec, Jan, Feb). Equal months
        /// give one row. An end in an earlier month than the start makes the count negative, and
        /// Enumerable.Range throws ArgumentOutOfRangeException.
        /// </summary>
        public DataTable GetPeriods(DateTime startDate, DateTime endDate)
        {
            // Each month is built from day 1 of the start month, so AddMonths never has to clamp a
            // day such as the 31st.
            IEnumerable<DateTime> monthList = Enumerable.Range(0, (endDate.Year - startDate.Year) * 12 + (endDate.Month - startDate.Month + 1)).Select(m => new DateTime(startDate.Year, startDate.Month,1).AddMonths(m));

            DataTable dt = new DataTable() {TableName = "PERIOD"};
            dt.Columns.Add("PERIOD",typeof(string));
            dt.Columns.Add("YEAR",typeof(int));
            dt.Columns.Add("MONTH",typeof(int));
            foreach(var month in monthList)
            {
                var dr = dt.NewRow();
                // PERIOD holds the month as a six-digit yyyyMM string plus numeric YEAR and MONTH.
                // YEAR and MONTH match the first two arguments of SumHoursByPeriod and
                // CountRestDayByPeriod.
                dr["PERIOD"] = month.ToString("yyyyMM");
                dr["YEAR"] = month.Year;
                dr["MONTH"] = month.Month;
                dt.Rows.Add(dr);
            }

            return dt;
        }

        /// <summary>
        /// Adds NM_HRS, _OT1, _OT2 and _OT3 over every row of the view. Each column is read only if
        /// the table has it, so a source lacking one still sums the rest. An empty view returns 0.
        /// </summary>
        public static double GetValue(DataView dv)
        {
            double result = 0;

            if (dv.Count > 0)
            {
                foreach (DataRowView dr in dv)
                {
                    if (dr.Row.Table.Columns.Contains("NM_HRS"))
                    {
                        result += dr["NM_HRS"].ToDouble();
                    }
                    if (dr.Row.Table.Columns.Contains("_OT1"))
                    {
                        result += dr["_OT1"].ToDouble();
                    }
                    if (dr.Row.Table.Columns.Contains("_OT2"))
                    {
                        result += dr["_OT2"].ToDouble();
                    }
                    if (dr.Row.Table.Columns.Contains("_OT3"))
                    {
                        result += dr["_OT3"].ToDouble();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Counts the rows whose NM_HRS, _OT1, _OT2 and _OT3 add up to exactly zero, using the same
        /// column checks as GetValue. For rows with hours 0, 4 and 0 the result is 2. The count is
        /// kept as an int and widened to double on return.
        /// </summary>
        public static double GetCount(DataView dv)
        {
            var result = 0;

            if (dv.Count > 0)
            {
                foreach (DataRowView dr in dv)
                {
                    double hour = 0;
                    if (dr.Row.Table.Columns.Contains("NM_HRS"))
                    {
                        hour += dr["NM_HRS"].ToDouble();
                    }
                    if (dr.Row.Table.Columns.Contains("_OT1"))
                    {
                        hour += dr["_OT1"].ToDouble();
                    }
                    if (dr.Row.Table.Columns.Contains("_OT2"))
                    {
                        hour += dr["_OT2"].ToDouble();
                    }
                    if (dr.Row.Table.Columns.Contains("_OT3"))
                    {
                        hour += dr["_OT3"].ToDouble();
                    }

                    // The test is exact equality, so a row that sums to a tiny non-zero value is
                    // not counted.
                    if(hour == 0)
                    {
                        result++;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Rewrites every string cell in place with trailing whitespace removed and leading
        /// whitespace kept. Since DBNull.ToString() gives an empty string, null string cells come
        /// out as empty strings. A null table is returned as null.
        /// </summary>
        public DataTable Trim(DataTable dt)
        {
            if(dt != null)
            {
                for(int i = 0; i < dt.Rows.Count; i++)
                {
                    for(int j = 0; j < dt.Columns.Count; j++)
                    {
                        // Non-string columns are left untouched.
                        if(dt.Columns[j].DataType == Type.GetType("System.String"))
                        {
                            dt.Rows[i][j] = dt.Rows[i][j].ToString().TrimEnd();
                        }
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Registers the template functions only when the dataset has a DATA table; otherwise only
        /// what the base class adds is available. Each function holds a reference to that same DATA
        /// table.
        /// </summary>
        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            ReportParam param = (ReportParam) iparam;
            base.AddObjectToFlexcell(param, ref flexObj);

            if (ds != null && ds.Tables.Contains("DATA"))
            {
                flexObj.SetUserFunction("ComputeHour", new ComputeHour(ds.Tables["DATA"]));                
                flexObj.SetUserFunction("ComputeRemark", new ComputeRemark(ds.Tables["DATA"]));
                flexObj.SetUserFunction("SumHoursByPeriod", new SumHoursByPeriod(ds.Tables["DATA"]));
                flexObj.SetUserFunction("CountRestDayByPeriod", new CountRestDayByPeriod(ds.Tables["DATA"]));
            }
        }

        #region FlexCel UDF

        /// <summary>
        /// Template function taking a date and an employee number. It returns GetValue over that
        /// employee's rows for that day, or null unless exactly two non-empty arguments arrive.
        /// </summary>
        protected class ComputeHour : TFlexCelUserFunction
        {
            private readonly DataTable _dt;

            public ComputeHour(DataTable dt)
            {
                _dt = dt;
            }

            public override object Evaluate(object[] parameters)
            {
                if (parameters.Count() == 2 && parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) && parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToString()))
                {
                    // The date is normalised to yyyy-MM-dd and the employee number is trimmed
                    // before both go into the filter text.
                    var dv = new DataView(this._dt)
                    {
                        RowFilter = "DATE='" + parameters[0].ToDateTime().ToString("yyyy-MM-dd") + "' and EMP_NO='" + parameters[1].ToTrim() + "'"
                    };

                    return GetValue(dv);
                }

                return null;
            }
        }

        /// <summary>
        /// Template function taking a date and an employee number that builds a remark string from
        /// that day's rows. It returns an empty string when no rows match and null when the
        /// arguments are invalid.
        /// </summary>
        protected class ComputeRemark : TFlexCelUserFunction
        {
            private readonly DataTable _dt;

            public ComputeRemark(DataTable dt)
            {
                _dt = dt;
            }

            public override object Evaluate(object[] parameters)
            {
                if (parameters.Count() == 2 && parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) && parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToString()))
                {
                    string result = string.Empty;
                    var dv = new DataView(this._dt)
                    {
                        RowFilter = "DATE='" + parameters[0].ToDateTime().ToString("yyyy-MM-dd") + "' and EMP_NO='" + parameters[1].ToTrim() + "'"
                    };

                    if (dv.Count > 0)
                    {
                        // For each row, "[A]" is added when STATUS contains APPROVED in any letter
                        // case. Then LV is added with all spaces removed, or SUP_REMARK when LV is
                        // empty. Results from several rows run together: an approved row with LV
                        // "S L" followed by a row with only SUP_REMARK "late" gives "[A]SLlate".
                        foreach (DataRowView dr in dv)
                        {
                            if (dr.Row.Table.Columns.Contains("STATUS") && !string.IsNullOrEmpty(dr["STATUS"].ToTrim()) && dr["STATUS"].ToTrim().ToUpper().Contains("APPROVED"))
                            {
                                result += "[A]";
                            }
                            if (dr.Row.Table.Columns.Contains("LV") && !string.IsNullOrEmpty(dr["LV"].ToTrim()))
                            {
                                result += dr["LV"].ToTrim().Replace(" ", "");
                            }
                            else if (dr.Row.Table.Columns.Contains("SUP_REMARK"))
                            {
                                result += dr["SUP_REMARK"].ToTrim();
                            }
                        }
                    }

                    return result;
                }

                return null;
            }
        }

        /// <summary>
        /// Template function taking a year, a month and an employee number that returns GetValue
        /// over all of that employee's rows inside the month.
        /// </summary>
        protected class SumHoursByPeriod : TFlexCelUserFunction
        {
            private readonly DataTable _dt;
            public SumHoursByPeriod(DataTable dt)
            {
                _dt = dt;
            }

            public override object Evaluate(object[] parameters)
            {
                if (parameters.Length == 3 && parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) && parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToString()) && parameters[2] != null && !string.IsNullOrEmpty(parameters[2].ToString()))
                {
                    var year = parameters[0].ToInt();
                    var month = parameters[1].ToInt();

                    // Month bounds are formatted yyyy-MM-dd here, like the single days in
                    // ComputeHour.
                    var startDate = new DateTime(year, month, 1).ToString("yyyy-MM-dd");
                    // DaysInMonth gives the last day, so a leap-year February ends on day 29. A
                    // month outside 1 to 12 makes the DateTime constructor throw.
                    var endDate = new DateTime(year, month, DateTime.DaysInMonth(year, month)).ToString("yyyy-MM-dd");

                    var dv = new DataView(this._dt)
                    {
                        RowFilter = "DATE>='" + startDate + "' and DATE<='" + endDate + "' and EMP_NO='" + parameters[2].ToTrim() + "'"
                    };

                    return GetValue(dv);
                }

                return null;
            }            
        }

        /// <summary>
        /// Takes the same arguments and month filter as SumHoursByPeriod but returns GetCount, the
        /// number of rows in the month whose summed hours are zero.
        /// </summary>
        protected class CountRestDayByPeriod : TFlexCelUserFunction
        {
            private readonly DataTable _dt;
            public CountRestDayByPeriod(DataTable dt)
            {
                _dt = dt;
            }

            public override object Evaluate(object[] parameters)
            {
                if (parameters.Count() == 3 && parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) && parameters[1] != null && !string.IsNullOrEmpty(parameters[1].ToString()) && parameters[2] != null && !string.IsNullOrEmpty(parameters[2].ToString()))
                {
                    var year = parameters[0].ToInt();
                    var month = parameters[1].ToInt();

                    var startDate = new DateTime(year, month, 1).ToString("yyyy-MM-dd");
                    var endDate = new DateTime(year, month, DateTime.DaysInMonth(year, month)).ToString("yyyy-MM-dd");

                    var dv = new DataView(this._dt)
                    {
                        RowFilter = "DATE>='" + startDate + "' and DATE<='" + endDate + "' and EMP_NO='" + parameters[2].ToTrim() + "'"
                    };

                    return GetCount(dv);
                }

                return null;
            }
        }

        #endregion

    }
}
