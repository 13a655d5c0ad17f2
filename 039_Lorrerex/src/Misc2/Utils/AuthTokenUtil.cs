using Lorrerex.Misc.Utils;

namespace Lorrerex.Misc2.Utils
{
    /// <summary>
    /// The sign-in token sent to the version-3 API: every field, "-sp-"-joined in this order and
    /// encrypted with EncryptUtil.
    /// </summary>
    public class AuthTokenUtil
    {
        public string Company, LoginId, EmpNo, EmpName, Password, Period, Cycle, LoginMethod, LogDateTime, Ip, DbType,
            SolutioName, Module, Role, Languge, Mobile, ApiKey, ExpireDateTime;

        public string Get()
        {
            return EncryptUtil.AesEncrypt(string.Join("-sp-", Company, LoginId, EmpNo, EmpName, Password, Period, Cycle, LoginMethod,
                LogDateTime, Ip, DbType, SolutioName, Module, Role, Languge, Mobile, ApiKey, ExpireDateTime));
        }
    }
}
