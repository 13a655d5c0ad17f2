/*
 * Extends the shared employee manager with claim-specific lookups: employee fields with an
 * optional replacement hire date, employees on claims the current user approves, and date-based
 * placement records that supply a benefit scheme and a period. The constructor swaps the inherited
 * token for the claim token, so every later call sees claim settings such as
 * EnableOriginalHiredDate and EnableRangeEntitlement. The placement methods build on each other:
 * GetEmpPlacement sorts the rows, GetEmpPlacementActive narrows them to one row for a date, and
 * the scheme and period methods read that row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Claim.Core.Entities;
using BaseHandler = Lorrerex.Solution.Claim.Business.Handlers.BaseHandler;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class EmpManager : Solution.Shared.Managers.EmpManager
    {
        public ClaimToken ClaimToken;

        public EmpManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
            // The claim token comes from a claim handler built on the same credentials and
            // replaces the inherited Token, so base-class members run with claim settings.
            BaseHandler bsHandler = new BaseHandler(credentialToken);

            ClaimToken = bsHandler.ClaimToken;
            Token = ClaimToken;
            Token.Role.UserRoles = ClaimToken.Role.UserRoles;
        }

        public EmployeeEntity GetEmp(string empNo, string fields)
        {
            EmpParam param = new EmpParam
            {
                Field = EmpParam.Fields.CustomField,
                Query = { EmpNo = empNo }
            };

            param.Column.CustomField = fields;

            EmployeeEntity entity = GetEntity<EmployeeEntity>(param);

            // The entity is fetched again with two extra columns only when HIRED_DATE is requested
            // and the setting is on; ORI_HIRED_DATE is checked last, so it wins when both
            // replacement dates are set.
            if (fields.Contain("HIRED_DATE") && ClaimToken.EnableOriginalHiredDate)
            {
                fields += ",ORIGINAL_HIRED_DATE,ORI_HIRED_DATE";
                param.Column.CustomField = fields;

                entity = GetEntity<EmployeeEntity>(param);

                if (entity.OriginalHiredDate != null && entity.OriginalHiredDate != DateTime.MinValue)
                    entity.HiredDate = entity.OriginalHiredDate;

                if (entity.OriHiredDate != null && entity.OriHiredDate != DateTime.MinValue)
                    entity.HiredDate = entity.OriHiredDate;
            }

            return entity;
        }

        /// <summary>
        /// Collects the distinct trimmed EMPCODE values from claims the current user approves and
        /// loads those employees; returns null when there are no such claims.
        /// </summary>
        public DataTable GetEmpBySup(List<string> emps = null)
        {
            ClaimParam param = new ClaimParam();
            param.Query.ApproverEmpNo = this.CredentialToken.EmpNo;

            DataTable claim = new ClaimHandler(this.CredentialToken).Get(param);

            if (claim != null && claim.Rows.Count > 0)
            {
                EmpParam qparam = new EmpParam();
                qparam.Field = EmpParam.Fields.Custom;
                qparam.Query.InEmpNo = claim.AsEnumerable().Select(r => r["EMPCODE"].ToTrim()).Distinct().ToList();

                if (emps != null)
                {
                    // An optional list narrows the employees by intersection, but an empty
                    // intersection leaves the full approver list in place rather than returning
                    // nothing.
                    var query = qparam.Query.InEmpNo.Intersect(emps);

                    if (query.Any()) qparam.Query.InEmpNo = query.ToList();
                }

                DataTable emp = new EmpHandler(this.CredentialToken).Get(qparam);

                return emp;
            }

            return null;
        }

        public DataTable GetEmpPlacement(string empNo)
        {
            EmpPlacementParam param = new EmpPlacementParam { Query = { EmpNo = empNo } };
            DataTable result = Get<EmpPlacementEntity>(param);
            // Sorting by START_DATE, then END_DATE, puts the latest-starting placement last, which
            // GetEmpPlacementActive relies on.
            return new DataView(result) { Sort = "START_DATE, END_DATE" }.ToTable();
        }

        public DataTable GetEmpPlacementActive(string empNo, DateTime date)
        {
            DataTable result = GetEmpPlacement(empNo);

            // DateTime.MinValue stands for today; the date becomes a #MM/dd/yyyy# DataView literal
            // in the invariant culture, and both bounds are inclusive.
            date = date == DateTime.MinValue ? DateTime.Today : date;
            result = new DataView(result) { RowFilter = "#" + date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "# >= START_DATE and #" + date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) + "# <= END_DATE" }.ToTable();
            // When several placements cover the date, only the last row of the sorted view is
            // kept; with no match, an empty table is returned.
            if (result.Rows.Count > 0)
            {
                result = new DataRow[] { result.Rows[result.Rows.Count - 1] }.CopyToDataTable();
            }
            return result;
        }

        public string GetEmpPlacementBenefitScheme(string empNo, DateTime date)
        {
            DataTable dt = GetEmpPlacementActive(empNo, date);
            if (dt != null && dt.Rows.Count > 0)
            {
                return dt.Rows[0]["BENEFIT_SCHEME"].ToTrim();
            }
            return null;
        }

        public string GetEmpBenefitScheme(string empNo, DateTime date)
        {
            string result = string.Empty;

            // With range entitlement on, the scheme of the placement active on the date is used;
            // an empty or missing one falls back to the employee's own BENEFIT_SCHEME field.
            if (ClaimToken.EnableRangeEntitlement)
            {
                result = GetEmpPlacementBenefitScheme(empNo, date);
            }

            if (string.IsNullOrEmpty(result))
            {
                result = new EmployeeHandler(CredentialToken).GetField(empNo, "BENEFIT_SCHEME");
            }
            return result.Trim();
        }

        /// <summary>
        /// The ref dates change only when a placement is active on the date, so callers keep their
        /// own defaults otherwise.
        /// </summary>
        public void GetEmpPlacementPeriod(string empNo, DateTime date, ref DateTime startDate, ref DateTime endDate)
        {
            DataTable dt = GetEmpPlacementActive(empNo, date);
            if (dt != null && dt.Rows.Count > 0)
            {
                startDate = dt.Rows[0]["START_DATE"].ToDateTime();
                endDate = dt.Rows[0]["END_DATE"].ToDateTime();
            }
        }
    }
}
