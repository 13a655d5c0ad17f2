/*
 * Exposes timesheet, shift, overtime requisition, journal and lookup operations to web callers,
 * and each one takes an auth token. Every method turns that token into a credential with
 * GetCredential, fills a param object or QueryItem, and passes it to a handler or manager. Results
 * come back as DataTables, entity collections, status numbers or hand-built JSON-like strings.
 * Layout rows fetched for a role decide which columns the mobile timesheet and overtime views
 * return and in what order. Clear and DeleteJournal chain several handlers so that an employee's
 * timesheet and job sheet rows for a day are removed together with the journal data.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Lorrerex.Misc;
using Lorrerex.Shared.Handlers;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Handlers.Import;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Items.m;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Params;
using Params = Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.TimeSheet.Params.Querys;
using Tokens = Lorrerex.Solution.TimeSheet.Tokens;
using EmpEntity = Lorrerex.Solution.TimeSheet.Entities.EmpEntity;
using LeaveEntity = Lorrerex.Solution.TimeSheet.Entities.LeaveEntity;
using CodeEntity = Lorrerex.Solution.TimeSheet.Entities.CodeEntity;
using CalendarEntity = Lorrerex.Solution.TimeSheet.Entities.CalendarEntity;
using EmpHandler = Lorrerex.Solution.TimeSheet.Handlers.EmpHandler;
using CalendarHandler = Lorrerex.Solution.TimeSheet.Handlers.CalendarHandler;

namespace Lorrerex.Solution.TimeSheet.Web.Base.Service
{
    /// <summary>
    /// This class declares no fields. Each method resolves its own credential from the token and
    /// creates new handlers or managers, so nothing is carried from one call to the next.
    /// </summary>
    public class TimeSheetService : Lorrerex.Solution.Shared.Service.Service
    {
        #region Methods

        #region Get Method

        /// <summary>
        /// Runs the manager's role-based query for the given flow type with an empty EmpItem, then
        /// maps the returned rows to EmpEntity.
        /// </summary>
        public IEnumerable<EmpEntity> GetEmployees(string authToken, string flowType)
        {
            var empMgr = new EmpManager(GetCredential(authToken));
            var itm = new QueryItem()
            {
                Emp = new EmpItem(),
                FlowType = flowType
            };
            return empMgr.GetByRole(itm).ToCollection<EmpEntity>();
        }

        /// <summary>
        /// Uses a ShiftParam with no query values set, so the handler's unfiltered result is mapped
        /// to ShiftEntity.
        /// </summary>
        public IEnumerable<ShiftEntity> GetShifts(string authToken)
        {
            var shiftHdr = new ShiftHandler(GetCredential(authToken));
            var param = new ShiftParam();
            return shiftHdr.GetEntities<ShiftEntity>(param);
        }

        /// <summary>
        /// Returns the shift codes of a work group as a JSON-like string. The work group is looked
        /// up only when workGroup is null or empty and date parses as dd/MM/yyyy. In that case the
        /// employee's calendar for that day is tried first, then the employee record. If the date
        /// does not parse, workGroup goes to ShiftManager unchanged.
        /// </summary>
        public string GetShifts(string authToken, string workGroup, string empNo, string date)
        {
            if (String.IsNullOrEmpty(workGroup)
                    && DateTime.TryParseExact(date, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out DateTime dt))
            {
                // Both bounds are set to the parsed date, so the calendar query covers exactly
                // that one day for the employee.
                var calParam = new CalendarParam()
                {
                    Query =
                    {
                        GreaterEqualDate = dt,
                        LesserEqualDate = dt,
                        EmpNo = empNo
                    },
                    OrderBy = CalendarParam.OrderBys.EmpNo
                };
                var calDt = new CalendarHandler(GetCredential(authToken)).Get(calParam);

                // A non-blank GROUP_CODE on the first calendar row decides the group. No row, or a
                // blank code, falls through to the employee lookup.
                if (calDt.Rows.Count > 0 && !String.IsNullOrEmpty(calDt.Rows[0]["GROUP_CODE"].ToTrim()))
                    workGroup = calDt.Rows[0]["GROUP_CODE"].ToTrim();
                else
                {
                    // The fallback uses the role query with flow type "timesheet" and this
                    // employee number. If it returns no rows, workGroup stays empty.
                    var empMgr = new EmpManager(GetCredential(authToken));
                    var itm = new QueryItem()
                    {
                        Emp = new EmpItem(),
                        Employees = empNo,
                        FlowType = "timesheet"
                    };
                    var empDt = empMgr.GetByRole(itm);
                    if (empDt != null && empDt.Rows.Count > 0)
                        workGroup = empDt.Rows[0]["WorkGroup"].ToTrim();
                }
            }

            var shifts = new ShiftManager(GetCredential(authToken)).GetShifts(workGroup, "");

            StringBuilder json = new StringBuilder();
            List<string> lstShift = new List<string>();
            // AppendFormat turns the doubled braces into single ones, so this writes "{shifts:{".
            // The closing Append below is not a format call, so its "}}" stays as two literal
            // braces and closes both objects. For shifts A and B the result is
            // {shifts:{"A":"A","B":"B"}}.
            json.AppendFormat("{{shifts:{{");
            foreach (var shift in shifts)
            {
                // Codes that start with "$" or "%" are left out. Each remaining code is used as
                // both key and value.
                if (!shift.StartsWith("$") && !shift.StartsWith("%"))
                    lstShift.Add("\"" + shift + "\":\"" + shift + "\"");
            }
            json.Append(string.Join(",", lstShift));
            json.Append("}}");

            return json.ToString();
        }
        /// <summary>
        /// Passes category, type and access to the handler's positional arguments and leaves the
        /// other filters empty. GetTimeSheetJson calls this with type "timesheetMobile" and the
        /// role as access.
        /// </summary>
        public IEnumerable<LayoutEntity> GetLayoutEntities(string authToken, string type, string category, string access)
        {
            var layoutHdr = new LayoutHandler(GetCredential(authToken));
            return layoutHdr.GetEntities("", category, "", type, access, "");
        }

        /// <summary>
        /// Looks up one timesheet by id. The LIST overload of GetTimeSheetJson uses it and reads
        /// only row 0.
        /// </summary>
        private DataTable GetTimeSheet(string authToken, int? id)
        {
            var credentialToken = GetCredential(authToken);
            var param = new Lorrerex.Solution.TimeSheet.Params.TimeSheetParam()
            {
                Query =
                {
                    Id = id
                }
            };
            return new TimeSheetHandler(credentialToken).Get(param);
        }

        /// <summary>
        /// Looks up several timesheets in one query by passing the list of ids to the InId filter.
        /// </summary>
        public DataTable GetTimeSheet(string authToken, List<int?> inId)
        {
            var credentialToken = GetCredential(authToken);
            var param = new Lorrerex.Solution.TimeSheet.Params.TimeSheetParam()
            {
                Query =
                {
                    InId = inId
                }
            };
            return new TimeSheetHandler(credentialToken).Get(param);
        }

        /// <summary>
        /// Fetches an employee's timesheet rows relative to a date. The DAY overload of
        /// GetTimeSheetJson reads only row 0 of the result, so the sort order chosen here decides
        /// which record it shows. direction must not be null, because Equals is called on it.
        /// </summary>
        private DataTable GetTimeSheet(string authToken, string empNo, DateTime? date, string direction
            , TimeSheetParam.Fields field = TimeSheetParam.Fields.TimeSheet)
        {
            var credentialToken = GetCredential(authToken);

            DateTime? dt = null;
            DateTime? gDt = null;
            DateTime? lDt = null;
            TimeSheetParam.OrderBys orderBy = TimeSheetParam.OrderBys.EmpNoDateAsc;

            // The comparison ignores case. "Left" filters with LesserDate and sorts by date
            // descending. "Right" filters with GreaterDate and sorts ascending. Any other value
            // matches the exact date and keeps the ascending default.
            if (direction.Equals("Left", StringComparison.CurrentCultureIgnoreCase))
            {
                lDt = date;
                orderBy = TimeSheetParam.OrderBys.EmpNoDateDesc;
            }
            else if (direction.Equals("Right", StringComparison.CurrentCultureIgnoreCase))
            {
                gDt = date;
                orderBy = TimeSheetParam.OrderBys.EmpNoDateAsc;
            }
            else
                dt = date;
            var param = new TimeSheetParam()
            {
                Field = field,
                Query =
                {
                    EmpNo = empNo,
                    Date = dt,
                    GreaterDate = gDt,
                    LesserDate = lDt
                },
                OrderBy = orderBy
            };
            return new TimeSheetHandler(credentialToken).Get(param);
        }

        /// <summary>
        /// Queries a date range. A null bound defaults to today's date, so two nulls give today
        /// only.
        /// </summary>
        protected DataTable GetTimeSheet(string authToken, string empNo, DateTime? startDate, DateTime? endDate, string status, string sortBy = null)
        {
            var param = new TimeSheetParam()
            {
                Query =
                {
                    EmpNo = empNo,
                    GreaterEqualDate = startDate ?? DateTime.Now.Date,
                    LesserEqualDate = endDate ?? DateTime.Now.Date,
                    Status = status
                }
            };

            // "Date" sorts by date and "Status" sorts by employee and status. Any other non-empty
            // value, or no value at all, leaves OrderBy at the param's default.
            if (!string.IsNullOrEmpty(sortBy))
            {
                switch (sortBy)
                {
                    case "Date":
                        param.OrderBy = TimeSheetParam.OrderBys.DateAsc;
                        break;
                    case "Status":
                        param.OrderBy = TimeSheetParam.OrderBys.EmpNoStatusAsc;
                        break;
                }
            }

            return new TimeSheetHandler(GetCredential(authToken)).Get(param);
        }

        /// <summary>
        /// Loads the timesheet rows, then every employee ordered by number, and lets the handler
        /// combine the two into entities. Both queries run on every call, even when empNo names a
        /// single employee.
        /// </summary>
        public IEnumerable<TimeSheetEntity> GetTimeSheetEntities(string authToken, string empNo, DateTime? startDate, DateTime? endDate, string status, string sortBy = null)
        {
            var dt = GetTimeSheet(authToken, empNo, startDate, endDate, status, sortBy);
            var empParam = new EmpParam() { OrderBy = EmpParam.OrderBys.EmpNoAsc };
            var emps = new EmpHandler(GetCredential(authToken)).GetEntities(empParam);
            return new TimeSheetHandler(GetCredential(authToken)).ToEntities(dt, emps);
        }

        /// <summary>
        /// Builds the label/value list for one timesheet from "timesheetMobile" layout rows of the
        /// given filter category for the role. It returns null when the role has no such layout or
        /// when the id matches no row. Otherwise the first item is SHOWDATE, followed by the
        /// visible layout fields in SortNo order.
        /// </summary>
        public IEnumerable<ColumnItem> GetTimeSheetJson(string authToken, int id, string role, string filterType = "LIST")
        {
            var fields = GetLayoutEntities(authToken, "timesheetMobile", filterType, role);
            if (!fields.Any())
                return null;

            var timesheet = GetTimeSheet(authToken, id);
            if (timesheet.Rows.Count == 0)
                return null;

            // Approver names are filled when the layout contains both approver fields.
            if (fields.Any(e => e.FieldName == "APPROVED_BY") && fields.Any(e => e.FieldName == "$APPROVED_BY_NAME"))
            {
                // This runs before the field loop reads the table, so whatever GetApprovedByName
                // sets on the table is what gets read below.
                var mgr = new TimeSheetManager(GetCredential(authToken));
                mgr.GetApprovedByName(timesheet);
            }

            var json = new List<ColumnItem>();
            var itm = new ColumnItem()
            { Column = "SHOWDATE", Text = timesheet.Rows[0]["Date"].ToString(), Value = timesheet.Rows[0]["Date"].ToString() };
            json.Add(itm);

            fields.Where(m => m.Visible == "1").OrderBy(m => m.SortNo).ToList()
                .ForEach(m =>
                {
                    // Removing "$" lets a field such as "$APPROVED_BY_NAME" match a column named
                    // APPROVED_BY_NAME. A "$" field with no matching column still produces a
                    // label-only item with no Value. A plain field with no matching column is
                    // dropped.
                    var fieldName = m.FieldName.Replace("$", "");
                    if (timesheet.Columns.Contains(fieldName))
                    {
                        // DateTime cells are shortened with ToShortDateString, which uses the
                        // current culture. Every other cell uses ToString, so a DBNull cell
                        // becomes an empty string.
                        var value = timesheet.Rows[0][fieldName];
                        itm = new ColumnItem()
                        {
                            Column = fieldName,
                            Text = m.DisplayName,
                            Value = value is DateTime ? value.ToDateTime().ToShortDateString() : value.ToString(),
                            Editable = m.Editable
                        };
                        json.Add(itm);
                    }
                    else if (m.FieldName.Contains("$"))
                    {
                        itm = new ColumnItem() { Column = m.FieldName, Text = m.DisplayName };
                        json.Add(itm);
                    }
                });

            return json;
        }

        /// <summary>
        /// Builds the day view and returns an empty list, not null, when the role has no "DAY"
        /// layout or no timesheet row is found. It reads the Print field set of the record chosen
        /// by direction, so "Left" and "Right" step to a neighbouring day.
        /// </summary>
        public IEnumerable<ColumnItem> GetTimeSheetJson(string authToken, string empNo, DateTime? date, string direction, string role)
        {
            var json = new List<ColumnItem>();
            var fields = GetLayoutEntities(authToken, "timesheetMobile", "DAY", role);
            if (!fields.Any())
                return json;

            var timesheet = GetTimeSheet(authToken, empNo, date, direction,
                    TimeSheetParam.Fields.Print);
            if (timesheet.Rows.Count == 0)
                return json;

            // Same condition as in the LIST overload.
            if (fields.Any(e => e.FieldName == "APPROVED_BY") && fields.Any(e => e.FieldName == "$APPROVED_BY_NAME"))
            {
                var mgr = new TimeSheetManager(GetCredential(authToken));
                mgr.GetApprovedByName(timesheet);
            }

            // Each visible "$TIMING" entry becomes a label-only item. This check trims and
            // upper-cases the field name and trims Visible. The later loop instead requires
            // Visible to be exactly "1".
            foreach (var entity in fields)
            {
                if (entity.FieldName.Trim().ToUpper() == "$TIMING"
                    && entity.Visible.Trim().Equals("1"))
                {
                    ColumnItem colItm = new ColumnItem() { Column = entity.FieldName.Trim().ToUpper(), Text = entity.DisplayName.Trim() };
                    json.Add(colItm);
                }
            }

            var itm = new ColumnItem()
            { Column = "SHOWDATE", Text = timesheet.Rows[0]["Date"].ToString(), Value = timesheet.Rows[0]["Date"].ToString() };
            // SHOWDATE is inserted at position 0 after the $TIMING items were added. The final
            // order is SHOWDATE, then the timing placeholders, then the visible fields.
            json.Insert(0, itm);

            fields.Where(m => m.Visible == "1").OrderBy(m => m.SortNo).ToList()
                .ForEach(m =>
                {
                    var fieldName = m.FieldName.Replace("$", "");
                    // Unlike the LIST overload, this loop skips a "$" field whose stripped name is
                    // not a column.
                    if (timesheet.Columns.Contains(fieldName))
                    {
                        var value = timesheet.Rows[0][fieldName];
                        itm = new ColumnItem()
                        {
                            Column = fieldName,
                            Text = m.DisplayName,
                            Value = value is DateTime ? value.ToDateTime().ToShortDateString() : value.ToString(),
                            Editable = m.Editable
                        };
                        json.Add(itm);
                    }
                });

            return json;
        }

        #endregion

        #region CUD Methods

        /// <summary>
        /// Inserts through TimeSheetManager and returns its result as text.
        /// </summary>
        public string AddTimeSheet(string authToken, int id, string status, DataSet ds)
        {
            var tsMgr = new TimeSheetManager(GetCredential(authToken));
            var result = tsMgr.Insert(id, status, ds, null);
            return result.ToString();
        }

        /// <summary>
        /// Updates the timesheet with the changes in ds, always using the status "Pending", and
        /// returns the manager's result as text.
        /// </summary>
        public string SaveTimeSheet(string authToken, int id, string status, DataSet ds)
        {
            var tsMgr = new TimeSheetManager(GetCredential(authToken));
            var result = tsMgr.UpdateChanges(id, "Pending", ds, null);
            return result.ToString();
        }

        /// <summary>
        /// Returns the manager's integer result for approving this timesheet id.
        /// </summary>
        public int Approve(string authToken, int id)
        {
            var tsMgr = new TimeSheetManager(GetCredential(authToken));
            return tsMgr.Approve(id);
        }

        /// <summary>
        /// Passes the reason to the manager together with the id and returns its integer result.
        /// </summary>
        public int Reject(string authToken, int id, string reason)
        {
            var tsMgr = new TimeSheetManager(GetCredential(authToken));
            return tsMgr.Reject(id, reason);
        }

        /// <summary>
        /// Deletes by id through the manager and returns its integer result.
        /// </summary>
        public int Delete(string authToken, int id)
        {
            var tsMgr = new TimeSheetManager(GetCredential(authToken));
            return tsMgr.Delete(id);
        }
        #endregion

        #region Enquiries

        /// <summary>
        /// Returns the active shifts of one work group, grouped on the shift field so each shift
        /// appears once.
        /// </summary>
        public IEnumerable<ShiftEntity> GetDistinctShifts(string authToken, string workGroup)
        {
            var handler = new ShiftHandler(GetCredential(authToken));
            var param = new ShiftParam()
            {
                Query = { WorkGroup = workGroup, IsActive = true },
                Field = ShiftParam.Fields.Shift,
                GroupBy = ShiftParam.GroupBys.Shift
            };
            return handler.GetEntities<ShiftEntity>(param);
        }

        /// <summary>
        /// Queries leave rows between the two dates with the given approval status, ordered by
        /// employee and then start date.
        /// </summary>
        public IEnumerable<LeaveEntity> GetLeave(string authToken, DateTime startDate, DateTime endDate
                                                , string empNo, string status)
        {
            var param = new LeaveParam()
            {
                Field = LeaveParam.Fields.Leave,
                Query =
                {
                    GreaterEqualDate = startDate,
                    LesserEqualDate = endDate,
                    Approved = status
                },
                OrderBy = LeaveParam.OrderBys.EmpNoStartDateAsc
            };
            param.Query.EmpNo = empNo;
            return new LeaveHandler(GetCredential(authToken)).Get(param).ToCollection<LeaveEntity>();
        }

        /// <summary>
        /// Any non-empty active value, even "0", sets IsActive to true. An empty value leaves that
        /// filter unset. Codes are sorted by code.
        /// </summary>
        public IEnumerable<CodeEntity> GetCodes(string authToken, string category, string active = "")
        {
            var param = new CodeParam()
            {
                Query = { Category = category },
                OrderBy = CodeParam.OrderBys.CodeAsc
            };

            if (!string.IsNullOrEmpty(active))
                param.Query.IsActive = true;

            return new Lorrerex.Solution.Shared.Handlers.CodeHandler(GetCredential(authToken)).Get(param).ToCollection<CodeEntity>();
        }

        /// <summary>
        /// Queries the Emp field set for one employee number and maps the rows to EmpEntity.
        /// </summary>
        public IEnumerable<EmpEntity> GetEmp(string authToken, string empNo)
        {
            var param = new EmpParam()
            {
                Query = { EmpNo = empNo },
                Field = EmpParam.Fields.Emp,
            };

            return new EmpHandler(GetCredential(authToken)).Get(param).ToCollection<EmpEntity>();
        }

        /// <summary>
        /// Returns calendar rows from fromDate to toDate for the employee, ordered by employee
        /// number.
        /// </summary>
        public IEnumerable<CalendarEntity> GetCalendar(string authToken, DateTime fromDate, DateTime toDate, string empNo)
        {
            var param = new CalendarParam()
            {
                OrderBy = CalendarParam.OrderBys.EmpNo,
                Query =
                {
                    GreaterEqualDate = fromDate,
                    LesserEqualDate = toDate,
                    EmpNo = empNo
                }
            };
            return new CalendarHandler(GetCredential(authToken)).Get(param).ToCollection<CalendarEntity>();
        }

        /// <summary>
        /// Returns overtime requisition rows from fromDate to toDate for the employee.
        /// </summary>
        public IEnumerable<OtReqEntity> GetOtReq(string authToken, DateTime fromDate, DateTime toDate, string empNo)
        {
            var param = new OtReqParam()
            {
                Query =
                {
                    GreaterEqualDate = fromDate,
                    LesserEqualDate = toDate,
                    EmpNo = empNo
                }
            };
            return new OtReqHandler(GetCredential(authToken)).Get(param).ToCollection<OtReqEntity>();
        }

        /// <summary>
        /// Same date and employee filter as GetOtReq, applied through the OtReq2 handler and
        /// entity.
        /// </summary>
        public IEnumerable<OtReq2Entity> GetOtReq2(string authToken, DateTime fromDate, DateTime toDate, string empNo)
        {
            var param = new OtReq2Param()
            {
                Query =
                {
                    GreaterEqualDate = fromDate,
                    LesserEqualDate = toDate,
                    EmpNo = empNo
                }
            };
            return new OtReq2Handler(GetCredential(authToken)).Get(param).ToCollection<OtReq2Entity>();
        }

        /// <summary>
        /// Loads a single shift through the manager, passing false as its fourth argument.
        /// </summary>
        public ShiftEntity GetShift(string authToken, string workGroup, string shiftCode, string wdate)
        {
            var shiftMgr = new ShiftManager(GetCredential(authToken));
            return shiftMgr.GetEntity(workGroup, shiftCode, wdate, false);
        }
        #endregion

        #region CUD Methods

        /// <summary>
        /// A null or empty empNo returns 0 before any handler is created, so no delete runs without
        /// an employee number.
        /// </summary>
        public int DeleteOtReqByEmpDate(string authToken, string empNo, DateTime date)
        {
            if (String.IsNullOrEmpty(empNo))
                return 0;

            var otReqHdr = new OtReqHandler(GetCredential(authToken));
            return otReqHdr.Delete(empNo, date);
        }

        /// <summary>
        /// Passes the calendar entity to CalendarManager.Update and returns its result.
        /// </summary>
        public int UpdateCalendar(string authToken, CalendarEntity ent)
        {
            var calMgr = new CalendarManager(GetCredential(authToken));
            return calMgr.Update(ent);
        }

        #endregion

        #region OT Requisition

        /// <summary>
        /// Get entity from ot requisition emp number
        /// </summary>
        /// <param name="authToken"></param>
        /// <param name="empNo"></param>
        /// <param name="direction">if left then read from date-1 else -> +1</param>
        private List<OtReqEntity> GetOtRequisition(string authToken, string empNo, DateTime date, string direction)
        {
            var credentialToken = GetCredential(authToken);
            // Only "Right" adds a day. Any value other than "Left" or "Right" keeps the date as
            // given.
            if (direction.Equals("Left", StringComparison.CurrentCultureIgnoreCase))
                date = date.AddDays(-1);
            else if (direction.Equals("Right", StringComparison.CurrentCultureIgnoreCase))
                date = date.AddDays(1);

            // Start and end are the same day, so only requisitions on that single date are
            // returned.
            var itm = new Items.QueryItem()
            {
                Employees = empNo,
                StartDate = date,
                EndDate = date
            };

            return new OtReqManager(credentialToken).GetEntities(itm).ToList();
        }

        /// <summary>
        /// Returns one entry per requisition, keyed "otreq0", "otreq1" and so on. Each entry is a
        /// JSON-like string whose fields follow the "otreq" layout rows for the role. It returns
        /// null when the role has no layout or no requisition falls on the date chosen by
        /// direction.
        /// </summary>
        public Dictionary<string, string> GetOtRequisitionJson(string authToken, String empNo, DateTime date, string direction, string role, string currentEmpNo)
        {
            var credential = GetCredential(authToken);
            var layoutHdr = new LayoutHandler(credential);
            var layoutDt = layoutHdr.Get("", "", "", "otreq", role);
            if (layoutDt == null || layoutDt.Rows.Count <= 0)
                return null;

            var otReqs = GetOtRequisition(authToken, empNo, date, direction);
            if (otReqs.Count == 0)
                return null;

            Dictionary<string, string> dic = new Dictionary<string, string>();
            int i = 0;
            foreach (var ts in otReqs)
            {
                var key = "otreq" + i.ToString();

                List<string> lstData = new List<string>();
                StringBuilder json = new StringBuilder();
                // Because of the doubled braces, AppendFormat writes {date:"…", edit:"…", id:"…",
                // shift:"…", workgroup:"…", otreq0:{ for the first requisition. The final
                // Append("}}") closes both the inner and the outer object. The edit value comes
                // from IsEditable for the role and the current employee.
                json.AppendFormat("{{date:\"{0}\", edit:\"" + ts.IsEditable(role, currentEmpNo) + "\" , id:\""
                                    + ts.Id.ToTrim() + "\" , shift:\"" + ts.ShiftCode.Trim() + "\" , workgroup:\"" + ts.WorkGroup.Trim() + "\" , "
                                    + key + ":{{", otReqs[0].Date);
                foreach (DataRow drCol in layoutDt.Rows)
                {
                    var fieldNm = drCol["FIELD_NAME"].ToTrim();

                    // Layout fields containing EMP_NAME are skipped here, because the EMP_NO
                    // branch already writes both "Emp No" and "Emp Name".
                    if (fieldNm.Contains("EMP_NAME"))
                        continue;

                    var fieldDis = drCol["DISPLAY_NAME"].ToTrim();
                    // Branches match on the trimmed, upper-cased field name, while labels use the
                    // trimmed display name. A layout field that matches no branch adds nothing.
                    var fieldName = drCol["FIELD_NAME"].ToTrim().ToUpper();

                    if (fieldName == "EMP_NO")
                    {
                        lstData.Add("\"Emp No\":\"" + ts.EmpNo + "\"");
                        lstData.Add("\"Emp Name\":\"" + ts.EmpName + "\"");
                    }
                    else if (fieldName == "STATUS")
                    {
                        // A requisition that is submitted but not yet approved gets the next level
                        // in brackets. For example, Level 1 appends " (2)" and a null Level
                        // appends " (1)".
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.Status.ToTrim() + (!ts.IsApproved && ts.IsSubmitted ? " (" + (ts.Level.GetValueOrDefault() + 1) + ")" : "") + "\"");
                    }
                    else if (fieldName == "APPROVERS")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"");
                        string strApprover = "";

                        // The approver HTML is built only when the requisition is submitted and
                        // its flow lists at least one approver. Otherwise only the closing quote
                        // is added.
                        if (ts.IsSubmitted && ts.Flow.Approvers.Count > 0)
                        {
                            int idx = 1;
                            string appr = "<div class='approverContainer'><ul>";
                            // Approvers are numbered from 1. While the requisition is unapproved,
                            // the one IsNextApprover reports as next gets class 'approver'.
                            foreach (ApproverItem appItm in ts.Flow.Approvers)
                            {
                                appr += "<li ";
                                if (ts.Flow.IsNextApprover(appItm.EmpNo) && !ts.IsApproved)
                                    appr += "class='approver'";
                                appr += ">" + idx + " = " + appItm.EmpName + " [" + appItm.EmpNo + "]</li>";
                                idx++;
                            }
                            strApprover += appr + "</ul></div>";
                        }

                        strApprover += "\"";

                        lstData.Add(strApprover);
                    }
                    else if (fieldName == "DAY")
                    {
                        // Shows the first three letters of the DayOfWeek enum name, so Wednesday
                        // becomes "Wed" regardless of culture.
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.Date.Value.DayOfWeek.ToString().Substring(0, 3) + "\"");
                    }
                    else if (fieldName == "DATE")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.Date.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "\"");
                    }
                    else if (fieldName == "WORKGROUP")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.Shift.WorkGroup + "\"");
                    }
                    else if (fieldName == "SHIFT")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.Shift.Shift + "\"");
                    }
                    else if (fieldName == "SHIFT_IN")
                    {
                        // A missing shift time becomes an empty string rather than being omitted,
                        // so the key is always present.
                        lstData.Add("\"" + fieldDis + "\":\"" + (ts.Shift.TimeIn.HasValue ? ts.Shift.TimeIn.Value.ToString(@"hh\:mm") : "") + "\"");
                    }
                    else if (fieldName == "SHIFT_OUT")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + (ts.Shift.TimeOut.HasValue ? ts.Shift.TimeOut.Value.ToString(@"hh\:mm") : "") + "\"");
                    }
                    else if (fieldName == "TIMEIN")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + (ts.TimeIn.HasValue ? ts.TimeIn.Value.ToString(@"hh\:mm") : "") + "\"");
                    }
                    else if (fieldName == "TIMEOUT")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + (ts.TimeOut.HasValue ? ts.TimeOut.Value.ToString(@"hh\:mm") : "") + "\"");
                    }
                    else if (fieldName == "REQ_HRS")
                    {
                        // Hours that are present use two decimals, so 1.5 becomes "1.50". Missing
                        // hours show a plain "0".
                        lstData.Add("\"" + fieldDis + "\":\"" + (ts.ReqHrs.HasValue ? ts.ReqHrs.Value.ToString("0.00") : "0") + "\"");
                    }
                    else if (fieldName == "REQ_TI_HRS")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + (ts.ReqTiHrs.HasValue ? ts.ReqTiHrs.Value.ToString("0.00") : "0") + "\"");
                    }
                    else if (fieldName == "TOTAL")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.Total.ToString("0.00") + "\"");
                    }
                    else if (fieldName == "REMARK")
                    {
                        // Newlines become spaces, backslashes are removed, and double quotes turn
                        // into two single quotes. This keeps the hand-built quoting of the entry
                        // intact.
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.Remark.ToTrim().Replace(Environment.NewLine, " ").Replace("\\", "").Replace("\"", "''") + "\"");
                    }
                    else if (fieldName == "SUP_REMARK")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.SupRemark.ToTrim().Replace(Environment.NewLine, " ").Replace("\\", "").Replace("\"", "''") + "\"");
                    }
                    else if (fieldName == "SUBMITTED_BY")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.SubmittedBy.ToTrim() + "\"");
                    }
                    else if (fieldName == "APPROVED_BY")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + ts.ApprovedBy.ToTrim() + "\"");
                    }
                    else if (fieldName == "SUBMITTED_DATE")
                    {
                        // Dates use dd/MM/yyyy with the invariant culture, and a missing date
                        // becomes an empty string.
                        lstData.Add("\"" + fieldDis + "\":\"" + (ts.SubmittedDate.HasValue ? ts.SubmittedDate.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) : "") + "\"");
                    }
                    else if (fieldName == "APPROVED_DATE")
                    {
                        lstData.Add("\"" + fieldDis + "\":\"" + (ts.ApprovedDate.HasValue ? ts.ApprovedDate.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture) : "") + "\"");
                    }
                }

                json.Append(string.Join(",", lstData));
                json.Append("}}");
                i++;

                // i goes up on every pass, so each key is new and Dictionary.Add cannot meet a
                // duplicate.
                dic.Add(key, json.ToString());
            }
            return dic;
        }

        /// <summary>
        /// Builds a one-day query from string inputs: the id goes through ToIntNull and both bounds
        /// come from the same date string via ToDate.
        /// </summary>
        public OtReqEntity GetOtReqEntity(string authToken, string id, string date, string empNo, string shift, string workGroup)
        {
            var credentialToken = GetCredential(authToken);
            var itm = new Items.QueryItem()
            {
                Id = id.ToIntNull(),
                StartDate = date.ToDate(),
                EndDate = date.ToDate(),
                Employees = empNo,
                Shift = shift,
                WorkGroup = workGroup
            };
            return new OtReqManager(credentialToken).GetEntity(itm);
        }

        /// <summary>
        /// A null requisition returns 0 without calling Apply. Otherwise the manager's result is
        /// returned.
        /// </summary>
        public int ApplyOtReq(string authToken, OtReqEntity otReq)
        {
            var credentialToken = GetCredential(authToken);
            var result = 0;

            var mgr = new OtReqManager(credentialToken);
            if (otReq != null)
                result = mgr.Apply(otReq);
            return result;
        }

        /// <summary>
        /// Passes the caller's param straight to the handler and maps the rows to OtReqEntity.
        /// </summary>
        public IEnumerable<OtReqEntity> GetExistOtRequisition(string authToken, Lorrerex.Solution.TimeSheet.Params.OtReqParam param)
        {
            var handler = new OtReqHandler(GetCredential(authToken));
            var otReqDt = handler.Get(param);
            return otReqDt.ToCollection<OtReqEntity>();
        }

        /// <summary>
        /// Withdraws requisitions. When otReqMail contains "Cancel", the cancel notice is sent
        /// first, while the records still exist. Then each requisition that is found is deleted,
        /// and the timesheet for that employee, date and shift is reprocessed with "Blank". Ids
        /// that match nothing are skipped. The returned tuple comes only from the notification and
        /// is (true, "") when no notice is sent.
        /// </summary>
        public Tuple<bool, string> WithdrawOtReq(string authToken, string otReqMail, List<string> ids)
        {
            var crdTkn = GetCredential(authToken);
            OtReqManager mgr = new OtReqManager(crdTkn);
            TimeSheetManager tsMgr = new TimeSheetManager(crdTkn);
            OtReqHandler handler = new OtReqHandler(crdTkn);
            var result = new Tuple<bool, string>(true, String.Empty);
            if (otReqMail.Contains("Cancel"))
            {
                // Join followed by Split flattens ids that already contain commas, so ["1,2","3"]
                // is passed as "1", "2", "3".
                result = mgr.NotifyCancel(string.Join(",", ids).Split(','));
            }
            foreach (var id in ids)
            {
                var otItm = new QueryItem() { Id = id.ToInt() };
                var otEnt = mgr.GetEntity(otItm);
                if (otEnt != null)
                {
                    handler.Delete<OtReqEntity>(otEnt);

                    // Reprocessing runs after the delete, so it recalculates the day without this
                    // requisition. It reads otEnt.Date.Value and otEnt.Shift, so both must be set.
                    tsMgr.Reprocess(otEnt.EmpNo, otEnt.Date.Value, otEnt.Shift.Shift, "Blank");
                }
            }
            return result;
        }

        /// <summary>
        /// Approves each requisition that is found, then sends the approval notice only when
        /// otReqMail contains "Approve". Because of this order, the notice goes out after the
        /// status changes.
        /// </summary>
        public Tuple<bool, string> ApproveOtReq(string authToken, string otReqMail, List<string> ids)
        {
            var crdTkn = GetCredential(authToken);
            OtReqManager mgr = new OtReqManager(crdTkn);
            var result = new Tuple<bool, string>(true, String.Empty);

            foreach (var id in ids)
            {
                var itm = new QueryItem() { Id = id.ToInt() };
                var otEnt = mgr.GetEntity(itm);
                if (otEnt != null)
                    mgr.Approve(otEnt);
            }
            if (otReqMail.Contains("Approve"))
            {
                result = mgr.NotifyApprove(string.Join(",", ids).Split(','));
            }

            return result;
        }

        /// <summary>
        /// Rejects each requisition that is found with an empty reason, then notifies only when
        /// otReqMail contains "Reject". The tuple is (true, "") when no notice is sent.
        /// </summary>
        public Tuple<bool, string> RejectOtReq(string authToken, string otReqMail, List<string> ids)
        {
            var result = new Tuple<bool, string>(true, String.Empty);

            var crdTkn = GetCredential(authToken);
            OtReqManager mgr = new OtReqManager(crdTkn);

            foreach (var id in ids)
            {
                var itm = new QueryItem() { Id = id.ToInt() };
                var ent = mgr.GetEntity(itm);
                if (ent != null)
                    mgr.Reject(ent, String.Empty);
            }

            if (otReqMail.Contains("Reject"))
            {
                result = mgr.NotifyReject(string.Join(",", ids).Split(','));
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Queries journal rows from the given date value up to one day later.
        /// </summary>
        public DataTable GetJournals(string authToken, DateTime? date)
        {
            var jnlHdr = new JournalHandler(GetCredential(authToken));
            return jnlHdr.Get(date.ToDateTime(), date.ToDateTime().AddDays(1));
        }

        /// <summary>
        /// Same one-day window as the overload above, limited to one employee and run through
        /// JournalManager.
        /// </summary>
        public DataTable GetJournals(string authToken, string empNo, DateTime? date)
        {
            var jnlMgr = new JournalManager(GetCredential(authToken));
            return jnlMgr.Get(date.ToDateTime(), date.ToDateTime().AddDays(1), empNo);
        }

        /// <summary>
        /// Returns the scan status as an int, using -1 when the manager leaves Status null.
        /// </summary>
        public int Scan(string authToken, ScanItem itm)
        {
            var jnlMgr = new JournalManager(GetCredential(authToken));
            var result = jnlMgr.Scan(itm);
            return (int)(result.Status ?? -1);
        }

        /// <summary>
        /// Returns the manager's full ResultItem instead of only its status.
        /// </summary>
        public ResultItem Scan2(string authToken, ScanItem itm)
        {
            var jnlMgr = new JournalManager(GetCredential(authToken));
            return jnlMgr.Scan(itm);
        }

        /// <summary>
        /// Clears one employee's day in a fixed order. First the journals in the one-day window,
        /// then the timesheet through TimeSheetManager, then any timesheet rows still stored for
        /// that date one by one, and finally the job sheet rows. The value returned is the one from
        /// TimeSheetManager.Delete.
        /// </summary>
        public int Clear(string authToken, string empNo, DateTime? date)
        {
            var jnlHdr = new JournalHandler(GetCredential(authToken));
            var result = jnlHdr.Clear(empNo, date.ToDateTime(), date.ToDateTime().AddDays(1), true, new JournalEntity());

            var tsMgr = new TimeSheetManager(GetCredential(authToken));
            result = tsMgr.Delete(empNo, date.ToDateTime(), date.ToDateTime());
            var tsParam = new TimeSheetParam()
            {
                Query = { EmpNo = empNo, Date = date.ToDateTime() }
            };
            var tsHdr = new TimeSheetHandler(GetCredential(authToken));
            var dt = tsHdr.Get(tsParam);
            var tss = tsHdr.ToEntities(dt, null);
            foreach (var ts in tss)
            {
                tsHdr.Delete(ts);
            }

            var jbParam = new JobSheetParam()
            {
                Query = { EmpNo = empNo, Date = date.ToDateTime() }
            };
            var jbHdr = new JobSheetHandler(GetCredential(authToken));
            dt = jbHdr.Get(jbParam);
            var jbs = jbHdr.ToEntities<JobSheetEntity>(dt);
            foreach (var jb in jbs)
            {
                // Each job sheet row is deleted with false as the second argument.
                jbHdr.Delete(jb, false);
            }
            return result;
        }

        /// <summary>
        /// Sets only the id, timestamp and in/out status on a new JournalEntity and passes it to
        /// Update, returning the handler's result.
        /// </summary>
        public int UpdateJournal(string authToken, int id, DateTime dateTime, string status)
        {
            var param = new JournalEntity()
            {
                Id = id,
                DateTime = dateTime,
                InOut = status
            };
            var jnlHdr = new JournalHandler(GetCredential(authToken));

            return jnlHdr.Update<JournalEntity>(param);
        }

        /// <summary>
        /// Deletes the employee's timesheet and job sheet rows for the date before deleting the
        /// journal row by id. The return value is the result of the journal delete.
        /// </summary>
        public int DeleteJournal(string authToken, int id, string empNo, DateTime date)
        {
            var tsParam = new TimeSheetParam()
            {
                Query = { EmpNo = empNo, Date = date.ToDateTime() }
            };
            var tsHdr = new TimeSheetHandler(GetCredential(authToken));
            var dt = tsHdr.Get(tsParam);
            var tss = tsHdr.ToEntities(dt, null);
            foreach (var ts in tss)
            {
                tsHdr.Delete(ts);
            }

            var jbParam = new JobSheetParam()
            {
                Query = { EmpNo = empNo, Date = date.ToDateTime() }
            };
            var jbHdr = new JobSheetHandler(GetCredential(authToken));
            dt = jbHdr.Get(jbParam);
            var jbs = jbHdr.ToEntities<JobSheetEntity>(dt);
            foreach (var jb in jbs)
            {
                jbHdr.Delete(jb, false);
            }

            var jnl = new JournalEntity() { Id = id };
            var jnlHdr = new JournalHandler(GetCredential(authToken));
            return jnlHdr.Delete<JournalEntity>(jnl);
        }

        /// <summary>
        /// Reads SLC category codes with the LATITUDE, LONGITUDE and MAP_REF columns added. MAP_REF
        /// goes into Distance through ToInt, and the coordinates are kept as trimmed strings. A
        /// null or empty table gives an empty list.
        /// </summary>
        public List<MapItem> GetMapItem(string authToken)
        {
            var param = new CodeParam()
            {
                Query = { Category = "SLC" },
                Column = { CustomField = "LATITUDE,LONGITUDE,MAP_REF" }
            };

            var codeHdr = new Handlers.CodeHandler(GetCredential(authToken));
            var dt = codeHdr.Get(param);

            List<MapItem> item = new List<MapItem>();
            if (dt != null && dt.Rows.Count > 0)
            {
                item.AddRange(dt.Rows.Cast<DataRow>()
                    .Select(dr => new MapItem()
                    {
                        Distance = dr["MAP_REF"].ToInt(),
                        Latitude = dr["LATITUDE"].ToTrim(),
                        Longitude = dr["LONGITUDE"].ToTrim()
                    }));
            }
            return item;
        }
        #endregion
    }
}
