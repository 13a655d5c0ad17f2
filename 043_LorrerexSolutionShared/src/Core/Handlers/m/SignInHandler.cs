/*
 * Signs users in and turns the result into a '#'-joined credential string that is AES-encrypted,
 * and later decrypts such strings back into credentials or checks them for expiry.
 * GetEncryptedToken runs GetToken and then Encrypt, so a successful login yields a nine-field
 * string. IsValid and GetCredential both decrypt and split on '#', but IsValid accepts only nine
 * fields while GetCredential accepts only ten, with a SolutionName in the ninth. ForgetPwd stands
 * apart: it matches an employee by number and IC, then emails the stored password.
 */
using Lorrerex.Misc;
using System;
using System.Linq;
using Lorrerex.Misc.Utils;
using Lorrerex.Solution.Shared.Core.Entities;
using Lorrerex.Solution.Shared.Core.Items.n;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.Core.Handlers.m
{
    public class SignInHandler
    {
       public Tuple<CredentialToken, SignInEntity.Result> GetToken(string company, string userId, string pwd, string year, string month, string language, string module)
        { 
            SignInToken signInToken = new SignInToken();
            // The qualified name is needed because, inside this namespace, an unqualified
            // SignInHandler resolves to this class rather than the core handler that performs the
            // login.
            Core.Handlers.SignInHandler handler = new Core.Handlers.SignInHandler(signInToken);

            handler.Param.LoginId = userId;
            handler.Param.Pwd = pwd;
            handler.Param.Year = year;
            handler.Param.Month = month;
            handler.Param.Company = company;
            var ret = handler.TryLogin(null);

            // On success the token is filled from the core handler's own token, not from the
            // arguments, so company and login id are the values the handler resolved.
            if (ret.IsLogin)
            {
                var leftMenuUser = handler.GetCredential();
                // A non-empty module argument overrides the token's module, and language is taken
                // from the caller; LogDateTime marks the issue time that IsValid later measures
                // expiry from.
                var credential = new CredentialToken
                {
                    Company = handler.Token.Company,
                    LoginId = handler.Token.LoginId,
                    EmpNo = handler.Token.EmpNo,
                    EmpName = handler.Token.EmpName,
                    Role = handler.Token.Role,
                    Period = handler.Token.Period,
                    Module = (string.IsNullOrEmpty(module)) ? handler.Token.Module : module,
                    DbType = handler.Token.DbType,
                    LogDateTime = DateTime.Now,
                    Language = language
                };
                return Tuple.Create<CredentialToken, SignInEntity.Result>(credential, ret);
            }
            else
            {
                // On failure Item1 is an empty token, and callers must check Item2.IsLogin before
                // using it.
                return Tuple.Create<CredentialToken, SignInEntity.Result>(new CredentialToken(), ret);
            }
        }

        /// <summary>
        /// Item2 holds the credential token encrypted by aes.
        /// </summary>
        public Tuple<bool, string> GetEncryptedToken(string company, string userId, string pwd, string year, string month, string language, string module)
        {
            var tuple = GetToken(company, userId, pwd, year, month, language, module );
            if (tuple.Item2.IsLogin)
            {
                var a = tuple.Item1;
                // LoginId is not encoded; decoding fills it from EmpNo instead. No field may
                // contain '#', since decoding splits on that character and an extra one would
                // change the field count.
                var token = Encrypt(a.Company, a.EmpNo, a.EmpName, a.Role, a.Period, a.Module, a.DbType,language, a.LogDateTime.ToString("yyyy-MM-dd HH:mm:ss"));
                return new Tuple<bool, string>(true, token);
            }
            // On failure Item2 carries the login message in place of a token.
            return new Tuple<bool, string>(false, tuple.Item2.Message);
        }

        public string Encrypt(string comp, string emp, string name, string role, string period, string module, string db, string lang, string logDt)
        {
            var a = $"{comp}#{emp}#{name}#{role}#{period}#{module}#{db}#{lang}#{logDt}";
            return EncryptUtil.AesEncrypt(a);
        }

        /// <summary>
        /// A non-null role argument replaces the role stored in the token; null returns null for
        /// any string that does not split into exactly ten fields.
        /// </summary>
        public CredentialToken GetCredential(string token, string role = null)
        {
            var str = EncryptUtil.AesDecrypt(token);
            var ar = str.Split('#');

            if (ar.Length == 10)
            {
                var credential = new CredentialToken
                {
                    Company = ar[0],
                    EmpNo = ar[1],
                    LoginId = ar[1],
                    EmpName = ar[2],
                    Role = role ?? ar[3],
                    Period = ar[4],
                    Module = ar[5],
                    DbType = ar[6],
                    Language = ar[7],
                    SolutionName = ar[8],
                    LogDateTime = ar[9].ToDateTime()
                };
                return credential;
            }
            return null;
        }

        public StdReturnItem IsValid(string token, string day)
        {
            // The day value is checked before any decryption, so a bad setting is reported as a
            // server error even for a good token.
            if(string.IsNullOrEmpty(day) || !day.IsInt()) return new StdReturnItem() { Result = {Status = 0, Message = "Server error. Invalid token expiry day value."} };

            try
            {
                var str = EncryptUtil.AesDecrypt(token);
                var ar = str.Split('#');

                // Any field count other than nine, like any exception from decryption or date
                // parsing caught below, falls through to the "Invalid token" result.
                if (ar.Length == 9)
                {
                    var credential = new CredentialToken
                    {
                        Company = ar[0],
                        EmpNo = ar[1],
                        LoginId = ar[1],
                        EmpName = ar[2],
                        Role = ar[3],
                        Period = ar[4],
                        Module = ar[5],
                        DbType = ar[6],
                        Language = ar[7],
                        LogDateTime = ar[8].ToDateTime()
                    };

                    // The token expires exactly `day` days after LogDateTime; logged at 09:00 with
                    // day "3", it expires at 09:00 three days later, and a check at that instant
                    // already fails, since the test is <=.
                    if (credential.LogDateTime.AddDays(day.ToInt()) <= DateTime.Now)
                        return new StdReturnItem()
                               {
                                   Result =
                                   {
                                       Status = 0,
                                       Message = "Token expired. Please login again."
                                   }
                               };

                    // Status 2 is returned only for a decodable, unexpired token; every other path
                    // returns Status 0.
                    return new StdReturnItem {Result = {Status = 2}};
                }
            }
            catch
            {

            }

            return new StdReturnItem()
            {
                Result = {
                    Status = 0,
                    Message = "Invalid token. Please login."
                }
            };
        }
        public Tuple<bool, string> ForgetPwd(string company, string empNo, string ic)
        {
            // Fields are checked in order, and only the first missing one is reported.
            if (string.IsNullOrEmpty(company))
                return new Tuple<bool, string>(false, "Please select company.");

            if (string.IsNullOrEmpty(empNo))
                return new Tuple<bool, string>(false, "Please input Emp No.");

            if (string.IsNullOrEmpty(ic))
                return new Tuple<bool, string>(false, "Please input Ic No.");

            var credential = new CredentialToken
            {
                Company = company,
            };
            // EmpNo has single quotes doubled while IcNo is only trimmed.
            var param = new EmpParam { Query = { EmpNo = empNo.Trim().Replace("'", "''"), IcNo = ic.Trim(), TerminationDate = DateTime.Now } };
            var handler = new EmpHandler(credential);
            var dt = handler.Get(param);

            // No match gives one message for both fields, so it does not tell which was wrong.
            if (dt.Rows.Count == 0)
            {
                return new Tuple<bool, string>(false, "Invalid Emp No or ic number."); 
            }
            else
            {
                // The employee table is no longer needed once a match is confirmed.
                dt.Dispose();
                var param2 = new IntPassParam { Query = { EmpNo = empNo.Trim(), Company = company } };
                var intPassHandler = new IntPassHandler(credential);
                var passDt = intPassHandler.Get(param2);

                string pwd;
                if (passDt == null || passDt.Rows.Count <= 0)
                {
                    // With no stored password row, the IC number as entered, untrimmed, is sent as
                    // the password.
                    pwd = ic;
                }
                else
                {
                    // Only the first row's PASSWORD column is used, trimmed.
                    pwd = passDt.Rows[0]["PASSWORD"].ToString().Trim();
                }

                // The password goes to the employee's registered email, as the forgot-password pages
                // send it (SendP), and never back to the caller.
                var send = new SendP(new CredentialToken { Company = company, Language = "En", Module = "System" });
                // Mail settings must be loaded before Notify is called.
                send.LoadMailConfig();
                var result = send.Notify(new PItem { TemplateId = "Password", EmpNo = empNo.Trim(), Password = pwd, PasswordType = "Password" });
                // On failure the sender's own message is passed back in place of the success text.
                return new Tuple<bool, string>(result.Success, result.Success ? "The credential information has been sent to user's registered email." : result.Message);
            }
        }
    }
}
