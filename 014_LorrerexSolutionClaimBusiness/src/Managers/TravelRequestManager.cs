using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Utils;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using System.Linq;
using BaseParam = Lorrerex.Solution.Claim.Core.Params.BaseParam;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class TravelRequestManager : BaseManager
    {
        public TravelRequestManager(CredentialToken credentialToken)
            : base(credentialToken)
        { }

        public TravelRequestManager(CredentialToken credentialToken, ClaimToken claimToken)
            : base(credentialToken, claimToken)
        {
        }

        public DataTable GetTrans(TravelQueryItem item)
        {
            // Conditions are collected as SQL fragments and joined with " and ". For example, a
            // role query "A" and a status query "B" become "A and B".
            string status = DataUtil.GetQueryStatus(item.Status);
            var subQuery = new List<string>();

            var param = new TravelTransParam
            {
                Field = TravelTransParam.Fields.Default,
                Query =
                {
                    InEmpNo = item.EmpNos,
                    TransNo = item.TransNo,
                    LikeTransNo = item.LikeTransNo,
                    InDeparture = item.Departures,
                    InDestination = item.Destinations,
                },
                OrderBy = TravelTransParam.OrderBys.Date
            };

            // Emp and Code are set to new items so that the termination date can be assigned to
            // p.Emp below.
            param.Emp = new EmpItem();
            param.Code = new CodeItem();

            var p = param;
            // Users who are neither admins nor entry officers only see their own requests.
            if (!item.IsAdmin && !item.IsEntryOfficer) p.Query.EmpNo = item.LoginUser;

            if (!string.IsNullOrEmpty(item.RoleQuery)) subQuery.Add(item.RoleQuery);

            p.Emp.TerminationDate = CredentialToken.TerminatedDate;
            // The login date limits results to its year, matched against the start year when the
            // token enables that, otherwise against the transaction year; a minimum date applies
            // no year filter.
            if (item.LoginDate.ToDateTime() != DateTime.MinValue)
            {
                if (ClaimToken.EnableFilterByStartYear)
                    p.Query.StartYear = item.LoginDate.Year;
                else p.Query.Year = item.LoginDate.Year;
            }
            if (!string.IsNullOrEmpty(status)) subQuery.Add(status);
            if (subQuery.Count > 0) p.Base.SubQuery = string.Join(" and ", subQuery);

            return new TravelTransHandler(CredentialToken).Get(p);
        }

        public DataTable GetRequestToApprove(TravelQueryItem item)
        {
            string roleQuery = item.RoleQuery;

            // Prefixes bracketed fields with the E. alias unless the query already uses it, for
            // example "[DEPT]='X'" becomes "E.[DEPT]='X'".
            if (!roleQuery.Contain("E.")) roleQuery = roleQuery.Replace("[", "E.[");

            var param = new TravelTransParam
            {
                Field = TravelTransParam.Fields.Default,
                Query =
                {
                    StatusGreaterZero = true,
                    IsNullClaimApproved = true,
                    TransNo = item.TransNo,
                    LikeTransNo = item.LikeTransNo,
                    InEmpNo = item.EmpNos,
                    InDeparture = item.Departures,
                    InDestination = item.Destinations,
                },
                OrderBy = TravelTransParam.OrderBys.Date
            };

            param.Emp = new EmpItem();
            param.Code = new CodeItem();
            param.Base = new BaseParam.Based { SubQuery = roleQuery };

            var p = param;
            if (!item.IsAdmin)
            {
                if (ClaimToken.EnableStandIn)
                    p.Query.CurrentSupervisorOrStandIn = item.LoginUser;
                else
                    p.Query.CurrentSupervisor = item.LoginUser;
            }
            p.Emp.TerminationDate = CredentialToken.TerminatedDate;

            return new TravelTransHandler(CredentialToken).Get(p);
        }

        /// <summary>
        /// The first setting row with IS_REQUEST_FORM=1 supplies the code and template file; with
        /// no such row both ref values are left unchanged.
        /// </summary>
        public void RetriveTravelRequestSetting(DataTable dtTravelSetting, ref string templateFile, ref string travelCode)
        {
            var existed = new DataView(dtTravelSetting) { RowFilter = "IS_REQUEST_FORM=1" };
            if (existed.Count > 0)
            {
                travelCode = existed[0]["CODE"].ToTrim();
                templateFile = existed[0]["TEMPLATE_FILE"].ToTrim();
            }
        }

        /// <summary>
        /// Appends to a caller's SQL filter. With a role, current approver level 2 adds " and
        /// STATUS='2' ", and a level below 1 requires an empty or null status. With a status flag,
        /// an empty-status condition is also appended, so both can apply.
        /// </summary>
        public void ManageReSubmitEvent(ref string append, bool isRoleNotNull, bool isStatusNotNull, TransManager mgrTrans, TransQueryItem prmTrans)
        {
            if (isRoleNotNull)
            {
                int iCurrentLevel = mgrTrans.GetCurrentApproverLevel(prmTrans.RecordId, prmTrans.TransNo, prmTrans.IsTravelRequest);
                if (iCurrentLevel < 1)
                    append = append + " and (STATUS is null or STATUS ='')";
                else
                    append = append + " and STATUS='" + iCurrentLevel + "' ";
            }

            if (isStatusNotNull)
                append = append + " and (STATUS='' or STATUS is null) ";
        }

    }
}
