/*
 * Manages overtime requests. It builds query parameters, joins stored requests against the roster
 * calendar, public-holiday shifts, approval flows and the shift table, moves requests through
 * submit, supervisor or HR approval, and rejection, and mails the employees and approvers
 * affected. GetEntities is the central read path: it fetches existing requests, walks each
 * calendar row, resolves that day's shift through GetShift and FilterShift, and returns either the
 * stored request or a new unsaved placeholder for every day whose shift allows overtime requests.
 * The notify methods reload entities by id through GetEntity and fill HTML mail templates read by
 * GetEmail. CreateTotal appends a summary row to a list that has already been built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using ApprovalParam = Lorrerex.Solution.TimeSheet.Params.ApprovalParam;
using CalendarParam = Lorrerex.Solution.TimeSheet.Params.CalendarParam;
using EmpEntity = Lorrerex.Solution.TimeSheet.Entities.EmpEntity;
using EmpParam = Lorrerex.Solution.TimeSheet.Params.EmpParam;
using EmploymentEntity = Lorrerex.Solution.Shared.Entities.EmploymentEntity;
using EmploymentParam = Lorrerex.Solution.Shared.Params.EmploymentParam;
using LayoutHandler = Lorrerex.Solution.Shared.Handlers.LayoutHandler;
using QueryItem = Lorrerex.Solution.TimeSheet.Items.QueryItem;
using ShiftEntity = Lorrerex.Solution.TimeSheet.Entities.ShiftEntity;
using ShiftItem = Lorrerex.Solution.TimeSheet.Entities.ShiftItem;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    /// <summary>
    /// Stateless apart from the tokens handed to the base manager; every method creates its own
    /// handlers, so one instance can serve several calls in sequence.
    /// </summary>
    public class OtReqManager : BaseManager
    {
        #region Construct

        public OtReqManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Use this overload when calling members that read TimeSheetToken, such as GetEntities,
        /// GetShift, the reject methods and the notify methods.
        /// </summary>
        public OtReqManager(CredentialToken credentialToken, TimeSheetToken timeSheetToken)
            : base(credentialToken, timeSheetToken)
        {
        }

        #endregion

        #region Parameter

        /// <summary>
        /// Builds the parameter for the overtime request sheet query: visible columns from the
        /// role's layout, the date, group, shift and status filters from the query item, employee
        /// filtering with a matching sort order, and an optional role-based sub-query.
        /// </summary>
        public OtReqParam GetParam(QueryItem itm)
        {
            // The layout rows decide which columns the sheet reads for the current role under the
            // "otreq" flow.
            var layoutHandler = new LayoutHandler(CredentialToken);
            var layout = layoutHandler.Get("BRIRENEX_TRANS_REQ", "", "", "otreq", CredentialToken.Role);
            // ID is added first so each result row can always be tied back to its request,
            // whatever the layout lists.
            var fields = new List<string> { "ID" };
            foreach (DataRow row in layout.Rows)
            {
                var fieldName = row["FIELD_NAME"].ToTrim();
                // Layout entries whose name starts with "$" are skipped, so they never reach the
                // column list.
                if (!fieldName.StartsWith("$"))
                {
                    fields.Add(fieldName);
                }
            }
            string roleQueryExpression;

            var parameter = new OtReqParam
            {
                Emp = GetEmpItem(itm),
                Base =
                {
                    EmpNo = CredentialToken.UserId,
                    Module = "TimeSheet",
                    FlowType = "otreq"
                },
                CustomField = { OtReqSheet = fields },
                Field = OtReqParam.Fields.OtReqSheet,
                Query =
                {
                    Id = itm.Id,
                    GreaterEqualDate = itm.StartDate,
                    LesserEqualDate = itm.EndDate,
                    WorkGroup = itm.WorkGroup,
                    Shift = itm.Shift,
                    Status = itm.Status
                }
            };
            // With no employee filter, only the date, group, shift, status and role constraints
            // narrow the query, and OrderBy keeps its default.
            if (!string.IsNullOrEmpty(itm.Employees))
            {
                // A comma-separated list becomes an IN filter sorted by date then employee; a
                // single number becomes an equality filter sorted by employee then date. For
                // example, "A01,A02" gives InEmpNo [A01, A02] with Date_EmpNo, while "A01" gives
                // EmpNo A01 with EmpNo_Date.
                if (itm.Employees.Split(',').Length > 1)
                {
                    parameter.Query.InEmpNo = new List<string>(itm.Employees.Split(','));
                    parameter.OrderBy = OtReqParam.OrderBys.Date_EmpNo;
                }
                else
                {
                    parameter.Query.EmpNo = itm.Employees;
                    parameter.OrderBy = OtReqParam.OrderBys.EmpNo_Date;
                }

            }
            // The time-sheet role settings may define an extra query for this role and flow; an
            // empty result means no extra restriction is applied.
            roleQueryExpression = TimeSheetToken.Role.GetRoleQueryCode(CredentialToken.Role, "otreq");
            if (!string.IsNullOrEmpty(roleQueryExpression))
            {
                var queryManager = new QueryManager(CredentialToken);
                // The expression is turned into a sub-query by QueryManager, with "E" passed as
                // the second argument.
                parameter.Base.SubQuery = queryManager.GetExpression(roleQueryExpression, "E");
            }
            return parameter;
        }

        #endregion

        #region Get

        /// <summary>
        /// Returns one request row built by GetEntities, so the result carries its shift details
        /// and initialised flow; returns null when nothing matches.
        /// </summary>
        public OtReqEntity GetEntity(QueryItem itm)
        {
            var query = itm;
            var entities = GetEntities(query);
            IEnumerable<OtReqEntity> enumerable;
            // A positive Id selects by id; otherwise the match is by shift code and work group,
            // and the first match in date and name order wins.
            if ((itm.Id.HasValue) && (itm.Id.Value > 0))
            {
                enumerable = entities.Where(x => x.Id == itm.Id);
            }
            else
            {
                enumerable = entities.Where(x => x.Shift.Shift == itm.Shift && x.WorkGroup == itm.WorkGroup);
            }
            return (!enumerable.Any()) ? null : enumerable.First();
        }

        /// <summary>
        /// Produces one row per qualifying calendar day for the requested employees and dates. Days
        /// whose resolved shift has OT_REQ set return the stored request when one exists, or a new
        /// placeholder entity when none does. The result is sorted by date and employee name, then
        /// optionally paged.
        /// </summary>
        public IEnumerable<OtReqEntity> GetEntities(QueryItem itm, int? pageSize = null, int? startIndex = null)
        {
            // The cache supplies employee names for every row built below.
            var empCache = new EmpCache(CredentialToken);
            var employees = itm.Employees.Split(',').ToList();
            var startDate = itm.StartDate;
            var endDate = itm.EndDate;
            var dates = itm.Dates;
            var status = itm.Status;

            // When an Id is given, the stored requests are fetched by id alone and the employee,
            // date and status filters are ignored.
            var paramOtReq = new OtReqParam();
            if (itm.Id != null)
            {
                paramOtReq.Query.Id = itm.Id;
            }
            else
            {
                paramOtReq.Query.InEmpNo = employees;
                paramOtReq.Query.GreaterEqualDate = startDate;
                paramOtReq.Query.LesserEqualDate = endDate;
                paramOtReq.Query.InDate = dates;
                paramOtReq.Query.Status = status;
            }

            // These stored requests are matched against calendar days in the loop below; any
            // calendar day without one becomes a placeholder.
            var ents = new OtReqHandler(CredentialToken).GetEntities(paramOtReq);
            // For an id lookup, the calendar range is narrowed to that request's employee and
            // single date, so only that day is walked.
            if (itm.Id != null)
            {
                employees = new List<string> { ents.ElementAt(0).EmpNo };
                startDate = ents.ElementAt(0).Date;
                endDate = ents.ElementAt(0).Date;
            }

            // The roster calendar supplies one row per employee and day; those rows drive the main
            // loop, in employee and date order.
            var timesheetParam = new CalendarParam
            {
                Query = { GreaterEqualDate = startDate, LesserEqualDate = endDate, InDate = dates, InEmpNo = employees },
                OrderBy = CalendarParam.OrderBys.EmpNo_Date,
            };
            var timesheet = new CalendarHandler(CredentialToken).Get(timesheetParam);
            // The state stays empty unless public-holiday lookup by state is switched on.
            var state = string.Empty;
            // With PhState "1", holidays are looked up by the state held in the first employment
            // row returned; a missing or empty state becomes "_Blank".
            if (TimeSheetToken.PhState == "1")
            {
                var param = new EmploymentParam
                {
                    Field = EmploymentParam.Fields.Data,
                    Query =
                    {             
                        InEmpNo = employees,
                    }
                };
                var emp = ((Lorrerex.Shared.Handlers.BaseHandler)new Lorrerex.Solution.TimeSheet.Handlers.BaseHandler(CredentialToken)).Get<EmploymentEntity>(param, null);
                if (emp.Rows.Count > 0)
                {
                    state = emp.Rows[0]["State"].ToString();
                }
                if (string.IsNullOrEmpty(state))
                {
                    state = "_Blank";
                }
            }
            // Only the years of the range are passed to the holiday lookup; an open start or end
            // date gives an empty year string.
            var year1 = startDate.HasValue ? startDate.ToDateTime().Year.ToString(CultureInfo.InvariantCulture) : string.Empty;
            var year2 = endDate.HasValue ? endDate.ToDateTime().Year.ToString(CultureInfo.InvariantCulture) : string.Empty;

            var phTable = new PhHandler(CredentialToken).Get(year1, year2, dates, state);
            var oTs = new DataTable();

            // The approval flow for all the listed employees in this module's "otreq" flow is
            // loaded once; each placeholder initialises its flow from this table.
            var apprParam = new ApprovalParam
            {
                Query =
                {
                    InEmpNo = employees,
                    Module = CredentialToken.Module,
                    Flow = "otreq",
                    StandIn = -1,
                },
                OrderBy = ApprovalParam.OrderBys.EmpNo_Asc,
            };
            oTs = new ApprovalHandler(CredentialToken).Get(apprParam);

            // The whole shift table is loaded once and filtered in memory by FilterShift for each
            // calendar row.
            var listOfShifts = Get<ShiftEntity>(new ShiftParam(), null);

            var otReqList = new List<OtReqEntity>();

            foreach (DataRow row in timesheet.Rows)
            {
                var date = row["DATE"].ToDateTime();
                var empNo = row["EMP_NO"].ToTrim();
                var shiftCode = row["SHIFT"].ToTrim();
                var workGroup = row["GROUP_CODE"].ToTrim();
                // When the status filter names a concrete state, a day without a stored request is
                // skipped, so no placeholders appear. Any other status value keeps every day.
                if (status == "Pending" || status == "Approved" || status == "Rejected")
                {
                    if (!ents.Where(r => r.Date == date && r.EmpNo == empNo).OrderBy(r => r.Date).ToList().Any())
                        continue;
                }

                // The holiday table is passed in so holiday shifts can replace the rostered shift
                // on holiday dates.
                var shift = GetShift(workGroup, shiftCode, date, listOfShifts, phTable);
                if (shift != null && shift.Rows.Count > 0)
                {
                    // Only shifts flagged OT_REQ produce rows; other days are dropped entirely.
                    if ((shift.Rows[0]["OT_REQ"]).ToBoolean())
                    {
                        // A split shift lists its part-shift codes in SPLIT_SHIFT, separated by
                        // commas. Each part is resolved and matched on its own, so one day can
                        // yield several rows. For example, "S1,S2" gives up to two rows for the
                        // same employee and date.
                        if (!string.IsNullOrEmpty((shift.Rows[0]["SPLIT_SHIFT"]).ToTrim()))
                        {
                            var splitshifts = ((shift.Rows[0]["SPLIT_SHIFT"]).ToTrim()).Split(',');
                            for (int i = 0; i < splitshifts.Length; i++)
                            {
                                var splitshift = splitshifts[i];
                                // The shift variable is overwritten with the part's own
                                // definition, so the ShiftItem below describes the part, not the
                                // parent shift.
                                shift = GetShift(workGroup, splitshift, date, listOfShifts, phTable);
                                if (shift != null)
                                {
                                    // Stored requests for a split part must also match the work
                                    // group and the part's shift code, not just the employee and
                                    // date.
                                    var empReqs = ents.Where(r => r.Date == date && r.EmpNo == empNo && r.WorkGroup == workGroup && r.ShiftCode == splitshift).OrderBy(r => r.Date).ToList();
                                    if (empReqs.Any())
                                    {
                                        // When several requests match, only the first is returned.
                                        var item = empReqs.First();
                                        item.EmpName = empCache.LookUp(empNo);
                                        item.Shift = new ShiftItem
                                        {
                                            Shift = shift.Rows[0]["SHIFT"].ToTrim(),
                                            WorkGroup = shift.Rows[0]["WORKGROUP"].ToTrim(),
                                            TimeIn = shift.Rows[0]["TIMEIN"].ToTimeNull(),
                                            TimeOut = shift.Rows[0]["TIMEOUT"].ToTimeNull(),
                                            Day2Breakline = shift.Rows[0]["DAY2_BT"].ToTimeNull(),
                                            OtStartTime = shift.Rows[0]["OT_START_TIME"].ToTimeNull(),
                                        };
                                        // A stored request initialises its flow from itself;
                                        // placeholders below use the shared approval table
                                        // instead.
                                        item.Flow.InitFlow(empReqs.First(), empCache);
                                        otReqList.Add(item);
                                    }
                                    else
                                    {
                                        // The placeholder has no Id, so passing it to Apply goes
                                        // through the handler's UpdateOrInsert.
                                        var ph = new OtReqEntity
                                        {
                                            Date = date,
                                            EmpNo = empNo,
                                            EmpName = empCache.LookUp(empNo),
                                            ShiftCode = shift.Rows[0]["SHIFT"].ToTrim(),
                                            WorkGroup = workGroup,
                                            Shift = new ShiftItem
                                            {
                                                Shift = shift.Rows[0]["SHIFT"].ToTrim(),
                                                WorkGroup = shift.Rows[0]["WORKGROUP"].ToTrim(),
                                                TimeIn = shift.Rows[0]["TIMEIN"].ToTimeNull(),
                                                TimeOut = shift.Rows[0]["TIMEOUT"].ToTimeNull(),
                                                Day2Breakline = shift.Rows[0]["DAY2_BT"].ToTimeNull(),
                                                OtStartTime = shift.Rows[0]["OT_START_TIME"].ToTimeNull(),
                                            },
                                            Flow = new OtReqFlowItem()
                                        };
                                        ph.Flow.InitFlow(oTs, empCache);
                                        otReqList.Add(ph);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // For a non-split shift, any stored request on that employee and date
                            // matches, whatever shift code it was saved under.
                            var empReqs = ents.Where(r => r.Date == date && r.EmpNo == empNo).OrderBy(r => r.Date).ToList();
                            if (empReqs.Any())
                            {
                                var item = empReqs.First();
                                // A "!" prefix on the displayed shift marks a stored request whose
                                // shift code differs from today's resolved shift. For example, a
                                // request saved under "D1" on a day now rostered "N1" shows "!N1".
                                var label = item.ShiftCode == shift.Rows[0]["SHIFT"].ToTrim() ? string.Empty : "!";
                                item.EmpName = empCache.LookUp((empReqs.First()).EmpNo);
                                item.Shift = new ShiftItem
                                {
                                    Shift = label + shift.Rows[0]["SHIFT"].ToTrim(),
                                    WorkGroup = shift.Rows[0]["WORKGROUP"].ToTrim(),
                                    TimeIn = shift.Rows[0]["TIMEIN"].ToTimeNull(),
                                    TimeOut = shift.Rows[0]["TIMEOUT"].ToTimeNull(),
                                    Day2Breakline = shift.Rows[0]["DAY2_BT"].ToTimeNull(),
                                    OtStartTime = shift.Rows[0]["OT_START_TIME"].ToTimeNull(),
                                };
                                item.Flow.InitFlow(item, empCache);
                                otReqList.Add(item);
                            }
                            else
                            {
                                // The placeholder takes its work group from the shift row, unlike
                                // the split branch, which uses the calendar's group code.
                                var ph = new OtReqEntity
                                {
                                    Date = date,
                                    EmpNo = empNo,
                                    EmpName = empCache.LookUp(empNo),
                                    ShiftCode = shift.Rows[0]["SHIFT"].ToTrim(),
                                    WorkGroup = shift.Rows[0]["WORKGROUP"].ToTrim(),
                                    Shift = new ShiftItem
                                    {
                                        Shift = shift.Rows[0]["SHIFT"].ToTrim(),
                                        WorkGroup = shift.Rows[0]["WORKGROUP"].ToTrim(),
                                        TimeIn = shift.Rows[0]["TIMEIN"].ToTimeNull(),
                                        TimeOut = shift.Rows[0]["TIMEOUT"].ToTimeNull(),
                                        Day2Breakline = shift.Rows[0]["DAY2_BT"].ToTimeNull(),
                                        OtStartTime = shift.Rows[0]["OT_START_TIME"].ToTimeNull(),
                                    },
                                    Flow = new OtReqFlowItem()
                                };
                                ph.Flow.InitFlow(oTs, empCache);
                                otReqList.Add(ph);
                            }
                        }
                    }
                }
            }

            // Rows with the same date are ordered by employee name, not by employee number.
            var filteredList = otReqList.OrderBy(r => r.Date).ThenBy(r => r.EmpName);
            // startIndex is 1-based. For example, startIndex 11 with pageSize 10 skips 10 rows and
            // returns rows 11 to 20. Paging applies only when both values are given.
            return startIndex == null || pageSize == null ? filteredList : filteredList.Skip(startIndex.ToInt() - 1).Take(pageSize.ToInt());
        }

        public DataTable Get(OtReqParam param)
        {
            return new OtReqHandler(CredentialToken).Get(param);
        }

        /// <summary>
        /// Copies the approved overtime window of one employee, date and shift onto a time-sheet
        /// entity, so the time-sheet calculation uses the requested hours and times.
        /// </summary>
        public void Get(TimeSheetEntity timesheet)
        {
            var param = new OtReqParam
            {
                Query = {
                    EmpNo = timesheet.EmpNo,
                    GreaterEqualDate = timesheet.Date.Value,
                    LesserEqualDate = timesheet.Date.Value,
                    Shift = timesheet.Shift,
                }
            };
            var otReq = new OtReqHandler(CredentialToken).GetEntity(param);
            // A request that exists resets all four requisite fields first, so a pending or
            // rejected request clears values left over from an earlier approval.
            if (otReq.Id != null)
            {
                timesheet.RequisiteHrs = 0;
                timesheet.RequisiteHrsForTimeIn = 0;
                timesheet.RequisiteTimeIn = null;
                timesheet.RequisiteTimeOut = null;
                // Any status starting with "Approved" counts, so the request's hours and times are
                // copied only once it is approved.
                if (otReq.Status.StartsWith("Approved"))
                {
                    timesheet.RequisiteHrs = otReq.ReqHrs;
                    timesheet.RequisiteHrsForTimeIn = otReq.ReqTiHrs;
                    timesheet.RequisiteTimeIn = otReq.TimeIn;
                    timesheet.RequisiteTimeOut = otReq.TimeOut;
                }
            }
        }

        /// <summary>
        /// Returns the shift definition that applies to one work group, shift code and date. On a
        /// date found in the holiday table it prefers a holiday shift, then falls back to the
        /// rostered shift. The result is a DataTable copy of the matching rows, possibly empty.
        /// </summary>
        public DataTable GetShift(string workGroup, string shiftCode, DateTime? date, DataTable shift, DataTable ph = null)
        {
            DataView shiftView = null;
            // A date counts as a holiday only if a holiday row's DATE equals it exactly, time part
            // included.
            if (ph != null && ph.AsEnumerable().Any(row => row.Field<DateTime>("DATE") == date))
            {
                // The first holiday choice is a shift named "PH@" plus the rostered code. For
                // example, "D1" is looked up as "PH@D1".
                var phShiftCode = "PH@" + shiftCode;
                var dvShift = FilterShift(workGroup, phShiftCode, date, shift);
                if (dvShift.Count == 0)
                {
                    // Without a "PH@" shift, the rostered shift's PH_SHIFT column may name its
                    // holiday replacement.
                    dvShift = FilterShift(workGroup, shiftCode, date, shift);
                    if (dvShift.Count > 0)
                    {
                        phShiftCode = dvShift.ToTable().Rows[0]["PH_SHIFT"].ToTrim();
                        // The view is emptied here so that, if PH_SHIFT is blank, no holiday shift
                        // is found and the count below stays zero.
                        dvShift.RowFilter = "1=0";
                    }

                    if (!string.IsNullOrEmpty(phShiftCode))
                    {
                        dvShift = FilterShift(workGroup, phShiftCode, date, shift);
                    }
                }
                // With AutoPh "1", a plain "PH" shift is the last holiday fallback.
                if (dvShift.Count == 0 && TimeSheetToken.AutoPh == "1")
                {
                    phShiftCode = "PH";
                    dvShift = FilterShift(workGroup, phShiftCode, date, shift);
                }

                if (dvShift.Count > 0)
                {
                    shiftView = dvShift;
                }
            }
            // Non-holiday dates, and holiday dates with no holiday shift found, use the rostered
            // shift.
            if ((shiftView == null) || (shiftView.Count == 0))
            {
                shiftView = FilterShift(workGroup, shiftCode, date, shift);
            }
            return shiftView.ToTable();
        }

        /// <summary>
        /// Sends the approval to the HR or supervisor path by the current role; any other role
        /// changes nothing and returns 0.
        /// </summary>
        public int Approve(OtReqEntity ent)
        {
            switch (CredentialToken.Role)
            {
                case "hr":
                    return ApproveByHr(ent);
                case "sup":
                    return ApproveBySup(ent);
                default: return 0;
            }
        }

        #endregion

        #region Reject

        /// <summary>
        /// Sends the rejection to the HR or supervisor path by the current role; any other role
        /// changes nothing and returns 0.
        /// </summary>
        public int Reject(OtReqEntity ent, string remark)
        {
            switch (CredentialToken.Role)
            {
                case "hr":
                    return RejectByHr(ent, remark);
                case "sup":
                    return RejectBySup(ent, remark);
                default: return 0;
            }
        }

        #endregion

        #region Apply

        /// <summary>
        /// Saves a request, marking it Pending when it is still short of its last approval level
        /// and not yet approved. The submitter and submit time are stamped only on the first
        /// submission, so resubmitting keeps the original stamp. A request that is already at its
        /// final level or approved is saved with its status unchanged.
        /// </summary>
        public int Apply(OtReqEntity ent)
        {
            var currentLevel = ent.Flow.CurrentLevel;
            var totalLevels = ent.Flow.TotalLevels;

            if (currentLevel < totalLevels && !ent.IsApproved)
            {
                if (!ent.IsSubmitted)
                {
                    ent.SubmittedDate = DateTime.Now;
                    ent.SubmittedBy = CredentialToken.UserId;
                }
                ent.Status = "Pending";
            }
            return new OtReqHandler(CredentialToken).UpdateOrInsert(ent);
        }

        #endregion

        #region ApproveBySup

        /// <summary>
        /// Advances a submitted request by one level when the current user is its next approver.
        /// Returns 0 without saving for unsubmitted requests or for any other user; otherwise it
        /// returns the handler's UpdateStatus result.
        /// </summary>
        public int ApproveBySup(OtReqEntity ent)
        {
            var result = 0;
            if (!ent.IsSubmitted)
            {
                return 0;
            }

            if ((ent.Flow.IsNextApprover(CredentialToken.UserId)))
            {
                // The level moves up by one, and reaching the total marks the request approved.
                // For example, with two levels: from level 0 it goes to 1 and stays Pending; from
                // level 1 it goes to 2 and becomes Approved.
                if ((ent.Flow.TotalLevels > ent.Flow.CurrentLevel))
                {
                    ent.Level = ent.Flow.CurrentLevel + 1;
                    ent.Status = ent.Level == ent.Flow.TotalLevels ? "Approved" : "Pending";
                }
                else
                {
                    // A request already at or past its last level is simply marked Approved, and
                    // its level is left as it is.
                    ent.Status = "Approved";
                }
                // ApprovedBy and ApprovedDate record the latest approver, including on
                // intermediate levels.
                ent.ApprovedBy = CredentialToken.UserId;
                ent.ApprovedDate = DateTime.Now;
                result = new OtReqHandler(CredentialToken).UpdateStatus(ent);
            }
            return result;
        }

        #endregion

        #region RejectBySup

        /// <summary>
        /// Rejects a submitted request when the current user is either its next or its current
        /// approver. The level goes back to 0, and the remark is stored by the RejectRemark
        /// setting. Returns 0 without saving otherwise.
        /// </summary>
        public int RejectBySup(OtReqEntity ent, string remark)
        {
            var result = 0;
            if (!ent.IsSubmitted)
            {
                return 0;
            }

            if (ent.Flow.IsNextApprover(CredentialToken.UserId) || ent.Flow.IsCurrentApprover(CredentialToken.UserId))
            {
                if (ent.Flow.CurrentLevel > 0)
                {
                    ent.Level = 0;
                }
                ent.Status = "Rejected";
                // With RejectRemark "2", remarks build up on new lines. For example, "too long"
                // then "no budget" becomes "too long", a newline, then "no budget". Any other
                // setting overwrites the earlier remark.
                if (TimeSheetToken.RejectRemark == "2")
                {
                    ent.SupRemark = string.IsNullOrEmpty(ent.SupRemark)
                        ? remark
                        : string.Format("{0}{1}{2}", ent.SupRemark, Environment.NewLine, remark);
                }
                else
                {
                    ent.SupRemark = remark;
                }
                result = new OtReqHandler(CredentialToken).UpdateStatus(ent);
            }
            return result;
        }

        #endregion

        #region ApproveByHr

        /// <summary>
        /// Approves any saved request outright, jumping straight to the final level with no
        /// approver check and no submission check. Only a missing or non-positive Id returns 0.
        /// </summary>
        public int ApproveByHr(OtReqEntity ent)
        {
            if ((ent.Id == null) || (ent.Id <= 0))
            {
                return 0;
            }
            ent.Level = ent.Flow.TotalLevels;
            ent.Status = String.Format("{0}", "Approved");
            ent.ApprovedBy = CredentialToken.UserId;
            ent.ApprovedDate = DateTime.Now;
            return new OtReqHandler(CredentialToken).UpdateStatus(ent);
        }

        #endregion

        #region RejectByHr

        /// <summary>
        /// Rejects any submitted request with no approver check, resetting the level to 0. Remarks
        /// are handled as in RejectBySup.
        /// </summary>
        public int RejectByHr(OtReqEntity ent, string remark)
        {
            if (!ent.IsSubmitted)
            {
                return 0;
            }
            ent.Level = 0;
            ent.Status = "Rejected";
            if (TimeSheetToken.RejectRemark == "2")
            {
                ent.SupRemark = string.IsNullOrEmpty(ent.SupRemark)
                        ? remark
                        : string.Format("{0}{1}{2}", ent.SupRemark, Environment.NewLine, remark);
            }
            else
            {
                ent.SupRemark = remark;
            }
            return new OtReqHandler(CredentialToken).UpdateStatus(ent);
        }

        #endregion

        #region Notify

        /// <summary>
        /// Reads a mail template and returns its subject and body. The subject is the first
        /// non-blank line. All later lines are trimmed and joined with no separator, so line breaks
        /// inside the template are lost.
        /// </summary>
        public Tuple<string, string> GetEmail(string fileName)
        {
            // Templates are found relative to the parent of the folder holding the executing
            // assembly's code base, under TimeSheet\Template\Mail. UnescapeDataString turns
            // escaped characters in that path, such as %20, back into plain characters.
            var dir = new UriBuilder(Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase));
            var templatePath = string.Format("{0}\\TimeSheet\\Template\\Mail\\", Directory.GetParent(Uri.UnescapeDataString(dir.Path))) + fileName;

            using (var file = System.IO.File.OpenText(templatePath))
            {
                var body = string.Empty;
                var subject = string.Empty;
                string line;
                while ((line = file.ReadLine()) != null)
                {
                    // A blank line before the subject trims to empty, so the next line is tried as
                    // the subject instead.
                    if (string.IsNullOrEmpty(subject))
                    {
                        subject = line.Trim();
                        continue;
                    }
                    body += line.Trim();
                }
                return Tuple.Create(subject, body);
            }
        }

        /// <summary>
        /// Mails the approvers a cancelled request had reached, plus the employee when the request
        /// was already approved. It returns false with the mail manager's message on the first
        /// failed send, and true otherwise. Requests still at level 0 get no mail.
        /// </summary>
        public Tuple<bool, string> NotifyCancel(string[] ids)
        {
            var returnValue = false;
            if (ids == null || ids.Length == 0)
            {
                return Tuple.Create(returnValue, string.Empty);
            }

            // Each id is reloaded through GetEntity, so the mail shows the stored status, flow and
            // shift. An id that matches nothing yields a null entry.
            var ents = ids.Select(id => GetEntity(new QueryItem { Id = id.ToInt() })).ToList();

            if (ents.Count <= 0)
            {
                return Tuple.Create(returnValue, string.Empty);
            }

            var mm = new MailManager(CredentialToken);
            var empHandler = new TimeSheet.Handlers.EmpHandler(CredentialToken);

            foreach (var item in ents)
            {

                var list = new List<string>();
                var emailList = new List<string>();

                var levels = item.Level.ToInt();


                // Level 0 means no approver has acted yet, so there is no one to tell.
                if (item.Level.ToInt() != 0)
                {
                    if (item.IsApproved)
                    {
                        list.Add(item.EmpNo);
                    }

                    // A request that is not yet approved also notifies the approver at the next
                    // level, who already has it pending. For example, level 1 pending mails the
                    // approvers at levels 2 and 1.
                    if (!item.IsApproved)
                    {
                        levels++;
                    }

                    // Approvers are collected from the highest level down, and the list check
                    // skips duplicates, such as one person holding two levels.
                    for (var i = levels; i > 0; i--)
                    {
                        var empNo = item.Flow.GetApproverByLevel(i).EmpNo;
                        if (!list.Contains(empNo))
                        {
                            list.Add(empNo);
                        }
                    }

                    var param = new TimeSheet.Params.EmpParam
                    {
                        Query = { InEmpNo = list },
                        Field = EmpParam.Fields.Base,
                    };
                    var emps = empHandler.GetEntities(param);
                    emailList.AddRange(emps.Select(emp => emp.EmailAddress));

                    // Non-final statuses show the level awaiting action. For example, Pending at
                    // level 1 shows "Pending (2)".
                    var status1 = item.Status.ToTrim() == "Approved" ? item.Status.ToTrim() : string.Format("{0} ({1})", item.Status.ToTrim(), item.Level.ToInt() + 1);
                    var bodyData = "<table border='1' cellspacing='0' cellpadding='0'>";
                    bodyData += @"<tr>
                              <th>Status</th>
                              <th>Emp Name</th>
                              <th>Date</th>
                              <th>Shift In</th>
                              <th>Shift Out</th>
                              <th>Req TimeIn</th>
                              <th>Req TimeOut</th>
                              <th>Early In OT</th>
                              <th>Overtime</th>
                          </tr>";
                    bodyData += @"<tr>
                              <td>" + status1 + @"</td>
                              <td>" + item.EmpName + @"</td>
                              <td>" + string.Format("{0:dd/MM/yyyy}", item.Date) + @"</td>
                              <td>" + string.Format("{0:hh\\:mm}", item.Shift.TimeIn) + @"</td>
                              <td>" + string.Format("{0:hh\\:mm}", item.Shift.TimeOut) + @"</td>
                              <td>" + string.Format("{0:hh\\:mm}", item.TimeIn) + @"</td>
                              <td>" + string.Format("{0:hh\\:mm}", item.TimeOut) + @"</td>
                              <td>" + item.ReqTiHrs.ToTrim() + @"</td>
                              <td>" + item.ReqHrs.ToTrim() + @"</td>
                          </tr>";
                    bodyData += @"</table>";
                    // The template's <#LOG_USER_NAME> and <#DATA> markers are replaced with the
                    // acting user's name and the table.
                    var email = GetEmail("OtReqCancel.html");
                    var subject = email.Item1;
                    var body = email.Item2;
                    body = body.Replace("<#LOG_USER_NAME>", CredentialToken.EmpName);
                    body = body.Replace("<#DATA>", bodyData);

                    var mailItem = new MailItem
                    {
                        Subject = subject,
                        Body = body,
                        From = TimeSheetToken.OtReqMailSender,
                        To = string.Join(";", emailList),
                        EmpNo = item.EmpNo,
                        LoginId = CredentialToken.UserId,
                        Location = "otreq",
                        Action = "OtReqCancel",
                    };

                    if (!mm.Send(mailItem))
                    {
                        return Tuple.Create(returnValue, mm.Message);
                    }
                }
            }

            return Tuple.Create(true, string.Empty);
        }

        /// <summary>
        /// Sends two kinds of mail. Each next approver of unapproved requests gets one list of the
        /// requests waiting for them. Each employee with approved requests gets the approved list,
        /// with the submitter copied. The first failed send stops the method and returns false with
        /// the mail manager's message.
        /// </summary>
        public Tuple<bool, string> NotifyApprove(string[] ids)
        {
            var returnValue = false;
            if (ids == null || ids.Length == 0)
            {
                return Tuple.Create(returnValue, string.Empty);
            }

            var ents = ids.Select(id => GetEntity(new QueryItem { Id = id.ToInt() })).ToList();

            if (ents.Count <= 0)
            {
                return Tuple.Create(returnValue, string.Empty);
            }

            var mm = new MailManager(CredentialToken);
            var empHandler = new TimeSheet.Handlers.EmpHandler(CredentialToken);

            // Distinct pairs of employee and next approver can repeat an approver across
            // employees, so the emps list below keeps a single mail per approver.
            var lists = ents
                .Where(x => !x.IsApproved)
                .Select(x => new
                {
                    x.EmpNo,
                    SupNo = x.Flow.GetNextApprover().EmpNo
                })
                .Distinct();

            var emps = new List<string>();
            foreach (var item in lists)
            {
                if (!emps.Contains(item.SupNo))
                {
                    emps.Add(item.SupNo);

                    var param = new TimeSheet.Params.EmpParam
                    {
                        Query = { EmpNo = item.SupNo },
                        Field = EmpParam.Fields.Base,
                    };
                    var emp = empHandler.GetEntity(param);

                    // The table gathers every unapproved request whose next approver is this
                    // supervisor, across all employees, so one supervisor gets one combined mail.
                    var bodyData =
                        ents.Where(x => x.Flow.GetNextApprover().EmpNo == item.SupNo && !x.IsApproved)
                            .Aggregate("<table border='1'  cellspacing='0' cellpadding='0'>" +
                                    @"<tr>
                                    <th>Status</th>
                                    <th>Emp Name</th>
                                    <th>Date</th>
                                    <th>Shift In</th>
                                    <th>Shift Out</th>
                                    <th>Req TimeIn</th>
                                    <th>Req TimeOut</th>
                                    <th>Early In OT</th>
                                    <th>Overtime</th>
                                 </tr>",
                            (current, e) => current + ("<tr>" +
                                    @"<td>" + string.Format("{0} ({1})", e.Status.ToTrim(), e.Level.ToInt() + 1) + @"</td>" +
                                    @"<td>" + e.EmpName + @"</td>
                                    <td>" + string.Format("{0:dd/MM/yyyy}", e.Date) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", e.Shift.TimeIn) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", e.Shift.TimeOut) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", e.TimeIn) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", e.TimeOut) + @"</td>
                                    <td>" + e.ReqTiHrs.ToTrim() + @"</td>
                                    <td>" + e.ReqHrs.ToTrim() + @"</td>
                                </tr>")) + " </table>";

                    var email = GetEmail("OtReqPending.html");
                    var subject = email.Item1;
                    var body = email.Item2;
                    body = body.Replace("<#EMP_NAME>", emp.EmpName.Trim());
                    body = body.Replace("<#LOG_USER_NAME>", CredentialToken.EmpName);
                    body = body.Replace("<#DATA>", bodyData);
                    var mailItem = new MailItem
                    {
                        Subject = subject,
                        Body = body,
                        From = TimeSheetToken.OtReqMailSender,
                        To = emp.EmailAddress.Trim(),
                        EmpNo = item.EmpNo,
                        LoginId = CredentialToken.UserId,
                        Location = "otreq",
                        Action = "OtReqPending"
                    };
                    if (!mm.Send(mailItem))
                    {
                        return Tuple.Create(returnValue, mm.Message);
                    }
                }
            }

            // Distinct pairs of employee and submitter: an employee whose approved rows have
            // different submitters appears in more than one pair, and each mail lists all of that
            // employee's approved rows.
            var items = ents
                .Where(x => x.IsApproved)
                .Select(x => new
                {
                    x.EmpNo,
                    x.SubmittedBy
                })
                .Distinct();
            foreach (var item in items)
            {

                var param = new TimeSheet.Params.EmpParam
                {
                    Query = { EmpNo = item.EmpNo },
                    Field = EmpParam.Fields.Base,
                };
                var emp = empHandler.GetEntity(param);
                param = new TimeSheet.Params.EmpParam
                {
                    Query = { EmpNo = item.SubmittedBy },
                    Field = EmpParam.Fields.Base,
                };
                // When no submitter is recorded, no lookup is made and the Cc stays empty.
                var subby = !string.IsNullOrEmpty(item.SubmittedBy) ? empHandler.GetEntity(param) : null;
                var bodyData =
                    ents.Where(x => x.EmpNo == item.EmpNo && x.IsApproved)
                        .Aggregate("<table border='1'  cellspacing='0' cellpadding='0'>" +
                                @"<tr>
                                    <th>Status</th>
                                    <th>Emp Name</th>
                                    <th>Date</th>
                                    <th>Shift In</th>
                                    <th>Shift Out</th>
                                    <th>Req TimeIn</th>
                                    <th>Req TimeOut</th>
                                    <th>Early In OT</th>
                                    <th>Overtime</th>
                                 </tr>",
                        (current, itm) => current + ("<tr>" +
                                @"<td>" + itm.Status.ToTrim() + @"</td>" +
                                @"<td>" + itm.EmpName + @"</td> 
                                    <td>" + string.Format("{0:dd/MM/yyyy}", itm.Date) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", itm.Shift.TimeIn) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", itm.Shift.TimeOut) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", itm.TimeIn) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", itm.TimeOut) + @"</td>
                                    <td>" + itm.ReqTiHrs.ToTrim() + @"</td>
                                    <td>" + itm.ReqHrs.ToTrim() + @"</td>
                                </tr>")) + " </table>";
                var email = GetEmail("OtReqApprove.html");
                var subject = email.Item1;
                var body = email.Item2;
                body = body.Replace("<#EMP_NAME>", emp.EmpName.Trim());
                body = body.Replace("<#LOG_USER_NAME>", CredentialToken.EmpName);
                body = body.Replace("<#DATA>", bodyData);
                var mailItem = new MailItem
                {
                    Subject = subject,
                    Body = body,
                    From = TimeSheetToken.OtReqMailSender,
                    To = emp.EmailAddress.Trim(),
                    Cc = subby != null ? subby.EmailAddress.Trim() : "",
                    EmpNo = item.EmpNo,
                    LoginId = CredentialToken.UserId,
                    Location = "otreq",
                    Action = "OtReqApprove"
                };
                if (!mm.Send(mailItem))
                {
                    return Tuple.Create(returnValue, mm.Message);
                }
            }

            return Tuple.Create(true, string.Empty);
        }

        /// <summary>
        /// Mails each employee with rejected requests the rejected rows and the supervisor remarks,
        /// copying the submitter. The first failed send stops the method and returns false with the
        /// mail manager's message.
        /// </summary>
        public Tuple<bool, string> NotifyReject(string[] ids)
        {
            var returnValue = false;
            if ((ids == null) || (ids.Length == 0))
            {
                return Tuple.Create(returnValue, string.Empty);
            }

            var list = ids.Select(id => GetEntity(new QueryItem { Id = id.ToInt() })).ToList();

            if (list.Count <= 0)
            {
                return Tuple.Create(returnValue, string.Empty);
            }

            var mm = new MailManager(CredentialToken);
            var empHandler = new TimeSheet.Handlers.EmpHandler(CredentialToken);

            // Only rows whose IsRejected flag is set are mailed; other ids in the batch are
            // ignored.
            var items = list
                .Where(x => x.IsRejected)
                .Select(x => new { x.EmpNo, x.SubmittedBy })
                .Distinct();

            foreach (var item in items)
            {
                var param = new TimeSheet.Params.EmpParam
                {
                    Query = { EmpNo = item.EmpNo },
                    Field = EmpParam.Fields.Base,
                };
                var emp = empHandler.GetEntity(param);
                param = new TimeSheet.Params.EmpParam
                {
                    Query = { EmpNo = item.SubmittedBy },
                    Field = EmpParam.Fields.Base,
                };
                var subby = empHandler.GetEntity(param);
                var bodyData = list
                    .Where(x => x.EmpNo == item.EmpNo && x.IsRejected)
                    .Aggregate("<table border='1'  cellspacing='0' cellpadding='0'>" +
                        @"<tr>
                            <th>Status</th>
                            <th>Emp Name</th>
                            <th>Date</th>
                            <th>Shift In</th>
                            <th>Shift Out</th>
                            <th>Req TimeIn</th>
                            <th>Req TimeOut</th>
                            <th>Early In OT</th>
                            <th>Overtime</th>
                            <th>Supervisor Remark</th>
                         </tr>",
                    (current, itm) => current + ("<tr>" +
                            @"<td>" + itm.Status.ToTrim() + @"</td>" +
                            @"<td>" + itm.EmpName + @"</td> 
                                    <td>" + string.Format("{0:dd/MM/yyyy}", itm.Date) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", itm.Shift.TimeIn) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", itm.Shift.TimeOut) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", itm.TimeIn) + @"</td>
                                    <td>" + string.Format("{0:hh\\:mm}", itm.TimeOut) + @"</td>
                                    <td>" + itm.ReqTiHrs.ToTrim() + @"</td>
                                    <td>" + itm.ReqHrs.ToTrim() + @"</td>
                                    <td>" + itm.SupRemark.ToTrim() + @"</td>
                                </tr>")) + " </table>";
                var email = GetEmail("OtReqReject.html");
                var subject = email.Item1;
                var body = email.Item2;
                body = body.Replace("<#EMP_NAME>", emp.EmpName.Trim());
                body = body.Replace("<#LOG_USER_NAME>", CredentialToken.EmpName);
                body = body.Replace("<#DATA>", bodyData);
                var mailItem = new MailItem
                {
                    Subject = subject,
                    Body = body,
                    From = TimeSheetToken.OtReqMailSender,
                    To = emp.EmailAddress.Trim(),
                    Cc = subby.EmailAddress.Trim(),
                    EmpNo = item.EmpNo,
                    LoginId = CredentialToken.UserId,
                    Location = "otreq",
                    Action = "OtReqReject"
                };
                if (!mm.Send(mailItem))
                {
                    return Tuple.Create(returnValue, mm.Message);
                }
            }

            return Tuple.Create(true, string.Empty);
        }

        #endregion

        #region Function

        /// <summary>
        /// Selects shift rows for a work group, shift code and weekday. If none match, it falls
        /// back to rows with no weekday set. The returned view stays live over the shared shift
        /// table.
        /// </summary>
        public DataView FilterShift(string workGroup, string shiftCode, DateTime? date, DataTable shift)
        {
            // An empty shift code or work group matches both empty and null values in the first
            // filter.
            var filterShift = string.IsNullOrEmpty(shiftCode)
                                        ? "(SHIFT = '' or SHIFT is null)"
                                        : "SHIFT='" + shiftCode + "'";

            var filterGroup = string.IsNullOrEmpty(workGroup)
                                        ? "(WORKGROUP = '' or WORKGROUP is null)"
                                        : "WORKGROUP='" + workGroup + "'";

            // WDAY is compared with the first three letters of the English day name. For example,
            // a date falling on a Wednesday gives "Wed".
            var dv = new DataView(shift)
            {
                RowFilter = string.Format("{0} and {1} and WDAY='{2}'", filterShift, filterGroup, date.ToDateTime().DayOfWeek.ToString().Substring(0, 3))
            };
            if (dv.Count == 0)
            {
                // The fallback compares SHIFT and WORKGROUP by plain equality, so an empty code
                // here matches only empty strings, not nulls.
                dv = new DataView(shift)
                {
                    RowFilter = string.Format("SHIFT='{0}' and WORKGROUP='{1}' and ISNULL(WDAY,'') = ''",
                        shiftCode, workGroup)
                };
            }
            return dv;
        }

        /// <summary>
        /// Appends a summary entity flagged IsSum that holds the totals of each hour column. An
        /// empty list is left unchanged.
        /// </summary>
        public void CreateTotal(List<OtReqEntity> ents)
        {
            if (ents.Any())
            {
                var reqHrs = 0d;
                var reqTiHrs = 0d;
                var breakHrs = 0d;
                var breakTiHrs = 0d;
                var deductedHrs = 0d;

                // Missing hours count as zero. For example, ReqHrs of 2, null and 1.5 total 3.5.
                foreach (var ent in ents)
                {
                    reqHrs += ent.ReqHrs ?? 0;
                    reqTiHrs += ent.ReqTiHrs ?? 0;
                    breakHrs += ent.BreakHrs ?? 0;
                    breakTiHrs += ent.BreakTiHrs ?? 0;
                    deductedHrs += ent.DeductedHrs ?? 0;
                }

                var sum = new OtReqEntity
                {
                    IsSum = true,
                    ReqHrs = reqHrs,
                    ReqTiHrs = reqTiHrs,
                    BreakHrs = breakHrs,
                    BreakTiHrs = breakTiHrs,
                    DeductedHrs = deductedHrs
                };
                // The summary is added at the end of the caller's list, so it appears after the
                // rows it totals.
                ents.Add(sum);
            }
        }

        #endregion
    }
}
