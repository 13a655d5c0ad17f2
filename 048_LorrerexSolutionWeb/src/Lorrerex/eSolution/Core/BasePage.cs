/*
 * Builds SQL filter fragments for the signed-in user from token values of the active application,
 * and exposes them to derived pages. OnLoad reads an admin query, a user-access query and a
 * company list, each resolved through QueryAdapter.GetSubQuery or built inline. It then copies the
 * first non-empty one into ActualSubQuery. It sets all of this before calling base.OnLoad, so Load
 * handlers in derived pages already see the filters. GetQueryFilterForDeptDdl returns that filter,
 * or a filter on a single company when company versioning is on.
 */
using System;
using System.Data.Common;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Core
{
    public class BasePage : eSolution.Class.BasePage
    {
        /// <summary>
        /// Each fragment starts with a space and has no leading AND or WHERE, so callers must add
        /// the connecting keyword themselves.
        /// </summary>
        public string sCompanyQuery = "";
        public string sAdminSubQuery = "";
        public string sUserACQuery = "";
        public string ActualSubQuery = "";

        protected override void OnLoad(EventArgs e)
        {
            Adapter.QueryAdapter query = new Lorrerex.eSolution.Adapter.QueryAdapter();

            if (LoginSession.EApplication == "eLeave")
            {
                // The eLeave lookups run inside an explicit OpenDB/CloseDB pair around the
                // GetSubQuery calls.
                OpenDB();

                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("DefineQuery")))
                    sAdminSubQuery = query.GetSubQuery(ref DbConn, eLeaveUtil.GetTokenValue("DefineQuery"));

                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("UserACQuery")))
                    sUserACQuery = query.GetSubQuery(ref DbConn, "PQUERY", eLeaveUtil.GetTokenValue("UserACQuery"));

                if (!string.IsNullOrEmpty(eLeaveUtil.GetTokenValue("AccessCompany")))
                    sCompanyQuery = " COMPANY_CODE in ('" + eLeaveUtil.GetTokenValue("AccessCompany").Replace("'", "''").Replace(",", "','") + "')";

                CloseDB();
            }
            else if (LoginSession.EApplication == "eHR" || LoginSession.EApplication == "eEmployee")
            {
                if (!string.IsNullOrEmpty(eHRUtil.GetTokenValue("AdminQuery")))
                    sAdminSubQuery = query.GetSubQuery(ref DbConn, eHRUtil.GetTokenValue("AdminQuery"));

                if (!string.IsNullOrEmpty(eHRUtil.GetTokenValue("UserACQuery")))
                    sUserACQuery = query.GetSubQuery(ref DbConn, "PQUERY", eHRUtil.GetTokenValue("UserACQuery"));

                if (!string.IsNullOrEmpty(eHRUtil.GetTokenValue("CompanyCode")))
                    sCompanyQuery = " COMPANY_CODE in ('" + eHRUtil.GetTokenValue("CompanyCode").Replace("'", "''").Replace(",", "','") + "')";
            }
            else if (LoginSession.EApplication == "eAppraisal")
            {
                if (!string.IsNullOrEmpty(eAppraisalUtil.GetTokenValue("AdminQuery")))
                    sAdminSubQuery = query.GetSubQuery(ref DbConn, eAppraisalUtil.GetTokenValue("AdminQuery"));

                if (!string.IsNullOrEmpty(eAppraisalUtil.GetTokenValue("UserACQuery")))
                    sUserACQuery = query.GetSubQuery(ref DbConn, "PQUERY", eAppraisalUtil.GetTokenValue("UserACQuery"));

                if (!string.IsNullOrEmpty(eAppraisalUtil.GetTokenValue("CompanyCode")))
                    sCompanyQuery = " COMPANY_CODE in ('" + eAppraisalUtil.GetTokenValue("CompanyCode").Replace("'", "''").Replace(",", "','") + "')";
            }

            // Priority is admin query, then user-access query, then company list. If all three are
            // empty, ActualSubQuery stays "" and no filter applies.
            if (!string.IsNullOrEmpty(sAdminSubQuery))
                ActualSubQuery = sAdminSubQuery;
            else if (!string.IsNullOrEmpty(sUserACQuery))
                ActualSubQuery = sUserACQuery;
            else if (!string.IsNullOrEmpty(sCompanyQuery))
                ActualSubQuery = sCompanyQuery;

            base.OnLoad(e);
        }

        public string GetQueryFilterForDeptDdl(string selectedCompany)
        {
            string filter = ActualSubQuery;

            // Only when CoVersion is "1" and a company is given: the value is not split on commas,
            // so "A" yields " COMPANY_CODE in ('A')" and replaces ActualSubQuery entirely.
            if (LoginSession.CoVersion == "1"
                && !string.IsNullOrEmpty(selectedCompany))
                filter = " COMPANY_CODE in ('" + selectedCompany.Replace("'", "''") + "')";

            return filter;
        }

    }
}
