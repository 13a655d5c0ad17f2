/*
 * Builds the TimeSheet pending-approval dashboard. It loads pending timesheets for a date window
 * and, when an OT requisition mode is set, pending OT requisitions too, then counts the rows each
 * of the user's roles can act on. Admins get one hr entry that counts every row. Other users get
 * an emp entry for their own rows unless they are cross-company, plus sup and hr entries filtered
 * by the employees their approval routes or role query codes cover. A helper turns each count pair
 * into HTML links carrying an encrypted query string; the desktop and mobile paths differ in date
 * window, link targets and item fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Core;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Params;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Params;
using ApprovalHandler = Lorrerex.Solution.TimeSheet.Handlers.ApprovalHandler;
using ApprovalParam = Lorrerex.Solution.TimeSheet.Params.ApprovalParam;
using BaseHandler = Lorrerex.Solution.TimeSheet.Handlers.BaseHandler;

namespace Lorrerex.Solution.TimeSheet.Managers
{
    /// <summary>
    /// Relies on members used from the base class: CredentialToken, TimeSheetToken and GetPage, the
    /// page-access check that gates each link.
    /// </summary>
    public class DashboardManager : BaseHandler
    {
        public DashboardManager(CredentialToken credentialToken) : base(credentialToken)
        {
        }

        public DashboardItem[] LoadDashboard(bool isCheckMethodExist = false)
        {
            // When probing, returns a one-element array whose element is null, and runs no
            // queries.
            if (isCheckMethodExist)
                return new DashboardItem[1];

            int timeSheetCount;
            int otReqCount = 0;

            // The window is the whole token year: a token year Y gives Y-01-01 through Y-12-31,
            // both ends inclusive in the queries below.
            DateTime startDate = new DateTime((CredentialToken.Year.ToInt()), 1, 1);
            DateTime endDate = new DateTime((CredentialToken.Year.ToInt()), 12, 31);

            // This string is not used in the database queries; it becomes the query string of the
            // dashboard links, with a role prefix added by the helper.
            string queryString = string.Format("startdate={0}&enddate={1}&status={2}&empno=all", startDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"), "Pending");

            // Fetched once and then filtered in memory for each role below, so every role entry
            // counts from the same snapshot.
            TimeSheetParam timeSheetParam = new TimeSheetParam { Field = TimeSheetParam.Fields.Primary, Query = { GreaterEqualDate = startDate, LesserEqualDate = endDate, Status = "Pending" } };
            var timeSheetTable = new TimeSheetHandler(CredentialToken).Get(timeSheetParam);
            // Starts as an empty table so that, when the OT mode is neither "1" nor "2", every
            // filtered count below evaluates to zero instead of failing on a missing table.
            var otReqTable = new System.Data.DataTable();
            switch (TimeSheetToken.OtReq)
            {
                case "1":
                    OtReqParam otReqParam = new OtReqParam { Field = OtReqParam.Fields.OtReqCount, Query = { GreaterEqualDate = startDate, LesserEqualDate = endDate, Status = "Pending" } };
                    otReqTable = new OtReqHandler(CredentialToken).Get(otReqParam);
                    break;
                case "2":
                    // Mode "2" uses a separate handler whose pending status code is "P" rather
                    // than "Pending".
                    OtReq2Param otReq2Param = new OtReq2Param { Field = OtReq2Param.Fields.OtReqCount, Query = { GreaterEqualDate = startDate, LesserEqualDate = endDate, Status = "P" } };
                    otReqTable = new OtReq2Handler(CredentialToken).Get(otReq2Param);
                    break;
            }

            var dashboardItem = new List<DashboardItem>();
            
            // An optional banner comes from the parameter table (code "dashboard_msg", module
            // "TimeSheet"). Only the first matching row is used: value1 is the label and value2
            // the content.
            ParamParam pp = new ParamParam();
            pp.Query.Code = "dashboard_msg";
            pp.Query.Module = "TimeSheet";
            var ppTable = new ParamHandler(CredentialToken).Get(pp);
            if (ppTable.Rows.Count > 0) {
                string label = ppTable.Rows[0]["value1"].ToTrim();
                string content = ppTable.Rows[0]["value2"].ToTrim();
                
                DashboardItem item_msg = new DashboardItem
                {
                    Role = "",
                    RoleText = label,
                    DashboardItemContent = new List<DashboardItemContent>
                    {
                        new DashboardItemContent 
                        { 
                            Content = content,
                            Text = "",
                            Argument = ""        
                        }
                    }.ToArray()
                };
                // The banner is added before any role entry, so when it exists it is always the
                // first element of the result.
                dashboardItem.Add(item_msg);
            }
            
            if (CredentialToken.IsAdmin)
            {
                // An admin's hr entry counts every pending row in the window, with no employee
                // filter.
                timeSheetCount = timeSheetTable.AsEnumerable().Count();
                otReqCount = !string.IsNullOrEmpty(TimeSheetToken.OtReq) ? otReqTable.AsEnumerable().Count() : 0;
                dashboardItem.Add(LoadDashBoardItem("hr", queryString, timeSheetCount, otReqCount));
            }
            else
            {
                if (!CredentialToken.IsCrossCompany)
                {
                    // Employee numbers are trimmed before they are compared with the user id, so
                    // padding in the EMP_NO column does not affect the match.
                    timeSheetCount = timeSheetTable.AsEnumerable().Count(t => t.Field<string>("EMP_NO").ToTrim() == CredentialToken.UserId);
                    // OT rows count for the employee entry only when OtReqAccess contains "emp";
                    // otherwise the entry shows timesheets alone.
                    otReqCount = !string.IsNullOrEmpty(TimeSheetToken.OtReq) && TimeSheetToken.OtReqAccess.Contains("emp") ? otReqTable.AsEnumerable().Count(r => r.Field<string>("EMP_NO").ToTrim() == CredentialToken.UserId) : 0;
                    dashboardItem.Add(LoadDashBoardItem("emp", queryString, timeSheetCount, otReqCount));
                }

                // The emp, sup and hr blocks are independent, so a user holding several roles gets
                // one entry for each role.
                if (TimeSheetToken.Role.IsGivenRole("sup", null))
                {
                    ApprovalParam approvalParam = new ApprovalParam { Query = { Module = "TimeSheet", SupNo = CredentialToken.UserId } };
                    var approvalTable = new ApprovalHandler(CredentialToken).Get(approvalParam);
                    // Only approval rows whose FLOW is "timesheet" supply employees. For example,
                    // if those rows list A and B and the pending rows belong to A, A and C, the
                    // count is 2.
                    var empInTimeSheet = approvalTable.AsEnumerable().Where(e => e.Field<string>("FLOW").ToTrim() == "timesheet").Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
                    timeSheetCount = timeSheetTable.AsEnumerable().Count(t => empInTimeSheet.Contains(t.Field<string>("EMP_NO").ToTrim()));
                    if (TimeSheetToken.OtReq == "1")
                    {
                        // Mode "1" filters the shared OT table by the supervisor's "otreq" flow
                        // employees instead of re-querying.
                        var empInOtReq = approvalTable.AsEnumerable().Where(e => e.Field<string>("FLOW").ToTrim() == "otreq").Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
                        otReqCount = !string.IsNullOrEmpty(TimeSheetToken.OtReq) ? otReqTable.AsEnumerable().Count(t => empInOtReq.Contains(t.Field<string>("EMP_NO").ToTrim())) : 0;
                    }
                    else if (TimeSheetToken.OtReq == "2")
                    {
                        // OT requisition mode "2" re-queries the pending requests through the
                        // supervisor's approval route (BRIRENEX_APPROVAL, flow "otreq") instead of
                        // filtering the shared table by employee number. Every row it returns is
                        // counted as-is.
                        var otReq2Param = new OtReq2Param { Field = OtReq2Param.Fields.OtReqCount, Query = { GreaterEqualDate = startDate, LesserEqualDate = endDate, Status = "P", IsSupInbox = true }, Route = new RouteItem { TableName = "BRIRENEX_APPROVAL", EmpNo = CredentialToken.UserId, FlowType = "otreq", IsSupInbox = true } };
                        var otReq2Table = new OtReq2Handler(CredentialToken).Get(otReq2Param);
                        otReqCount = !string.IsNullOrEmpty(TimeSheetToken.OtReq) ? otReq2Table.AsEnumerable().Count() : 0;
                    }

                    // LoadDashBoardItem may return null, and the result is added as is, so the
                    // returned array can hold null entries.
                    dashboardItem.Add(LoadDashBoardItem("sup", queryString, timeSheetCount, otReqCount));
                }

                if (TimeSheetToken.Role.IsGivenRole("hr", null))
                {
                    // For hr, the employees in scope come from the role's query code for each
                    // flow, resolved through EmpManager rather than through approval routes.
                    var timeSheetQueryCode = TimeSheetToken.Role.GetRoleQueryCode("hr", "timesheet");
                    var timeSheetItem = new Items.QueryItem { FlowType = "timesheet", QueryCode = timeSheetQueryCode };
                    var timeSheetEmpTable = new EmpManager(CredentialToken).Get(timeSheetItem);
                    var empInTimeSheet = timeSheetEmpTable.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
                    timeSheetCount = timeSheetTable.AsEnumerable().Count(t => empInTimeSheet.Contains(t.Field<string>("EMP_NO").ToTrim()));

                    // OT counts for hr need both an OT mode and hr access to the "otreq" flow;
                    // otherwise the hr entry shows timesheets only.
                    if (!string.IsNullOrEmpty(TimeSheetToken.OtReq) && TimeSheetToken.Role.IsGivenRole("hr", "otreq"))
                    {
                        var empInOtReq = empInTimeSheet;
                        var otReqQueryCode = TimeSheetToken.Role.GetRoleQueryCode("hr", "otreq");

                        // When both flows share the same query code, the timesheet employee list
                        // is reused and a second employee query is skipped.
                        if (otReqQueryCode != timeSheetQueryCode)
                        {
                            // A null OT query code is passed on as an empty string.
                            var otReqItem = new Items.QueryItem { FlowType = "otreq", QueryCode = otReqQueryCode ?? "" };
                            var otReqEmpTable = new EmpManager(CredentialToken).Get(otReqItem);
                            empInOtReq = otReqEmpTable.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
                        }

                        otReqCount = !string.IsNullOrEmpty(TimeSheetToken.OtReq) ? otReqTable.AsEnumerable().Count(t => empInOtReq.Contains(t.Field<string>("EMP_NO").ToTrim())) : 0;
                    }

                    dashboardItem.Add(LoadDashBoardItem("hr", queryString, timeSheetCount, otReqCount));
                }
            }

            return dashboardItem.ToArray();
        }

        /// <summary>
        /// Builds one role's dashboard entry from up to two links, each added only when GetPage
        /// allows that role's page and the count is above zero. Returns null when neither link
        /// qualifies.
        /// </summary>
        private DashboardItem LoadDashBoardItem(string role, string queryString, int timeSheetCount, int otReqCount = 0)
        {
            List<DashboardItemContent> dashboardItemContent = new List<DashboardItemContent>();

            // The link query is role=<role>&<queryString>, encrypted with AES. For example, role
            // "sup" gives "role=sup&startdate=...&enddate=...&status=Pending&empno=all" before
            // encryption.
            var cipherQs = EncryptUtil.AesEncrypt(string.Format("role={0}&{1}", role, queryString));

            if (GetPage(CredentialToken.EmpNo, role, "TimeSheet", "TimeSheet") && timeSheetCount > 0)
            {
                dashboardItemContent.Add(new DashboardItemContent
                {
                    Content = string.Format("<a href='TimeSheet/TimeSheet.aspx?{0}' style='text-decoration: none;'><i class='fa fa-clock-o' style='font-size:18px; color:black' aria-hidden='true'></i> {1}({2})</a>", cipherQs, "Pending TimeSheet ", timeSheetCount),
                    Text = "Pending TimeSheet " + "(" + timeSheetCount + ")",
                    Argument = "ApproveTimeSheet"
                });
            }

            if (GetPage(CredentialToken.EmpNo, role, "TimeSheet", "OTRequisition") && otReqCount > 0)
            {
                var suffix = string.Empty;
                // In mode "2", the suffix sends the link to OtRequisition2.aspx. For hr and sup
                // only, the query is re-encrypted with "&trans=Approve" appended; the emp link
                // keeps the plain query.
                if (TimeSheetToken.OtReq == "2")
                {
                    suffix = "2";
                    if (role == "hr" || role == "sup")
                    {
                        cipherQs = EncryptUtil.AesEncrypt("role=" + role + "&" + queryString + "&trans=Approve");
                    }
                }

                dashboardItemContent.Add(new DashboardItemContent
                {
                    Content = string.Format("<a href='TimeSheet/OtRequisition{0}.aspx?{1}' style='text-decoration: none;'><i class='fa fa-calendar-plus-o' style='font-size:18px; color:black' aria-hidden='true'></i> {2}({3})</a>", suffix, cipherQs, "Pending OT Requisition ", otReqCount),
                    Text = "Pending OT Requisition " + "(" + otReqCount + ")",
                    Argument = "ApproveOTReq"
                });
            }

            // Role keeps the raw key ("hr", "sup", "emp"), while RoleText holds the display text
            // looked up in the shared role resources.
            if (dashboardItemContent.Count > 0)
            {
                return new DashboardItem()
                {
                    Role = role,
                    RoleText = Lorrerex.Solution.Shared.Resource.Roles[role],
                    DashboardItemContent = dashboardItemContent.ToArray(),
                };
            }

            return null;
        }

        /// <summary>
        /// Mobile counterpart of LoadDashboard. It shows no banner, and its supervisor OT count
        /// always filters the shared OT table by "otreq" flow employees, whatever the mode.
        /// </summary>
        public DashboardItem[] LoadDashboardMobile(bool isCheckMethodExist = false)
        {
            if (isCheckMethodExist)
                return new DashboardItem[1];

            int timeSheetCount;
            int otReqCount = 0;

            // The window covers the current month and the two months before it. If now falls in
            // month M, the window runs from the first day of M-2 to the last day of M.
            DateTime startDate = DateUtil.GetMonthFirstDate(DateTime.Now).AddMonths(-2);
            DateTime endDate = DateUtil.GetMonthLastDate(DateTime.Now);

            string queryString = string.Format("startdate={0}&enddate={1}&status={2}&empno=all", startDate.ToString("yyyy-MM-dd"), endDate.ToString("yyyy-MM-dd"), "Pending");

            TimeSheetParam timeSheetParam = new TimeSheetParam { Field = TimeSheetParam.Fields.Primary, Query = { GreaterEqualDate = startDate, LesserEqualDate = endDate, Status = "Pending" } };
            var timeSheetTable = new TimeSheetHandler(CredentialToken).Get(timeSheetParam);
            var otReqTable = new System.Data.DataTable();
            switch (TimeSheetToken.OtReq)
            {
                case "1":
                    OtReqParam otReqParam = new OtReqParam { Field = OtReqParam.Fields.OtReqCount, Query = { GreaterEqualDate = startDate, LesserEqualDate = endDate, Status = "Pending" } };
                    otReqTable = new OtReqHandler(CredentialToken).Get(otReqParam);
                    break;
                case "2":
                    OtReq2Param otReq2Param = new OtReq2Param { Field = OtReq2Param.Fields.OtReqCount, Query = { GreaterEqualDate = startDate, LesserEqualDate = endDate, Status = "P" } };
                    otReqTable = new OtReq2Handler(CredentialToken).Get(otReq2Param);
                    break;
            }

            var dashboardItem = new List<DashboardItem>();
            
            if (CredentialToken.IsAdmin)
            {
                timeSheetCount = timeSheetTable.AsEnumerable().Count();
                otReqCount = !string.IsNullOrEmpty(TimeSheetToken.OtReq) ? otReqTable.AsEnumerable().Count() : 0;
                dashboardItem.Add(LoadDashBoardMobileItem("hr", queryString, timeSheetCount, otReqCount));
            }
            else
            {
                if (!CredentialToken.IsCrossCompany)
                {
                    timeSheetCount = timeSheetTable.AsEnumerable().Count(t => t.Field<string>("EMP_NO").ToTrim() == CredentialToken.UserId);
                    otReqCount = !string.IsNullOrEmpty(TimeSheetToken.OtReq) && TimeSheetToken.OtReqAccess.Contains("emp") ? otReqTable.AsEnumerable().Count(r => r.Field<string>("EMP_NO").ToTrim() == CredentialToken.UserId) : 0;
                    dashboardItem.Add(LoadDashBoardMobileItem("emp", queryString, timeSheetCount, otReqCount));
                }

                if (TimeSheetToken.Role.IsGivenRole("sup", null))
                {
                    ApprovalParam approvalParam = new ApprovalParam { Query = { Module = "TimeSheet", SupNo = CredentialToken.UserId } };
                    var approvalTable = new ApprovalHandler(CredentialToken).Get(approvalParam);
                    var empInTimeSheet = approvalTable.AsEnumerable().Where(e => e.Field<string>("FLOW").ToTrim() == "timesheet").Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
                    timeSheetCount = timeSheetTable.AsEnumerable().Count(t => empInTimeSheet.Contains(t.Field<string>("EMP_NO").ToTrim()));
                    // Unlike the desktop path, there is no per-mode branch here: modes "1" and "2"
                    // both filter otReqTable by the supervisor's "otreq" employees.
                    if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
                    {
                        var empInOtReq = approvalTable.AsEnumerable().Where(e => e.Field<string>("FLOW").ToTrim() == "otreq").Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
                        otReqCount = !string.IsNullOrEmpty(TimeSheetToken.OtReq) ? otReqTable.AsEnumerable().Count(t => empInOtReq.Contains(t.Field<string>("EMP_NO").ToTrim())) : 0;
                    }
                    
                    dashboardItem.Add(LoadDashBoardMobileItem("sup", queryString, timeSheetCount, otReqCount));
                }

                if (TimeSheetToken.Role.IsGivenRole("hr", null))
                {
                    var timeSheetQueryCode = TimeSheetToken.Role.GetRoleQueryCode("hr", "timesheet");
                    var timeSheetItem = new Items.QueryItem { FlowType = "timesheet", QueryCode = timeSheetQueryCode };
                    var timeSheetEmpTable = new EmpManager(CredentialToken).Get(timeSheetItem);
                    var empInTimeSheet = timeSheetEmpTable.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
                    timeSheetCount = timeSheetTable.AsEnumerable().Count(t => empInTimeSheet.Contains(t.Field<string>("EMP_NO").ToTrim()));

                    // Here the hr OT count requires only that an OT mode is set; no hr "otreq"
                    // role check is made.
                    if (!string.IsNullOrEmpty(TimeSheetToken.OtReq))
                    {
                        var empInOtReq = empInTimeSheet;
                        var otReqQueryCode = TimeSheetToken.Role.GetRoleQueryCode("hr", "otreq");

                        if (otReqQueryCode != timeSheetQueryCode)
                        {
                            var otReqItem = new Items.QueryItem { FlowType = "otreq", QueryCode = otReqQueryCode };
                            var otReqEmpTable = new EmpManager(CredentialToken).Get(otReqItem);
                            empInOtReq = otReqEmpTable.AsEnumerable().Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();
                        }

                        otReqCount = !string.IsNullOrEmpty(TimeSheetToken.OtReq) ? otReqTable.AsEnumerable().Count(t => empInOtReq.Contains(t.Field<string>("EMP_NO").ToTrim())) : 0;
                    }
                    
                    dashboardItem.Add(LoadDashBoardMobileItem("hr", queryString, timeSheetCount, otReqCount));
                }
            }

            return dashboardItem.ToArray();
        }

        /// <summary>
        /// Mobile links point to the mobile timesheet view and the OT requisition view. The items
        /// carry only Content, with no Text or Argument, and the link query is never re-encrypted.
        /// </summary>
        private DashboardItem LoadDashBoardMobileItem(string role, string queryString, int timeSheetCount, int otReqCount = 0)
        {
            List<DashboardItemContent> dashboardItemContent = new List<DashboardItemContent>();

            var cipherQs = EncryptUtil.AesEncrypt(string.Format("role={0}&{1}", role, queryString));

            if (GetPage(CredentialToken.EmpNo, role, "TimeSheet", "TimeSheet") && timeSheetCount > 0)
            {
                dashboardItemContent.Add(new DashboardItemContent
                {
                    Content = string.Format("<a href='../TimeSheet/m/View.aspx?{0}' style='text-decoration: none;'><i class='fa fa-clock-o' style='font-size:18px; color:black' aria-hidden='true'></i> {1}({2})</a>", cipherQs, "Pending TimeSheet " + "", timeSheetCount),
                });
            }

            if (GetPage(CredentialToken.EmpNo, role, "TimeSheet", "OTRequisition") && otReqCount > 0)
            {
                dashboardItemContent.Add(new DashboardItemContent
                {
                    Content = string.Format("<a href='../TimeSheet/OtReqView.aspx?{0}' style='text-decoration: none;'><i class='fa fa-calendar-plus-o' style='font-size:18px; color:black' aria-hidden='true'></i> {1}({2})</a>", cipherQs, "Pending OT Requisition " + "", otReqCount),
                });
            }

            // Role holds the display text from Resource.Roles rather than the raw role key, and
            // RoleText is left unset.
            if (dashboardItemContent.Count > 0)
            {
                return new DashboardItem()
                {
                    Role = Resource.Roles[role],
                    DashboardItemContent = dashboardItemContent.ToArray(),
                };
            }

            return null;
        }

        /// <summary>
        /// Returns the supervisor's pending timesheet count across all dates, since the query has
        /// no date bounds. Users without the sup role get 0.
        /// </summary>
        public int GetInboxCount()
        {
            int timeSheetCount = 0;

            TimeSheetParam timeSheetParam = new TimeSheetParam { Field = TimeSheetParam.Fields.Primary, Query = { Status = "Pending" } };
            var timeSheetTable = new TimeSheetHandler(CredentialToken).Get(timeSheetParam);

            if (TimeSheetToken.Role.IsGivenRole("sup", null))
            {
                ApprovalParam approvalParam = new ApprovalParam { Query = { Module = "TimeSheet", SupNo = CredentialToken.UserId } };
                var approvalTable = new ApprovalHandler(CredentialToken).Get(approvalParam);
                var empInTimeSheet = approvalTable.AsEnumerable().Where(e => e.Field<string>("FLOW").ToTrim() == "timesheet").Select(e => e.Field<string>("EMP_NO").ToTrim()).ToArray();

                // Uses the same "timesheet" flow filter on the approval table as the dashboard's
                // supervisor entry.
                timeSheetCount = timeSheetTable.AsEnumerable().Count(t => empInTimeSheet.Contains(t.Field<string>("EMP_NO").ToTrim()));
            }

            return timeSheetCount;
        }
    }
}
