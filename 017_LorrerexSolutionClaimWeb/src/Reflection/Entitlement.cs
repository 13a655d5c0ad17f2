/*
 * Builds an employee-role credential for the Claim module from company, employee number and
 * period, then returns that employee's claims entitlement table from EntitlementManager.
 */
using System.Data;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Web.Reflection
{
    public class Entitlement
    {
        public static DataTable GetEntitlement(string company, string empNo, string period)
        {
            // The employee number also serves as the LoginId.
            var credential = new CredentialToken
            {
                Company = company,
                EmpNo = empNo,
                LoginId = empNo,
                Period = period,
                Module = "Claim",
                Role = "emp"
            };
            var dt = new Business.Managers.EntitlementManager(credential).GetClaimsEntitlement(company,empNo,period);
            return dt;
        }
    }
}
