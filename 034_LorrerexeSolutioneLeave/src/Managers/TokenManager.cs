/*
 * Builds a CredentialToken from the current LoginSession by copying the employee number, company
 * and period. It then sets the token's DbType from the trimmed ConnectionType app setting, cast
 * through Lorrerex.Shared.Tokens.CredentialToken.
 */
using System;
using System.Data;
using System.Configuration;

using Lorrerex.WebUtil;
using Lorrerex.Misc;
using Lorrerex.Shared;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.eSolution.eLeave.Managers
{
    public class TokenManager : ELeaveBasePage
    {
        public CredentialToken GetCredentialToken()
        {
            var cToken = new CredentialToken
            {
                EmpNo = LoginSession.EmpNo,
            };
            // When EmpNo is null or empty, the login ID falls back to the payroll entity's user
            // ID; otherwise it repeats EmpNo.
            cToken.LoginId = String.IsNullOrEmpty(LoginSession.EmpNo) ? LoginSession.PayrollEntity.UserId : LoginSession.EmpNo;
            cToken.Company = LoginSession.Company;
            cToken.Period = LoginSession.Period;
            ((Lorrerex.Shared.Tokens.CredentialToken)cToken).DbType = ConfigurationManager.AppSettings["ConnectionType"].ToTrim();

            return cToken;
        }
    }
}
