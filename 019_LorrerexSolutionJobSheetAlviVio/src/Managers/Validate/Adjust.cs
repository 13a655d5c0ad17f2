/*
 * Checks that the hours on a set of job sheet items agree with the timesheet for the same employee
 * and day. Check takes the employee number and date from the first item and loads that day's
 * timesheet row and stored job rows. It totals normal and five overtime hours from the incoming
 * items, plus any stored rows that are not among them. It then compares each total with the
 * timesheet figure to two decimals. On any mismatch it records a status and message on the
 * inherited Validate object and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.JobSheet.Base.Managers.Validate;
using Lorrerex.Solution.JobSheet.AlviVio.Params;
using Lorrerex.Solution.JobSheet.AlviVio.Tokens;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Params;
using JobSheetParam = Lorrerex.Solution.JobSheet.AlviVio.Params.JobSheetParam;

namespace Lorrerex.Solution.JobSheet.AlviVio.Managers.Validate {
    public class Adjust : BaseValidate {
        public Adjust(CredentialToken credentialToken, JobSheetToken jobsheetToken) : base(credentialToken, jobsheetToken) { }

        /// <summary>
        /// Items are read through dynamic binding, so each must expose a JobSheet with EmpNo, Date,
        /// Disabled, Id, NormalHours and Ot1 to Ot5. The collection must also support an indexer,
        /// and an empty one fails at the first index.
        /// </summary>
        public bool Check<T>(IEnumerable<T> itms) {
            LogUtil.WriteLog("Adjust.Check...");

            dynamic itm0 = ((dynamic)itms)[0];
            LogUtil.WriteLog("1..");
            // Only the first item's Disabled value is consulted: unless it is exactly "1", the
            // method passes without looking anything up.
            if (itm0.JobSheet.Disabled != "1") return true;
            LogUtil.WriteLog("2..");

            TimeSheetParam timeSheetParam = new TimeSheetParam();
            timeSheetParam.Query.EmpNo = (itm0.JobSheet.EmpNo);
            timeSheetParam.Query.Date = (itm0.JobSheet.Date);

            var param = timeSheetParam;
            var timesheetHandler = new TimeSheet.Handlers.TimeSheetHandler(base.CredentialToken);
            var dt = timesheetHandler.Get(param);
            // Only the first returned timesheet row is used, so no row for the employee and day
            // fails here.
            double normalHrs = dt.Rows[0]["NM_HRS"].ToDouble();
            double ot1 = dt.Rows[0]["_OT1"].ToDouble();
            double ot2 = dt.Rows[0]["_OT2"].ToDouble();
            double ot3 = dt.Rows[0]["_OT3"].ToDouble();
            // _OT4 and _OT5 may be absent from the timesheet table and then count as zero, while
            // the first four overtime columns must exist.
            double ot4 = dt.Columns.Contains("_OT4") ? dt.Rows[0]["_OT4"].ToDouble() : 0;
            double ot5 = dt.Columns.Contains("_OT5") ? dt.Rows[0]["_OT5"].ToDouble() : 0;

            double totalNormalHrs = 0;
            double totalOt1 = 0;
            double totalOt2 = 0;
            double totalOt3 = 0;
            double totalOt4 = 0;
            double totalOt5 = 0;
            // Incoming values are summed unrounded; rounding happens only at the final comparison.
            foreach (dynamic itm in itms) {
                totalNormalHrs += itm.JobSheet.NormalHours;
                totalOt1 += itm.JobSheet.Ot1;
                totalOt2 += itm.JobSheet.Ot2;
                totalOt3 += itm.JobSheet.Ot3;
                totalOt4 += itm.JobSheet.Ot4;
                totalOt5 += itm.JobSheet.Ot5;
            }

            var jobsheetParam = new JobSheetParam();
            jobsheetParam.Query.EmpNo = (itm0.JobSheet.EmpNo);
            jobsheetParam.Query.Date = (itm0.JobSheet.Date);
            jobsheetParam.OrderBy = JobSheetParam.OrderBys.Id;
            var param2 = jobsheetParam;
            var jobsheetHandler = new JobSheet.AlviVio.Handlers.JobSheetHandler(base.CredentialToken);
            var dt2 = jobsheetHandler.Get(param2);
            LogUtil.WriteLog(string.Format("dt2.Rows.Count = {0}", dt2.Rows.Count));
            // Each stored row is matched by trimmed ID against every incoming item. A match is
            // skipped so the incoming values stand in for that row rather than being counted
            // twice. For example, stored rows A (5h) and B (3h) with incoming A at 4h give a total
            // of 4 + 3 = 7.
            foreach (System.Data.DataRow dr2 in dt2.Rows) {
                string id = dr2["ID"].ToTrim();
                LogUtil.WriteLog("id = " + id);

                bool exist = false;
                foreach (dynamic itm in itms) {
                    LogUtil.WriteLog(string.Format("itm.JobSheet.Id = {0}", itm.JobSheet.Id.ToTrim()));
                    if (itm.JobSheet.Id.ToTrim() == id) {
                        exist = true;
                        break;
                    }
                }
                if (exist) {
                    LogUtil.WriteLog("Exist");
                    continue;
                }


                LogUtil.WriteLog(string.Format("NM_HRS={0}", dr2["NM_HRS"].ToDouble()));
                LogUtil.WriteLog(string.Format("_OT1={0}", dr2["_OT1"].ToDouble()));
                LogUtil.WriteLog(string.Format("_OT2={0}", dr2["_OT2"].ToDouble()));
                LogUtil.WriteLog(string.Format("_OT3={0}", dr2["_OT3"].ToDouble()));
                LogUtil.WriteLog(string.Format("_OT4={0}", dr2["_OT4"].ToDouble()));
                LogUtil.WriteLog(string.Format("_OT5={0}", dr2["_OT5"].ToDouble()));


                // Every stored job row for the employee and day whose ID did not match one of the
                // incoming items is added on top of them.
                totalNormalHrs += dr2["NM_HRS"].ToDouble();
                totalOt1 += dr2["_OT1"].ToDouble();
                totalOt2 += dr2["_OT2"].ToDouble();
                totalOt3 += dr2["_OT3"].ToDouble();
                totalOt4 += dr2["_OT4"].ToDouble();
                totalOt5 += dr2["_OT5"].ToDouble();
            }

            LogUtil.WriteLog(string.Format("normalHrs={0} _ot1={1} _ot2={2} _ot3={3} _ot4={4} _ot5={5}",
                normalHrs, ot1, ot2, ot3, ot4, ot5));
            LogUtil.WriteLog(string.Format("totalNormalHrs={0} totalOt1={1} totalOt2={2} totalOt3={3} totalOt4={4} totalOt5={5}",
                totalNormalHrs, totalOt1, totalOt2, totalOt3, totalOt4, totalOt5));

            // Each pair is rounded to two decimals before comparing, so 8.0 against 7.999 passes
            // (both 8.00) but 8.0 against 7.994 fails (8.00 vs 7.99).
            bool result1 = Math.Round(normalHrs, 2) == Math.Round(totalNormalHrs, 2);
            bool result2 = Math.Round(ot1, 2) == Math.Round(totalOt1, 2);
            bool result3 = Math.Round(ot2, 2) == Math.Round(totalOt2, 2);
            bool result4 = Math.Round(ot3, 2) == Math.Round(totalOt3, 2);
            bool result5 = Math.Round(ot4, 2) == Math.Round(totalOt4, 2);
            bool result6 = Math.Round(ot5, 2) == Math.Round(totalOt5, 2);

            if (result1 && result2 && result3 && result4 && result5 && result6) {
                return true;
            } else {
                // The failure is reported through the Validate object from BaseValidate, with
                // status -1 and this message, which callers read after a false return.
                this.Validate.Status = -1;
                this.Validate.Message = "Normal Hour or Overtime Hour is not tally.#";
                return false;
            }
        }
    }

}
