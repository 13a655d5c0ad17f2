/*
 * Serves claim data to web-service callers: employee lists, claim code choices, claim summaries,
 * one claim's full detail and entitlement tables. Every method turns the auth token into a
 * credential through GetCredential and builds its managers from it. Most also need the claim token
 * kept in the session, and fall back to the token an EntitlementManager supplies when the session
 * has none. GetClaimDetails is the longest path: it reads the claim rows, renders them through the
 * claim code's XML template and attaches approval routes to each row. It then calls
 * GetEntitlementItem and reads the mail log for the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Resources;
using System.Web;
using System.Web.Services;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Items.Service;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Web.Core.Utils;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params.Querys;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.Service {
    public class ClaimService : Shared.Service.Service {
        /// <summary>
        /// Gets the claim token.
        /// </summary>
        /// <value>The claim token.</value>
        private ClaimToken ClaimToken {
            // Returns null when the session has no "ClaimToken" entry, which is why callers that
            // need its flags fall back to EntitlementManager.ClaimToken.
            get {
                if (HttpContext.Current.Session["ClaimToken"] != null)
                    return (ClaimToken)HttpContext.Current.Session["ClaimToken"];
                return null;
            }
        }
        /// <summary>
        /// Gets the employee.
        /// </summary>
        /// <param name="authToken">The auth token.</param>
        /// <param name="loginDate">The login date.</param>
        /// <param name="year">The year.</param>
        /// <param name="company">The company.</param>
        /// <param name="department">The department.</param>
        /// <param name="costcentre">The costcentre.</param>
        /// <param name="section">The section.</param>
        /// <param name="empNo">The emp no.</param>
        /// <param name="roleQueryCode">The role query code.</param>
        /// <returns></returns>
        [WebMethod]
        public DataTable GetEmployee(string authToken, DateTime? loginDate, int? year = null, string company = null,
            string department = null, string costcentre = null, string section = null, string empNo = null,
            string roleQueryCode = null) {
            var mgr = new DropDownListManager(GetCredential(authToken), ClaimToken);
            // Without a year, no end date is passed. With a year, the third argument is 31
            // December of that year, so year 2024 gives 2024-12-31.
            if (!year.HasValue) {
                var dt = mgr.GetEmployee(roleQueryCode, loginDate, null, company, department, costcentre, section,
                    empNo, "TERMINATION_DATE", false, null);
                return dt;
            }
            else {
                var dt = mgr.GetEmployee(roleQueryCode, loginDate, new DateTime(((int)year).ToInt(), 12, 31), company,
                    department, costcentre, section, empNo, "TERMINATION_DATE", false, null);
                return dt;
            }
        }
        /// <summary>
        /// Gets the claim code.
        /// </summary>
        /// <param name="authToken">The auth token.</param>
        /// <returns></returns>
        [WebMethod]
        public DataTable GetClaimCode(string authToken) {
            var mgr = new DropDownListManager(GetCredential(authToken), ClaimToken);
            // Claim codes come from the "MED" category, the same category GetClaimDetails uses to
            // resolve a claim code into its entity.
            return mgr.GetCategory("MED");
        }
        /// <summary>
        /// Gets the claim.
        /// </summary>
        /// <param name="authToken">The auth token.</param>
        /// <param name="empNo">The emp no.</param>
        /// <param name="claimCode">The claim code.</param>
        /// <param name="status">The status.</param>
        /// <param name="year">The year.</param>
        /// <param name="empNos">The emp nos.</param>
        /// <param name="roleQueryCode">The role query code.</param>
        /// <param name="isAdmin">if set to <c>true</c> [is admin].</param>
        /// <param name="isEntry">if set to <c>true</c> [is entry].</param>
        /// <returns></returns>
        [WebMethod]
        public DataTable GetClaim(string authToken, string empNo, string claimCode, string status, int year,
            List<string> empNos, string roleQueryCode, bool isAdmin, bool isEntry) {
            // The travel request flag comes from the session token, or from a fresh
            // EntitlementManager's token when the session has none. LoginDate is 1 January of the
            // requested year, so 2024 gives 2024-01-01. ClaimCodes splits on commas without
            // trimming, and an empty or null claimCode gives null rather than an empty list.
            var param = new TransQueryItem {
                LoginUser = empNo,
                IsAdmin = isAdmin,
                IsEntryOfficer = isEntry,
                IsEnableTravelRequest = (ClaimToken ?? new Business.Managers.EntitlementManager(GetCredential(authToken)).ClaimToken).EnableTravelRequest,
                TerminationDate = GetCredential(authToken).TerminatedDate,
                RoleQuery = new QueryManager(GetCredential(authToken)).GetExpression(roleQueryCode),
                Status = status,
                LoginDate = new DateTime(year, 1, 1),
                EmpNos = empNos,
                ClaimCodes = !string.IsNullOrEmpty(claimCode) ? claimCode.Split(',').ToList() : null
            };
            // The trans manager gets the session token as it is, without that fallback, so here it
            // may be null.
            var mgr = new Business.Managers.TransManager(GetCredential(authToken), ClaimToken);
            return mgr.GetClaimCardGroup(param);
        }
        /// <summary>
        /// Gets the claim details.
        /// </summary>
        /// <param name="authToken">The auth token.</param>
        /// <param name="transNo">The trans no.</param>
        /// <param name="empNo">The emp no.</param>
        /// <param name="claimCode">The claim code.</param>
        /// <returns></returns>
        [WebMethod]
        public TransItem GetClaimDetails(string authToken, string transNo, string empNo = null,
            string claimCode = null) {
            // The empty placeholder objects let the code below set Employee.EmpNo and
            // ClaimCode.Code before the real entities are loaded.
            var item = new TransItem {
                TransNo = transNo,
                ClaimCode = new CodeEntity(),
                Employee = new EmployeeEntity(),
                Records = new List<RecordItem>()
            };
            var claimTemplateXmlPath = WebPathUtil.ServerMapPath(WebPathUtil.TemplateXmlPath);
            var credential = GetCredential(authToken);
            var hCode = new Business.Handlers.CodeHandler(credential);
            var hEmployee = new Business.Handlers.EmployeeHandler(credential);
            var hMailLog = new Shared.Handlers.MailLogHandler(credential);
            var mgrEntitlement = new Business.Managers.EntitlementManager(credential);
            // The session token is used first, and the EntitlementManager's token only when the
            // session has none. This resolved token feeds the trans and template managers, while
            // the routing code further down reads the session token directly.
            var claimToken = ClaimToken ?? mgrEntitlement.ClaimToken;
            var mgrTrans = new Business.Managers.TransManager(credential, claimToken);
            var mgrTemplate = new Business.Managers.TemplateManager(credential, claimToken);
            var paramTrans = new TransQueryItem {TransNo = item.TransNo};
            var dt = mgrTrans.GetClaimData(paramTrans);
            // Rows are grouped by transaction, employee, claim code, status and approval, and
            // EMPLOYER_AMOUNT is summed per group. For example, three rows in one group with 10,
            // 20 and 5 give a TotalAmount of 35.
            var data = dt.AsEnumerable()
                         .GroupBy(dr => new {
                             TransNo = dr["TRANS_NO"].ToTrim(),
                             EmpNo = dr["EMPCODE"].ToTrim(),
                             ClaimCode = dr["MEDICAL_CODE"].ToTrim(),
                             Level = dr["STATUS"].ToTrim(),
                             Approved = dr["CLAIM_APPROVED"].ToTrim()
                         })
                         .Select(g => new { g = g, lstData = g.ToList() })
                         .Select(o => new { o.g.Key.TransNo, o.g.Key.EmpNo, o.g.Key.ClaimCode, o.g.Key.Level, o.g.Key.Approved, TotalAmount = o.lstData.Sum(r => r["EMPLOYER_AMOUNT"].ToDouble()) })
                         .ToList();
            // Only the first group's values fill the header fields.
            if (data.Count > 0) {
                item.Employee.EmpNo = data[0].EmpNo;
                item.ClaimCode.Code = data[0].ClaimCode;
                item.Level = data[0].Level;
                item.Approved = data[0].Approved;
                item.TotalAmount = data[0].TotalAmount;
            }
            else {
                // With no stored rows, the caller's empNo and claimCode are used, or empty
                // strings, so the lookups below still have a key.
                item.Employee.EmpNo = !string.IsNullOrEmpty(empNo) ? empNo : "";
                item.ClaimCode.Code = !string.IsNullOrEmpty(claimCode) ? claimCode : "";
            }
            // This replaces the placeholder with the full employee record, and the claim code
            // entity is replaced the same way just after it.
            item.Employee = hEmployee.Get(item.Employee.EmpNo).ToClass<EmployeeEntity>(false, true, false);
            var param = new CodeParam {
                Field = CodeParam.Fields.Code,
                Query = { Code = item.ClaimCode.Code, Category = "MED" }
            };
            item.ClaimCode = hCode.GetEntity<CodeEntity>(param);
            // The template XML for this claim code decides which columns appear: only visible
            // controls are kept, ordered by ColumnNo.
            var dt1 = mgrTemplate.GetTemplateByClaimCode(claimTemplateXmlPath, item.ClaimCode.Code);
            var dtTemplate = dt1.Tables["Template"];
            var controls = dtTemplate.ToCollection<ControlPropertiesItem>(false, true, false)
                .Where(o => o.Visible)
                .OrderBy(o => o.ColumnNo)
                .ToList();
            var columns = mgrTemplate.GetDropDownColumn(dtTemplate.DefaultView);
            // The loop runs over every raw row rather than the groups, so each claim line becomes
            // its own RecordItem.
            foreach (DataRow dr in dt.Rows) {
                var l = new List<Shared.Items.Service.DataItem>();
                // There is one DataItem per visible template control, and drop-down controls are
                // flagged IsCompositeKey.
                l.AddRange(controls.Select(control => new Shared.Items.Service.DataItem {
                    ColumnName = control.HeaderText,
                    Value = mgrTemplate.GetFieldText(dtTemplate.DefaultView, dr, columns,
                        control.FieldName, item.Employee.EmpNo, item.ClaimCode.Code, dr["SUBCODE"].ToTrim()),
                    IsCompositeKey = control.Type == Lorrerex.Solution.Claim.Core.Resource.ControlMode.DropDownList
                }));
                // The amendment reason is added only when it is not blank.
                if (!string.IsNullOrEmpty(dr["REASON_AMENDMENT"].ToTrim())) {
                    l.Add(new Shared.Items.Service.DataItem {
                        ColumnName = "Reason Amendment",
                        Value = dr["REASON_AMENDMENT"].ToTrim()
                    });
                }
                // The rejection reason depends on the first group's Approved value, not on this
                // row's value. It is added even when the reason text is blank.
                if (item.Approved.EqualsIngoreCase("FALSE")) {
                    l.Add(new Shared.Items.Service.DataItem {
                        ColumnName = "Reason Rejection",
                        Value = dr["REASON_REJECTION"].ToTrim()
                    });
                }
                var transId = dr["DATE_SERIALNUM"].ToInt();
                // The group code is looked up only when the session token names an approval group,
                // which is mapped through Shared.Resource.EmpCodes to an employee field. Otherwise
                // it is an empty string.
                var groupCode = ClaimToken != null && !string.IsNullOrEmpty(((BaseToken)ClaimToken).ApprovalGroup)? new Business.Handlers.EmployeeHandler(credential).GetField(item.Employee.EmpNo, Shared.Resource.EmpCodes[((BaseToken) ClaimToken).ApprovalGroup]) : "";
                Business.Managers.Approval.ClaimRouteManager claimRoute = new Business.Managers.Approval.ClaimRouteManager(credential, ClaimToken, new RouteItem {
                    TransId = transId,
                    EmpNo = item.Employee.EmpNo,
                    Category = item.ClaimCode.Code,
                    GroupCode = groupCode
                });
                // The route is first built with the claim code as its category, and kept only if
                // it yields a "sup" approver.
                var supervisors = claimRoute.Approvers.Where(o => o.Role == "sup").ToList();
                // With no "sup" approver, the route is rebuilt without a category in the RouteItem
                // given to the constructor. The category is set on RouteItem only after
                // construction.
                if (supervisors.Count == 0) {
                    claimRoute = new Business.Managers.Approval.ClaimRouteManager(credential, ClaimToken, new RouteItem {
                        TransId = transId,
                        EmpNo = item.Employee.EmpNo,
                        GroupCode = groupCode
                    });
                    claimRoute.RouteItem.Category = item.ClaimCode.Code;
                }
                // Approvers with role "emp" are dropped, and the rest are ordered by Level.
                var approvers = claimRoute.Approvers.Where(o => o.Role != "emp").OrderBy(o => o.Level).ToList();
                if (approvers.Count > 0) {
                    // Because approvers is a non-empty subset, claimRoute.Approvers[0] exists.
                    // When that first entry has status "P", hr and admin approvers get " - Submit"
                    // appended to their EmpNo, so "E01" reads "E01 - Submit" in the response.
                    foreach (var approver in from approver in approvers
                                             where approver.Role == "hr" || approver.Role == "admin"
                                             where claimRoute.Approvers[0].Status == "P"
                                             select approver) {
                        approver.EmpNo += " - Submit";
                    }
                }
                item.Records.Add(new RecordItem {DataItems = l, Approvers = approvers});
            }
            // The entitlement uses the resolved employee and claim code, through the same web
            // method that callers can invoke directly.
            var entitlement = GetEntitlementItem(authToken, item.Employee.EmpNo, item.ClaimCode.Code);
            item.Entitlement = entitlement.Entitlement;
            item.SubClaimEntitlement = entitlement.SubClaimEntitlement;
            // Reads the mail log entries linked to this transaction number, oldest first.
            var paramMail = new Shared.Params.MailLogParam {
                Query = {LinkId = item.TransNo},
                OrderBy = Shared.Params.MailLogParam.OrderBys.Date_Ascending
            };
            item.Mails = hMailLog.GetEntities<Shared.Entities.MailLogEntity>(paramMail).ToList();
            return item;
        }
        /// <summary>
        /// Gets the entitlement.
        /// </summary>
        /// <param name="authToken">The auth token.</param>
        /// <param name="emps">The emps.</param>
        /// <param name="year">The year.</param>
        /// <returns></returns>
        [WebMethod]
        public DataTable GetEntitlement(string authToken, string emps, string year) {
            var credential = GetCredential(authToken);
            var mgrEntitlement = new Business.Managers.EntitlementManager(credential);
            var claimToken = ClaimToken ?? mgrEntitlement.ClaimToken;
            List<string> employees;
            // A comma-separated emps list is split without trimming. When emps is empty, the
            // credential's own UserId is the only employee.
            if (!string.IsNullOrEmpty(emps)) employees = emps.Split(',').ToList();
            else {
                employees = new List<string>();
                employees.Add(credential.UserId);
            }
            // LoginDate is 1 January of year, so "2024" gives 2024-01-01. The feature flags are
            // copied from the resolved claim token, which must be non-null here.
            var param = new EntitlementQueryItem {
                CompanyName = credential.Company,
                EntitlementYear = year.ToInt(),
                LoginDate = new DateTime(year.ToInt(), 1, 1),
                IsAppendEmpCol = true,
                IsEnableAdjustEntitlement = claimToken.EnableAdjustEntitlement,
                IsEnableYearlyEntitlement = claimToken.EnableYearlyEntitlement,
                IsEnableYearlyEntitlementProrate = claimToken.EnableYearlyEntitlementProrate,
                IsEnableRangeEntitlement = claimToken.EnableRangeEntitlement,
                IsEnableBlockYearByYear = claimToken.EnableBlockYearByYear,
                BlockYearDateType = claimToken.BlockYearDateType,
                FinancialYearStartMonth = claimToken.FinancialYearStartMonth,
                IgnorePrefixCode = claimToken.IgnorePrefixCode,
                ShowCurrentMonthTaken = claimToken.ShowCurrentMonthTaken,
                ShowTaken = true
            };
            return mgrEntitlement.GetEntitlement(param, employees);
        }
        /// <summary>
        /// Gets the entitlement item.
        /// </summary>
        /// <param name="authToken">The auth token.</param>
        /// <param name="emp">The emp.</param>
        /// <param name="claimCode">The claim code.</param>
        /// <returns></returns>
        [WebMethod]
        public TransItem GetEntitlementItem(string authToken, string emp, string claimCode) {
            var credential = GetCredential(authToken);
            var mgrEntitlement = new Business.Managers.EntitlementManager(credential);
            var claimToken = ClaimToken ?? mgrEntitlement.ClaimToken;
            var item = new TransItem();
            // Year and month come from the credential, not from the caller, so Year 2024 and Month
            // 3 give a LoginDate of 2024-03-01. Bonus and bring-forward figures are switched off.
            var param = new EntitlementQueryItem {
                EmpNo = emp,
                ClaimCode = claimCode,
                CompanyName = credential.Company,
                EntitlementYear = credential.Year.ToInt(),
                LoginDate = new DateTime(credential.Year.ToInt(), credential.Month.ToInt(), 1),
                ShowBonus = false,
                ShowBringForward = false,
                IsEnableAdjustEntitlement = claimToken.EnableAdjustEntitlement,
                IsEnableYearlyEntitlement = claimToken.EnableYearlyEntitlement,
                IsEnableYearlyEntitlementProrate = claimToken.EnableYearlyEntitlementProrate,
                IsEnableRangeEntitlement = claimToken.EnableRangeEntitlement,
                IsEnableBlockYearByYear = claimToken.EnableBlockYearByYear,
                BlockYearDateType = claimToken.BlockYearDateType,
                FinancialYearStartMonth = claimToken.FinancialYearStartMonth,
                IgnorePrefixCode = claimToken.IgnorePrefixCode,
                ShowCurrentMonthTaken = claimToken.ShowCurrentMonthTaken,
                ShowTaken = true
            };
            // The benefit scheme is looked up for this employee using param.Date before the ents
            // are fetched, so the query carries it.
            param.BenefitScheme = new Business.Managers.EmpManager(credential)
                .GetEmpBenefitScheme(param.EmpNo, param.Date);
            // The ents list is fetched once and reused for the entitlement and, below, for the
            // sub-claim entitlement.
            var ents = mgrEntitlement.GetEnts(param);
            item.Entitlement = mgrEntitlement.GetEntitlement(param, ents);
            // The sub-claim entitlement is filled only when exactly one ent is returned. Single
            // then requires that ent's Dependancy to be null, or it throws.
            if ((ents != null) && (ents.Count == 1)) {
                item.SubClaimEntitlement = mgrEntitlement.GetSubClaimEntitlement(param,
                    ents.Single(o => o.Dependancy == null).SubClaims);
            }
            return item;
        }
    }
}
