/*
 * Loads payroll group rows for pay group "Claim" and picks the period whose dates enclose today.
 * GetPayrollGroup returns null instead of an empty table, and GetPayrollPeriod treats that as no
 * period.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Managers
{
    public class PayrollManager : BaseManager
    {
        public PayrollManager(CredentialToken credentialToken)
            : base(credentialToken)
        {
        }

        public DataTable GetPayrollGroup()
        {
            PGrpTrxParam param = new PGrpTrxParam
            {
                Query = { PayGroup = "Claim" }
            };

            DataTable dt = Get<PGrpTrxEntity>(param, "PayrollGroupData");

            return (dt != null && dt.Rows.Count > 0) ? dt : null;
        }

        public string GetPayrollPeriod()
        {
            DataTable dt = GetPayrollGroup();

            // Today's date is compared inclusively against START_DATE and END_DATE. The first
            // matching row in table order gives the trimmed PERIOD, and an empty string is
            // returned when none matches.
            return dt == null || dt.Rows.Count < 1 ? string.Empty : dt.Rows.Cast<DataRow>().Select(dr => new { dr, startDate = dr["START_DATE"].ToDateTime() }).Select(a => new { a, endDate = a.dr["END_DATE"].ToDateTime() })
                .Where(a => DateTime.Now.Date >= a.a.startDate && DateTime.Now.Date <= a.endDate).Select(a => a.a.dr).Select(dr => dr["PERIOD"].ToTrim()).FirstOrDefault() ?? string.Empty;
        }
    }
}
