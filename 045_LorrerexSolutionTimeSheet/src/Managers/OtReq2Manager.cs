/*
 * Reads and writes OtReq2 records for the "otreq" flow: it loads them as DataTables or as
 * OtReq2Item lists, computes requested hours, and moves records through insert, routing, status
 * update and notification. Reads build an OtReq2Param or QueryItem and pass it to OtReq2Handler.
 * BatchRetrieve then joins the entities with calendar rows, the ShiftEntity table, public holidays
 * and approval routes, so each item carries its shift and its approvers. Write actions run their
 * steps in a fixed order (Mandatory, Prepare, a Validate call, Insert or Update, Route,
 * UpdateStatus, Notify) and stop at the first ResultItem that is not Ok. Each write method catches
 * exceptions and returns them as a ResultItem with Status -1 instead of throwing, while
 * CredentialToken and TimeSheetToken supply the user, the role and settings such as MailSkip,
 * AutoPh and PhState.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Lorrerex.Misc;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Notify;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.Shared.Params;
using System.Linq;
using Lorrerex.Solution.Shared.Entities;
using RouteManager = Lorrerex.Solution.TimeSheet.Managers.Approval.RouteManager;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    /// <summary>
    /// The class has no fields of its own. Each call builds fresh handlers and managers from the
    /// two tokens held by BaseManager, so calls do not share state across invocations.
    /// </summary>
    public class OtReq2Manager : BaseManager
    {
        /// <summary>
        /// Supplies only CredentialToken to BaseManager. The methods here that read TimeSheetToken,
        /// such as GetLockDate, Notify, GetShift and the "hr" branch of Get, take it from the
        /// overload below.
        /// </summary>
        public OtReq2Manager(CredentialToken credentialToken)
            : base(credentialToken)
        {

        }

        public OtReq2Manager(CredentialToken credentialToken, TimeSheetToken timeSheetToken)
            : base(credentialToken, timeSheetToken)
        {

        }

        /// <summary>
        /// Returns OtReq2 rows as a DataTable. With trans "Approve" the query is limited by role to
        /// the caller's inbox; any other trans limits it to the calendar year given as text. For
        /// example, year "2023" gives 1 Jan 2023 to 31 Dec 2023 inclusive. empNo may be a single
        /// number or a comma list, and for role "hr" the rows are further narrowed to the employees
        /// returned by that role's query code.
        /// </summary>
        public DataTable Get(List<string> customFields, string role, string trans, string year, List<Shared.Items.MapFieldItem> groupings = null, string empNo = null)
        {
            var param = new OtReq2Param
            {
                Field = OtReq2Param.Fields.OtReqSheet,
            };
            if (!string.IsNullOrEmpty(empNo))
            {
                // A comma list such as "E1,E2" becomes an IN filter with two entries.
                param.Query.InEmpNo = empNo.Split(',').ToList();
            }
            param.Field = OtReq2Param.Fields.OtReqSheet;
            param.CustomField.OtReqSheet = customFields;
            DataTable dt;
            if (trans == "Approve")
            {
                // Roles "hr" and "admin" both use the HR inbox. With trans "Approve", any role
                // other than these and "sup" gets no inbox flag and no date range.
                if (role == "hr" || role == "admin")
                    param.Query.IsHrInbox = true;
                else if (role == "sup")
                {
                    param.Query.IsSupInbox = true;
                    // The supervisor inbox sends the signed-in UserId, converted to a string, with
                    // flow "otreq" as the route.
                    param.Route = new Shared.Managers.Approval.RouteItem
                    {
                        EmpNo = Convert.ToString(CredentialToken.UserId),
                        FlowType = "otreq"
                    };
                }
            }
            else
            {
                // year.ToInt() sets both bounds, so the range always spans one full calendar year
                // from 1 January to 31 December.
                DateTime dateStart = new DateTime(year.ToInt(), 1, 1);
                DateTime dateEnd = new DateTime(year.ToInt(), 12, 31);

                param.Query.GreaterEqualDate = dateStart;
                param.Query.LesserEqualDate = dateEnd;
            }

            // An EmpItem is attached when no single employee was chosen, meaning empNo is empty or
            // a comma list. This is also the only case in which groupings are applied below,
            // because that check requires param.Emp.
            if (string.IsNullOrEmpty(empNo) || empNo.Contains(","))
            {
                param.Emp = new Shared.Items.EmpItem();
            }

            // Rows are returned ordered by date, then by employee number.
            param.OrderBy = OtReq2Param.OrderBys.Date_EmpNo;

            if (groupings != null && param.Emp != null)
                param.Emp.MapFieldGrouping = groupings;
            var handler = new OtReq2Handler(CredentialToken);
            dt = handler.Get(param);

            // Only "hr" is post-filtered here, not "admin". After the handler call, rows whose
            // trimmed EMP_NO is not in the employee set of the hr role query code are dropped.
            if (role == "hr")
            {
                string qry = TimeSheetToken.Role.GetRoleQueryCode("hr", "otreq");
                if (!string.IsNullOrEmpty(qry))
                {
                    var param1 = new QueryItem
                    {
                        FlowType = "otreq",
                        QueryCode = qry
                    };

                    var empMgr = new EmpManager(CredentialToken, TimeSheetToken);
                    var emp = empMgr.Get(param1);
                    // The allowed EMP_NO values are trimmed and collected once into an array,
                    // which the row filter below checks for every row of dt.
                    var emps = emp.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
                    var filtered = dt.AsEnumerable().Where(t => emps.Contains(t.Field<string>("EMP_NO").ToTrim()));
                    // CopyToDataTable throws when the sequence is empty. So when no row matches,
                    // the existing table is cleared instead, which keeps its columns and drops its
                    // rows.
                    if (filtered.Any())
                        dt = filtered.CopyToDataTable();
                    else
                        dt.Clear();
                }
            }
            return dt;
        }


        /// <summary>
        /// Builds a QueryItem from the date range, the explicit dates and the status, then hands it
        /// to BatchRetrieve. That call returns the items together with a one-column EMPNO_DATE
        /// table. pageSize and startIndex are forwarded unchanged, and BatchRetrieve applies them
        /// differently for Approve and other modes.
        /// </summary>
        public Tuple<List<OtReq2Item>, DataTable> Get(string trans, string employees, DateTime? startDate, DateTime? endDate, List<DateTime> dates, string status, int? pageSize = null, int? startIndex = null)
        {
            var qparam = new QueryItem
            {
                StartDate = startDate,
                EndDate = endDate,
                Dates = dates,
                Status = status
            };
            if (!string.IsNullOrEmpty(employees))
                qparam.Employees = employees;
            // The role here comes from CredentialToken, not from a parameter as in the DataTable
            // overload. Only a "sup" caller in Approve mode gets a route.
            if (trans == "Approve" && CredentialToken.Role == "sup")
            {
                // This route names the approval table and uses the caller's EmpNo, while the
                // DataTable overload uses UserId.
                qparam.Route = new Shared.Managers.Approval.RouteItem
                {
                    TableName = "BRIRENEX_APPROVAL",
                    EmpNo = CredentialToken.EmpNo,
                    FlowType = "otreq",
                    IsSupInbox = true,
                };
            }
            return BatchRetrieve(trans, qparam, pageSize, startIndex);
        }

        /// <summary>
        /// Fetches entities for a QueryItem. A set Id takes priority, so Employees, dates and
        /// status are ignored whenever Id has a value. Route, Top and StartAt are applied in both
        /// cases, and rows are ordered by date, then employee.
        /// </summary>
        private IEnumerable<OtReq2Entity> GetEntities(QueryItem query, int? pageSize = null, int? startIndex = null)
        {
            var param = new OtReq2Param
            {
                OrderBy = OtReq2Param.OrderBys.Date_EmpNo
            };
            if (query.Id.HasValue)
                param.Query.Id = query.Id;
            else {
                if (!string.IsNullOrEmpty(query.Employees))
                {
                    param.Query.InEmpNo = query.Employees.Split(',').ToList();
                }
                param.Query.GreaterEqualDate = query.StartDate;
                param.Query.LesserEqualDate = query.EndDate;
                param.Query.InDate = query.Dates;
                param.Query.Status = query.Status;
            }
            if (query.Route != null)
                param.Route = query.Route;
            // pageSize maps to Filter.Top and startIndex to Filter.StartAt. BatchRetrieve passes
            // them only in Approve mode, so other modes fetch every matching entity.
            if (pageSize.HasValue)
                param.Filter.Top = pageSize;
            if (startIndex.HasValue)
                param.Filter.StartAt = startIndex;
            var handler = new OtReq2Handler(CredentialToken);
            return handler.GetEntities(param);
        }

        /// <summary>
        /// Loads entities by id strings with an employee item attached. int.Parse throws
        /// FormatException on any non-numeric id, and the batch methods that call this report that
        /// as a Status -1 ResultItem.
        /// </summary>
        private IEnumerable<OtReq2Entity> GetEntities(string[] ids)
        {
            var param = new OtReq2Param
            {
                Emp = new Shared.Items.EmpItem(),
                Query =
                {
                    InId = ids.Select(int.Parse).ToList(),
                }
            };
            var handler = new OtReq2Handler(CredentialToken);
            return handler.GetEntities(param);
        }

        /// <summary>
        /// Reads approval rows for the comma-separated employees of itm under module "TimeSheet"
        /// and flow "otreq", ordered by Seq. itm.Employees must be non-null because it is split
        /// directly.
        /// </summary>
        private DataTable GetApprover(QueryItem itm)
        {
            var param = new Params.ApprovalParam
            {
                Query =
                {
                    InEmpNo = itm.Employees.Split(',').ToList(),
                    Module = "TimeSheet",
                    Flow = "otreq",
                    StandIn = -1,
                },
                OrderBy = Params.ApprovalParam.OrderBys.Seq
            };
            var handler = new ApprovalHandler(CredentialToken);
            return handler.Get(param);
        }

        /// <summary>
        /// Fills ApprovedByName on each item. When the item has an Approvers list, the name of the
        /// approver whose EmpNo equals the trimmed ApprovedBy is used, and the name stays unset if
        /// none matches. When Approvers is null, the raw ApprovedBy value is copied instead. Items
        /// with an empty ApprovedBy are left untouched.
        /// </summary>
        public void GetApprovedByName(List<OtReq2Item> itms)
        {
            if (itms.Any())
            {
                foreach (var itm in itms)
                {
                    string approvedBy = itm.OtReq.ApprovedBy.ToTrim();
                    if (!string.IsNullOrEmpty(approvedBy))
                    {
                        if (itm.Approvers != null)
                        {
                            var row = itm.Approvers.Where(e => e.EmpNo == approvedBy);
                            if (row.Any())
                            {
                                itm.OtReq.ApprovedByName = row.First().EmpName;
                            }
                        }
                        else
                        {
                            itm.OtReq.ApprovedByName = approvedBy;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads calendar rows for the query's date range, explicit dates and employees, ordered by
        /// date, then employee. BatchRetrieve reads the DATE, EMP_NO, EMP_NAME, SHIFT and
        /// GROUP_CODE columns from the result. When Employees is empty, the InEmpNo filter is left
        /// out.
        /// </summary>
        private DataTable GetCalendar(QueryItem query)
        {
            var param = new Params.CalendarParam
            {
                Base = { EmpNo = CredentialToken.UserId },
                Emp = new Shared.Items.EmpItem(),
                Query =
                {
                    GreaterEqualDate = query.StartDate,
                    LesserEqualDate = query.EndDate,
                    InDate = query.Dates,
                },
                OrderBy = Params.CalendarParam.OrderBys.Date_EmpNo
            };
            if (!string.IsNullOrEmpty(query.Employees))
            {
                param.Query.InEmpNo = query.Employees.Split(',').ToList();
            }
            var handler = new CalendarHandler(CredentialToken, TimeSheetToken);
            return handler.Get(param);
        }

        /// <summary>
        /// When PhState is "1", holidays are narrowed by a state taken from the first employment
        /// row of the listed employees, and a missing or blank state becomes "_Blank". Otherwise
        /// the state stays empty.
        /// </summary>
        private IEnumerable<PhEntity> GetPublicHoliday(QueryItem query)
        {
            string state = string.Empty;
            if (TimeSheetToken.PhState == "1")
            {
                DataTable dtAppInfo = new BaseHandler(CredentialToken).Get<EmploymentEntity>(new EmploymentParam
                {
                    Field = EmploymentParam.Fields.Supervisor,
                    Query = { InEmpNo = query.Employees.Split(',').ToList() }
                });
                if (dtAppInfo.Rows.Count > 0)
                {
                    state = dtAppInfo.Rows[0]["State"].ToTrim();
                }
                if (string.IsNullOrEmpty(state))
                {
                    state = "_Blank";
                }
            }
            // Years are passed as invariant-culture strings. For example, a StartDate of 5 March
            // 2023 gives "2023", and an unset date gives an empty string.
            string startYear = !query.StartDate.HasValue ? string.Empty : query.StartDate.ToDateTime().Year.ToString(System.Globalization.CultureInfo.InvariantCulture);
            string endYear = !query.EndDate.HasValue ? string.Empty : query.EndDate.ToDateTime().Year.ToString(System.Globalization.CultureInfo.InvariantCulture);
            var handler = new PhHandler(CredentialToken);
            return handler.GetEntities(startYear, endYear, query.Dates, state);
        }

        /// <summary>
        /// Collects the Ids of the entities that have one and requests the route rows for all of
        /// them from RouteManager in a single call. It returns null when the sequence is empty or
        /// no entity has an Id, and RetrieveRoute treats null the same as an empty table.
        /// </summary>
        public DataTable GetRoute(IEnumerable<OtReq2Entity> ents)
        {
            if (ents.Any())
            {
                var ids = new List<int>();
                foreach (var ent in ents)
                {
                    if (ent.Id.HasValue)
                        ids.Add(ent.Id.Value);
                }
                if (ids != null && ids.Count > 0)
                {
                    var param = new RouteItem
                    {
                        Module = "TimeSheet",
                        FlowType = "otreq",
                        Role = CredentialToken.Role,
                        TransIds = ids
                    };
                    var manager = new RouteManager(CredentialToken);

                    return manager.GetRoute(param);
                }
            }
            return null;
        }

        /// <summary>
        /// Picks the shift reference rows for a work group, shift code and date. If the date is in
        /// ph, it tries the holiday candidates in order: "PH@" plus the code, then the PH_SHIFT
        /// named on the ordinary shift row, then the plain "PH" shift when AutoPh is "1". The first
        /// candidate that matches replaces shiftCode. For example, code "A" on a holiday looks for
        /// "PH@A" first. If nothing matches, or the date is not a holiday, the ordinary code is
        /// used.
        /// </summary>
        private DataTable GetShift(string workGroup, string shiftCode, DateTime? date, DataTable shift, IEnumerable<PhEntity> ph = null)
        {
            DataView dv = null;
            if (ph != null && ph.Any(row => row.Date == date))
            {
                string ShiftCode2 = "PH@" + shiftCode;
                dv = FilterShift(workGroup, ShiftCode2, date, shift);
                if (dv.Count == 0)
                {
                    dv = FilterShift(workGroup, shiftCode, date, shift);
                    if (dv.Count > 0)
                    {
                        // PH_SHIFT from the ordinary row becomes the next candidate. The view is
                        // then emptied so that an empty PH_SHIFT leaves dv with no rows and the
                        // AutoPh step still runs. Without this, the ordinary rows would stay in dv
                        // and shiftCode would be replaced by the empty candidate.
                        ShiftCode2 = dv.ToTable().Rows[0]["PH_SHIFT"].ToTrim();

                        dv.RowFilter = "1=0";
                    }
                    // When the ordinary row was found, this searches for its PH_SHIFT code.
                    if (!string.IsNullOrEmpty(ShiftCode2))
                    {
                        dv = FilterShift(workGroup, ShiftCode2, date, shift);
                    }
                }
                // The generic "PH" shift is tried only when every earlier holiday candidate
                // matched nothing and the AutoPh setting is "1".
                if (dv.Count == 0 && TimeSheetToken.AutoPh == "1")
                {
                    ShiftCode2 = "PH";
                    dv = FilterShift(workGroup, ShiftCode2, date, shift);
                }
                if (dv.Count > 0)
                {
                    shiftCode = ShiftCode2;
                }
            }
            // Runs for non-holiday dates, where dv is still null, and for holidays on which no
            // holiday shift matched.
            if (dv == null || dv.Count == 0)
            {
                dv = FilterShift(workGroup, shiftCode, date, shift);
            }
            // ToTable copies only the rows that pass the current RowFilter, so callers test
            // Rows.Count to detect a missing shift.
            return dv.ToTable();
        }

        /// <summary>
        /// Builds a RowFilter on WORKGROUP, SHIFT and WDAY after trimming the inputs and doubling
        /// any single quotes. WDAY is compared with the first three letters of the DayOfWeek enum
        /// name, which does not depend on culture; for example, 1 Jan 2024 is a Monday and gives
        /// "Mon".
        /// </summary>
        private DataView FilterShift(string workGroup, string shiftCode, DateTime? date, DataTable shift)
        {
            string group = workGroup.ToTrim().Replace("'", "''");
            string code = shiftCode.ToTrim().Replace("'", "''");
            var dv = new DataView(shift);
            dv.RowFilter = "ISNULL(WORKGROUP,'') = '" + group + "' AND ISNULL(SHIFT,'') = '" + code + "' AND ISNULL(WDAY,'') = '" + date.ToDateTime().DayOfWeek.ToString().Substring(0, 3) + "'";
            // When no row exists for that weekday, the filter falls back to rows whose WDAY is
            // null or empty, which apply to any day.
            if (dv.Count == 0)
            {
                dv = new DataView(shift);
                dv.RowFilter = "ISNULL(WORKGROUP,'') = '" + group + "' AND ISNULL(SHIFT,'') = '" + code + "' AND ISNULL(WDAY,'') = ''";
            }
            return dv;
        }

        /// <summary>
        /// Builds an OtReq2Param for the layout-driven sheet. The field list is "ID" plus every
        /// FIELD_NAME in the caller's role layout for BRIRENEX_TRANS_REQ and "otreq". Date, work
        /// group, shift, status and Id filters are copied from the QueryItem, and the role query
        /// code, if present, becomes a SubQuery expression built with "E".
        /// </summary>
        public OtReq2Param GetParam(QueryItem itm)
        {
            DataTable dt = new Shared.Handlers.LayoutHandler(CredentialToken).Get("BRIRENEX_TRANS_REQ", "", "", "otreq", CredentialToken.Role);

            List<string> customfields = new List<string>();
            customfields.Add("ID");
            foreach (DataRow itm1 in dt.Rows)
            {
                string fieldname = itm1["FIELD_NAME"].ToTrim();
                // Layout names starting with "$" are left out of the selected columns.
                if (!fieldname.StartsWith("$"))
                {
                    customfields.Add(fieldname);
                }
            }
            var param = new OtReq2Param
            {
                Emp = GetEmpItem(itm),
                Base = { EmpNo = CredentialToken.UserId, Module = "TimeSheet", FlowType = "otreq" },

                CustomField = {
                    OtReqSheet = customfields
                },
                Field = OtReq2Param.Fields.OtReqSheet,
                Query = {
                    Id = itm.Id,
                    GreaterEqualDate = itm.StartDate,
                    LesserEqualDate = itm.EndDate,
                    WorkGroup = itm.WorkGroup,
                    Shift = itm.Shift, 
                    Status = itm.Status,
                },
            };
            // A single employee gives an EmpNo filter ordered by employee, then date. Several
            // employees give an IN filter ordered by date, then employee. When Employees is empty,
            // there is no employee filter and OrderBy keeps its default.
            if (!string.IsNullOrEmpty(itm.Employees))
            {
                if (itm.Employees.Split(',').Length > 1)
                {
                    param.Query.InEmpNo = new List<string>(itm.Employees.Split(','));
                    param.OrderBy = OtReq2Param.OrderBys.Date_EmpNo;
                }
                else
                {
                    param.Query.EmpNo = itm.Employees;
                    param.OrderBy = OtReq2Param.OrderBys.EmpNo_Date;
                }
            }
            string qry = TimeSheetToken.Role.GetRoleQueryCode(CredentialToken.Role, "otreq");
            if (!string.IsNullOrEmpty(qry))
                param.Base.SubQuery = new QueryManager(CredentialToken).GetExpression(qry, "E");
            return param;
        }

        /// <summary>
        /// Passes a prepared param, for example one from GetParam, straight to OtReq2Handler.
        /// </summary>
        public DataTable Get(OtReq2Param param)
        {
            var handler = new OtReq2Handler(CredentialToken);
            return handler.Get(param);
        }

        /// <summary>
        /// Reads OtReqLockDay as a number followed by a unit letter and offsets today's date by
        /// that amount. For example, "7D" gives today plus 7 days and "1M" gives today plus one
        /// month. An empty setting or any unit other than upper-case "D" or "M" returns null.
        /// </summary>
        public DateTime? GetLockDate()
        {
            DateTime? nd = null;
            // condition check to check that otRequest
            // cannot create/modified before the lock-day timedate
            if (!string.IsNullOrEmpty(TimeSheetToken.OtReqLockDay))
            {
                string format = TimeSheetToken.OtReqLockDay.ToTrim();
                string day2 = format.Substring(format.Length - 1, 1);
                int day = (format.Substring(0, format.Length - 1)).ToInt();
                switch (day2)
                {
                    case "D":
                        nd = DateTime.Now.Date.AddDays(day);
                        break;
                    case "M":
                        nd = DateTime.Now.Date.AddMonths(day);
                        break;
                }
            }
            return nd;
        }

        /// <summary>
        /// Copies the matching request's hours and times onto a timesheet row with the same
        /// employee, date and shift. When a request is found, all four Requisite fields are cleared
        /// first and refilled only if its Status starts with "A", so a request that is not approved
        /// leaves them at zero or null. When no request is found (no Id), the timesheet keeps its
        /// current values.
        /// </summary>
        public void Get(TimeSheetEntity timesheet)
        {
            var param = new OtReq2Param
            {
                Query =
                {
                    EmpNo = timesheet.EmpNo,
                    GreaterEqualDate = timesheet.Date.Value,
                    LesserEqualDate = timesheet.Date.Value,
                    Shift = timesheet.Shift
                },
            };
            var handler = new OtReq2Handler(CredentialToken);
            var ent = handler.GetEntity(param);
            if (ent.Id.HasValue)
            {
                // reset
                timesheet.RequisiteHrs = 0;
                timesheet.RequisiteHrsForTimeIn = 0;
                timesheet.RequisiteTimeIn = null;
                timesheet.RequisiteTimeOut = null;
                if (ent.Status.StartsWith("A"))
                {
                    timesheet.RequisiteHrs = ent.ReqHrs;
                    timesheet.RequisiteHrsForTimeIn = ent.ReqTiHrs;
                    timesheet.RequisiteTimeIn = ent.TimeIn;
                    timesheet.RequisiteTimeOut = ent.TimeOut;
                }
            }
        }

        /// <summary>
        /// Inserts the entity and writes the generated id back onto itm.OtReq, so the later Route,
        /// UpdateStatus and Notify steps in Add and Apply work with the stored record's id.
        /// </summary>
        public ResultItem Insert(OtReq2Item itm)
        {
            try
            {
                int id = new OtReq2Handler(CredentialToken).InsertReturnId(itm.OtReq, true);
                itm.OtReq.Id = id;
                return new ResultItem { Message = "Record has been inserted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// With action 0, the default, the item is also pushed under "UpdateOtReq" after saving.
        /// Any other value saves without the push.
        /// </summary>
        public ResultItem Update(OtReq2Item itm, int action = 0)
        {
            try
            {
                new OtReq2Handler(CredentialToken).Update(itm.OtReq, true);
                if (action == 0)
                {
                    Push(itm, "UpdateOtReq");
                }
                return new ResultItem { Message = "Record has been updated.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Copies Status and Stage from itm.Status onto the entity when they are set, then saves.
        /// ApprovedBy and ApprovedDate are stamped for Approve and Reject, with ApprovedBy taking
        /// UserId and ApprovedDate keeping only the date part. A ReSubmit stamps neither.
        /// </summary>
        public ResultItem UpdateStatus(OtReq2Item itm, string action = "")
        {
            try
            {
                var ent = itm.OtReq;
                if (!string.IsNullOrEmpty(itm.Status.Status))
                    ent.Status = itm.Status.Status;
                if (itm.Status.Stage.HasValue)
                    ent.Stage = itm.Status.Stage;
                if (action == "Approve" || action == "Reject")
                {
                    ent.ApprovedBy = CredentialToken.UserId;
                    ent.ApprovedDate = DateTime.Now.Date;
                }
                // Covers a submit whose status is already "A" and whose single approver is the
                // caller. A match through the approver's Group alone does not stamp here, although
                // Route treats it as self-approval.
                if (action == "Submit" && itm.OtReq.Status == "A" && itm.Approver != null && itm.Approver.EmpNo == CredentialToken.EmpNo)
                {
                    ent.ApprovedBy = CredentialToken.UserId;
                    ent.ApprovedDate = DateTime.Now.Date;
                }

                new OtReq2Handler(CredentialToken).Update(ent, true);
                return new ResultItem { Message = "Record has been updated.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Withdraws records by id. Each item is validated, hard-deleted along with its approvers,
        /// has its timesheet reprocessed, and triggers a "Withdraw" notification before the next
        /// item starts. The first failure returns at once, so items already handled stay deleted
        /// and later items are untouched.
        /// </summary>
        public ResultItem BatchDelete(string[] ids)
        {
            try
            {
                var itms = BatchRetrieve(ids);

                foreach (var itm in itms)
                {
                    var valid = ValidateDelete(itm);
                    if (!valid.Ok)
                        return valid;

                    valid = Delete(itm);
                    if (!valid.Ok)
                        return valid;
                    valid = Calculate(itm);
                    if (!valid.Ok)
                        return valid;
                    valid = Notify(itm, "Withdraw");
                    if (!valid.Ok)
                        return valid;
                }

                return new ResultItem { Message = "Record has been withdrawn.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        // hard delete
        public ResultItem Delete(OtReq2Item itm)
        {
            try
            {
                // Deletes the entity row first, then the approver rows for its Id under flow
                // "otreq". If the second step throws, the entity is already gone and the error is
                // returned as Status -1.
                base.Delete<OtReq2Entity>(itm.OtReq, null, true);
                new RouteManager(CredentialToken, TimeSheetToken).DeleteApprovers(itm.OtReq.Id.ToInt(), "otreq");
                return new ResultItem { Message = "Record has been deleted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Direct-entry path that Submit uses for role "hr". The record is inserted and marked
        /// approved at once without going through Route, then an "Approve" notification is sent.
        /// </summary>
        public ResultItem Add(OtReq2Item itm)
        {
            try
            {
                var valid1 = Mandatory(itm);
                if (!valid1.Ok)
                    return valid1;
                // Prepare with an empty submitType computes the hours and sets Status "Pending",
                // the submitter and the submit date, so validation sees the computed values.
                Prepare(itm, "");
                var valid = ValidateAdd(itm);
                if (!valid.Ok)
                    return valid;


                var valid2 = Insert(itm);
                if (!valid2.Ok)
                    return valid2;

                //to ensure function like remark still can insert
                itm.OtReq.Status = "A";
                // Saves the "A" status. Because the action is "Approve", ApprovedBy and
                // ApprovedDate are stamped with the caller and today's date.
                valid2 = UpdateStatus(itm, "Approve");


                if (!valid2.Ok)
                    return valid2;

                valid2 = Notify(itm, "Approve");
                if (!valid2.Ok)
                {
                    return valid2;
                }


                return new ResultItem { Message = "Record has been submitted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Routed path used by Submit for roles other than "hr". After Mandatory, Prepare and
        /// ValidateApply, the record is inserted, routed as "Submit", saved with its status and
        /// then notified. Each step runs only if the previous one returned Ok.
        /// </summary>
        public ResultItem Apply(OtReq2Item itm)
        {
            try
            {
                var val = Mandatory(itm);
                if (!val.Ok)
                    return val;

                Prepare(itm, "");

                var valid = ValidateApply(itm);
                if (!valid.Ok)
                    return valid;



                var valid1 = Insert(itm);
                if (!valid1.Ok)
                    return valid1;

                // Routing as "Submit" also approves at once when the caller is the first approver
                // or belongs to its group.
                valid1 = Route(itm, "Submit");
                if (!valid1.Ok)
                    return valid1;

                valid1 = UpdateStatus(itm, "Submit");
                if (!valid1.Ok)
                    return valid1;

                // Notify turns "Submit" into "Approve" when the caller is the approver. A plain
                // Submit sends nothing.
                valid1 = Notify(itm, "Submit");

                if (!valid1.Ok)
                {
                    return valid1;
                }
                return new ResultItem { Message = "Record has been submitted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Resubmits an existing record for roles other than "hr". Prepare with submitType "v"
        /// recomputes the hours but leaves Status, SubmittedBy and SubmittedDate as loaded. Update
        /// with action 0 also pushes "UpdateOtReq".
        /// </summary>
        public ResultItem ReApply(OtReq2Item itm, bool audit = true)
        {
            try
            {
                var val = Mandatory(itm);
                if (!val.Ok)
                    return val;

                Prepare(itm, "v");

                var valid = ValidateApply(itm);
                if (!valid.Ok)
                    return valid;

                var valid1 = Update(itm, 0);
                if (!valid1.Ok)
                {
                    return valid1;
                }

                // Roles "entry" and "emp" route as "ReSubmit", which goes through the same submit
                // branch in Route. Every other role routes as "Approve", and UpdateStatus stamps
                // ApprovedBy and ApprovedDate only in that case.
                string action = CredentialToken.Role == "entry" || CredentialToken.Role == "emp" ? "ReSubmit" : "Approve"; 
                valid1 = Route(itm, action);
                if (!valid1.Ok)
                    return valid1;

                valid1 = UpdateStatus(itm, action);
                if (!valid1.Ok)
                    return valid1;

                // The notification always uses "Submit". Notify sends mail only when the caller is
                // the approver, because it then turns the action into "Approve".
                valid1 = Notify(itm, "Submit");

                

                if (!valid1.Ok)
                {
                    return valid1;
                }
                return new ResultItem { Message = "Record has been submitted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Approves records by id in three passes. TryApprove checks every item first, so nothing
        /// is written if any check fails. Each item is then routed and stamped, and finally one
        /// batch notification is sent. A failure in the second pass leaves the items before it
        /// approved.
        /// </summary>
        public ResultItem BatchApprove(string[] ids)
        {
            try
            {
                var itms = BatchRetrieve(ids);
                
                var valid = TryBatchApprove(itms);
                if (!valid.Ok)
                {
                    return valid;
                }
                valid = BatchApprove(itms);
                if (!valid.Ok)
                {
                    return valid;
                }
                valid = BatchNotify(itms, "Approve");
                if (!valid.Ok)
                {
                    return valid;
                }
                return new ResultItem { Message = "Record has been approved.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Stops at the first item whose Approve is not Ok. Items before it stay approved, and
        /// their notifications are not sent because the caller returns early.
        /// </summary>
        public ResultItem BatchApprove(List<OtReq2Item> itms)
        {
            try
            {
                foreach (var itm in itms)
                {
                    var valid = Approve(itm);
                    if (!valid.Ok)
                    {
                        return valid;
                    }
                }

                return new ResultItem { Message = "Record has been approved.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Routes the item as "Approve" and then saves the stamped status. UpdateStatus runs only
        /// if routing succeeded.
        /// </summary>
        public ResultItem Approve(OtReq2Item itm)
        {
            try
            {
                var valid = Route(itm, "Approve");
                if (!valid.Ok)
                    return valid;
                valid = UpdateStatus(itm, "Approve");
                if (!valid.Ok)
                    return valid;
                return new ResultItem { Message = "Record has been approved.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        // calc OT
        public ResultItem Calculate(OtReq2Item itm)
        {
            try
            {
                // Reprocesses the timesheet for the request's employee, date and shift, with
                // "Blank" as the last argument. The ResultItem carries no message on success.
                // OtReq.Date must be set, because .Value throws otherwise, and the error is
                // returned as Status -1.
                TimeSheetManager mgr = new TimeSheetManager(CredentialToken);
                mgr.Reprocess(itm.OtReq.EmpNo, itm.OtReq.Date.Value, itm.OtReq.ShiftCode, "Blank");

                return new ResultItem { Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Appends a summary item to the list. It holds one OtReq2Entity with IsSum set and the
        /// sums of ReqHrs, ReqTiHrs, BreakHrs, BreakTiHrs and DeductedHrs, counting null values as
        /// 0; for example, ReqHrs 2.5 and null sum to 2.5. Nothing is appended for an empty list,
        /// and the summary item has no Shift or Approvers.
        /// </summary>
        public void CreateTotal(List<OtReq2Item> itms)
        {
            if (itms.Any())
            {

                double reqHrs = 0;
                double reqTiHrs = 0;
                double breakHrs = 0;
                double breakTiHrs = 0;
                double deductedHrs = 0;
                foreach (var itm in itms)
                {
                    reqHrs += itm.OtReq.ReqHrs.GetValueOrDefault();
                    reqTiHrs += itm.OtReq.ReqTiHrs.GetValueOrDefault();
                    breakHrs += itm.OtReq.BreakHrs.GetValueOrDefault();
                    breakTiHrs += itm.OtReq.BreakTiHrs.GetValueOrDefault();
                    deductedHrs += itm.OtReq.DeductedHrs.GetValueOrDefault();
                }
                var ent = new OtReq2Entity
                {
                    IsSum = true,
                    ReqHrs = reqHrs,
                    ReqTiHrs = reqTiHrs,
                    BreakHrs = breakHrs,
                    BreakTiHrs = breakTiHrs,
                    DeductedHrs = deductedHrs
                };
                var total = new OtReq2Item { OtReqs = new List<OtReq2Entity>() };
                total.OtReqs.Add(ent);

                itms.Add(total);
            }
        }

        /// <summary>
        /// "hr" counterpart of ReApply that works like Add but updates the existing record instead
        /// of inserting. Prepare with an empty submitType resets the status to "Pending" and the
        /// submitter to the caller, then the status is forced to "A". Update with action 0 also
        /// pushes "UpdateOtReq".
        /// </summary>
        public ResultItem Edit(OtReq2Item itm)
        {
            try
            {
                var valid = Mandatory(itm);
                if (!valid.Ok)
                    return valid;
                Prepare(itm, "");
                valid = ValidateAdd(itm);
                if (!valid.Ok)
                    return valid;

                valid = Update(itm, 0);
                if (!valid.Ok)
                    return valid;

                itm.OtReq.Status = "A";
                valid = UpdateStatus(itm, "Approve");
                if (!valid.Ok)
                    return valid;

                valid = Notify(itm, "Approve");
                if (!valid.Ok)
                    return valid;

                return new ResultItem { Message = "Record has been submitted.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Delegates the required-field check to ValidateManager. Every write path runs it before
        /// Prepare changes any hours or status.
        /// </summary>
        public ResultItem Mandatory(OtReq2Item itm)
        {
            return (new ValidateManager(CredentialToken)).Mandatory(itm);
        }

        /// <summary>
        /// Decides whether to send a notification for one item. A "Submit" made by the approver, or
        /// by a member of the approver's Group, is treated as "Approve". Actions listed in the
        /// comma-separated MailSkip setting, and any remaining "Submit", return Status 1 without
        /// sending; for example, MailSkip "Withdraw,Reject" silences those two actions.
        /// </summary>
        private ResultItem Notify(OtReq2Item itm, string action)
        {
            if (action == "Submit" && itm.Approver != null)
            {
                if (itm.Approver.EmpNo == CredentialToken.EmpNo || (itm.Approver.Group != null && itm.Approver.Group.Exists(o => o.EmpNo == CredentialToken.EmpNo)))
                {
                    action = "Approve";
                }
            }
            if (TimeSheetToken.MailSkip.Split(',').Contains(action))
                return new ResultItem { Status = 1 };
            if (action == "Submit")
                return new ResultItem { Status = 1 };
            return new NotifyManager(CredentialToken).Notify(itm, action);
        }

        /// <summary>
        /// Applies the same exact-match MailSkip check as Notify but has no Submit handling.
        /// Approve and Reject batches send through it.
        /// </summary>
        public ResultItem BatchNotify(List<OtReq2Item> itms, string action)
        {
            if (TimeSheetToken.MailSkip.Split(',').Contains(action))
                return new ResultItem { Status = 1 };
            return new NotifyManager(CredentialToken).BatchNotify(itms, action);
        }

        /// <summary>
        /// Computes ReqHrs and ReqTiHrs from the request's TimeIn and TimeOut and the item's shift.
        /// When shift times are known, ReqTiHrs is the time before shift start and ReqHrs runs from
        /// OtStartTime, or the shift end, to TimeOut; without shift times, ReqHrs is the whole
        /// span. Break and deducted hours are then subtracted and negative results become 0. For
        /// example, shift 08:00–17:00, request 17:00–20:00 and BreakHrs 0.5 give ReqHrs 2.5 and
        /// ReqTiHrs 0.
        /// </summary>
        public void Prepare(OtReq2Item itm, string submitType)
        {
            var shift = itm.Shift;
            if (itm.OtReq.TimeIn.HasValue && itm.OtReq.TimeOut.HasValue)
            {
                if (shift.TimeIn.HasValue && shift.TimeOut.HasValue)
                {
                    // Day2Breakline defaults to 06:00. If the shift starts before that time and
                    // the request's TimeIn is later than its TimeOut, the request is treated as
                    // starting on the day before the shift.
                    TimeSpan breakline = shift.Day2Breakline ?? new TimeSpan(0, 6, 0, 0);
                    bool isDay2 = breakline > shift.TimeIn && itm.OtReq.TimeIn > itm.OtReq.TimeOut;
                    TimeSpan? otStart = shift.OtStartTime ?? shift.TimeOut;
                    TimeSpan? timeIn = itm.OtReq.TimeIn;
                    // On an ordinary shift, an overnight request such as 18:00–02:00 has its
                    // TimeOut moved to 26:00, so the later subtraction stays positive.
                    TimeSpan? timeOut = (!isDay2 && itm.OtReq.TimeIn > itm.OtReq.TimeOut)
                        ? itm.OtReq.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0))
                        : itm.OtReq.TimeOut;
                    // Example of the day-2 case: shift 02:00–10:00 with request 23:00–10:30 makes
                    // timeIn −01:00, so ReqTiHrs is 3 and ReqHrs is 10:30 − 10:00 = 0.5.
                    if (isDay2)
                        timeIn = itm.OtReq.TimeIn.Value.Add(new TimeSpan(-1, 0, 0, 0));

                    // Only time before the shift start counts toward ReqTiHrs. A TimeIn at or
                    // after the shift start yields a zero span.
                    if (timeIn < shift.TimeIn)
                        itm.OtReq.TimeInSpan = shift.TimeIn - timeIn;
                    else
                        itm.OtReq.TimeInSpan = TimeSpan.Zero;
                    // Rounds to two decimals with midpoints away from zero. For example, 1 h 20
                    // min is 1.333… hours and becomes 1.33.
                    itm.OtReq.ReqTiHrs = Math.Round(itm.OtReq.TimeInSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);

                    // For a shift that crosses midnight, such as 22:00–06:00, an OT start of 06:00
                    // is earlier than the shift TimeIn, so it moves to 30:00 and lies after the
                    // shift start.
                    if (otStart < shift.TimeIn)
                        otStart = otStart.Value.Add(new TimeSpan(1, 0, 0, 0));
                    // ReqHrs is TimeOut minus the OT start. A request that ends before the OT
                    // start gives a negative value, which is clamped to 0 below.
                    itm.OtReq.ReqHrs = Math.Round((timeOut - otStart).Value.TotalHours, 2, MidpointRounding.AwayFromZero);
                }
                else
                {
                    itm.OtReq.ReqTiHrs = 0;
                    // Without shift times, an end earlier than the start is taken as the next day,
                    // so 22:00–01:00 gives 3 hours.
                    TimeSpan? timeOut = itm.OtReq.TimeOut < itm.OtReq.TimeIn
                        ? itm.OtReq.TimeOut.Value.Add(new TimeSpan(1, 0, 0, 0))
                        : itm.OtReq.TimeOut;
                    itm.OtReq.TimeOutSpan = timeOut - itm.OtReq.TimeIn;
                    itm.OtReq.ReqHrs = Math.Round(itm.OtReq.TimeOutSpan.Value.TotalHours, 2, MidpointRounding.AwayFromZero);
                }
            }

            // These steps use nullable arithmetic. If ReqHrs is still null because TimeIn or
            // TimeOut is missing, each subtraction keeps it null, and the < 0 checks below are
            // false for null.
            if (itm.OtReq.BreakHrs.HasValue)
                itm.OtReq.ReqHrs = itm.OtReq.ReqHrs - itm.OtReq.BreakHrs;
            if (itm.OtReq.DeductedHrs.HasValue)
                itm.OtReq.ReqHrs = itm.OtReq.ReqHrs - itm.OtReq.DeductedHrs;
            if (itm.OtReq.BreakTiHrs.HasValue)
                itm.OtReq.ReqTiHrs = itm.OtReq.ReqTiHrs - itm.OtReq.BreakTiHrs;
            if (itm.OtReq.ReqHrs < 0)
                itm.OtReq.ReqHrs = 0;
            if (itm.OtReq.ReqTiHrs < 0)
                itm.OtReq.ReqTiHrs = 0;

            // Only an empty submitType resets the status and the submitter. ReApply passes "v", so
            // a resubmitted record keeps its original submitter and submit date.
            if (submitType == "")
            {
                itm.OtReq.Status = "Pending";
                itm.OtReq.SubmittedBy = CredentialToken.UserId;
                itm.OtReq.SubmittedDate = DateTime.Now.Date;
            }
            // itm.Status is replaced with a new StatusItem every time, dropping any Status or
            // Stage set earlier. UpdateStatus reads this object later.
            itm.Status = new StatusItem { SubmitType = submitType };
        }

        /// <summary>
        /// Follows the same three-pass shape as BatchApprove: TryReject runs on every item, then
        /// each item is rejected with the remark, then one "Reject" batch notification is sent.
        /// </summary>
        public ResultItem BatchReject(string[] ids, string remark)
        {
            try
            {
                var itms = BatchRetrieve(ids);
                var valid = TryBatchReject(itms);
                if (!valid.Ok)
                    return valid;

                valid = BatchReject(itms, remark);
                if (!valid.Ok)
                    return valid;
                valid = BatchNotify(itms, "Reject");
                if (!valid.Ok)
                    return valid;
                return new ResultItem { Message = "Record has been rejected.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Applies the same remark to every item and stops at the first failure. Items before that
        /// point stay rejected.
        /// </summary>
        public ResultItem BatchReject(List<OtReq2Item> itms, string remark)
        {
            try
            {
                foreach (var itm in itms)
                {
                    var valid = Reject(itm, remark);
                    if (!valid.Ok)
                    {
                        return valid;
                    }
                }
                return new ResultItem { Message = "Record has been rejected.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// When RejectRemark is "2", the new remark is appended on a new line to any existing
        /// SupRemark; otherwise it replaces it. For example, existing "late" and remark "no budget"
        /// give "late", a newline, then "no budget". The remark is set on the entity before Route,
        /// and UpdateStatus saves it.
        /// </summary>
        public ResultItem Reject(OtReq2Item itm, string remark)
        {
            try
            {
                if (TimeSheetToken.RejectRemark == "2")
                {
                    itm.OtReq.SupRemark = string.IsNullOrEmpty(itm.OtReq.SupRemark) ? remark : itm.OtReq.SupRemark + Environment.NewLine + remark;
                }
                else
                {
                    itm.OtReq.SupRemark = remark; 
                }
                var valid = Route(itm, "Reject");
                if (!valid.Ok)
                    return valid;
                valid = UpdateStatus(itm, "Reject");
                if (!valid.Ok)
                    return valid;
                return new ResultItem { Message = "Record has been rejected.", Status = 1 };
            }
            catch (Exception ex)
            {
                return new ResultItem { Message = ex.Message, Status = -1 };
            }
        }

        /// <summary>
        /// Builds display items plus a key table. Approve mode pages the entity query and keeps
        /// each entity whose calendar row for that employee and date exists and whose resolved
        /// shift has OT_REQ true. Other modes walk every calendar row instead, keep the rows whose
        /// shift has OT_REQ, attach the existing entity or a blank one, and page in memory. The key
        /// table holds one "EMPNO_yyyyMMdd" string per entity in Approve mode, or per eligible
        /// calendar row otherwise.
        /// </summary>
        public Tuple<List<OtReq2Item>, DataTable> BatchRetrieve(string trans, QueryItem query, int? pageSize = null, int? startIndex = null)
        {
            var itms = new List<OtReq2Item>();
            IEnumerable<OtReq2Entity> ents;
            if (trans == "Approve")
            {
                ents = GetEntities(query, pageSize, startIndex);
            }
            else
            {
                ents = GetEntities(query);
            }
            if (query.Id.HasValue)
            {
                // For an Id query, the record's employee and date are copied back into the query
                // so the calendar and holiday lookups cover that day. ElementAt(0) throws
                // ArgumentOutOfRangeException if the Id matched nothing.
                query.Employees = ents.ElementAt(0).EmpNo;
                query.StartDate = ents.ElementAt(0).Date;
                query.EndDate = ents.ElementAt(0).Date;
            }

            // Route rows for all entities are fetched once, and RetrieveRoute splits them by
            // LINK_ID for each item.
            DataTable dtRoutes = GetRoute(ents);

            DataTable dtCal = GetCalendar(query);

            var dtPbHoliday = GetPublicHoliday(query);

            // The whole shift reference table is loaded once, and GetShift filters it in memory
            // for every row.
            var dtRefShift = Get<ShiftEntity>(new ShiftParam());

            // A null calendar yields an empty item list and an empty key table.
            if (dtCal == null)
                return Tuple.Create(new List<OtReq2Item>(), new DataTable());

            List<string> dateRecords = new List<string>();
            int count = 0; 
            
             
            if (trans == "Approve")
            {
                
                foreach (var ot in ents)
                {
                    // Finds the calendar row by employee and date, doubling any single quote in
                    // EmpNo and writing the date as yyyy-MM-dd inside the Select expression.
                    DataRow[] row = dtCal.Select(string.Format("EMP_NO = '{0}' AND DATE = '{1:yyyy-MM-dd}'", ot.EmpNo.ToTrim().Replace("'", "''"), ot.Date));

                    if (row.Any())
                    {
                        DateTime date = row[0]["DATE"].ToDateTime();
                        string empNo = row[0]["EMP_NO"].ToTrim();
                        string empName = row[0]["EMP_NAME"].ToTrim();
                        string shiftCode = row[0]["SHIFT"].ToTrim();
                        string workGroup = row[0]["GROUP_CODE"].ToTrim();
                        DataTable dtShift = GetShift(workGroup, shiftCode, date, dtRefShift, dtPbHoliday);

                        // Entities on days whose shift has no reference row or has OT_REQ false
                        // are left out of the items, but they still appear in the key table below.
                        if (dtShift.Rows.Count != 0 &&
                            dtShift.Rows[0]["OT_REQ"].ToBoolean())
                        {
                            ot.EmpName = empName;
                            var itm = Retrieve(ot, dtShift.Rows[0], dtRoutes);
                            itms.Add(itm);
                        }
                    }
                    
                }
                

            }
            else
            {
                foreach (DataRow dr in dtCal.Rows)
                {
                    DateTime date = dr["DATE"].ToDateTime();
                    string empNo = dr["EMP_NO"].ToTrim();
                    string empName = dr["EMP_NAME"].ToTrim();
                    string shiftCode = dr["SHIFT"].ToTrim();
                    string workGroup = dr["GROUP_CODE"].ToTrim();
                    DataTable dtShift = GetShift(workGroup, shiftCode, date, dtRefShift, dtPbHoliday);

                    if (dtShift.Rows.Count != 0 &&
                        dtShift.Rows[0]["OT_REQ"].ToBoolean())
                    {
                        // count is the 1-based position among eligible rows, and every eligible
                        // row is added to dateRecords even when paging skips it. For example,
                        // startIndex 11 with pageSize 10 skips rows 1–10 and takes rows 11–20.
                        // When startIndex or pageSize is null, the lifted comparisons are false
                        // and no row is skipped.
                        count++;
                        dateRecords.Add(string.Format("{0}_{1:yyyyMMdd}", empNo, date));
                        if (count < startIndex)
                            continue;

                        if (itms.Count == pageSize)
                            continue;

                        //add each shift that have split shift
                        if (!string.IsNullOrEmpty(dtShift.Rows[0]["SPLIT_SHIFT"].ToTrim()))
                        {
                            // Each code in SPLIT_SHIFT produces its own item, so a value such as
                            // "A1,A2" yields up to two items for the same date. The existing
                            // entity is matched by employee, date, work group and split code; if
                            // none matches, a blank item is created for that code.
                            string[] splitShiftCodes = dtShift.Rows[0]["SPLIT_SHIFT"].ToTrim().Split(',');
                            for (int i = 0; i < splitShiftCodes.Length; i++)
                            {
                                string splitShift = splitShiftCodes[i];
                                dtShift = GetShift(workGroup, splitShift, date, dtRefShift, dtPbHoliday);
                                //the shift schedule may not have that split shift code
                                if (dtShift != null && dtShift.Rows.Count > 0)
                                {
                                    var lstFrmCalendar = ents.Where(r => r.Date == date && r.EmpNo == empNo && r.WorkGroup == workGroup && r.ShiftCode == splitShift).OrderBy(r => r.Date).ToList();
                                    if (lstFrmCalendar.Any())
                                    {
                                        var entFromList = lstFrmCalendar.First();
                                        entFromList.EmpName = empName;
                                        var itm = Retrieve(entFromList, dtShift.Rows[0], dtRoutes);
                                        itms.Add(itm);
                                    }
                                    else
                                    {
                                        var itm = Retrieve(date, empNo, empName, workGroup, dtShift.Rows[0], null);
                                        itms.Add(itm);
                                    }
                                }
                            }
                        }
                        else
                        {

                            // Without split shifts, only the employee and date are matched, so the
                            // first entity for that day is used regardless of its shift code.
                            var lstFrmCalendar = ents.Where(r => r.Date == date && r.EmpNo == empNo).OrderBy(r => r.Date).ToList();
                            if (lstFrmCalendar.Any())
                            {
                                var entFromList = lstFrmCalendar.First();
                                entFromList.EmpName = empName;
                                var itm = Retrieve(entFromList, dtShift.Rows[0], dtRoutes);
                                itms.Add(itm);
                            }
                            else
                            {
                                // A blank entity with no Id stands for a day that has no request
                                // yet. Its work group comes from the shift row, not from the
                                // calendar's GROUP_CODE.
                                var itm = Retrieve(date, empNo, empName, dtShift.Rows[0]["WORKGROUP"].ToTrim(), dtShift.Rows[0], null);
                                itms.Add(itm);
                            }
                        }
                    }
                }
                

            }

            // Items are sorted by date, then by employee name. The key table keeps the order in
            // which it was built.
            var ents1 = itms.OrderBy(o => o.OtReq.Date).ThenBy(o => o.OtReq.EmpName).ToList();

            var dt = new DataTable();
            dt.Columns.Add("EMPNO_DATE");
            if (trans == "Approve")
            {
                foreach (var ent in ents)
                {
                    var row = dt.NewRow();
                    row[0] = string.Format("{0}_{1:yyyyMMdd}", ent.EmpNo, ent.Date);
                    dt.Rows.Add(row);
                }
            }
            else
            {
                foreach (string date in dateRecords)
                {
                    var row = dt.NewRow();
                    row[0] = date;
                    dt.Rows.Add(row);
                }
            }
            return Tuple.Create(ents1, dt);
        }

        /// <summary>
        /// Loads items by id for the batch actions without calendar or holiday lookups. GetShift
        /// therefore gets no ph and always resolves the ordinary shift code, and an entity with no
        /// matching reference row gets a null Shift.
        /// </summary>
        public List<OtReq2Item> BatchRetrieve(string[] ids)
        {
            var itms = new List<OtReq2Item>();
            var ents = GetEntities(ids);

            var dtRoutes = GetRoute(ents);
            var dtRefShift = Get<ShiftEntity>(new ShiftParam());

            foreach (var ent in ents)
            {
                DataTable dtShift = GetShift(ent.WorkGroup, ent.ShiftCode, ent.Date, dtRefShift);
                DataRow shift = null;
                if (dtShift.Rows.Count > 0)
                {
                    shift = dtShift.Rows[0];
                }
                var itm = Retrieve(ent, shift, dtRoutes);
                itms.Add(itm);
            }
            return itms;
        }

        /// <summary>
        /// Wraps one entity in an OtReq2Item, converting the shift row to a ShiftItem and looking
        /// up approvers from the item's OtReq Id and EmpNo in the preloaded route table.
        /// </summary>
        private OtReq2Item Retrieve(OtReq2Entity ent, DataRow shift, DataTable route = null)
        {
            var itm = new OtReq2Item
            {
                OtReqs = new List<OtReq2Entity>(),
            };
            itm.OtReqs.Add(ent);
            itm.Shift = RetrieveShift(shift);
            itm.Approvers = RetrieveRoute(itm.OtReq.Id, itm.OtReq.EmpNo, route);
            return itm;
        }

        /// <summary>
        /// Builds an unsaved entity with no Id for a calendar day. The shift row must be non-null
        /// because its SHIFT column supplies ShiftCode.
        /// </summary>
        private OtReq2Item Retrieve(DateTime? date, string empNo, string empName, string workGroup, DataRow shift, DataTable route = null)
        {
            var ent = new OtReq2Entity
                {
                    Date = date,
                    EmpNo = empNo,
                    EmpName = empName,
                    WorkGroup = workGroup,
                    ShiftCode = shift["SHIFT"].ToTrim()
                };
            return Retrieve(ent, shift, route);
        }

        /// <summary>
        /// Returns null for a null row. Otherwise the work group and shift are trimmed and the four
        /// time columns are converted to nullable times.
        /// </summary>
        private ShiftItem RetrieveShift(DataRow shift)
        {
            if (shift == null)
                return null;
            return new ShiftItem
            {
                WorkGroup = shift["WORKGROUP"].ToTrim(),
                Shift = shift["SHIFT"].ToTrim(),
                TimeIn = shift["TIMEIN"].ToTimeNull(),
                TimeOut = shift["TIMEOUT"].ToTimeNull(),
                Day2Breakline = shift["DAY2_BT"].ToTimeNull(),
                OtStartTime = shift["OT_START_TIME"].ToTimeNull(),
            };
        }

        /// <summary>
        /// Returns the approver list for one record. If route rows were loaded, the rows whose
        /// LINK_ID equals id, ordered by LEVEL, initialise the manager, and an item with no Id or
        /// no rows of its own passes null. The master approvers for the employee are used only when
        /// no route rows exist at all.
        /// </summary>
        public List<Approver> RetrieveRoute(int? id, string empNo, DataTable dt)
        {
            DataTable route = null;
            var param = new RouteItem
            {
                Role = CredentialToken.Role,
                EmpNo = empNo,
                FlowType = "otreq",
            };
            if (id.HasValue)
                param.TransId = id;
            var mgr = new RouteManager(CredentialToken, TimeSheetToken, param);
            if (dt != null && dt.Rows.Count > 0)
            {
                if (id.HasValue)
                {
                    DataRow[] rows = dt.Select("LINK_ID = " + id, "LEVEL ASC");
                    if (rows.Any())
                    {
                        route = rows.CopyToDataTable();
                    }
                }
                mgr.InitRouteApprovers(route);
            }
            else
            {
                mgr.InitMasterApprovers();
            }
            return mgr.Approvers;
        }

        /// <summary>
        /// Maps an action to OtReqApprovalManager. "Submit" and "ReSubmit" submit the item, then
        /// approve it at once when the first approver (itm.Approver, else Approvers[0]) is the
        /// caller or has the caller in its Group, replacing the submit result. "Approve" and
        /// "Reject" map directly, and any other action returns default(ResultItem).
        /// </summary>
        protected ResultItem Route(OtReq2Item itm, string action)
        {
            var mgr = new OtReqApprovalManager(CredentialToken);
            switch (action)
            {
                case "Submit":
                case "ReSubmit":
                    var result = mgr.Submit(CredentialToken.Role, itm);
                    // When itm.Approver is null, Approvers must hold at least one entry, because
                    // index 0 is read.
                    var approver = itm.Approver ?? itm.Approvers[0];
                    if (approver.EmpNo == CredentialToken.EmpNo || (approver.Group != null && approver.Group.Exists(o => o.EmpNo == CredentialToken.EmpNo)))
                    {
                        result = mgr.Approve(CredentialToken.Role, itm);
                    }
                    return result;
                case "Approve":
                    return mgr.Approve(CredentialToken.Role, itm);
                case "Reject":
                    return mgr.Reject(CredentialToken.Role, itm);
            }
            return default(ResultItem);
        }
        /// <summary>
        /// Role "hr" saves and approves directly through Add. Every other role goes through the
        /// routed Apply.
        /// </summary>
        public ResultItem Submit(OtReq2Item itm)
        {
            if (CredentialToken.Role == "hr")
            {
                return Add(itm);
            }
            else
            {
                return Apply(itm);
            }
        }
        /// <summary>
        /// Role "hr" uses Edit. Other roles use ReApply with audit left at its default.
        /// </summary>
        public ResultItem ReSubmit(OtReq2Item itm)
        {
            if (CredentialToken.Role == "hr")
            {
                return Edit(itm);
            }
            else
            {
                return ReApply(itm);
            }
        }
        /// <summary>
        /// Runs validation only and stops at the first item that fails, before anything is written.
        /// </summary>
        private ResultItem TryBatchApprove(List<OtReq2Item> itms)
        {
            foreach (var itm in itms)
            {
                var valid = TryApprove(itm);
                if (!valid.Ok)
                {
                    return valid;
                }
            }
            return new ResultItem { Status = 1 };
        }

        /// <summary>
        /// Uses the ValidateManager constructor that takes TimeSheetToken, unlike Mandatory and the
        /// Validate methods below.
        /// </summary>
        private ResultItem TryApprove(OtReq2Item itm)
        {
            return new ValidateManager(CredentialToken, TimeSheetToken).TryApprove(itm);
        }

        /// <summary>
        /// Runs validation only for rejects and returns the first failing item's result before any
        /// item is written.
        /// </summary>
        private ResultItem TryBatchReject(List<OtReq2Item> itms)
        {
            foreach (var itm in itms)
            {
                var valid = TryReject(itm);
                if (!valid.Ok)
                {
                    return valid;
                }
            }
            return new ResultItem { Status = 1 };
        }

        /// <summary>
        /// Also builds ValidateManager with TimeSheetToken, as TryApprove does.
        /// </summary>
        private ResultItem TryReject(OtReq2Item itm)
        {
            return new ValidateManager(CredentialToken, TimeSheetToken).TryReject(itm);
        }

        /// <summary>
        /// Validation used by the direct "hr" paths, Add and Edit.
        /// </summary>
        public ResultItem ValidateAdd(OtReq2Item itm)
        {
            return (new ValidateManager(CredentialToken)).ValidateAdd(itm);
        }
        /// <summary>
        /// Validation used by the routed paths, Apply and ReApply.
        /// </summary>
        public ResultItem ValidateApply(OtReq2Item itm)
        {
            return (new ValidateManager(CredentialToken)).ValidateApply(itm);
        }

        /// <summary>
        /// Called for each item inside BatchDelete, before that item is deleted.
        /// </summary>
        public ResultItem ValidateDelete(OtReq2Item itm)
        {
            return (new ValidateManager(CredentialToken)).ValidateDelete(itm);
        }
    }
}
