/*
 * Works out, for claims, which claim codes an employee may use and which email addresses to copy
 * or notify for approval. GetCodeEntities reads the employee's birth date, hire date and company.
 * It measures age, service years, anniversary and contract month up to
 * CredentialToken.TerminatedDate, then passes these with the ClaimToken switches to
 * CodeHandler.GetClaimCodeSupport. PrepareCc reads the employee's "Claim" CC group rows, picks the
 * set for the claim code or else the default set, and turns each row into an email address. Both
 * methods use the CredentialToken given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class CcGroupManager : Lorrerex.Solution.Claim.Business.Handlers.BaseHandler
    {
        public CcGroupManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        /// <summary>
        /// Returns null, not an empty sequence, when empNo is null or empty, so callers must check
        /// for null before enumerating.
        /// </summary>
        public IEnumerable<Core.Entities.CodeEntity> GetCodeEntities(string empNo)
        {
            var empManager = new EmpManager(CredentialToken);
            var handler = new Lorrerex.Solution.Claim.Business.Handlers.CodeHandler(CredentialToken);

            if (!string.IsNullOrEmpty(empNo))
            {
                // Only these three columns are requested, and the casts below assume GetEmp
                // returns an EmpEntity with them filled.
                var empEntity = empManager.GetEmp(empNo, "COMPANY_CODE,DOB,HIRED_DATE");

                int EMP_AGE = Core.Utils.AppUtil.ReturnAge(((Solution.Shared.Entities.EmpEntity)empEntity).Dob.ToDateTime(), CredentialToken.TerminatedDate);
                // This is a plain difference of calendar years, so a hire late in one year and a
                // reference date early in the next already count as 1.
                int EMP_YEAR = CredentialToken.TerminatedDate.Year - ((Solution.Shared.Entities.EmpEntity)empEntity).HiredDate.ToDateTime().Year;
                int EMP_ANNIVERSARY = Core.Utils.AppUtil.ReturnAnniversary(((Solution.Shared.Entities.EmpEntity)empEntity).HiredDate.ToDateTime(), CredentialToken.TerminatedDate);

                var empPlacementStartDate = DateTime.MinValue;
                var empPlacementEndDate = DateTime.MinValue;

                // Both dates are passed by ref and stay at DateTime.MinValue when no placement is
                // found, which the check below relies on.
                empManager.GetEmpPlacementPeriod(empNo, CredentialToken.TerminatedDate, ref empPlacementStartDate, ref empPlacementEndDate);

                // -1 means no placement period. Otherwise the month count runs from placement
                // start to TerminatedDate, and the end date is only checked for presence.
                int EMP_MONTH = -1;

                if (empPlacementStartDate != DateTime.MinValue && empPlacementEndDate != DateTime.MinValue)
                    EMP_MONTH = Core.Utils.AppUtil.ReturnContractMonth(empPlacementStartDate, CredentialToken.TerminatedDate);


                string BenefitSchemeCode = empManager.GetEmpBenefitScheme(empNo, CredentialToken.TerminatedDate);

                // True when hidden claims are enabled and the caller's role is not in
                // HiddenClaimVisibleRole; the flag is passed on to the code query.
                bool IsHiddenClaim = ClaimToken.EnableHiddenClaim && !ClaimToken.HiddenClaimVisibleRole.Contains(CredentialToken.Role);

                var datatable = handler.GetClaimCodeSupport(empNo, BenefitSchemeCode,
                    ClaimToken.IgnorePrefixCode,
                    ClaimToken.HideClaimCodePrefix,
                    ClaimToken.EnableInActiveCode,
                    ClaimToken.EnableClaimCodeByCompany,
                    ((Solution.Shared.Entities.EmpEntity)empEntity).CompanyCode,
                    ClaimToken.EnableRangeEntitlement,
                    IsHiddenClaim,
                    EMP_AGE, EMP_YEAR, EMP_ANNIVERSARY, EMP_MONTH);

                return datatable.ToCollection<Solution.Claim.Core.Entities.CodeEntity>(false, true);
            }
            else
                return null;
        }

        /// <summary>
        /// Returns Item1 as the copy list, from rows with APPLY = "T", and Item2 as the approver
        /// list, from rows with APPROVE = "T". Both lists are deduplicated.
        /// </summary>
        public System.Tuple<List<string>, List<string>> PrepareCc(Core.Entities.ClaimEntity Claim)
        {
            List<string> CC = new List<string>();
            List<string> Approver = new List<string>();

            #region Retrieve Cc Group List

            System.Data.DataTable dt = null;

            var param = new CcGroupParam()
            {
                Query =
                {
                    Module = "Claim",
                    EmpNo = Claim.EmpNo
                }
            };
            ((BaseParam)param).Column = new BaseParam.Columns()
            {
                JoinField = "CC"
            };
            ((BaseParam)param).Emp = new Solution.Shared.Items.EmpItem()
            {
                TerminationDate = DateTime.Now
            };

            dt = new Shared.Handlers.CcGroupHandler(CredentialToken).Get(param);

            // Rows for this exact claim code take precedence. If none match, rows with blank or
            // null CODE serve as the default group. If neither exists, both lists come back empty.
            var dv1 = new DataView(dt) { RowFilter = "CODE='" + Claim.ClaimCode + "'" };

            var dt1 = dv1.ToTable();

            if (dt1 != null && dt1.Rows.Count > 0)
            {
                dt = dt1;
            }
            else
            {
                var dv2 = new DataView(dt) { RowFilter = "CODE='' OR CODE IS NULL" };
                var dt2 = dv2.ToTable();

                dt = dt2;
            }

            var dv = dt.DefaultView;

            // Sorting by COMPANY groups each company's rows, so the loop rebuilds the per-company
            // EmpHandler only when the company changes.
            dv.Sort = "COMPANY";

            dt = dv.ToTable();

            #endregion

            string lastCompany = "";

            var handler = new Shared.Handlers.EmpHandler(CredentialToken);

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                // A CC value containing "@" is used as written. A row in the caller's own company
                // with an EMAIL_AC_NO uses that address. Otherwise CC is treated as an employee
                // number and looked up in the row's company. Rows with a blank company that match
                // none of these add nothing.
                if (dr["CC"].ToTrim().Contains("@"))
                {
                    if (dr["APPLY"].ToTrim() == "T")
                        CC.Add(dr["CC"].ToTrim());
                    if (dr["APPROVE"].ToTrim() == "T")
                        Approver.Add(dr["CC"].ToTrim());
                }
                else if (dr["COMPANY"].ToTrim() == CredentialToken.Company && dr["EMAIL_AC_NO"].ToTrim() != "")
                {
                    if (dr["APPLY"].ToTrim() == "T")
                        CC.Add(dr["EMAIL_AC_NO"].ToTrim());
                    if (dr["APPROVE"].ToTrim() == "T")
                        Approver.Add(dr["EMAIL_AC_NO"].ToTrim());
                }
                else if (dr["COMPANY"].ToTrim() != "")
                {
                    Solution.Shared.Params.EmpParam emp_param;
                    System.Data.DataTable emp_dt;

                    if (lastCompany == "" || lastCompany != dr["COMPANY"].ToTrim())
                    {
                        lastCompany = dr["COMPANY"].ToTrim();

                        // The new credential carries only the Company, so the lookup runs against
                        // that company.
                        var credential = new Solution.Shared.Tokens.CredentialToken()
                        {
                            Company = lastCompany
                        };

                        handler = new Solution.Shared.Handlers.EmpHandler(credential);
                    }

                    emp_param = new Solution.Shared.Params.EmpParam()
                    {
                        Query =
                        {
                            EmpNo = dr["CC"].ToTrim(),
                            TerminationDate = DateTime.Now
                        },
                        Field = Solution.Shared.Params.EmpParam.Fields.CcEmail
                    };

                    emp_dt = handler.Get(emp_param);

                    // Only the first returned row's EMAIL_AC_NO is used, and a blank address adds
                    // nothing to either list.
                    if (emp_dt != null && emp_dt.Rows.Count > 0)
                    {
                        if (emp_dt.Rows[0]["EMAIL_AC_NO"].ToTrim() != "")
                        {
                            if (dr["APPLY"].ToTrim() == "T")
                                CC.Add(emp_dt.Rows[0]["EMAIL_AC_NO"].ToTrim());
                            if (dr["APPROVE"].ToTrim() == "T")
                                Approver.Add(emp_dt.Rows[0]["EMAIL_AC_NO"].ToTrim());
                        }
                    }
                }
            }

            // Distinct drops repeats, such as one address reached both literally and by lookup,
            // and keeps first-seen order.
            CC = CC.Distinct().ToList();
            Approver = Approver.Distinct().ToList();

            return Tuple.Create<List<string>, List<string>>(CC, Approver);
        }
    }
}
