/*
 * Reads, calculates and saves overtime requests, and merges approved request hours into timesheet
 * tables. Reads are routed by the caller's credential role when the query names an employee.
 * UpdateOrInsert derives the requested hours from the entry's times and its shift, subtracts break
 * and deducted hours, and then updates or inserts. New requests start Pending at level 0, with up
 * to four approvers copied from the flow. Merge loads approved requests for a date range and adds
 * a REQ_HRS column to each matching timesheet row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Params;

namespace Lorrerex.Solution.TimeSheet.Handlers
{
    public class OtReqHandler : BaseHandler
    {
        public OtReqHandler(CredentialToken credentialToken) : base(credentialToken) { }

        #region Read
        public OtReqEntity GetEntity(OtReqParam param)
        {
            return Get(param).ToClass<OtReqEntity>();
        }
        public IEnumerable<OtReqEntity> GetEntities(OtReqParam param)
        {
            return Get(param).ToCollection<OtReqEntity>();
        }
        /// <summary>
        /// Queries that carry an employee go through the role-based read. All other queries read
        /// the adapter directly.
        /// </summary>
        public DataTable Get(OtReqParam param)
        {
            if (param.Emp != null)
            {
                return GetByRole(param);
            }

            return new Adapters.OtReqAdapter(base.DbPointer).Open(param);
        }
        /// <summary>
        /// An admin-type role sees by role, "sup" sees as a supervisor and "emp" sees as an
        /// employee. Any other role matches no branch and gets null.
        /// </summary>
        public DataTable GetByRole(OtReqParam param)
        {
            var adpt = new Adapters.OtReqAdapter(base.DbPointer);
            DataTable otReq = null;

            if (TimeSheetToken.Role.IsValidRole(base.CredentialToken.Role))
            {
                otReq = adpt.OpenByRole(param);
            }
            else if (base.CredentialToken.Role == "sup")
            {
                otReq = adpt.OpenBySup(param);
            }
            else if (base.CredentialToken.Role == "emp")
            {
                otReq = adpt.OpenByEmp(param);
            }

            return otReq;
        }
        #endregion
        #region Create / Update
        public int UpdateOrInsert(OtReqEntity ent)
        {
            var result = 0;
            var iAdpt = new Adapters.OtReqAdapter(base.DbPointer);
            var shift = ent.Shift;

            // Hours are measured against the shift only when both shift times are set. Without
            // them, the else branch measures the entry's own span.
            if (shift.TimeIn != null && shift.TimeOut != null)
            {
                var opBreakline = shift.Day2Breakline ?? TimeSpan.FromHours(6);
                // A cross-night entry is one where the shift starts before the breakline (default
                // 06:00) and the entry's time in is later than its time out. Example: shift
                // 02:00–10:00, entry 23:00–12:00 is cross-night, so time in is read as the
                // previous day's 23:00.
                bool isCrossNight = (opBreakline > shift.TimeIn && (ent.TimeIn > ent.TimeOut));


                #region Calculate TIME IN and TIME OUT Hours

                // cross night
                if (ent.TimeIn != null)
                {
                    var tIn = ent.TimeIn;

                    if (isCrossNight)
                    {
                        tIn = ent.TimeIn.Value.Add(TimeSpan.FromDays(-1));
                    }

                    // Early hours are the time between the entry's start and the shift's start.
                    // Example: tIn -01:00 against a 02:00 shift gives 3h, so ReqTiHrs is 3.
                    if (tIn < shift.TimeIn) { ent.TimeInSpan = shift.TimeIn - tIn; }
                    else { ent.TimeInSpan = TimeSpan.Zero; }

                    // Relies on TimeInSpan having a value; it is zero when the entry starts at or
                    // after the shift.
                    ent.ReqTiHrs = Math.Round((ent.TimeInSpan.Value).TotalHours, 2, MidpointRounding.AwayFromZero);
                }

                if (ent.TimeOut != null)
                {
                    // When the time in was already moved back a day, time out stays on the same
                    // day. Otherwise a time out earlier than the time in marks the entry as
                    // crossing midnight.
                    ent.IsCrossNight = (isCrossNight) ? false : (ent.TimeIn > ent.TimeOut);

                    var tOut = (!ent.IsCrossNight) ? ent.TimeOut : ent.TimeOut.Value.Add(TimeSpan.FromDays(1));
                    // Overtime is counted from OtStartTime, falling back to the shift end. An end
                    // earlier than the shift start belongs to the next day. Example: shift
                    // 22:00–06:00 gives 30:00, and an entry ending 08:00 (32:00) yields 2h.
                    var osTOut = shift.OtStartTime ?? shift.TimeOut;

                    if (osTOut < shift.TimeIn) { osTOut = osTOut.Value.Add(TimeSpan.FromDays(1)); }

                    // Hours are rounded to two places, halves away from zero. Example: 1h20m
                    // becomes 1.33. With shift 08:00–17:00 and entry 18:00–02:00, the result is
                    // 26:00 − 17:00 = 9.
                    ent.ReqHrs = Math.Round((tOut - osTOut).Value.TotalHours, 2, MidpointRounding.AwayFromZero);
                }
                #endregion
            }
            else  // 無預定班別時的時間計算為TIME IN與TIME OUT直接相減
            {
                // Without a shift, no early hours are counted. Requested hours are the plain span
                // from time in to time out, moved a day forward when time out is earlier. Example:
                // 20:00–01:00 gives 5.
                ent.ReqTiHrs = 0;
                if (ent.TimeIn != null && ent.TimeOut != null)
                {
                    ent.IsCrossNight = (ent.TimeOut < ent.TimeIn);
                    var tOut = (!ent.IsCrossNight) ? ent.TimeOut : ent.TimeOut.Value.Add(TimeSpan.FromDays(1));
                    ent.TimeOutSpan = tOut - ent.TimeIn;
                }
                ent.ReqHrs = Math.Round((ent.TimeOutSpan.Value).TotalHours, 2, MidpointRounding.AwayFromZero);
            }
            

            #region Calculate Break Line
            // Break and deducted hours reduce the overtime hours, and early break hours reduce the
            // early hours.
            if (ent.BreakHrs != null)
            {
                ent.ReqHrs = ent.ReqHrs - ent.BreakHrs; // Substract Break Hours
            }

            if (ent.DeductedHrs != null)
            {
                ent.ReqHrs = ent.ReqHrs - ent.DeductedHrs; // Substract Deducted Hours
            }

            if (ent.BreakTiHrs != null)
            {
                ent.ReqTiHrs = ent.ReqTiHrs - ent.BreakTiHrs; // Substract Break Hours
            }
            #endregion

            // Deductions can exceed the hours worked, so both totals are floored at zero.
            if (ent.ReqHrs < 0) { ent.ReqHrs = 0; }
            if (ent.ReqTiHrs < 0) { ent.ReqTiHrs = 0; }

            // A positive Id means an existing request, which is updated. A missing or non-positive
            // Id means a new request, which is inserted.
            if (ent.Id != null && ent.Id > 0)
            {
                base.PrepareRecordAudit(ent);
                result = iAdpt.Update(ent, true);
            }
            else
            {
                // A new request starts at level 0 with status Pending. Supervisor slots 1–4 are
                // filled only for the levels the flow defines.
                ent.Level = 0;
                ent.Status = "Pending";
                if (ent.Flow.GetApproverByLevel(1) != null) { ent.Sup1 = ent.Flow.GetApproverByLevel(1).EmpNo; ent.Sup1Name = ent.Flow.GetApproverByLevel(1).EmpName; }
                if (ent.Flow.GetApproverByLevel(2) != null) { ent.Sup2 = ent.Flow.GetApproverByLevel(2).EmpNo; ent.Sup2Name = ent.Flow.GetApproverByLevel(2).EmpName; }
                if (ent.Flow.GetApproverByLevel(3) != null) { ent.Sup3 = ent.Flow.GetApproverByLevel(3).EmpNo; ent.Sup3Name = ent.Flow.GetApproverByLevel(3).EmpName; }
                if (ent.Flow.GetApproverByLevel(4) != null) { ent.Sup4 = ent.Flow.GetApproverByLevel(4).EmpNo; ent.Sup4Name = ent.Flow.GetApproverByLevel(4).EmpName; }

                base.PrepareRecordAudit(ent);
                result = iAdpt.Insert(ent, true);
            }

            return result;
        }
        public int UpdateStatus(OtReqEntity ent)
        {
            base.PrepareRecordAudit(ent);
            return new Adapters.OtReqAdapter(base.DbPointer).Update(ent, true);
        }
        #endregion
        #region Update Approver
        /// <summary>
        /// Moves requests from one supervisor number to another. Either number empty sets ErrMsg
        /// and returns -1 without touching the data.
        /// </summary>
        public int UpdateApprover(string fromSupNo, string toSupNo)
        {
            if (string.IsNullOrEmpty(fromSupNo))
            {
                base.ErrMsg = "From supervisor number is missing.";
                return -1;
            }

            if (string.IsNullOrEmpty(toSupNo))
            {
                base.ErrMsg = "To supervisor number is missing.";
                return -1;
            }

            return new Adapters.OtReqAdapter(base.DbPointer).UpdateApprover(fromSupNo, toSupNo);
        }
        #endregion
        #region Delete
        /// <summary>
        /// Deletes by employee number and date conditions, not by record Id, so every request that
        /// matches both is targeted.
        /// </summary>
        public int Delete(string empNo, DateTime date, object obj = null)
        {
            var conditions = new ConditionItem[]
            {
                new ConditionItem() { Name = "EmpNo", Value = empNo},
                new ConditionItem() { Name = "Date" , Value = date }
            };

            var ent = new OtReqEntity() { Conditions = conditions };
            base.PrepareRecordAudit(ent);
            return new Adapters.OtReqAdapter(base.DbPointer).Delete(ent, true);
        }

        #endregion

        public void Merge(DataTable timesheet, String empNos, DateTime startDate, DateTime endDate)
        {
            // The REQ_HRS column is added before the empty check, so even an empty timesheet gets
            // it. A table that already has REQ_HRS makes Columns.Add throw.
            DataColumn dc = new DataColumn() { ColumnName = "REQ_HRS", DataType = typeof(double) }; timesheet.Columns.Add(dc);
            if (timesheet.Rows.Count == 0) { return; }

            var param = new OtReqParam();
            // Only requests with status "A" dated within startDate..endDate inclusive are loaded.
            param.Query.GreaterEqualDate = startDate; param.Query.LesserEqualDate = endDate; param.Query.Status = "A";
            param.OrderBy = OtReqParam.OrderBys.Date_EmpNo;
            // empNos is a comma-separated list, split as-is without trimming. Empty means all
            // employees.
            if (!String.IsNullOrEmpty(empNos)) { param.Query.InEmpNo = empNos.Split(',').ToList(); }
            var otReq = Get(param);

            Merge(timesheet, otReq);
        }

        public void Merge(DataTable timesheets, DataTable otReqs)
        {
            foreach (DataRow p in timesheets.Rows)
            {
                // Apostrophes are doubled so each value stays inside the quoted literals of the
                // filter expression.
                var empNo  = (p["EMP_NO"].ToTrim() ?? string.Empty).Replace("'", "''");
                var date = p["DATE"].ToDateTime();
                var fShift = (p["SHIFT"].ToTrim() ?? string.Empty).Replace("'", "''");

                // A request matches a timesheet row on the same employee, the same calendar date
                // and the same shift code.
                DataRow[] drs = otReqs.Select("EMP_NO='" + empNo + "' AND DATE='" + date.ToString("yyyy-MM-dd") + "' AND SHIFT = '" + fShift + "'");
                if (drs.Any())
                {
                    // Only the first match is used. Its overtime and early hours are summed. Rows
                    // with no match keep REQ_HRS as DBNull.
                    p["REQ_HRS"] = (drs[0]["REQ_HRS"].ToDouble() + drs[0]["REQ_TI_HRS"].ToDouble());
                }
            }
        }
    }
}
