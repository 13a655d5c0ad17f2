/*
 * Reads, recomputes and deletes per-employee weekly summary rows built from daily time sheet rows
 * and sum sheet rows, with storage handled by handler classes and rule-based computation by
 * ProcessManager. GetParam turns a QueryItem, the layout field definitions and the caller's role
 * into the WeeklySheetParam behind every Get overload. The main write path is Update.
 * Get(TimeSheetEntity) loads the daily, sum and weekly tables and fills the week dates, and the
 * Sync methods adjust those tables in place. UpdateChanges then totals the daily and sum rows into
 * the single weekly row, runs it through ProcessManager and inserts or updates it. CreateSum,
 * CreateSum2 and Merge fold weekly rows back into a daily-level table in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using EmpHandler = Lorrerex.Solution.TimeSheet.Handlers.EmpHandler;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    /// <summary>
    /// WeeklySheet Manager Class 
    /// </summary>
    public class WeeklySheetManager : BaseManager
    {
        #region Constructors

        public WeeklySheetManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Keeps both tokens. GetParam, Update and the Sync methods read role and setting values
        /// from TimeSheetToken.
        /// </summary>
        public WeeklySheetManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken)
            : base(credentialToken, timeSheetToken)
        {
        }

        #endregion

        #region GetParam

        /// <summary>
        /// Return WeeklySheetHandler parameter instances for get data from database
        /// </summary>
        /// <param name="itm">QueryItem instance</param>
        /// <returns>WeeklySheetParam instance</returns>
        public WeeklySheetParam GetParam(QueryItem itm)
        {
            // Writes the default back into the caller's QueryItem, so the item keeps "weeklysheet"
            // after the call. The layout lookup and the "timesheet" and "timesheetInBatchApprove"
            // branches below all depend on this value.
            itm.DataType = itm.DataType ?? "weeklysheet";

            #region CustomField

            LayoutHandler layoutHandler = new LayoutHandler(CredentialToken);
            // Loads the layout rows for the weekly layout table, the current data type and the
            // caller's role. The FIELD_NAME of each row becomes a selected column.
            DataTable tableField = layoutHandler.Get("BRIRENEX_TRANS_WEEK", string.Empty, string.Empty, itm.DataType,
                                                     CredentialToken.Role);

            List<string> fieldList = new List<string>();
            List<string> customFieldGroupByList = new List<string>();
            // For the "timesheet" data type, ID goes first in the list, so the row id is selected
            // even when the layout does not list it.
            if (itm.DataType == "timesheet")
            {
                fieldList.Add("ID");
            }
            foreach (DataRow dr in tableField.Rows)
            {
                string fieldName = dr["FIELD_NAME"].ToTrim();
                // Names starting with "$" are not selected, and a repeated layout name is kept
                // only once, at its first position.
                if (!fieldName.StartsWith("$") && !fieldList.Contains(fieldName))
                {
                    fieldList.Add(fieldName);
                }

                #region HeaderGroup

                if (itm.DataType == "timesheetInBatchApprove")
                {
                    // In batch approve mode every plain layout field also becomes a group-by
                    // column. Names starting with SUM or COUNT in any letter case, and "$" names,
                    // are kept out. For example, layout fields EMP_NO, sum_hrs and $X give the
                    // group-by list EMP_NO.
                    if (!fieldName.ToUpper().StartsWith("SUM") && !fieldName.ToUpper().StartsWith("COUNT") &&
                        !fieldName.StartsWith("$") && !customFieldGroupByList.Contains(fieldName))
                    {
                        customFieldGroupByList.Add(fieldName);
                    }
                }

                #endregion
            }

            // Caller-supplied extra fields are appended after the layout fields without the
            // duplicate check. Empty entries are dropped, so "A,,B," adds A and B.
            if (!string.IsNullOrEmpty(itm.CustomField))
            {
                string[] customFieldString = itm.CustomField.Split(',');
                foreach (string item in customFieldString)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        fieldList.Add(item);
                    }
                }
            }

            #endregion

            // The base context always uses the caller's user id as EmpNo, with the TimeSheet
            // module and the timesheet flow type. The period and date filters are copied unchanged
            // from the item, so null bounds pass through as null.
            WeeklySheetParam param = new WeeklySheetParam
                                            {
                                                Emp = GetEmpItem(itm),
                                                Base = { EmpNo = CredentialToken.UserId, Module = "TimeSheet", FlowType = "timesheet" },
                                                CustomField = { WeeklySheet = fieldList },
                                                Query =
                                                    {
                                                        Period = itm.Period,
                                                        GreaterEqualPeriod = itm.StartPeriod,
                                                        LesserEqualPeriod = itm.EndPeriod,
                                                        GreaterEqualDate = itm.StartDate,
                                                        LesserEqualDate = itm.EndDate
                                                    }
                                            };

            // Batch approve sends the whole field list, including any caller extras, as one
            // comma-joined custom column string and switches Field to Custom.
            if (itm.DataType == "timesheetInBatchApprove")
            {
                param.Column.CustomField = string.Join(",", fieldList);
                param.Field = WeeklySheetParam.Fields.Custom;
            }

            // A comma switches from an exact EmpNo match to an IN list, and the ordering changes
            // with it. "E1,E2" gives InEmpNo [E1, E2] ordered by period then employee. "E1" gives
            // EmpNo E1 ordered by employee then period. Entries are not trimmed, so "E1, E2" keeps
            // the space before E2.
            if (!string.IsNullOrEmpty(itm.Employees))
            {
                if (itm.Employees.Split(',').Length > 1)
                {
                    param.Query.InEmpNo = new List<string>(itm.Employees.Split(','));
                    param.OrderBy = WeeklySheetParam.OrderBys.Period_EmpNo;
                }
                else
                {
                    param.Query.EmpNo = itm.Employees;
                    param.OrderBy = WeeklySheetParam.OrderBys.EmpNo_Period;
                }
            }

            // PayPeriod and PayCycle are comma lists used as IN filters. Like Employees, their
            // entries are not trimmed.
            if (!string.IsNullOrEmpty(itm.PayPeriod))
            {
                param.Query.InPayPeriod = new List<string>(itm.PayPeriod.Split(','));
            }

            if (!string.IsNullOrEmpty(itm.PayCycle))
            {
                param.Query.InPayCycle = new List<string>(itm.PayCycle.Split(','));
            }

            #region Role

            // The role's query code for the timesheet flow becomes an expression aliased "E". That
            // expression is set as the base sub-query on every param this method returns.
            string v = TimeSheetToken.Role.GetRoleQueryCode(CredentialToken.Role, "timesheet");
            param.Base.SubQuery = new QueryManager(CredentialToken).GetExpression(v, "E");

            #endregion

            #region HeaderGroup

            // Group-by columns exist only in batch approve mode. When present, this block replaces
            // any OrderBy chosen from Employees with EmpNo, so it must stay after the Employees
            // block.
            if (customFieldGroupByList.Any())
            {
                param.GroupBy = WeeklySheetParam.GroupBys.Custom;
                param.Column.CustomGroupBy = string.Join(",", customFieldGroupByList);
                param.OrderBy = WeeklySheetParam.OrderBys.EmpNo;
            }

            #endregion

            return param;
        }

        #endregion

        #region Get

        /// <summary>
        /// Return WeeklySheet DataTable instance for get data from database
        /// with specific employees and period
        /// </summary>
        /// <param name="empNos">string array or single string</param>
        /// <param name="period">string instance</param>
        /// <returns>DataTable instance</returns>
        public DataTable Get(string empNos, string period)
        {
            // An empty EmpItem is supplied only for a comma list. A single employee leaves Emp
            // null for GetEmpItem to resolve. DataType stays null, so GetParam uses "weeklysheet".
            // A null empNos throws here at Contains.
            QueryItem itm = new QueryItem
                                {
                                    Employees = empNos,
                                    Period = period,
                                    Emp = empNos.Contains(",") ? new EmpItem() : null,
                                };
            return Get(itm);
        }

        /// <summary>
        /// Get WeeklySheet DataTable instance for get data from database
        /// with specific employees and period
        /// auto set startdate and enddate for DutyRoster
        /// </summary>
        /// <param name="startDate">string instance</param>      
        /// <param name="endDate">string instance</param>
        /// <param name="empNo">string array or single string</param>
        /// <param name="status"></param>
        /// <returns>DataTable instance</returns>
        public DataTable Get(DateTime startDate, DateTime endDate, string empNo, string status = "")
        {
            // Before querying, endDate is widened to the end of the DutyRoster period that
            // contains it. For example, if endDate falls mid-week and the roster period ends that
            // Sunday, the query runs to Sunday. Only roster rows in the start and end years are
            // read.
            EmpPeriodParam p2 = new EmpPeriodParam();
            p2.Query.InEmpNo = empNo.Split(',').ToList();
            p2.Query.InYear = new List<string>
                                    {
                                        startDate.Year.ToString(System.Globalization.CultureInfo.InvariantCulture),
                                        endDate.Year.ToString(System.Globalization.CultureInfo.InvariantCulture)
                                    };
            p2.Query.Category = "DutyRoster";
            p2.OrderBy = EmpPeriodParam.OrderBys.EmpNo_Year_Period_StartDate;

            DataTable adjusts = new EmpPeriodHandler(CredentialToken).Get(p2);
            // Rows arrive ordered by employee, year, period and start date. The first row whose
            // END_DATE is on or after endDate wins, so with several employees the first matching
            // employee's period decides. A null END_DATE compares false and is skipped. If no row
            // matches, endDate is kept.
            foreach (DataRow r in adjusts.Rows)
            {
                DateTime? date = r["END_DATE"].ToDate();

                if (date >= endDate)
                {
                    endDate = date.Value;
                    break;
                }
            }

            // As in the other overload, Emp is an empty EmpItem only when empNo is a comma list.
            QueryItem itm = new QueryItem
                                {
                                    StartDate = startDate,
                                    EndDate = endDate,
                                    Employees = empNo,
                                    Status = status,
                                    Emp = empNo.Contains(",") ? new EmpItem() : null,
                                };
            return Get(itm);
        }

        /// <summary>
        /// Get WeeklySheet DataTable instance for get data from database
        /// with specific QueryItem instance
        /// </summary>
        /// <param name="itm">QueryItem instance</param>
        /// <returns>DataTable instance</returns>
        public DataTable Get(QueryItem itm)
        {
            // Every Get overload that returns weekly rows ends here, so the layout, role sub-query
            // and ordering rules of GetParam apply to all of them.
            WeeklySheetParam param = GetParam(itm);
            WeeklySheetHandler handler = new WeeklySheetHandler(CredentialToken);

            return handler.Get(param);
        }

        /// <summary>
        /// Get 3 DataTable instances for get TimeSheet, SumSheet and WeeklySheet from database
        /// by using specific employee and period in TimeSheetEntity 
        /// </summary>
        /// <param name="ent">TimeSheetEntity instance</param>
        /// <returns></returns>
        public Tuple<DataTable, DataTable, DataTable> Get(TimeSheetEntity ent)
        {
            // Loads one employee's data for one period. The weekly rows come through GetParam, and
            // the daily and sum sheet rows are ordered by date. Update and UpdateStatus read the
            // tuple by position: Item1 time sheet, Item2 sum sheet, Item3 weekly sheet.
            string empNo = ent.EmpNo;
            string period = ent.Week.Period;

            DataTable weeklySheet = Get(empNo, period);

            TimeSheetParam p1 = new TimeSheetParam();
            p1.Query.Period = period;
            p1.Query.EmpNo = empNo;
            p1.OrderBy = TimeSheetParam.OrderBys.Date;
            DataTable tblTimeSheet = new TimeSheetHandler(CredentialToken).Get(p1);

            SumSheetParam p2 = new SumSheetParam();
            p2.Query.Period = period;
            p2.Query.EmpNo = empNo;
            p2.OrderBy = SumSheetParam.OrderBys.Date;
            DataTable tblSumSheet = new SumSheetHandler(CredentialToken).Get(p2);

            #region Set week start, end, prorate date

            // Week dates are filled from the first DutyRoster row only when both start and end are
            // missing. If either is already set, the prorate date is also left as given. With no
            // roster row all three stay null, which makes SyncDate return early.
            if (!ent.Week.StartDate.HasValue && !ent.Week.EndDate.HasValue)
            {
                EmpPeriodParam p3 = new EmpPeriodParam();
                p3.Query.Period = period;
                p3.Query.EmpNo = empNo;
                p3.Query.Category = "DutyRoster";
                p3.OrderBy = EmpPeriodParam.OrderBys.EmpNo_Year_Period_StartDate;

                DataTable empPeriod = new EmpPeriodHandler(CredentialToken).Get(p3);
                if (empPeriod.Rows.Count > 0)
                {
                    ent.Week.StartDate = empPeriod.Rows[0]["START_DATE"].ToDate();
                    ent.Week.EndDate = empPeriod.Rows[0]["END_DATE"].ToDate();
                    ent.Week.ProrateDate = empPeriod.Rows[0]["PRORATE_DATE"].ToDate();
                }
            }

            #endregion

            return Tuple.Create(tblTimeSheet, tblSumSheet, weeklySheet);
        }

        /// <summary>
        /// Adds a SHIFT_HRS value to each daily row from the work group's shift table. It runs only
        /// when WeeklyProrate is "1" and a prorate date exists. UpdateChanges sums this column for
        /// worked days up to the prorate date.
        /// </summary>
        private void SyncShiftHours(TimeSheetEntity ent, DataTable timesheet)
        {
            if (TimeSheetToken.WeeklyProrate != "1") return;
            if (ent.Week.ProrateDate == null) return;

            string organization = string.Empty;
            List<string> shifts = new List<string>();

            // Each row overwrites the work group, so the last daily row's WORKGROUP is used. With
            // no rows it stays empty.
            foreach (DataRow r in timesheet.Rows)
            {
                organization = r["WORKGROUP"].ToTrim();

                string shift = r["SHIFT"].ToTrim();
                if (!shifts.Contains(shift))
                {
                    shifts.Add(shift);
                }
            }

            ShiftParam p = new ShiftParam();
            p.Query.WorkGroup = organization;

            p.Query.WorkGroup = organization;
            DataTable table = new ShiftHandler(CredentialToken).Get(p);

            timesheet.Columns.Add("SHIFT_HRS");         
            foreach (DataRow r in timesheet.Rows)
            {
                // A non-empty ACTUAL_SHIFT takes precedence over the planned SHIFT. The first
                // shift row with the same code supplies the hours. With no match, SHIFT_HRS stays
                // DBNull.
                string shift = !string.IsNullOrEmpty(r["ACTUAL_SHIFT"].ToTrim()) ? r["ACTUAL_SHIFT"].ToTrim() : r["SHIFT"].ToTrim();
                foreach (DataRow r2 in table.Rows)
                {
                    if (shift == r2["SHIFT"].ToTrim())
                    {
                        r["SHIFT_HRS"] = r2["SHIFT_HRS"].ToDouble();
                        break;
                    }
                }
            }
        } 

        #endregion

        #region GetEntity

        /// <summary>
        /// Return WeeklySheetEntity instance by
        /// specific id and DataTable instance
        /// </summary>
        /// <param name="id">int instance</param>
        /// <param name="adjust">DataTable instance</param>
        /// <returns>WeeklySheetEntity instance</returns>
        public WeeklySheetEntity GetEntity(int? id, DataTable adjust = null)
        {
            // Loads the stored weekly entity by id, then applies the employee details and any
            // adjustments through the overload below.
            WeeklySheetParam p0 = new WeeklySheetParam();
            p0.Query.Id = id;
            WeeklySheetEntity ent = new WeeklySheetHandler(CredentialToken).ToEntity(p0);

            return GetEntity(ent, adjust);
        }

        /// <summary>
        /// Return WeeklySheetEntity instance by
        /// specific WeeklySheetEntity and DataTable instance
        /// </summary>
        /// <param name="ent">WeeklySheetEntity instance</param>
        /// <param name="adjust">DataTable instance</param>
        /// <returns>WeeklySheetEntity instance</returns>
        public virtual WeeklySheetEntity GetEntity(WeeklySheetEntity ent, DataTable adjust = null)
        {
            // Employee details are attached whether or not adjustments are given.
            EmpEntity empEntity =
                new EmpHandler(CredentialToken).Get(ent.EmpNo).ToClass<EmpEntity>(false, true, false);

            ent.Emp = empEntity;

            #region Adjust
            
            // Only row 0 of adjust is read. A table that has the checked columns but no rows
            // throws IndexOutOfRangeException at the first Rows[0] access.
            if (adjust != null)                
            {                
                #region Value

                // _VAL columns set amounts whatever the DISABLED value is. The column name is the
                // item key, and a column whose lookup yields null is ignored.
                foreach (DataColumn c in adjust.Columns)
                {
                    if (c.ColumnName.StartsWith("_VAL"))
                    {
                        ComponentEntity item = ent.Value.Items[c.ColumnName];
                        if (item != null)
                        {
                            item.Amount = adjust.Rows[0][c.ColumnName].ToDouble();
                        }
                    }
                }

                #endregion

                #region Disabled Adjustment

                // Disabled is cleared first and becomes "Y" only for a trimmed value of exactly
                // "on" or "Y", so "yes" or "ON" leave it blank. The hour and component overrides
                // below apply only in the "Y" case, so a non-disabled adjustment changes only the
                // _VAL amounts.
                if (adjust.Columns.Contains("DISABLED"))                
                {
                    ent.Disabled = "";
                    if (adjust.Rows[0]["DISABLED"].ToTrim() == "on" || adjust.Rows[0]["DISABLED"].ToTrim() == "Y")
                    {
                        ent.Disabled = "Y";

                        #region Hour

                        // Each hour figure is replaced only when its column is present. Absent
                        // columns keep the stored value.
                        if (adjust.Columns.Contains("ACCUM_HRS"))
                        {
                            ent.AccumHours = adjust.Rows[0]["ACCUM_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("WK_HRS"))
                        {
                            ent.WorkHours = adjust.Rows[0]["WK_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("NM_HRS"))
                        {
                            ent.NormalHours = adjust.Rows[0]["NM_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("LT_HRS"))
                        {
                            ent.Late.Hours = adjust.Rows[0]["LT_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("UT_HRS"))
                        {
                            ent.Undertime.Hours = adjust.Rows[0]["UT_HRS"].ToDouble();
                        }

                        if (adjust.Columns.Contains("PH_DAY"))
                        {
                            ent.PublicHoliday.Day = adjust.Rows[0]["PH_DAY"].ToDouble();
                        }

                        if (adjust.Columns.Contains("PH_HRS"))
                        {
                            ent.PublicHoliday.Hours = adjust.Rows[0]["PH_HRS"].ToDouble();
                        }

                        #endregion

                        #region Component

                        // The prefixes do not overlap: "_POT", "_PDR", "_PPR" and "_PALW" do not
                        // start with "_OT", "_DR", "_PR" or "_ALW". Each column therefore reaches
                        // at most one branch. The full column name is the key in that collection.
                        foreach (DataColumn c in adjust.Columns)                                
                        {
                            if (c.ColumnName.StartsWith("_OT"))
                            {
                                ComponentEntity item = ent.Overtime.Items[c.ColumnName];
                                if (item != null)
                                {
                                    item.Hour = adjust.Rows[0][c.ColumnName].ToDouble();

                                    // The overtime amount is paired by name: the hour column
                                    // "_OT15" takes its amount from "_AMT15" when that column
                                    // exists.
                                    if (adjust.Columns.Contains("_AMT" + c.ColumnName.Replace("_OT", "")))
                                    {
                                        item.Amount =
                                            adjust.Rows[0]["_AMT" + c.ColumnName.Replace("_OT", "")].ToDouble();
                                    }
                                }
                            }
                            else if (c.ColumnName.StartsWith("_DR"))
                            {
                                ComponentEntity item = ent.DayRate.Items[c.ColumnName];
                                if (item != null)
                                {
                                    item.Hour = adjust.Rows[0][c.ColumnName].ToDouble();
                                }
                            }
                            else if (c.ColumnName.StartsWith("_PR"))
                            {
                                ComponentEntity item = ent.DayRate.PublicHoliday.Items[c.ColumnName];
                                if (item != null)
                                {
                                    item.Hour = adjust.Rows[0][c.ColumnName].ToDouble();
                                }
                            }
                            else if (c.ColumnName.StartsWith("_ALW"))
                            {
                                ComponentEntity item = ent.Allowance.Items[c.ColumnName];
                                if (item != null)
                                {
                                    item.Amount = adjust.Rows[0][c.ColumnName].ToDouble();
                                }
                            }
                            else if (c.ColumnName.StartsWith("_POT"))
                            {
                                ComponentEntity item = ent.ProrateOvertime.Items[c.ColumnName];
                                if (item != null)
                                {
                                    item.Hour = adjust.Rows[0][c.ColumnName].ToDouble();
                                }
                            }
                            else if (c.ColumnName.StartsWith("_PDR"))
                            {
                                ComponentEntity item = ent.ProrateDayRate.Items[c.ColumnName];
                                if (item != null)
                                {
                                    item.Hour = adjust.Rows[0][c.ColumnName].ToDouble();
                                }
                            }
                            else if (c.ColumnName.StartsWith("_PPR"))
                            {
                                ComponentEntity item = ent.ProrateDayRate.PublicHoliday.Items[c.ColumnName];
                                if (item != null)
                                {
                                    item.Hour = adjust.Rows[0][c.ColumnName].ToDouble();
                                }
                            }
                            else if (c.ColumnName.StartsWith("_PALW"))
                            {
                                ComponentEntity item = ent.ProrateAllowance.Items[c.ColumnName];
                                if (item != null)
                                {
                                    item.Amount = adjust.Rows[0][c.ColumnName].ToDouble();
                                }
                            }
                        }

                        #endregion
                    }
                }

                #endregion
            }

            #endregion

            return ent;
        }

        #endregion

        #region Update

        /// <summary>
        /// Return by compiling WeeklySheet, and update to database
        /// with specific TimeSheetEntity
        /// </summary>
        /// <param name="ent">TimeSheetEntity instance</param>
        /// <param name="manualSubmit">bool instance</param>
        /// <returns>int instance</returns>
        public int Update(TimeSheetEntity ent, bool manualSubmit = true)
        {
            // Loads the daily, sum and weekly tables, and the week dates when they are missing.
            Tuple<DataTable, DataTable, DataTable> weeklyzip = Get(ent);
            DataTable tblTimeSheet = weeklyzip.Item1;
            DataTable tblSumSheet = weeklyzip.Item2;
            DataTable tblWeeklySheet = weeklyzip.Item3;

            #region Skip Approved/Rejected;

            // With WeeklySkipApprove set to "1", an automatic submission leaves an existing weekly
            // row whose status starts with Approved or Rejected untouched and returns 0. Manual
            // submissions are always recomputed.
            if (TimeSheetToken.WeeklySkipApprove == "1" && tblWeeklySheet.Rows.Count > 0 && !manualSubmit)
            {
                string status = tblWeeklySheet.Rows[0]["STATUS"].ToTrim();
                if (status.StartsWith("Approved") || status.StartsWith("Rejected"))
                {
                    return 0;
                }
            }

            #endregion

            // The order matters. SyncDate may move the week end and the weekly DATE to a
            // termination date before SyncStatus compares dates. The prorate steps rely on the
            // ProrateDate filled by Get. SyncShiftHours must add SHIFT_HRS before UpdateChanges
            // reads it.
            SyncDate(ent, tblWeeklySheet);
            SyncStatus(tblTimeSheet, tblWeeklySheet);
            SyncProrateStatus(ent, tblTimeSheet, tblWeeklySheet);
            SyncShiftHours(ent, tblTimeSheet);
   
            return UpdateChanges(ent, tblTimeSheet, tblSumSheet, tblWeeklySheet);
        }

        /// <summary>
        /// Process and update to database by using specific TimeSheetEntity
        /// and DataTable instance
        /// </summary>
        /// <param name="ent">TimeSheetEntity instance</param>
        /// <param name="timesheet">DataTable instance</param>
        /// <param name="sumsheet">DataTable instance</param>
        /// <param name="weeklysheet">DataTable instance</param>
        /// <returns>int instance</returns>
        public int UpdateChanges(TimeSheetEntity ent, DataTable timesheet, DataTable sumsheet, DataTable weeklysheet)
        {
            // Without a period nothing is written and 0 is returned.
            if (string.IsNullOrEmpty(ent.Week.Period)) return 0;

            #region List

            #region OT

            // Component columns are found by prefix in the daily table. The same names are then
            // read from sum sheet rows, so the sum sheet must carry every one of them, or the
            // DataRow indexer throws ArgumentException.
            List<string> lstOT = new List<string>();
            List<string> lstALW = new List<string>();
            List<string> lstDR = new List<string>();
            List<string> lstPR = new List<string>();

            foreach (DataColumn c in timesheet.Columns)
            {
                if (c.ColumnName.StartsWith("_OT"))
                {
                    lstOT.Add(c.ColumnName);
                }
                else if (c.ColumnName.StartsWith("_ALW"))
                {
                    lstALW.Add(c.ColumnName);
                }
                else if (c.ColumnName.StartsWith("_DR"))
                {
                    lstDR.Add(c.ColumnName);
                }
                else if (c.ColumnName.StartsWith("_PR"))
                {
                    lstPR.Add(c.ColumnName);
                }
            }

            #endregion

            #region Prorate

            List<string> lstPOT = new List<string>();
            List<string> lstPALW = new List<string>();
            List<string> lstPDR = new List<string>();
            List<string> lstPPR = new List<string>();

            // Prorate columns come from the weekly table. Each one reads the daily column with the
            // same suffix, for example "_POT2" from "_OT2" and "_PALW1" from "_ALW1". The daily
            // table must therefore have the matching column.
            foreach (DataColumn c in weeklysheet.Columns)
            {
                if (c.ColumnName.StartsWith("_POT"))
                {
                    lstPOT.Add(c.ColumnName);
                }
                if (c.ColumnName.StartsWith("_PALW"))
                {
                    lstPALW.Add(c.ColumnName);
                }
                if (c.ColumnName.StartsWith("_PDR"))
                {
                    lstPDR.Add(c.ColumnName);
                }
                if (c.ColumnName.StartsWith("_PPR"))
                {
                    lstPPR.Add(c.ColumnName);
                }
            }
            #endregion

            #endregion

            #region Dictionary

            #region OT

            // Every component starts at 0, so the += below and the later lookups always find the
            // key.
            Dictionary<string, double> otHashtable = new Dictionary<string, double>();
            foreach (string item in lstOT)
            {
                otHashtable[item] = 0;
            }

            Dictionary<string, double> aHashtable = new Dictionary<string, double>();
            foreach (string item in lstALW)
            {
                aHashtable[item] = 0;
            }

            Dictionary<string, double> dHashtable = new Dictionary<string, double>();
            foreach (string item in lstDR)
            {
                dHashtable[item] = 0;
            }

            Dictionary<string, double> pHashtable = new Dictionary<string, double>();
            foreach (string item in lstPR)
            {
                pHashtable[item] = 0;
            }
            #endregion

            #region Prorate

            Dictionary<string, double> potHashtable = new Dictionary<string, double>();
            foreach (string item in lstPOT)
            {
                potHashtable[item] = 0;
            }

            Dictionary<string, double> paHashtable = new Dictionary<string, double>();
            foreach (string item in lstPALW)
            {
                paHashtable[item] = 0;
            }

            Dictionary<string, double> pdHashtable = new Dictionary<string, double>();
            foreach (string item in lstPDR)
            {
                pdHashtable[item] = 0;
            }

            Dictionary<string, double> ppHashtable = new Dictionary<string, double>();
            foreach (string item in lstPPR)
            {
                ppHashtable[item] = 0;
            }
            #endregion

            #endregion

            #region Hour

            double totalHours = 0;
            double totalNormalHours = 0;
            double totalLateHours = 0;
            double totalUndertimeHours = 0;

            #region DailySheet/SumSheet
            
            double idHours = 0;
            double prorateAccumHours = 0;
            // Daily rows whose status starts with Rejected, or whose TYPE starts with "$", are
            // left out of every total.
            foreach (DataRow r1 in timesheet.Rows)
            {
                if (r1["STATUS"].ToTrim().StartsWith("Rejected")) continue;
                if (r1["TYPE"].ToTrim().StartsWith("$")) continue;

                totalHours += r1["ACCUM_HRS"].ToDouble();
                totalNormalHours += r1["NM_HRS"].ToDouble();
                totalLateHours += r1["LT_HRS"].ToDouble();
                totalUndertimeHours += r1["UT_HRS"].ToDouble();

                foreach (string key in lstOT)
                {
                    otHashtable[key] += r1[key].ToDouble();
                }

                foreach (string key in lstALW)
                {
                    aHashtable[key] += r1[key].ToDouble();
                }

                foreach (string key in lstDR)
                {
                    dHashtable[key] += r1[key].ToDouble();
                }

                foreach (string key in lstPR)
                {
                    pHashtable[key] += r1[key].ToDouble();
                }

                #region Prorate
                
                // Prorate sums cover only days on or before ProrateDate, and a null DATE compares
                // false and is left out. Shift hours count only on days with worked hours. For
                // example, three such days with ACCUM_HRS 8, 0 and 4 and an 8-hour shift give
                // ProrateShiftHours 16 and ProrateAccumHours 12.
                if (ent.Week.ProrateDate != null)
                {
                    if (r1["DATE"].ToDate() <= ent.Week.ProrateDate)
                    {
                        if (r1["ACCUM_HRS"].ToDouble() > 0 && timesheet.Columns.Contains("SHIFT_HRS"))
                        {
                            idHours += r1["SHIFT_HRS"].ToDouble();
                        }

                        prorateAccumHours += r1["ACCUM_HRS"].ToDouble();

                        foreach (string key in lstPOT)
                        {
                            potHashtable[key] += r1[key.Replace("_POT", "_OT")].ToDouble();
                        }

                        foreach (string key in lstPALW)
                        {
                            paHashtable[key] += r1[key.Replace("_PALW", "_ALW")].ToDouble();
                        }

                        foreach (string key in lstPDR)
                        {
                            pdHashtable[key] += r1[key.Replace("_PDR", "_DR")].ToDouble();
                        }

                        foreach (string key in lstPPR)
                        {
                            ppHashtable[key] += r1[key.Replace("_PPR", "_PR")].ToDouble();
                        }

                    }
                }

                #endregion
            }
            // Sum sheet rows add to the full-week totals and component sums but never to the
            // prorate sums. No TYPE filter applies to them.
            foreach (DataRow r1 in sumsheet.Rows)
            {
                if (r1["STATUS"].ToTrim().StartsWith("Rejected")) continue;

                totalHours += r1["ACCUM_HRS"].ToDouble();
                totalNormalHours += r1["NM_HRS"].ToDouble();
                totalLateHours += r1["LT_HRS"].ToDouble();
                totalUndertimeHours += r1["UT_HRS"].ToDouble();

                foreach (string key in lstOT)
                {
                    otHashtable[key] += r1[key].ToDouble();
                }

                foreach (string key in lstALW)
                {
                    aHashtable[key] += r1[key].ToDouble();
                }

                foreach (string key in lstDR)
                {
                    dHashtable[key] += r1[key].ToDouble();
                }

                foreach (string key in lstPR)
                {
                    pHashtable[key] += r1[key].ToDouble();
                }
            }

            #endregion
            
            #endregion

            #region Update

            // An existing weekly row is updated. Otherwise a new row is added with the employee,
            // the period and the week end date as DATE. Only row 0 is written from here on.
            bool update = weeklysheet.Rows.Count > 0;

            #region Header

            if (!update)
            {
                DataRow r = weeklysheet.NewRow();
                r["EMP_NO"] = ent.EmpNo;
                r["PERIOD"] = ent.Week.Period;
                r["DATE"] = ent.Week.EndDate;
                weeklysheet.Rows.Add(r);
            }

            if (ent.Week.WorkGroup != null)
            {
                weeklysheet.Rows[0]["WORKGROUP"] = ent.Week.WorkGroup;
            }
            if (ent.Week.Shift != null)
            {
                weeklysheet.Rows[0]["SHIFT"] = ent.Week.Shift;
            }
            // Header totals are replaced, not added to, so repeated updates do not double count.
            weeklysheet.Rows[0]["ACCUM_HRS"] = totalHours;
            weeklysheet.Rows[0]["WK_HRS"] = 0;            //No used
            weeklysheet.Rows[0]["NM_HRS"] = totalNormalHours;
            weeklysheet.Rows[0]["LT_HRS"] = totalLateHours;
            weeklysheet.Rows[0]["UT_HRS"] = totalUndertimeHours;

            #endregion

            #region OT

            // Allowances, day rates and holiday rates are written only where the weekly table has
            // a column of the same name. Overtime sums are not written here; they are added to the
            // processed entity after ProcessManager runs.
            foreach (string key in lstALW)
            {
                if (weeklysheet.Columns.Contains(key))
                    weeklysheet.Rows[0][key] = aHashtable[key];
            }

            foreach (string key in lstDR)
            {
                if (weeklysheet.Columns.Contains(key))
                    weeklysheet.Rows[0][key] = dHashtable[key];
            }

            foreach (string key in lstPR)
            {
                if (weeklysheet.Columns.Contains(key))
                    weeklysheet.Rows[0][key] = pHashtable[key];
            }

            #endregion

            #region Prorate

            foreach (string key in lstPALW)
            {
                if (weeklysheet.Columns.Contains(key))
                    weeklysheet.Rows[0][key] = paHashtable[key];
            }

            foreach (string key in lstPDR)
            {
                if (weeklysheet.Columns.Contains(key))
                    weeklysheet.Rows[0][key] = pdHashtable[key];
            }

            foreach (string key in lstPPR)
            {
                if (weeklysheet.Columns.Contains(key))
                    weeklysheet.Rows[0][key] = ppHashtable[key];
            }

            #endregion

            #region Commit

            // For a disabled row, RejectChanges discards every edit made since the last
            // AcceptChanges, so the totals above are dropped. Date and status changes already
            // committed by the Sync methods stay. Otherwise AcceptChanges keeps the new totals as
            // the row's current values.
            if (weeklysheet.Rows[0]["DISABLED"].ToTrim() == "Y")
            {
                weeklysheet.RejectChanges();
            }
            else
            {
                weeklysheet.AcceptChanges();
            }

            #endregion
            
            #region Process

            WeeklySheetHandler handler = new WeeklySheetHandler(CredentialToken);
            // The entity is built after the commit or reject, so it sees the final row. The
            // prorate figures from this run and the week's shift hours are attached to it before
            // processing.
            WeeklySheetEntity ent2 = handler.ToEntity(weeklysheet);
            ent2.ShiftHours = ent.Week.ShiftHours;
            ent2.ProrateShiftHours = idHours;
            ent2.ProrateAccumHours = prorateAccumHours;
            ent2.ProrateDate = ent.Week.ProrateDate;
            // Clone copies only the schema, so backup is an empty table with the weekly columns.
            // It is passed to Insert or Update.
            DataTable backup = weeklysheet.Clone();

            ProcessManager manager = new ProcessManager(CredentialToken, TimeSheetToken);
            WeeklySheetEntity process = manager.Process(ent2);

            // A disabled result is saved as ProcessManager returned it. Otherwise the summed
            // overtime hours are added on top of the processed hours.
            if (process.Disabled == "Y")
            {
                return !update ? handler.Insert(process, backup) : handler.Update(process, backup);
            }
            else
            {
                #region OT

                // Each overtime item key must also be an "_OT" column of the daily table, and each
                // prorated overtime key a "_POT" column of the weekly table. Otherwise the
                // dictionary lookup throws KeyNotFoundException.
                foreach (KeyValuePair<string, ComponentEntity> item in process.Overtime.Items)
                {
                    process.Overtime.Items[item.Key].Hour += otHashtable[item.Key].ToDouble();
                }

                #endregion

                #region Prorate

                foreach (KeyValuePair<string, ComponentEntity> item in process.ProrateOvertime.Items)
                {
                    process.ProrateOvertime.Items[item.Key].Hour += potHashtable[item.Key].ToDouble();
                }

                #endregion

                return !update ? handler.Insert(process, backup) : handler.Update(process, backup);
            }

            #endregion

            #endregion
        }

        /// <summary>
        /// Update WeeklySheet status from the timesheet
        /// with specific TimeSheetEntity instance
        /// </summary>
        /// <param name="ent">TimeSheetEntity instance</param>
        /// <returns>int instance</returns>
        public int UpdateStatus(TimeSheetEntity ent)
        {
            // Refreshes only the weekly date and status, without recomputing totals. It returns 0
            // when there is no weekly row.
            Tuple<DataTable, DataTable, DataTable> weeklyzip = Get(ent);
            if (weeklyzip == null) return 0;

            DataTable tblTimeSheet = weeklyzip.Item1;
            DataTable tblWeeklySheet = weeklyzip.Item3;
            if (tblWeeklySheet.Rows.Count == 0) return 0;

            SyncDate(ent, tblWeeklySheet);
            SyncStatus(tblTimeSheet, tblWeeklySheet);

            WeeklySheetHandler handler = new WeeklySheetHandler(CredentialToken);
            WeeklySheetEntity process = handler.ToEntity(tblWeeklySheet);

            return handler.Update(process);
        }

        /// <summary>
        /// Return by compiling WeeklySheetEntity, and updating to database
        /// with specific inputting id and DataSet instance
        /// </summary>
        /// <param name="id">inputting id</param>
        /// <param name="ds">DataSet instance</param>
        /// <param name="obj">obj instance</param>
        /// <returns>int instance</returns>
        public int UpdateChanges(int id, DataSet ds, object obj = null)
        {
            // DataSet's name indexer returns null when there is no "timesheet" table, in which
            // case no adjustments are applied. The entity is processed and saved directly, without
            // re-totaling from daily rows.
            WeeklySheetEntity weeklySheetEntity = GetEntity(id, ds.Tables["timesheet"]);
            WeeklySheetEntity processedWeeklySheetEntity = new ProcessManager(CredentialToken, TimeSheetToken).Process(weeklySheetEntity);

            return new WeeklySheetHandler(CredentialToken).Update(processedWeeklySheetEntity);
        }
        #endregion

        #region Delete

        /// <summary>
        /// Delete WeeklySheet from database with specific
        /// employees and period
        /// </summary>
        /// <param name="empNos">string array or single string</param>
        /// <param name="period">string instance</param>
        /// <returns>int instance</returns>
        public int Delete(string empNos, string period)
        {
            // Only the first weekly row is checked and deleted. A status starting with Approved
            // blocks deletion and returns 0. Rejected or blank rows are deleted.
            DataTable weeklySheet = Get(empNos, period);
            if (weeklySheet.Rows.Count > 0)
            {
                if (weeklySheet.Rows[0]["STATUS"].ToTrim().StartsWith("Approved"))
                {
                    return 0;
                }
                
                WeeklySheetHandler handler = new WeeklySheetHandler(CredentialToken);
                WeeklySheetEntity ent = handler.ToEntity(weeklySheet);

                return handler.Delete(ent);
            }

            return 0;
        }

        #endregion

        #region Re-Process

        /// <summary>
        /// Re-Process WeeklySheet by adjusting specific inputting id and DataTable instance
        /// </summary>
        /// <param name="id">inputting id</param>
        /// <param name="adjust">DataTable instance</param>
        /// <returns>int instance</returns>
        public int Reprocess(int id, DataTable adjust = null)
        {
            // The adjusted entity supplies the employee and date used to load the daily rows.
            // Update then re-totals the week from those rows.
            WeeklySheetEntity weeklySheetEntity = GetEntity(id, adjust);

            TimeSheetHandler timeSheetHandler = new TimeSheetHandler(CredentialToken);
            TimeSheetParam p1 = new TimeSheetParam();
            p1.Query.EmpNo = weeklySheetEntity.EmpNo;
            p1.Query.Date = weeklySheetEntity.Date;
            DataTable timeSheet = timeSheetHandler.Get(p1);
            TimeSheetEntity timeSheetEntity = timeSheetHandler.ToEntity(timeSheet, TimeSheetToken);

            // Update is called with the default manualSubmit of true, so the skip for approved or
            // rejected weeks is bypassed.
            return new WeeklySheetManager(CredentialToken).Update(timeSheetEntity);
        }
        #endregion

        #region Sync

        /// <summary>
        /// Sync Date by
        /// specific inputting TimeSheetEntity and DataTable instance
        /// </summary>
        /// <param name="ent">TimeSheetEntity instance</param>
        /// <param name="weeklysheet">DataTable instance</param>
        public void SyncDate(TimeSheetEntity ent, DataTable weeklysheet)
        {
            // When the termination date falls within the week, bounds inclusive, the week end and
            // the weekly DATE move to that date. For example, a Monday–Sunday week with
            // termination on Thursday ends on Thursday. AcceptChanges commits the change, so a
            // later RejectChanges in UpdateChanges keeps it.
            DateTime? empTerminateDate = ent.Emp.TerminationDate;
            if (empTerminateDate == null) return;
            if (ent.Week.StartDate == null || ent.Week.EndDate == null) return;

            if (empTerminateDate >= ent.Week.StartDate && empTerminateDate <= ent.Week.EndDate)
            {
                ent.Week.EndDate = ent.Emp.TerminationDate;
                if (weeklysheet.Rows.Count > 0)
                {
                    weeklysheet.Rows[0]["DATE"] = ent.Emp.TerminationDate;
                    weeklysheet.AcceptChanges();
                }
            }
        }

        /// <summary>
        /// Sync Status by
        /// specific inputting DailySheet and WeeklySheet instance
        /// </summary>
        /// <param name="timesheet">DataTable instance</param>
        /// <param name="weeklysheet">DataTable instance</param>
        public void SyncStatus(DataTable timesheet, DataTable weeklysheet)
        {
            // The status is blanked when there are no daily rows. It is also blanked when the last
            // daily row's DATE differs from the weekly DATE, which uses the date ordering from
            // Get(TimeSheetEntity).
            if (weeklysheet.Rows.Count == 0) return;
            if (timesheet.Rows.Count == 0)
            {
                weeklysheet.Rows[0]["STATUS"] = string.Empty;
                weeklysheet.AcceptChanges();
                return;
            }

            DateTime? timeSheetDate = timesheet.Rows[(timesheet.Rows.Count - 1)]["DATE"].ToDate();
            DateTime? weeklySheetDate = weeklysheet.Rows[0]["DATE"].ToDate();
            if (timeSheetDate != weeklySheetDate)
            {
                weeklysheet.Rows[0]["STATUS"] = string.Empty;
                weeklysheet.AcceptChanges();
                return;
            }

            // Approved is set only when every daily row is Approved or Rejected. Five rows with
            // four approved and one rejected give Approved. Four approved and one blank give an
            // empty status.
            int appCount = 0;
            int rejCount = 0;

            foreach (DataRow r in timesheet.Rows)
            {
                if (r["STATUS"].ToTrim().StartsWith("Approved"))
                {
                    appCount++;
                }
                else if (r["STATUS"].ToTrim().StartsWith("Rejected"))
                {
                    rejCount++;
                }
            }

            weeklysheet.Rows[0]["STATUS"] = string.Empty;
            if (timesheet.Rows.Count == (appCount + rejCount))
            {
                weeklysheet.Rows[0]["STATUS"] = "Approved";
            }

            weeklysheet.AcceptChanges();
        }

        /// <summary>
        /// Sync ProrateStatus by
        /// specific inputting TimeSheetEntity, and DailySheet, WeeklySheet instance
        /// </summary>
        /// <param name="ent">TimeSheetEntity instance</param>
        /// <param name="timesheet">DataTable instance</param>
        /// <param name="weeklysheet">DataTable instance</param>
        public void SyncProrateStatus(TimeSheetEntity ent, DataTable timesheet, DataTable weeklysheet)
        {
            // Applies the same rule as SyncStatus, limited to days on or before ProrateDate and
            // active only when WeeklyProrate is "1". If no daily row falls on or before that date,
            // total and the counts are all 0, and the result is Approved.
            if (TimeSheetToken.WeeklyProrate != "1") return;
            if (weeklysheet.Rows.Count == 0) return;
            if (ent.Week.ProrateDate == null)
            {
                weeklysheet.Rows[0]["PRORATE_STATUS"] = string.Empty;
                weeklysheet.AcceptChanges();
                return;
            }
            if (timesheet.Rows.Count == 0)
            {
                weeklysheet.Rows[0]["PRORATE_STATUS"] = string.Empty;
                weeklysheet.AcceptChanges();
                return;
            }

            int appCount = 0;
            int rejCount = 0;
            int total = 0;

            foreach (DataRow r in timesheet.Rows)
            {
                DateTime? date = r["DATE"].ToDate();

                if (date <= ent.Week.ProrateDate)
                {
                    total++;

                    if (r["STATUS"].ToTrim().StartsWith("Approved"))
                    {
                        appCount++;
                    }
                    else if (r["STATUS"].ToTrim().StartsWith("Rejected"))
                    {
                        rejCount++;
                    }
                }
            }

            weeklysheet.Rows[0]["PRORATE_STATUS"] = string.Empty;
            if (total == (appCount + rejCount))
            {
                weeklysheet.Rows[0]["PRORATE_STATUS"] = "Approved";
            }

            weeklysheet.AcceptChanges();
        }

        #endregion

        #region Create Sum

        /// <summary>
        /// Adds one summary row, with SUM set to "1", for each weekly row and copies the columns
        /// both tables share. A summary row is kept only when the daily table already has a row for
        /// that employee and period. The daily table must have a SUM column.
        /// </summary>
        public void CreateSum(DataTable timesheet, DataTable weeklysheet)
        {
            if (weeklysheet.Rows.Count <= 0) return;

            foreach (DataRow r1 in weeklysheet.Rows)
            {
                DataRow r = timesheet.NewRow();
                r["SUM"] = "1";
                foreach (DataColumn c in weeklysheet.Columns)
                {
                    if (timesheet.Columns.Contains(c.ColumnName))
                    {
                        r[c.ColumnName] = r1[c.ColumnName];
                    }
                }

                // Single quotes are doubled for the Select filter syntax. The lookup runs before
                // Add, so the new row cannot match itself, and a row that is not added is dropped.
                if (timesheet.Select("EMP_NO='" + r1["EMP_NO"].ToTrim().Replace("'", "''") + "' AND PERIOD='" + r1["PERIOD"].ToTrim().Replace("'", "''") + "'").Length != 0)
                {
                    timesheet.Rows.Add(r);
                }
            }

            // Clear followed by ImportRow rewrites the sorted rows into the same table object, so
            // callers holding the reference see the new order. The final AcceptChanges marks every
            // row unchanged.
            DataView v = new DataView(timesheet);
            v.Sort = "EMP_NO, DATE";
            DataTable t = v.ToTable();

            timesheet.Clear();
            for (int i = 0; i < t.Rows.Count; i++)
            {
                timesheet.ImportRow(t.Rows[i]);
            }

            timesheet.AcceptChanges();
        }

        /// <summary>
        /// Works like CreateSum, but adds a summary row for every weekly row without checking for
        /// matching daily rows.
        /// </summary>
        public void CreateSum2(DataTable timesheet, DataTable weeklysheet)
        {
            if (weeklysheet.Rows.Count <= 0) return;

            foreach (DataRow r1 in weeklysheet.Rows)
            {
                DataRow r = timesheet.NewRow();
                
                r["SUM"] = "1";
                foreach (DataColumn c in weeklysheet.Columns)
                {
                    if (timesheet.Columns.Contains(c.ColumnName))
                    {
                        r[c.ColumnName] = r1[c.ColumnName];
                    }
                }

                timesheet.Rows.Add(r);               
            }

            DataView v = new DataView(timesheet);
            v.Sort = "EMP_NO, DATE";
            DataTable t = v.ToTable();

            timesheet.Clear();
            for (int i = 0; i < t.Rows.Count; i++)
            {
                timesheet.ImportRow(t.Rows[i]);
            }
            timesheet.AcceptChanges();
        }
        
        #endregion

        #region Merge

        /// <summary>
        /// Copies integer columns from weekly rows onto daily rows. Each Int32 weekly column except
        /// EXPR is added to the daily table with a default of 0. A daily table that already has
        /// such a column throws DuplicateNameException.
        /// </summary>
        public void Merge(DataTable timesheet, DataTable weeklysheet)
        {
            if (weeklysheet.Rows.Count <= 0) return;

            foreach (DataColumn c1 in weeklysheet.Columns)
            {
                if (c1.DataType == Type.GetType("System.Int32") && c1.ColumnName != "EXPR")
                {
                    DataColumn c2 = new DataColumn(c1.ColumnName, typeof(int));
                    c2.DefaultValue = 0;
                    timesheet.Columns.Add(c2);
                }
            }

            foreach (DataRow r in weeklysheet.Rows)
            {
                // Only the first daily row with the same EMP_NO receives the weekly values. Other
                // rows keep the default 0. EXPR is not added, but it is still copied when the
                // daily table already has it.
                DataRow[] d = timesheet.Select("EMP_NO='" + r["EMP_NO"].ToTrim().Replace("'", "''") + "'");
                if (d.Length > 0)
                {
                    foreach (DataColumn c in weeklysheet.Columns)
                    {
                        if (c.DataType == Type.GetType("System.Int32"))
                        {
                            if (timesheet.Columns.Contains(c.ColumnName))
                            {
                                d[0][c.ColumnName] = r[c.ColumnName].ToInt();
                            }
                        }
                    }
                }
            }

            // Marks the merged values as unchanged, so they are not reported as pending edits.
            timesheet.AcceptChanges();
        }

        #endregion
        
    }
}
