using System;
using System.Data;
using System.Web;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Handlers;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.PayrollMerge
{
    /// <summary>
    /// Sign-in of payroll users (USER_PROFILE) and the payroll module and menu for them.
    /// </summary>
    public class EPayrollManager : BaseHandler
    {
        public EPayrollManager(CredentialToken credentialToken) : base(credentialToken) { }

        /// <summary>
        /// The payroll user and password: an unknown user or a wrong password fails, a locked
        /// user is refused, and the wrong passwords are counted until the profile's error limit
        /// (PAYPARA1 ERROR_LOCK_COUNT) locks the user. A right one resets the count.
        /// </summary>
        public SignInEntity.Result TryPayrollLogin(ref SignInEntity.Param param)
        {
            var handler = new EPayrollHandler(CredentialToken);
            var user = handler.GetUser(param.LoginId);
            if (user.Rows.Count == 0) return Fail(null, "Invalid user id or password.");
            var row = user.Rows[0];
            var userId = row["USERID"].ToTrim();
            if (row["ISLOCK"].ToTrim() == "T") return Fail("PwdIsLock", "User Id has been locked, please contact administrator.");
            if (row["USER_PW"].ToTrim() != param.Pwd)
            {
                var count = handler.GetPWErrorCountByUserID(userId).ToInt() + 1;
                handler.UpdateUserErroCountByUserID(userId, count);
                var limit = handler.GetPasswordErrorCount(row["PROFILE_ID"].ToTrim()).ToInt();
                if (limit > 0 && count >= limit)
                {
                    handler.UpdateUserLockByUserID(userId, true);
                    return Fail("PwdIsLock", "User Id has been locked, please contact administrator.");
                }
                return Fail(null, "Invalid user id or password.");
            }
            handler.UpdateUserErroCountByUserID(userId, 0);
            return Success(handler, row, ref param);
        }

        public SignInEntity.Result TryAdAuthenticateLogin(ref SignInEntity.Param param)
        {
            var handler = new EPayrollHandler(CredentialToken);
            return Found(handler, handler.GetUserByAdId(param.LoginId), ref param);
        }

        public SignInEntity.Result TryAdfsLogin(ref SignInEntity.Param param)
        {
            var handler = new EPayrollHandler(CredentialToken);
            return Found(handler, handler.GetUserByEmail(param.LoginId), ref param);
        }

        public SignInEntity.Result TrySingPassLogin(ref SignInEntity.Param param)
        {
            var handler = new EPayrollHandler(CredentialToken);
            return Found(handler, handler.GetUser(param.LoginId), ref param);
        }

        /// <summary>
        /// The ePayroll module joins the module list of a user who has a payroll profile.
        /// </summary>
        public DataTable GetModules(DataTable dt, string loginId)
        {
            if (new EPayrollHandler(CredentialToken).GetUser(loginId).Rows.Count > 0 && dt.Select("CODE='ePayroll'").Length == 0)
            {
                var row = dt.NewRow();
                row["CODE"] = "ePayroll";
                dt.Rows.Add(row);
            }
            return dt;
        }

        /// <summary>
        /// The payroll menu (Role and MenuItem tables) from the ePayroll menu file in the MenuPath
        /// folder (the site's Menu folder when not set).
        /// </summary>
        public DataSet GetMenuPayroll()
        {
            var path = ConfigUtil.Key("MenuPath");
            if (path.Length == 0) path = HttpContext.Current.Server.MapPath("~/Menu");
            return new MenuHandler(CredentialToken, path).LoadMenu("ePayroll");
        }

        /// <summary>
        /// The payroll module's token (the ePayroll module is not in this repository): the sign-in
        /// token's PayrollToken, under the name ModuleEntity gives ePayroll's token.
        /// </summary>
        public PayrollToken InitializePayrollToken(SignInToken signInToken)
        {
            var token = signInToken.PayrollToken ?? new PayrollToken();
            token.Name = "PayrollToken";
            return token;
        }

        private SignInEntity.Result Found(EPayrollHandler handler, DataTable user, ref SignInEntity.Param param)
        {
            if (user.Rows.Count == 0) return Fail(null, "Invalid user id.");
            if (user.Rows[0]["ISLOCK"].ToTrim() == "T") return Fail("PwdIsLock", "User Id has been locked, please contact administrator.");
            return Success(handler, user.Rows[0], ref param);
        }

        private static SignInEntity.Result Success(EPayrollHandler handler, DataRow row, ref SignInEntity.Param param)
        {
            handler.UpdateUserAccessDateByUserID(row["USERID"].ToTrim(), DateTime.Now);
            param.EmpNo = row["EMP_NO"].ToTrim();
            return new SignInEntity.Result { IsLogin = true };
        }

        private static SignInEntity.Result Fail(string code, string message)
        {
            return new SignInEntity.Result { IsLogin = false, Code = code, Message = message };
        }
    }
}
