using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Lorrerex.Misc;
using Lorrerex.Misc.Encryption;
using Lorrerex.Misc.Utils;
using static Lorrerex.Shared.Resource.Messages;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Core.Handlers
{
    /// <summary>
    /// Changes and resets the sign-in passwords (table INTPASS; the admin's in PAYPARA1), kept the way
    /// SignInHandler checks them: Rijndael when the setting pwd_encrypt is 1, AES when 2, else plain.
    /// </summary>
    public class PasswordHandler
    {
        public PasswordEntity.Param Param;
        private readonly CredentialToken _credential;
        private readonly SignInToken _token;

        public PasswordHandler(CredentialToken credential)
        {
            _credential = credential;
            _token = new ParameterHandler(credential).Get(new ParameterParam { Query = { Category = "System" } }).ToToken<SignInToken>();
        }

        private string Stored(string pwd)
        {
            return _token.PwdEncrypt == "1" ? new RijndaelEncrypt().Encrypting(pwd) : _token.PwdEncrypt == "2" ? EncryptUtil.AesEncrypt(pwd) : pwd;
        }

        /// <summary>The reason a new password is refused (complex_pwd rule, same as before), or null.</summary>
        private string Refuse(string newPwd, string oldStored)
        {
            var rules = _token.ComplexPwd == "1" ? new[] { "[a-z]", "[A-Z]", "[0-9]", "[^a-zA-Z0-9]" } : _token.ComplexPwd == "2" ? new[] { "[a-z]", "[A-Z]", "[0-9]" } : new string[0];
            if (!rules.All(r => Regex.IsMatch(newPwd, r)))
                return "The password must contain at least one lowercase, uppercase" + (rules.Length == 4 ? ", numeric and special character." : " and numeric.");
            return oldStored == newPwd || oldStored == Stored(newPwd) ? Alert.PasswordSimilar : null;
        }

        private PasswordEntity.Result Save(string empNo, string newPwd, string oldStored)
        {
            var refused = Refuse(newPwd, oldStored);
            if (refused != null) return new PasswordEntity.Result { Message = refused };
            new IntPassHandler(_credential).Save(new IntPassEntity { EmpNo = empNo, Company = _credential.Company, Password = Stored(newPwd), OldPassword = oldStored, ChangeDate = DateTime.Now.Date });
            return new PasswordEntity.Result { Ok = true, Message = Success.PasswordChanged };
        }

        /// <summary>
        /// The employee's own change: the old password must match the stored one (or, with none stored, the
        /// default one sign-in accepts: the date of birth or the IC number); failures count up in Details and
        /// lock the user id at FailRetryMax.
        /// </summary>
        public PasswordEntity.Result ChangePwd(string empNo, string oldPwd, string newPwd, string failRetry)
        {
            var intPass = new IntPassHandler(_credential).GetEntity(new IntPassParam { Query = { EmpNo = empNo } });
            if (intPass.LockDateTime >= DateTime.Now)
                return new PasswordEntity.Result { IsLock = true, Message = "User Id has been locked, please contact administrator.", Details = failRetry };

            var emp = intPass.Id.HasValue ? null : new EmpHandler(_credential).GetEntity(empNo);
            var ok = intPass.Id.HasValue ? intPass.Password == oldPwd || intPass.Password == Stored(oldPwd)
                : oldPwd == (_token.DefaultPwd == "dob" && emp.Dob.HasValue ? emp.Dob.Value.ToString("yyyyMMdd") : emp.NewIc);
            if (ok) return Save(empNo, newPwd, intPass.Password);

            var failCount = string.IsNullOrEmpty(failRetry) ? 1 : failRetry.ToInt() + 1;
            var isLock = !string.IsNullOrEmpty(Param.FailRetryMax) && failCount >= Param.FailRetryMax.ToInt();
            if (isLock)
                new IntPassHandler(_credential).Lock(new IntPassEntity { EmpNo = empNo, LockDateTime = DateTime.Now.AddMinutes(!string.IsNullOrEmpty(Param.FailRetryInterval) ? Param.FailRetryInterval.ToInt() : 20) });
            return new PasswordEntity.Result { Message = Error.InvalidPassword, Details = failCount.ToString(), IsLock = isLock };
        }

        /// <summary>The change through a forgot-password link: no old password.</summary>
        public PasswordEntity.Result ChangePwd2(string empNo, string newPwd, string failRetry, string company)
        {
            return Save(empNo, newPwd, new IntPassHandler(_credential).GetEntity(new IntPassParam { Query = { EmpNo = empNo } }).Password);
        }

        /// <summary>The admin password (PAYPARA1 MASTEREL, Rijndael as the admin sign-in checks it).</summary>
        public PasswordEntity.Result ChangeAdminPwd(string oldPwd, string newPwd, bool checkOld)
        {
            var handler = new PayPara1Handler(_credential);
            var rows = handler.Get().Rows.Cast<DataRow>().ToList();
            var rbEnc = new RijndaelEncrypt();
            if (checkOld && !rows.Any(r => r["MASTEREL"].ToTrim() == oldPwd || r["MASTEREL"].ToTrim() == rbEnc.Encrypting(oldPwd)))
                return new PasswordEntity.Result { Message = Error.InvalidPassword };
            foreach (var row in rows) handler.Update(row["YEAR"].ToTrim(), rbEnc.Encrypting(newPwd));
            return new PasswordEntity.Result { Ok = true, Message = Success.PasswordChanged };
        }

        /// <summary>Back to the default password: with no INTPASS row sign-in takes the date of birth or IC number.</summary>
        public PasswordEntity.Result ResetPwd(string empNo)
        {
            new IntPassHandler(_credential).Delete(new Dictionary<string, object> { { "ID", empNo } });
            return new PasswordEntity.Result { Ok = true, Message = "Password has been reset." };
        }
    }
}
