/*
 * Builds a per-week shift roster from the range between the report's StartPeriod and EndPeriod.
 * For each "DutyRoster" period in that range, it lists every day of the period in a DATES table.
 * It then fetches timesheet rows for the period's own date span and folds them into one DATA row
 * per distinct employee and department. That row holds the shifts for each weekday and summed hour
 * totals. Department descriptions come from code rows of category "DEP". LoadData returns the
 * PERIOD, DATA, PANDD, DATES and RAW tables. AddObjectToFlexcell registers GetShiftInfo only when
 * the DataSet passed to it contains that RAW table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Handlers;
using System.Data;
using FlexCel.Core;
using FlexCel.Report;
using Lorrerex.Misc;
using Lorrerex.Solution.TimeSheet.Items;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    /// <summary>
    /// Registered under the name "TimesheetInWeek"; unlike the date-based reports, it selects its
    /// data by period codes.
    /// </summary>
    [ReportAttribute("TimesheetInWeek")]
    public class TimesheetInWeek : ReportItem
    {
        /// <summary>
        /// Adds the period-range picker to the base controls; it supplies the StartPeriod and
        /// EndPeriod that LoadData reads.
        /// </summary>
        public override IControl GetControls<T>()
        {
            var ctr = (ReportControl)base.GetControls<T>();
            ctr.PeriodRange = true;
            return ctr;
        }

        /// <summary>
        /// Returns null, not an empty DataSet, when either period bound is blank or no period rows
        /// fall in the range, so callers must handle null.
        /// </summary>
        public override DataSet LoadData(IParam iparam)
        {
            var param = (ReportParam)iparam;
            var ds = new DataSet();

            var startPeriod = param.StartPeriod;
            var endPeriod = param.EndPeriod;

            if (string.IsNullOrEmpty(startPeriod.ToTrim())) { return null; }
            if (string.IsNullOrEmpty(endPeriod.ToTrim())) { return null; }

            var codeParam = new CodeParam();
            codeParam.Query.Category = "DEP";

            // Builds a trimmed CODE to DESC lookup used later to fill DEPT_DESC; a null or empty
            // result just leaves the dictionary empty.
            var _dtCode = new CodeHandler(this.CredentialToken).Get(codeParam);
            Dictionary<string, string> departments = new Dictionary<string, string>();

            if ((_dtCode != null) && (_dtCode.Rows.Count > 0))
                foreach (DataRow dr in _dtCode.Rows)
                {
                    // Dictionary.Add throws if two code rows trim to the same CODE, so the codes
                    // of this category must be unique.
                    departments.Add(dr["CODE"].ToString().Trim(), dr["DESC"].ToString().Trim());                 
                }

            var periodParam = new PeriodParam();

            // Both bounds are inclusive, and the Year_Period order decides the order in which
            // employees are appended to DATA, period by period.
            periodParam.Query.GreaterEqualPeriod = startPeriod;
            periodParam.Query.LesserEqualPeriod = endPeriod;
            periodParam.Query.Category = "DutyRoster";
            periodParam.OrderBy = PeriodParam.OrderBys.Year_Period;

           var _dtPeriod = new PeriodHandler(this.CredentialToken).Get(periodParam);
            if (_dtPeriod == null || _dtPeriod.Rows.Count == 0) { return null; }
            // DATA gets one row per employee and department per period; the weekday columns hold
            // shift text rather than numbers.
            DataTable dt = new DataTable();
            dt.Columns.Add("EMP_NO");
            dt.Columns.Add("EMP_NAME");
            dt.Columns.Add("DEPARTMENT_CODE");
            dt.Columns.Add("INITIAL");
            dt.Columns.Add("PERIOD");
            dt.Columns.Add("MONDAY");
            dt.Columns.Add("TUESDAY");
            dt.Columns.Add("WEDNESDAY");
            dt.Columns.Add("THURSDAY");
            dt.Columns.Add("FRIDAY");
            dt.Columns.Add("SATURDAY");
            dt.Columns.Add("SUNDAY");

            // Numeric totals filled with the summed per-row hours below; each is written as 0 when
            // no timesheet rows match the employee.
            DataColumn isPartialLv = new DataColumn("TOTAL_WK_HRS", typeof(double)) { AllowDBNull = true };
            DataColumn amtPartialLv = new DataColumn("TOTAL_NM_HRS", typeof(double)) { AllowDBNull = true };
            DataColumn isPartialUpl = new DataColumn("TOTAL_LT_HRS", typeof(double)) { AllowDBNull = true };
            DataColumn amtPartialUpl = new DataColumn("TOTAL_UT_HRS", typeof(double)) { AllowDBNull = true };
            DataColumn totalOt1Hrs = new DataColumn("TOTAL_OT1", typeof(double)) { AllowDBNull = true };
            DataColumn totalOt2Hrs = new DataColumn("TOTAL_OT2", typeof(double)) { AllowDBNull = true };
            DataColumn totalOt3Hrs = new DataColumn("TOTAL_OT3", typeof(double)) { AllowDBNull = true };


   
            dt.Columns.Add(isPartialLv);
            dt.Columns.Add(amtPartialLv);
            dt.Columns.Add(isPartialUpl);
            dt.Columns.Add(amtPartialUpl);
            dt.Columns.Add(totalOt1Hrs);
            dt.Columns.Add(totalOt2Hrs);
            dt.Columns.Add(totalOt3Hrs);
            dt.Columns.Add("DEPT_DESC");

            // DATES lists every calendar day of every period. UNI_DATE is the same day as a
            // "yyyy-MM-dd" string; a period whose END_DATE is six days after START_DATE yields
            // seven rows.
            DataTable dtDates = new DataTable();
            DataColumn DATE = new DataColumn("DATE", typeof(DateTime));
            dtDates.Columns.Add(DATE);
            dtDates.Columns.Add("PERIOD");
            dtDates.Columns.Add("UNI_DATE");


            // RAW keeps one row per timesheet row with its resolved shift; GetShiftInfo later
            // looks these up by employee and date.
            DataTable dtRaw = new DataTable();
            dtRaw.Columns.Add("EMP_NO");
            dtRaw.Columns.Add(new DataColumn("DATE", typeof(DateTime)));
            dtRaw.Columns.Add("SHIFT");

            foreach (DataRow drP in _dtPeriod.Rows) 
            {
                
                // DateTime.Parse reads the stored values with the current culture's rules.
                var startDate= DateTime.Parse(drP["START_DATE"].ToString());
                var endDate = DateTime.Parse(drP["END_DATE"].ToString());
                var period = drP["PERIOD"].ToString().Trim();

                // Inclusive on both ends, so a period whose start and end are the same day still
                // adds one date.
                for (DateTime i = startDate; i <= endDate; i = i.AddDays(1))
                {
                    var dr = dtDates.NewRow();
                    dr["PERIOD"] =period;
                    dr["DATE"] = i; 
                    dr["UNI_DATE"] = i.ToString("yyyy-MM-dd");
                    dtDates.Rows.Add(dr);
                }

                // Each period is queried with its own START_DATE and END_DATE, so the timesheet
                // span matches the days written to DATES.
                var queryItem = new QueryItem
                {
                    Emp = new Shared.Items.EmpItem(),
                    Employees = param.EmpNo,
                    StartDate = startDate,
                    EndDate = endDate,
                    MapFieldGrouping = param.MapFieldGrouping,
                    WorkGroup = param.WorkGroup
                };

                var manager = new TimeSheetManager(this.CredentialToken);
                var tsParam = manager.GetParam(queryItem);

                var _dt = manager.Get(tsParam);

                #region to group employee ino by each row
                // A null timesheet skips the employee rows for this period, but its days stay in
                // DATES and the period stays in PERIOD.
                if (_dt != null)
                {
                    var dataView = new DataView(_dt);
                    // Distinct on three columns. An employee seen with two department codes
                    // therefore gets two DATA rows, and both carry the full totals because the
                    // Select below filters on EMP_NO only.
                    var _dtSummary = dataView.ToTable(true, "EMP_NO", "EMP_NAME", "DEPARTMENT_CODE");
                    foreach (DataRow drSummary in _dtSummary.Rows)
                    {
                        var empNo = drSummary["EMP_NO"].ToString().Trim();
                        var empName= drSummary["EMP_NAME"].ToString().Trim();
                        var departmentCode= drSummary["DEPARTMENT_CODE"].ToString().Trim();
                        var drEmp = dt.NewRow();

                        drEmp["EMP_NO"] = empNo;
                        drEmp["EMP_NAME"] = empName;
                        drEmp["DEPARTMENT_CODE"] = departmentCode;
                        drEmp["PERIOD"] = period;

                        // DEPT_DESC stays DBNull when the code is blank or missing from the "DEP"
                        // list.
                        if (!string.IsNullOrEmpty(departmentCode) && departments.ContainsKey(departmentCode))
                        {
                            drEmp["DEPT_DESC"] = departments[departmentCode].ToTrim();
                        }

                        // Gathers every timesheet row of this employee in the period, whatever its
                        // department.
                        var _rows = _dt.Select("EMP_NO = '" + empNo + "' ");

                        // The totals stay null when no rows match, and GetValueOrDefault then
                        // writes 0; the weekday strings stay empty in that case.
                        double? wkHrs = null;
                        double? nmHrs = null;
                        double? ltHrs = null;
                        double? utHrs = null;
                        double? ot1Hrs = null;
                        double? ot2Hrs = null;
                        double? ot3Hrs = null;

                        string _1 = "";
                        string _2 = "";
                        string _3 = "";
                        string _4 = "";
                        string _5 = "";
                        string _6 = "";
                        string _7 = "";
                        #region check against timeSheet
                        if (_rows.Any())
                        {
                            wkHrs = 0.0;
                            nmHrs = 0.0;
                            ltHrs = 0.0;
                            utHrs = 0.0;
                            ot1Hrs = 0.0;
                            ot2Hrs = 0.0;
                            ot3Hrs = 0.0;


                            foreach (var row in _rows)
                            {
                                //---------------------- for overall timings ----------------
                                wkHrs = wkHrs + row["WK_HRS"].ToDouble();
                                nmHrs = nmHrs + row["NM_HRS"].ToDouble();
                                ltHrs = ltHrs + row["LT_HRS"].ToDouble();
                                utHrs = utHrs + row["UT_HRS"].ToDouble();
                                ot1Hrs = ot1Hrs + row["_OT1"].ToDouble();
                                ot2Hrs = ot2Hrs + row["_OT2"].ToDouble();
                                ot3Hrs = ot3Hrs + row["_OT3"].ToDouble();
                                //---------------------- for overall timings ----------------

                                //--------------------- for shift ---------------------------
                                string shift = string.IsNullOrEmpty(row["ACTUAL_SHIFT"].ToTrim()) ? row["SHIFT"].ToTrim() : row["ACTUAL_SHIFT"].ToTrim();
                                var drRaw = dtRaw.NewRow();
                                drRaw["EMP_NO"] = row["EMP_NO"].ToString().Trim();
                                drRaw["SHIFT"] = shift;
                                drRaw["DATE"] = row["DATE"];
                                dtRaw.Rows.Add(drRaw);

                                // The day name comes from the current culture's "dddd" format and
                                // is upper-cased. Only English names match the cases; a name that
                                // matches none leaves the weekday columns unchanged, while its RAW
                                // row is still added.
                                var day = DateTime.Parse(row["DATE"].ToString()).ToString("dddd").ToUpper();
                                switch (day)
                                {
                                    case "MONDAY":
                                        // A period longer than a week can hit the same weekday
                                        // twice; shifts "A" and then "B" on two Mondays give "A,
                                        // B".
                                        _1 = CombineString(_1, shift);
                                        break;
                                    case "TUESDAY":
                                        _2 = CombineString(_2, shift);
                                        break;
                                    case "WEDNESDAY":
                                        _3 = CombineString(_3, shift);
                                        break;
                                    case "THURSDAY":
                                        _4 = CombineString(_4, shift);
                                        break;
                                    case "FRIDAY":
                                        _5 = CombineString(_5, shift);
                                        break;
                                    case "SATURDAY":
                                        _6 = CombineString(_6, shift);
                                        break;
                                    case "SUNDAY":
                                        _7 = CombineString(_7, shift);
                                        break;
                                }

                                //--------------------- for shift ---------------------------
                            }
                        }

                        drEmp["MONDAY"] = _1;
                        drEmp["TUESDAY"] = _2;
                        drEmp["WEDNESDAY"] = _3;
                        drEmp["THURSDAY"] = _4;
                        drEmp["FRIDAY"] = _5;
                        drEmp["SATURDAY"] = _6;
                        drEmp["SUNDAY"] = _7;
                        #endregion

                        drEmp["TOTAL_WK_HRS"] = wkHrs.GetValueOrDefault();
                        drEmp["TOTAL_NM_HRS"] = nmHrs.GetValueOrDefault();
                        drEmp["TOTAL_LT_HRS"] = ltHrs.GetValueOrDefault();
                        drEmp["TOTAL_UT_HRS"] = utHrs.GetValueOrDefault();
                        drEmp["TOTAL_OT1"] = ot1Hrs.GetValueOrDefault();
                        drEmp["TOTAL_OT2"] = ot2Hrs.GetValueOrDefault();
                        drEmp["TOTAL_OT3"] = ot3Hrs.GetValueOrDefault();
                        dt.Rows.Add(drEmp);
                    }
                }
                #endregion
            }

            
            // The period rows are added as fetched, under the name PERIOD.
            _dtPeriod.TableName = "PERIOD";
            ds.Tables.Add(_dtPeriod.Copy());

            dt.TableName = "DATA";
            ds.Tables.Add(dt.Copy());

            // PANDD holds the distinct period and department pairs, with their descriptions, found
            // in DATA.
            var _dtP = new DataView(dt).ToTable(true, new String[]{"PERIOD","DEPARTMENT_CODE","DEPT_DESC"});
            _dtP.TableName = "PANDD";
            ds.Tables.Add(_dtP.Copy());

            dtDates.TableName = "DATES";
            ds.Tables.Add(dtDates.Copy());

            dtRaw.TableName = "RAW";
            ds.Tables.Add(dtRaw.Copy());
            return ds;
        }

        /// <summary>
        /// Calls the base setup first and then registers the user functions. When ds is omitted or
        /// lacks RAW, GetShiftInfo is not registered.
        /// </summary>
        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            var param = (ReportParam)iparam;

            base.AddObjectToFlexcell(param, ref flexObj);
            flexObj.SetUserFunction("FormatDate", new FormatDate());

            if (ds != null && ds.Tables.Contains("RAW"))
            {
                flexObj.SetUserFunction("GetShiftInfo", new GetShiftInfo(ds.Tables["RAW"]));
            }
        }

        /// <summary>
        /// Appends newStr to oriStr with ", " between them. When oriStr is empty, newStr is
        /// returned alone; for example, "" and "A" give "A", then "A" and "B" give "A, B".
        /// </summary>
        private string CombineString(string oriStr, string newStr)
        {
            string retStr;

            if (string.IsNullOrEmpty(oriStr))
            {
                retStr = newStr;
            }
            else
            {
                retStr = oriStr + ", " + newStr;
            }

            return retStr;
        }



        /// <summary>
        /// FlexCel user function that reads its first two parameters without checking their count.
        /// When both are non-empty it returns them as "dd/MM/yyyy - dd/MM/yyyy"; otherwise it
        /// returns an empty string.
        /// </summary>
        protected class FormatDate : TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                if ((parameters[0] != null) && (!string.IsNullOrEmpty(parameters[0].ToString()))
                    && (parameters[1] != null) && (!string.IsNullOrEmpty(parameters[1].ToString()))
                    )
                {
                    return parameters[0].ToDateTime().ToString("dd/MM/yyyy") + " - " + parameters[1].ToDateTime().ToString("dd/MM/yyyy");
                }
                return string.Empty;
            }
        }


        /// <summary>
        /// FlexCel user function over the RAW table passed to its constructor; it keeps a reference
        /// to that table rather than a copy.
        /// </summary>
        protected class GetShiftInfo : TFlexCelUserFunction
        {
            private DataTable _data;
            public GetShiftInfo(DataTable dt)
            {
                _data = dt;
            }
            public override object Evaluate(object[] parameters)
            {
                // Anything other than exactly two non-empty arguments returns an empty string.
                if ((parameters.Count() == 2) && (parameters[0] != null) && (!string.IsNullOrEmpty(parameters[0].ToString()))
                    && (parameters[1] != null) && (!string.IsNullOrEmpty(parameters[1].ToString()))
                    )
                {
                    var empNo = parameters[0].ToString().Trim();
                    var date = parameters[1].ToString().Trim();

                    // The date argument is compared with the DATE column as a string inside the
                    // filter expression; every matching shift is joined with ", " in table order.
                    var _dr = _data.Select("EMP_NO = '" + empNo + "' AND DATE = '" + date + "'");
                    if (_dr.Any())
                    {
                        string shift = "";
                        foreach (DataRow dr in _dr)
                        {
                            if (string.IsNullOrEmpty(shift))
                            {
                                shift = dr["SHIFT"].ToString().Trim();
                            }
                            else
                            {
                                shift = shift + ", " + dr["SHIFT"].ToString().Trim();
                            }
                        }
                        return shift;
                    }


                }
                return string.Empty;
            }
        }



    }
}
