/*
 * Builds the timesheet report as a DataSet: a sorted "DATA" table of timesheet rows, enriched with
 * optional overtime-request, split-shift, weekly-shift and employee-process data and with link
 * columns for each grouping field, plus a "DATA2" job sheet with resolved descriptions when job
 * import is on. LoadData drives the flow, calling GetTimeSheet first and then GetJobSheet on its
 * result, and both read the same ReportParam. GetTimeSheet can move that param's EndDate forward
 * in its weekly-shift step, and the later date is what the employee-process merge and GetJobSheet
 * then query. Feature switches come from the TimeSheetToken held in Token, mostly compared against
 * the string "1".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using CodeHandler = Lorrerex.Solution.TimeSheet.Handlers.CodeHandler;
using CodeParam = Lorrerex.Solution.TimeSheet.Params.CodeParam;
using EmpProsHandler = Lorrerex.Solution.TimeSheet.Handlers.EmpProsHandler;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [ReportAttribute("Timesheet")]
    public class Timesheet : ReportItem
    {
        /// <summary>
        /// Takes the base report control and turns on its date-range and status inputs, the two
        /// filters LoadData later reads from ReportParam.
        /// </summary>
        public override IControl GetControls<T>()
        {
            ReportControl ctrl = (ReportControl)base.GetControls<T>();
            ctrl.DateRange = true;
            ctrl.Status = true;
            return ctrl;
        }

        /// <summary>
        /// Both tables are added as copies, because an ADO.NET DataTable can belong to only one
        /// DataSet. The job sheet is left out when GetJobSheet returns null because job import is
        /// off.
        /// </summary>
        public override DataSet LoadData(IParam iparam)
        {
            DataSet ds = new DataSet();
            var param = (ReportParam)iparam;
            QueryItem query = new QueryItem
            {
                Emp = new EmpItem(),
                Employees = param.EmpNo,
                StartDate = param.StartDate,
                EndDate = param.EndDate,
                Status = param.Status,
                MapFieldGrouping = param.MapFieldGrouping,
                WorkGroup = param.WorkGroup,
                PayPeriod = param.PayPeriod,
                PayCycle = param.PayCycle
            };

            // The order matters: GetJobSheet merges into the timesheet table built here, and it
            // reads rp.EndDate after GetTimeSheet may have extended it.
            DataTable timeSheetDt = GetTimeSheet(param, query);
            DataTable jobSheetDt = GetJobSheet(timeSheetDt, param);

            ds.Tables.Add(timeSheetDt.Copy());
            if (jobSheetDt != null)
            {
                ds.Tables.Add(jobSheetDt.Copy());
            }

            return ds;
        }

        /// <summary>
        /// Returns the timesheet rows as a new table named "DATA", sorted by department, employee,
        /// date and shift. String columns are trimmed, and each grouping field gets three LINK_*
        /// columns. Throws ArgumentException when a grouping field name fails IsColumnName; this
        /// happens before tsm.Get runs.
        /// </summary>
        protected DataTable GetTimeSheet(IParam iparam, QueryItem itm)
        {
            ReportParam rp = (ReportParam)iparam;
            List<MapFieldItem> mapFields = rp.MapFieldGrouping;

            // -------Get TimeSheet Data---------------------------
            TimeSheetManager tsm = new TimeSheetManager(CredentialToken);
            TimeSheetParam param = tsm.GetParam(itm);

            // Extra employee columns are appended as a comma-led select list, so grouping fields
            // DEPT_X and AREA give "..., E.DEPT_X, E.AREA". Each field is checked by IsColumnName
            // first, because its text goes directly into the column list.
            string customField = ", E.EMP_ALIAS, E.BATCH_NO, E.INCOME_TAX_AC_NO, E.FUND_LEVY, E.DOB, E.SEX, E.LEAVE_SCHEME, E.NATIONAL_CODE";
            foreach (var mapField in mapFields)
            {
                string fieldName = mapField.Field.Trim();
                if (!IsColumnName(fieldName))
                {
                    throw new ArgumentException("Invalid grouping field name: " + fieldName);
                }
                customField += ", E." + fieldName;
            }

            // These five columns are needed later (DEPARTMENT_CODE for the sort), so each is added
            // unless already present. The test is a substring match on the whole list, so any
            // listed name that contains the text also counts.
            if (!customField.Contains("DEPARTMENT_CODE")) customField += ", E.DEPARTMENT_CODE";
            if (!customField.Contains("SECTION_CODE")) customField += ", E.SECTION_CODE";
            if (!customField.Contains("CATEGORY_CODE")) customField += ", E.CATEGORY_CODE";
            if (!customField.Contains("WORKGROUP")) customField += ", E.WORKGROUP";
            if (!customField.Contains("PATTERN_CODE")) customField += ", E.PATTERN_CODE";

            // The same list is reused as CustomField for the split-shift and weekly-shift queries
            // below.
            param.Column.CustomField = param.Column.CustomField + customField;

            DataTable timeSheetDt = tsm.Get(param);

            // Approver names are resolved only when the query returned an APPROVED_BY column.
            if (timeSheetDt.Columns.Contains("APPROVED_BY"))
            {
                tsm.GetApprovedByName(timeSheetDt);
            }

            tsm.CreateSum(timeSheetDt);

            // Overtime requests are merged only when the token's OtReq setting is non-empty, using
            // the report's employees and date range.
            if (!string.IsNullOrEmpty(((TimeSheetToken)Token).OtReq))
            {
                new OtReqHandler(CredentialToken).Merge(timeSheetDt, rp.EmpNo, rp.StartDate, rp.EndDate);
            }

            // ------------- Split Shift --------------

            if (((TimeSheetToken)Token).SplitShift == "1")
            {
                // With split shift on, a sum-sheet query over the same employees, range, status
                // and pay period is run, and its result is combined into timeSheetDt by the
                // manager's CreateSum.
                SumSheetManager ssm = new SumSheetManager(CredentialToken);
                QueryItem q = new QueryItem
                {
                    StartDate = rp.StartDate,
                    EndDate = rp.EndDate,
                    Employees = rp.EmpNo,
                    Status = rp.Status,
                    Emp = new EmpItem(),
                    CustomField = customField,
                    PayPeriod = rp.PayPeriod,
                    PayCycle = rp.PayCycle
                };
                DataTable sumSheetDt = ssm.Get(q);
                ssm.CreateSum(timeSheetDt, sumSheetDt);
            }

            // ------------- Weekly Shift --------------
            if (((TimeSheetToken)Token).WeeklyShift == "1")
            {
                WeeklySheetManager wsm = new WeeklySheetManager(CredentialToken);

                var eParam = new EmpPeriodParam();
                // EmpNo is split on commas only when set; an empty employee list leaves the
                // employee filter off.
                if (!string.IsNullOrEmpty(rp.EmpNo))
                {
                    eParam.Query.InEmpNo = rp.EmpNo.Split(',').ToList();
                }
                // Both the start year and the end year are listed, so a range crossing a year
                // boundary finds duty-roster periods from each year; for a single-year range the
                // same year appears twice.
                eParam.Query.InYear = new List<string>
                {
                    rp.StartDate.Year.ToString(CultureInfo.InvariantCulture),
                    rp.EndDate.Year.ToString(CultureInfo.InvariantCulture)
                };
                eParam.Query.Category = "DutyRoster";
                eParam.OrderBy = EmpPeriodParam.OrderBys.EmpNo_Year_Period_StartDate;
                var empPeriodParam = eParam;

                var ph = new EmpPeriodHandler(CredentialToken);
                DataTable periodDt = ph.Get(empPeriodParam);
                // Moves the report end date to the end of the first duty-roster period that ends
                // on or after it. For example, with a requested end on day 10 and periods ending
                // on days 7 and 14, EndDate becomes day 14. Rows are ordered by employee, year,
                // period and start date, and the first qualifying row wins, whichever employee it
                // belongs to. Null END_DATE compares false and is skipped. If no period qualifies,
                // EndDate is kept. Because rp is the caller's object, the new date also drives the
                // weekly query, the employee-process merge and GetJobSheet.
                foreach (DataRow row in periodDt.Rows)
                {
                    DateTime? ed = row["END_DATE"].ToDate();
                    if (ed >= rp.EndDate)
                    {
                        rp.EndDate = ed.Value;
                        break;
                    }
                }

                QueryItem q = new QueryItem
                {
                    StartDate = rp.StartDate,
                    EndDate = rp.EndDate,
                    Employees = rp.EmpNo,
                    Status = rp.Status,
                    Emp = new EmpItem(),
                    CustomField = customField,
                    PayPeriod = rp.PayPeriod,
                    PayCycle = rp.PayCycle
                };
                DataTable weeklySheetDt = wsm.Get(q);
                wsm.CreateSum(timeSheetDt, weeklySheetDt);
            }

            // -------Get Employee Process Data--------------------
            List<string> empList = timeSheetDt.AsEnumerable().Select(row => row.Field<string>("EMP_NO")).Distinct().ToList();
            // Employee-process data is merged for the distinct EMP_NO values present in the
            // timesheet, joined with commas, not for the requested employee list.
            var ip = new EmpProsHandler(CredentialToken);
            ip.Merge(timeSheetDt, string.Join(",", empList), rp.StartDate, rp.EndDate, "timesheet");

            // Sorting through a DataView copies the rows into a new table, so later edits to dt
            // leave timeSheetDt untouched.
            DataTable dt = new DataView(timeSheetDt)
            {
                Sort = "DEPARTMENT_CODE, EMP_NO, DATE, SHIFT"
            }.ToTable();
            dt.TableName = "DATA";

            // Every string cell is trimmed and every DateTime cell is reassigned through
            // ToDateTime, cell by cell.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                for (int j = 0; j < dt.Columns.Count; j++)
                {
                    if (dt.Columns[j].DataType == Type.GetType("System.String"))
                    {
                        dt.Rows[i][j] = dt.Rows[i][j].ToTrim();
                    }
                    else if (dt.Columns[j].DataType == Type.GetType("System.DateTime"))
                    {
                        dt.Rows[i][j] = dt.Rows[i][j].ToDateTime();
                    }
                }
            }

            //-------Initial Column-------------
            int i1 = 1;
            // Adds LINK_CODEn, LINK_DESCn and LINK_LABELn, numbered from 1 in grouping order, so
            // two grouping fields yield LINK_CODE1 through LINK_LABEL2. An empty grouping list
            // adds no columns and skips the lookup below.
            foreach (MapFieldItem mapField in mapFields)
            {
                dt.Columns.Add("LINK_CODE" + i1);
                dt.Columns.Add("LINK_DESC" + i1);
                dt.Columns.Add("LINK_LABEL" + i1);

                i1 += 1;
            }

            //------Get Link Map Field----------------
            List<string> klist = new List<string>();
            foreach (var mapField in mapFields)
            {
                klist.Add(mapField.Key.Trim());
            }

            // One code query fetches every code row whose category matches any grouping Key. Each
            // row's descriptions are then looked up in that table.
            if (klist.Count > 0)
            {
                CodeHandler codeHandler = new CodeHandler(CredentialToken);
                var param1 = new CodeParam
                {
                    Query =
                    {
                        InCategory = klist
                    }
                };
                DataTable linkCodeDt = codeHandler.Get(param1);

                foreach (DataRow row in dt.Rows)
                {
                    int linkNo = 1;

                    foreach (MapFieldItem mapField in mapFields)
                    {
                        // For grouping field n, LINK_CODEn gets the row's trimmed field value and
                        // LINK_LABELn gets the grouping's trimmed Description.
                        row["LINK_CODE" + linkNo] = row[mapField.Field].ToString().Trim();
                        row["LINK_LABEL" + linkNo] = mapField.Description.Trim();

                        string desc = "";

                        if (linkCodeDt.Rows.Count > 0)
                        {
                            // Single quotes in the code value are doubled for the DataTable.Select
                            // expression. The first matching code row supplies the description,
                            // and LINK_DESCn stays empty when none matches.
                            DataRow[] dr = linkCodeDt.Select(@"CODE = '" + row[mapField.Field].ToString().Trim().Replace("'", "''") +
                                                        "' AND CATEGORY = '" + mapField.Key + "'");

                            if (dr.Any())
                            {
                                desc = dr[0]["DESC"].ToString().Trim();
                            }
                        }


                        row["LINK_DESC" + linkNo] = desc;

                        linkNo += 1;
                    }
                }
            }

            return dt;
        }

        /// <summary>
        /// Accepts only non-empty names made of letters, digits and underscores, so "DEPT_CODE"
        /// passes while "DEPT CODE" or "A,B" is rejected. char.IsLetterOrDigit also accepts
        /// non-ASCII letters.
        /// </summary>
        private static bool IsColumnName(string name)
        {
            return !string.IsNullOrEmpty(name) && name.All(c => char.IsLetterOrDigit(c) || c == '_');
        }

        /// <summary>
        /// Returns null unless the token's ImportJob is "1". Otherwise it fetches job rows for the
        /// report range and employees into a table named "DATA2", merges them with the timesheet
        /// through JobSheetHandler.Merge, optionally fills LOCATION from journal entries, and adds
        /// JOB_DESC, ACTIVITY_DESC and TASK_DESC.
        /// </summary>
        protected DataTable GetJobSheet(DataTable timeSheet, IParam iparam)
        {
            if (((TimeSheetToken)Token).ImportJob != "1")
            {
                return null;
            }

            ReportParam rp = (ReportParam)iparam;

            JobSheetHandler jh = new JobSheetHandler(CredentialToken);
            JobSheetParam param = new JobSheetParam
            {
                Query =
                {
                    GreaterEqualDate = rp.StartDate,
                    LesserEqualDate = rp.EndDate
                },
                OrderBy = JobSheetParam.OrderBys.EmpNo_Date_Period_Id
            };

            // A comma-separated EmpNo becomes the InEmpNo filter; when EmpNo is empty, the job
            // query is not limited by employee.
            if (!string.IsNullOrEmpty(rp.EmpNo))
            {
                param.Query.InEmpNo = rp.EmpNo.Split(',').ToList();
            }
            DataTable jobSheet = jh.Get(param);
            jobSheet.TableName = "DATA2";
            jh.Merge(timeSheet, jobSheet);

            // LOCATION is filled only when mobile in/out is on. Rows without a matching journal
            // entry keep a null LOCATION.
            if (((TimeSheetToken)Token).MobileInOut == "1")
            {
                jobSheet.Columns.Add("LOCATION");

                var jParam = new JournalParam();
                jParam.OrderBy = JournalParam.OrderBys.EmpNo_DateTime;
                if (!string.IsNullOrEmpty(rp.EmpNo))
                {
                    jParam.Query.InEmpNo = rp.EmpNo.Split(',').ToList();
                }
                jParam.Query.GreaterEqualDateTime = rp.StartDate;
                jParam.Query.LesserEqualDateTime = rp.EndDate;

                DataTable jDt = new JournalHandler(CredentialToken).Get(jParam);

                // Matches a journal entry to a job row by employee, date and time-in at minute
                // precision; the first match wins.
                foreach (DataRow dr in jobSheet.Rows)
                {
                    // Each job row's key is the day from DATE plus the hour and minute from
                    // TIMEIN. It is compared as text with the journal DATE_TIME formatted the same
                    // way, so seconds are ignored, and the first equal entry for the same employee
                    // wins.
                    var empNo = dr["EMP_NO"].ToTrim();
                    var timein = dr["DATE"].ToDateTime().ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + dr["TIMEIN"].ToDateTime().ToString(" HH:mm", CultureInfo.InvariantCulture);

                    foreach (DataRow jrow in jDt.Rows)
                    {
                        var jEmpNo = jrow["EMP_NO"].ToTrim();
                        var dateTime = jrow["DATE_TIME"].ToDateTime().ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);

                        // The inner scan ends early on an ordinal comparison of employee numbers,
                        // which leans on the EmpNo_DateTime order requested for the journal query.
                        if (string.CompareOrdinal(empNo, jEmpNo) == -1) break;

                        if (empNo == jEmpNo && timein == dateTime)
                        {
                            dr["LOCATION"] = jrow["LOCATION"].ToTrim();
                            break;
                        }
                    }
                }
                jobSheet.AcceptChanges();
            }

            jobSheet.Columns.Add("JOB_DESC");
            jobSheet.Columns.Add("ACTIVITY_DESC");
            jobSheet.Columns.Add("TASK_DESC");

            // The job category key is always queried, while activity and task keys are added only
            // when set. One code query then serves all three lookups.
            var catList = new List<string>() {((TimeSheetToken)Token).JobNoKey};
            if (!string.IsNullOrEmpty(((TimeSheetToken)Token).ActivityNoKey))
            {
                catList.Add(((TimeSheetToken)Token).ActivityNoKey);
            }
            if (!string.IsNullOrEmpty(((TimeSheetToken)Token).TaskNoKey))
            {
                catList.Add(((TimeSheetToken)Token).TaskNoKey);
            }

            var ccp = new CodeParam 
            {
                Query =
                {
                    InCategory = catList
                }
            };
            DataTable allCodeDt = new CodeHandler(CredentialToken).Get(ccp);

            // A category's codes go into a dictionary keyed by trimmed CODE; when a code repeats,
            // the first description is kept.
            var jobDict = new Dictionary<string, string>();

            foreach (DataRow dr in allCodeDt.Select("CATEGORY = '" + ((TimeSheetToken)Token).JobNoKey + "'"))
            {
                if (!jobDict.ContainsKey(dr["CODE"].ToTrim()))
                {
                    jobDict.Add(dr["CODE"].ToString().Trim(), dr["DESC"].ToString().Trim());
                }
            }

            // JOB_NO is trimmed in place, and JOB_DESC gets its description, falling back to the
            // job number itself when no code matches.
            foreach (DataRow dr in jobSheet.Rows)
            {
                dr["JOB_NO"] = dr["JOB_NO"].ToString().Trim();
                string jobNo = dr["JOB_NO"].ToString().Trim();
                string jobDesc = jobNo;
                if (jobDict.ContainsKey(jobNo))
                    jobDesc = jobDict[jobNo];
                dr["JOB_DESC"] = jobDesc;
            }

            // Activity and task descriptions follow the same pattern, but only when their key is
            // set; with no key, the ACTIVITY_DESC or TASK_DESC column stays null.
            if (!string.IsNullOrEmpty(((TimeSheetToken)Token).ActivityNoKey))
            {
                var activityDict = new Dictionary<string, string>();

                foreach (DataRow dr in allCodeDt.Select("CATEGORY = '" + ((TimeSheetToken)Token).ActivityNoKey + "'"))
                {
                    if (!activityDict.ContainsKey(dr["CODE"].ToTrim()))
                    {
                        activityDict.Add(dr["CODE"].ToString().Trim(), dr["DESC"].ToString().Trim());
                    }
                }
                foreach (DataRow dr in jobSheet.Rows)
                {
                    dr["ACTIVITY_NO"] = dr["ACTIVITY_NO"].ToString().Trim();
                    string activityNo = dr["ACTIVITY_NO"].ToString().Trim();
                    string activityDesc = activityNo;
                    if (activityDict.ContainsKey(activityNo))
                        activityDesc = activityDict[activityNo];
                    dr["ACTIVITY_DESC"] = activityDesc;
                }
            }

            if (!string.IsNullOrEmpty(((TimeSheetToken)Token).TaskNoKey))
            {
                var taskDict = new Dictionary<string, string>();

                foreach (DataRow dr in allCodeDt.Select("CATEGORY = '" + ((TimeSheetToken)Token).TaskNoKey + "'"))
                {
                    if (!taskDict.ContainsKey(dr["CODE"].ToTrim()))
                    {
                        taskDict.Add(dr["CODE"].ToString().Trim(), dr["DESC"].ToString().Trim());
                    }
                }

                foreach (DataRow dr in jobSheet.Rows)
                {
                    dr["TASK_NO"] = dr["TASK_NO"].ToString().Trim();
                    string taskNo = dr["TASK_NO"].ToString().Trim();
                    string taskDesc = taskNo;
                    if (taskDict.ContainsKey(taskNo))
                        taskDesc = taskDict[taskNo];
                    dr["TASK_DESC"] = taskDesc;
                }
            }

            return jobSheet;
        }
    }
}
