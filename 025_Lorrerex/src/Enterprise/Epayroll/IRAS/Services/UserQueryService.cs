/*
 * Builds the list of query filter fragments that restrict a payroll query for a user.
 * PrepareFilters always starts with the period and active-employee filters. It then looks up the
 * user's access profile and appends, each joined by AND, the saved user query and the profile's
 * employee-access report. When asked, it also appends an AND NOT group that excludes the rows
 * matched by the wage-hiding report. GetQueryParameters turns stored report detail rows into those
 * fragments. The payload is mutated and reused as the filter for every repository call, so
 * IntParam1 must be set before each detail lookup.
 */
using Enterprise.PayrollApp.Common.Dto;
using Enterprise.PayrollApp.Common.Exceptions;
using Enterprise.PayrollApp.Common.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Lorrerex.Enterprise.Epayroll.IRAS;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities;
using Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model;
using Lorrerex.Enterprise.Epayroll.IRAS.Helpers;
using Lorrerex.Enterprise.Epayroll.IRAS.Interface;
using Lorrerex.Enterprise.Epayroll.IRAS.Repository;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Services
{
    public class UserQueryService
    {
        private readonly IRASDbcontext _context;
        private IEnumerable<ReportDetail> _ReportDetails;
        private readonly IRepository<UserAccesProfiles> _UserAccesProfilesrepository;
        private readonly IRepository<ReportDetail> _ReportDetailRepository;
        private readonly IRepository<ReportMain> _ReportMainRepository;
        /// <summary>
        /// Replaced on each PrepareFilters call by its argument, so it reflects only the latest
        /// call.
        /// </summary>
        private bool _RequiredHideWages = true;

        public UserQueryService(IRASDbcontext dbcontext)
        {
            _context = dbcontext ?? throw new ArgumentNullException(nameof(dbcontext));
            _ReportDetails = new List<ReportDetail>();
            _UserAccesProfilesrepository = new UserAccesProfilesRepository(dbcontext);
            _ReportDetailRepository = new ReportDetailRepository(dbcontext);
            _ReportMainRepository = new ReportMainRepository(dbcontext);
        }

        /// <summary>
        /// Emits one fragment per detail row, in FieldId order.
        /// </summary>
        private List<QueryParameterDto> GetQueryParameters(string GROUPID, IEnumerable<ReportDetail> reportDetails)
        {
            string OpenParentisis = string.Empty;
            string ClosedParentisis = string.Empty;
            int intCounter = 0;
            int intOrder = reportDetails.Count();

            List<QueryParameterDto> args = new List<QueryParameterDto>();

            foreach (var detail in reportDetails.OrderBy(x => x.FieldId))
            {
                intCounter++;
                // For group "NOT", the first row gets "(" and the row whose position equals the
                // row count gets ")"; rows in between keep the values left by the row before them.
                // With a single row only "(" is set, since the first test wins.
                if (GROUPID == "NOT")
                {
                    if (intCounter == 1)
                    {
                        OpenParentisis = "(";
                        ClosedParentisis = "";
                    }
                    else if (intCounter == intOrder)
                    {
                        OpenParentisis = "";
                        ClosedParentisis = ")";
                    }
                }
                else
                {
                    // Any other group takes each row's own LeftFlag and RightFlag, trimmed.
                    OpenParentisis = detail.LeftFlag.Alltrim();
                    ClosedParentisis = detail.RightFlag.Alltrim();
                }

                args.Add(new QueryParameterDto()
                {
                    COLUMNNAME = detail.ColumnName,
                    FIELDTYPE = detail.FieldType,
                    OpenParentisis = OpenParentisis,
                    ClosedParentisis = ClosedParentisis,
                    FIELDVALUE = detail.FieldValue,
                    OPERATEFLAG = detail.OperateFlag,
                    RELTYPE = detail.RelType.Alltrim(),
                    GROUPID = GROUPID,
                    PreCondition = ""
                });
            }

            return args;
        }

        public async Task<List<QueryParameterDto>> PrepareFilters(ApiPayload payload, bool RequiredHideWages = true)
        {
            _RequiredHideWages = RequiredHideWages;
            var result = new List<QueryParameterDto>();

            var args = new List<QueryParameterDto>();
            var argsHideWages = new List<QueryParameterDto>();
            var argsEmployees = new List<QueryParameterDto>();
            var argsUser = new List<QueryParameterDto>();

            // Period is read as yyyyMM, so "202403" gives year 2024 and month 3; a string shorter
            // than six characters, or one with non-digits in those positions, throws.
            payload.LogOnYear = int.Parse(payload.Period.Substring(0, 4));
            payload.LogOnMonth = int.Parse(payload.Period.Substring(4, 2));

            result.AddRange(QueryStringFormatter.OnPeriod(payload.Period));
            result.AddRange(QueryStringFormatter.whereActiveEmployee(payload.DtParam1, payload.DtParam2));

            // With no access profile for the payload, only the period and active-employee filters
            // are returned.
            var model = await _UserAccesProfilesrepository.GetAsync<ApiPayload>(payload);

       

            if (model != null)
            {
               
                   

                    if (!string.IsNullOrEmpty(payload.UserQuery))
                    {
                        var reportMain = await _ReportMainRepository.GetAsync<ApiPayload>(payload);
                        if (reportMain != null)
                        {
                            // The saved query's ReportId goes into IntParam1, so the detail lookup
                            // returns that report's rows.
                            payload.IntParam1 = reportMain.ReportId;
                            var details = await _ReportDetailRepository.GetsAsync<ApiPayload>(payload);
                            argsUser = GetQueryParameters("WHERE", details);
                            if (argsUser.Count > 0)
                            {
                                // The AND joiner is added before the group, and only when the
                                // group has rows, so a report with no details adds nothing.
                                QueryStringFormatter.WithAND(result);
                                result.AddRange(argsUser);
                            }
                        }
                    }

               
                
                if (model.ACCESS_QUERY == "Y")
                {
                    // A missing REPORTID becomes 0 for the detail lookup.
                    payload.IntParam1 = model.REPORTID.HasValue ? model.REPORTID.Value : 0;
                    var details = await _ReportDetailRepository.GetsAsync<ApiPayload>(payload);
                    argsEmployees = GetQueryParameters("WHERE", details);
                    if (argsEmployees.Count > 0)
                    {
                        QueryStringFormatter.WithAND(result);
                        result.AddRange(argsEmployees);
                    }

                }
                // Wage hiding needs both WAGE_QUERY "Q" on the profile and the caller's flag; the
                // rows are wrapped as AND NOT ( ... ) so that matching records are excluded.
                if (model.WAGE_QUERY == "Q" && _RequiredHideWages)
                {
                    payload.IntParam1 = model.REPORT_WAGEID.HasValue ? model.REPORT_WAGEID.Value : 0;
                    var details = await _ReportDetailRepository.GetsAsync<ApiPayload>(payload);
                    argsHideWages = GetQueryParameters("WHERE", details);
                    if (argsHideWages.Count > 0)
                    {
                        QueryStringFormatter.WithANDNOT(result);
                        QueryStringFormatter.Withparentheses(result, "(");
                        result.AddRange(argsHideWages);
                        QueryStringFormatter.Withparentheses(result, ")");
                    }
                }

            
            }

            return result;
        }
    }
}
