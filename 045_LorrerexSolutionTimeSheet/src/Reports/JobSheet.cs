/*
 * Produces a job sheet dataset with a readable description beside each job, activity and task
 * number. Rows come from JobSheetHandler through the JobSheetManager query, which here also
 * carries the job number filter. The code categories named in the TimeSheetToken are looked up in
 * one CodeHandler call and mapped onto JOB_DESC, ACTIVITY_DESC and TASK_DESC. When the token's
 * Career is "1", EmpProsHandler.Merge is applied for the same employees and dates, and the table
 * is then sorted and its cells normalised. The result is a single DATA table, and the template
 * gets SetDate to turn a date into a weekday abbreviation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Misc;
using FlexCel.Report;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Reports;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using EmpProsHandler = Lorrerex.Solution.TimeSheet.Handlers.EmpProsHandler;

namespace Lorrerex.Solution.TimeSheet.Reports
{
    [Report("JobSheet")]
    public class JobSheet : ReportItem
    {
        /// <summary>
        /// Adds the job number input to the date range. No status input is turned on here, though
        /// param.Status is still passed to the query.
        /// </summary>
        public override IControl GetControls<T>()
        {
            ReportControl control = (ReportControl)base.GetControls<T>();
            control.DateRange = true;
            control.JobNo = true;
            return control;
        }

        public override DataSet LoadData(IParam iparam)
        {
            ReportParam param = (ReportParam) iparam;

            DataSet result = new DataSet();

            QueryItem query = new QueryItem
                              {
                                  Emp = new Lorrerex.Solution.Shared.Items.EmpItem(),
                                  Employees = param.EmpNo,
                                  StartDate = param.StartDate,
                                  EndDate = param.EndDate,
                                  Status = param.Status,
                                  MapFieldGrouping = param.MapFieldGrouping,
                                  WorkGroup = param.WorkGroup,
                                  JobNo = param.JobNo
                              };

            var manager = new JobSheetManager(this.CredentialToken);
            var paramRequest = manager.GetParam(query);

            var repo = new JobSheetHandler(this.CredentialToken);
            var dataTable = repo.Get(paramRequest);
            // A null from the handler ends the report with a null dataset, before any code lookup.
            if(dataTable == null)
            {
                return null;
            }

            // The three description columns are untyped, so they hold strings. ACTIVITY_DESC and
            // TASK_DESC stay DBNull when the token has no matching key.
            dataTable.Columns.Add("JOB_DESC");
            dataTable.Columns.Add("ACTIVITY_DESC");
            dataTable.Columns.Add("TASK_DESC");

            // The token must be a TimeSheetToken; otherwise the cast throws InvalidCastException.
            var token = (TimeSheetToken)this.Token;

            // Get job title
            var keys = new List<string> {token.JobNoKey};
            if (!string.IsNullOrEmpty(token.ActivityNoKey))
            {
                keys.Add(token.ActivityNoKey);
            }
            if (!string.IsNullOrEmpty(token.TaskNoKey))
            {
                keys.Add(token.TaskNoKey);
            }

            Lorrerex.Solution.Shared.Params.CodeParam codeParam = new Lorrerex.Solution.Shared.Params.CodeParam { Query = { InCategory = keys } };
            var codeRepo = new Lorrerex.Solution.Shared.Handlers.CodeHandler(this.CredentialToken);
            var codeDt = codeRepo.Get(codeParam);
            var codes = new Dictionary<string, string>();
            // The Where check is evaluated row by row against codes as it is being filled, so a
            // code already added is passed over rather than added twice.
            foreach (var dr in codeDt.Select("CATEGORY = '" + token.JobNoKey + "'").Where(dr => !codes.ContainsKey(dr["CODE"].ToTrim())))
            {
                codes.Add(dr["CODE"].ToString().Trim(), dr["DESC"].ToString().Trim());
            }

            foreach(var dr in dataTable.Rows.Cast<DataRow>())
            {
                // JOB_NO is written back trimmed so the output matches the lookup key. A number
                // with no code keeps itself as its description.
                dr["JOB_NO"] = dr["JOB_NO"].ToString().Trim();
                var jobNo = dr["JOB_NO"].ToString().Trim();
                var jobDesc = jobNo;
                if(codes.ContainsKey(jobNo))
                {
                    jobDesc = codes[jobNo];
                }

                dr["JOB_DESC"] = jobDesc;
            }


            if (!string.IsNullOrEmpty(token.ActivityNoKey))
            {
                var actCodes = new Dictionary<string, string>();
                foreach (var dr in codeDt.Select("CATEGORY = '" + token.ActivityNoKey + "'").Where(dr => !actCodes.ContainsKey(dr["CODE"].ToTrim())))
                {
                    actCodes.Add(dr["CODE"].ToString().Trim(), dr["DESC"].ToString().Trim());
                }

                foreach (var dr in dataTable.Rows.Cast<DataRow>())
                {
                    // Like JOB_NO, ACTIVITY_NO is trimmed in place and falls back to itself when
                    // it has no description; the column has to exist once ActivityNoKey is set.
                    dr["ACTIVITY_NO"] = dr["ACTIVITY_NO"].ToString().Trim();
                    var actNo = dr["ACTIVITY_NO"].ToString().Trim();
                    var actDesc = actNo;
                    if (actCodes.ContainsKey(actNo))
                    {
                        actDesc = actCodes[actNo];
                    }

                    dr["ACTIVITY_DESC"] = actDesc;
                }
            }


            if (!string.IsNullOrEmpty(token.TaskNoKey))
            {
                var taskCodes = new Dictionary<string, string>();
                foreach (var dr in codeDt.Select("CATEGORY = '" + token.TaskNoKey + "'").Where(dr => !taskCodes.ContainsKey(dr["CODE"].ToTrim())))
                {
                    taskCodes.Add(dr["CODE"].ToString().Trim(), dr["DESC"].ToString().Trim());
                }

                foreach (var dr in dataTable.Rows.Cast<DataRow>())
                {
                    // Same mapping for TASK_NO, which the table must contain when TaskNoKey is
                    // set.
                    dr["TASK_NO"] = dr["TASK_NO"].ToString().Trim();
                    var taskNo = dr["TASK_NO"].ToString().Trim();
                    var taskDesc = taskNo;
                    if (taskCodes.ContainsKey(taskNo))
                    {
                        taskDesc = taskCodes[taskNo];
                    }

                    dr["TASK_DESC"] = taskDesc;
                }
            }
            
            // Career is compared as the string "1"; any other value skips the merge, the sort and
            // the normalising below.
            if(token.Career == "1")
            {
                // The distinct employee numbers are joined with commas for Merge, together with
                // the report's date range.
                List<string> employees = dataTable.AsEnumerable().Select(row => row.Field<string>("EMP_NO")).Distinct().ToList();

                EmpProsHandler empProsHandler = new EmpProsHandler(this.CredentialToken);
                empProsHandler.Merge(dataTable,string.Join(",",employees),param.StartDate,param.EndDate,"jobsheet");

                // Sorting through a DataView and ToTable gives a new table in DEPARTMENT_CODE,
                // EMP_NO, DATE order, so those columns must exist after the merge.
                var dataSorted = new DataView(dataTable) { Sort = "DEPARTMENT_CODE, EMP_NO, DATE" };
                var newT = dataSorted.ToTable();
                newT.TableName = "DATA";
                // Every string cell is re-set through ToTrim and every DateTime cell through
                // ToDateTime, across all rows the merge left in the table.
                for (int i = 0; i < newT.Rows.Count; i++)
                {
                    for (int j = 0; j < newT.Columns.Count; j++)
                    {
                        if(newT.Columns[j].DataType == typeof(string))
                        {
                            newT.Rows[i][j] = newT.Rows[i][j].ToTrim();
                        }
                        else if(newT.Columns[j].DataType == typeof(System.DateTime))
                        {
                            newT.Rows[i][j] = newT.Rows[i][j].ToDateTime();
                        }
                    }
                }
                dataTable = newT;
            }

            // Named again because, when Career is not "1", the table from the handler has had no
            // name assigned here.
            dataTable.TableName = "DATA";

            result.Tables.Add(dataTable.Copy());
            return result;
        }

        public override void AddObjectToFlexcell(IParam iparam, ref FlexCelReport flexObj, DataSet ds = null)
        {
            ReportParam param = (ReportParam) iparam;
            base.AddObjectToFlexcell(param, ref flexObj);
            flexObj.SetUserFunction("SetDate", new SetDate());
        }

        #region FlexCel UDF

        /// <summary>
        /// Template function that takes one date value and returns its three-letter English
        /// weekday. It returns an empty string when the argument is missing, empty or not
        /// parseable.
        /// </summary>
        protected class SetDate: TFlexCelUserFunction
        {
            public override object Evaluate(object[] parameters)
            {
                string[] days = new[]
                                {
                                    "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat"
                                };
                if (parameters.Count() == 1 && parameters[0] != null && !string.IsNullOrEmpty(parameters[0].ToString()) )
                {
                    DateTime dt;
                    try
                    {
                        // DateTime.Parse reads the text under the current culture, so whether a
                        // string is read day-first or month-first depends on that setting.
                        dt = DateTime.Parse(parameters[0].ToString().Trim());
                    }
                    catch
                    {
                        return string.Empty;
                    }
                    
                    // DayOfWeek counts Sunday as 0, so it indexes days directly: a Wednesday gives
                    // 3 and "Wed".
                    return days[Convert.ToInt32(dt.DayOfWeek)].ToString(CultureInfo.InvariantCulture);
                }

                return string.Empty;
            }
        }

        #endregion

    }
}
