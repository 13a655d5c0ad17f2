/*
 * Issues and verifies one-time codes for two-factor login, delivering them by SMS or mail and
 * finding the recipient by user kind and login method. Check and Send accept only "sms" or "mail".
 * Check stores the phone or email it finds in instance fields, and Send reuses them when set, so
 * one instance can check and then send without a second lookup. Send saves the code and its expiry
 * on the user's IntPass record, which Match then checks through IntPassHandler; IsUser accounts
 * must also pass an access-grant test first. LoadDll can swap this handler for a same-named
 * implementation in a custom assembly.
 */
using System;
using System.Reflection;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Misc.Interfaces;

namespace Lorrerex.Solution.Web.Misc._2FA
{
    /// <summary>
    /// LoadDll looks for the handler name "_2Fa" on custom types, so a replacement class must carry
    /// the same attribute value.
    /// </summary>
    [Lorrerex.Misc.Attributes.Handler("_2Fa")]
    public class _2Fa : ITwoFa
    {
        protected CredentialToken Credential { get; set; }
        /// <summary>
        /// Method holds a login-method name; "PayrollLogin" routes phone and email lookups to the
        /// payroll handler.
        /// </summary>
        private string Method { get; set; }
        private string Company { get; set; }
        private bool IsAdmin { get; set; }
        private bool IsUser { get; set; }
        private string MobilePhone { get; set; }
        private string Email { get; set; }
        private string SupportEmail { get; set; }

        /// <summary>
        /// Every lookup runs under a credential for the given company in the System module. The
        /// language string becomes the CultureInfo for resource messages, and the default empty
        /// string gives the invariant culture.
        /// </summary>
        public _2Fa(string company, bool isUser = false, string method = "", string language = "", string supportEmail = "")
        {
            Company = company;
            IsUser = isUser;
            Method = method;
            SupportEmail = supportEmail;
            //在这里初始化Credential
            Credential = new CredentialToken
            {
                Company = company,
                Module = "System",
                SolutionName = Lorrerex.Misc.Utils.ConfigUtil.Key("SolutionName"),
                Language = language
            };
        }

        /// <summary>
        /// Default namespace prefix that LoadDll uses when building the custom assembly name.
        /// </summary>
        public string NameSpace
        {
            get
            {
                return "Lorrerex.Solution.Web";
            }
        }

        /// <summary>
        /// 检查是否可以获取电话号码或信箱，可用于异步调用
        /// </summary>
        /// <returns></returns>
        public ResultItem Check(string userId, string method)
        {
            // Only "sms" and "mail", in any letter case, pass this switch; anything else returns
            // the NoConfiguration message.
            switch (method.ToLower())
            {
                case "sms":
                    break;
                case "mail":
                    break;
                default:
                    {
                        string msg = Language.TwoFA.ResourceManager.GetString("NoConfiguration", new System.Globalization.CultureInfo(Credential.Language));
                        return new ResultItem { Message = msg, Status = -1 };
                    }
            }
            if (method == "sms")
            {
                // SMS is never offered to IsUser accounts: they always get the same failure as an
                // employee with no mobile number.
                if (IsUser == true) //员工
                {
                    string message = Language.TwoFA.ResourceManager.GetString("EmpMobileNoRequired", new System.Globalization.CultureInfo(Credential.Language));
                    return new ResultItem { Message = message, Status = -1 };
                }
                else
                {
                    // The number is kept in MobilePhone, so a following Send on this instance
                    // skips the lookup.
                    MobilePhone = GetMobilePhone(userId);
                    if (string.IsNullOrEmpty(MobilePhone))
                    {
                        string message = Language.TwoFA.ResourceManager.GetString("EmpMobileNoRequired", new System.Globalization.CultureInfo(Credential.Language));
                        return new ResultItem { Message = message, Status = -1 };
                    }
                    return new ResultItem { Data = MobilePhone, Status = 1 };
                }
            }
            else if (method == "mail")
            {
                // The address is kept in Email for Send to reuse in the same way.
                Email = GetEmail(userId);
                if (string.IsNullOrEmpty(Email))
                {
                    string message = Language.TwoFA.ResourceManager.GetString("EmpEmailRequired", new System.Globalization.CultureInfo(Credential.Language));
                    return new ResultItem { Message = message, Status = -1 };
                }
                return new ResultItem { Data = Email, Status = 1 };
            }
            return new ResultItem { Status = 1 };
        }

        /// <summary>
        /// 获取电话号码，无异常处理（目前只用于同步调用）
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private string GetMobilePhone(string userId)
        {
            // Payroll logins read the phone from the payroll handler; every other method reads it
            // from the employee record for userId.
            string mobile = "";
            if (Method == "PayrollLogin")
            {
                mobile = new Lorrerex.Solution.Shared.PayrollMerge.EPayrollHandler(Credential).GetMobilePhone(userId);
            }
            else
            {
                EmpEntity empEntity = new EmpHandler(Credential).GetEntity(userId);
                mobile = empEntity.MobilePhone;
            }
            return mobile;
        }

        /// <summary>
        /// 获取信箱，无异常处理（目前只用于同步调用）
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        private string GetEmail(string userId)
        {
            string email = "";
            // Lookups are tried in a fixed order: the ADMIN user, then IsUser accounts, then
            // payroll logins, then employees. The first matching branch alone decides the result.
            if (userId.ToUpper() == "ADMIN")
            {
                // The ADMIN address is the Value2 of the mail_by_adm System parameter, read under
                // a credential that carries only the company.
                var handler = new ParamHandler(new CredentialToken { Company = Company });
                ParamParam param = new ParamParam();
                param.Query.Code = "mail_by_adm";
                param.Query.Module = "System";
                var rEntity = handler.GetEntity(param);
                email = rEntity.Value2;
            }
            else if (IsUser == true)
            {
                AdminHandler handler = new AdminHandler(Credential);
                AdminParam param = new AdminParam();
                param.Query.UserId = userId;
                AdminEntity adminEntity = handler.GetEntity(param);
                email = adminEntity.LinkEmail;
            }
            else if (Method == "PayrollLogin")
            {
                // The configured support address is used for the SUPPORT user only when one was
                // passed to the constructor; otherwise payroll data is queried.
                if (!string.IsNullOrEmpty(SupportEmail) && userId.ToUpper() == "SUPPORT")
                    email = SupportEmail;
                else
                    email = new Lorrerex.Solution.Shared.PayrollMerge.EPayrollHandler(Credential).GetEmail(userId);
            }
            else
            {
                // When the config key made of the company code plus "-2FAEmail" has a value, the
                // payroll handler is asked for an address using that value, and a non-empty result
                // wins outright.
                if (!string.IsNullOrEmpty(Lorrerex.Misc.Utils.ConfigUtil.Key(Company + "-2FAEmail"))) //指定特定Email获提交OTP
                {
                    email = new Lorrerex.Solution.Shared.PayrollMerge.EPayrollHandler(Credential).GetTwoFaEmail(userId, Lorrerex.Misc.Utils.ConfigUtil.Key(Company + "-2FAEmail"));
                    if (!string.IsNullOrEmpty(email))
                        return email;
                }
                EmpEntity empEntity = new EmpHandler(Credential).GetEntity(userId);
                email = empEntity.EmailAddress;
                // If the employee record has no email, EMAIL_AC_NO from the first row of the
                // cross-company employee query is used. With no rows, the result stays empty.
                if (string.IsNullOrEmpty(email))
                {
                    var dt = new Shared.Managers.EmpManager(Credential).GetCrossCompanyEmployee("", "", true, "", userId);
                    if (dt != null && dt.Rows.Count > 0) {
                        email = dt.Rows[0]["EMAIL_AC_NO"].ToString().Trim();
                    }
                }
            }
            return email;
        }

        /// <summary>
        /// 发送提交的OTP
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public virtual ResultItem Send(string userId, string method, bool postBack = false)
        {
            switch (method.ToLower())
            {
                case "sms":
                    break;
                case "mail":
                    break;
                default:
                    {
                        string msg = Language.TwoFA.ResourceManager.GetString("NoConfiguration", new System.Globalization.CultureInfo(Credential.Language));
                        return new ResultItem { Message = msg, Status = -1 };
                    }
            }

            // All System-module parameter values are loaded into a SignInToken, which supplies the
            // SMS provider settings, message template, expiry and default-password rule.
            ParamHandler handler = new ParamHandler(Credential);
            ParamParam param = new ParamParam();
            param.Field = ParamParam.Fields.Value;
            param.Query.Module = "System";
            System.Data.DataTable dt = handler.Get(param);
            SignInToken token = dt.ToToken<SignInToken>();
            string provider = token.SmsProvider;
            string url = token.SmsUrl;
            string authId = token.SmsAuthId;
            string authPwd = token.SmsAuthPwd;
            string sender = token.SmsSender;
            string smsMsg = token.SmsMessage;
            // Expiry minutes come from the parameter first, then the 2FAExpire config key, then
            // "2". For example, with neither set, OtpExpiredDate becomes now plus two minutes.
            string twoFactorExpire = !string.IsNullOrEmpty(token.TwoFactorExpire) ? token.TwoFactorExpire : (!string.IsNullOrEmpty(Lorrerex.Misc.Utils.ConfigUtil.Key("2FAExpire")) ? Lorrerex.Misc.Utils.ConfigUtil.Key("2FAExpire") : "2");

            // Incomplete SMS settings are rejected before any code is generated or stored; mail
            // needs none of them.
            if (method == "sms")
                if (string.IsNullOrEmpty(provider) || string.IsNullOrEmpty(url) || string.IsNullOrEmpty(authId) || string.IsNullOrEmpty(authPwd) || string.IsNullOrEmpty(sender) || string.IsNullOrEmpty(smsMsg))
                {
                    string msg = Language.TwoFA.ResourceManager.GetString("NoConfiguration", new System.Globalization.CultureInfo(Credential.Language));
                    return new ResultItem { Message = msg, Status = -1 };
                }

            // The code is written to the IntPass record with its expiry before delivery, so a
            // failed delivery still leaves the new code stored.
            string otp = Misc2.Utils.ScrambleUtil.Get2FA(userId, Credential.Company, 6);
            IntPassParam param2 = new IntPassParam();
            param2.Query.EmpNo = userId;
            IntPassHandler handler2 = new IntPassHandler(Credential);
            IntPassEntity entity2 = handler2.GetEntity(param2);
            entity2.Company = Credential.Company;
            entity2.Otp = otp;
            entity2.OtpExpiredDate = DateTime.Now.AddMinutes(twoFactorExpire.ToInt());
            
            // A user without an IntPass record gets one here, with an initial password built from
            // employee data.
            if (!entity2.Id.HasValue)
            {
                EmpEntity empEntity = new EmpHandler(Credential).GetEntity(userId);
                entity2.EmpNo = userId;
                entity2.RepPassword = "1";
                string password = "";
                // Dob.ToString() is empty only when the nullable Dob has no value, so this tests
                // for a date of birth. For example, NewIc ending 1234 and Dob 5 March 1990 give
                // "123405Mar1990", with the month abbreviation taken from the current culture.
                if (!string.IsNullOrEmpty(empEntity.NewIc) && empEntity.NewIc.Length >= 4 && !string.IsNullOrEmpty(empEntity.Dob.ToString()))
                {
                    // 身分证后四位 + 出生日期（ddMMMyyyy）
                    password = empEntity.NewIc.Substring(empEntity.NewIc.Length - 4) + empEntity.Dob.Value.ToString("ddMMMyyyy");
                }
                else
                {
                    // 如果不符合条件，生成一个随机的8位数字
                    using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
                    {
                        var bytes = new byte[4];
                        rng.GetBytes(bytes);
                        // Four random bytes read as an unsigned value, modulo 89999999, give 0 to
                        // 89999998. Adding 10000000 yields 10000000 to 99999998, so the password
                        // always has eight digits.
                        password = (10000000 + (int)(BitConverter.ToUInt32(bytes, 0) % 89999999u)).ToString();
                    }
                }
                // A DefaultPwd of dob, dob2 or nric overrides the password above. For example, dob
                // formats 5 March 1990 as 19900305 and dob2 as 05031990; both apply only when
                // Dob.IsDateTime() holds.
                if (token.DefaultPwd == "dob" && empEntity.Dob.IsDateTime()) password = empEntity.Dob.Value.ToString("yyyyMMdd");
                else if (token.DefaultPwd == "dob2" && empEntity.Dob.IsDateTime()) password = empEntity.Dob.Value.ToString("ddMMyyyy");
                else if(token.DefaultPwd == "nric") password = empEntity.NewIc;
                entity2.Password = password;
                handler2.Insert(entity2, false);
            }
            else
            {
                handler2.Update(entity2, false);
            }

            if (method == "sms")
            {
                // Only the OneWaySms provider is handled; any other provider falls through to the
                // "No Action." result with Status 1 and nothing sent.
                if (provider == "OneWaySms")
                {
                    OneWaySmsUtil smsUtil = new OneWaySmsUtil(url, authId, authPwd);
                    // The SMS template takes the code as placeholder {0}.
                    string msg = string.Format(smsMsg, otp);
                    if (string.IsNullOrEmpty(MobilePhone))
                        MobilePhone = GetMobilePhone(userId);
                    ResultItem rItem = smsUtil.Send(MobilePhone, sender, msg);
                    // Data echoes the sender, the template text with the code replaced by
                    // asterisks of the same length, and the phone, separated by '|'. For example,
                    // a 6-character code shows as ******.
                    string data = sender + "|" + string.Format(smsMsg, new string('*', otp.Length)) + "|" + MobilePhone;
                    if (!rItem.Ok)
                    {
                        rItem.Data = data;
                        return rItem;
                    }
                    // Only the last four digits of the number appear in the success message.
                    string mobilephone = MobilePhone.Substring(MobilePhone.Length - 4, 4);
                    string messages = Language.TwoFA.ResourceManager.GetString("SmsSentTo", new System.Globalization.CultureInfo(Credential.Language));
                    string message = string.Format(messages, mobilephone);
                    return new ResultItem { Message = message, Status = 1, Data = data };
                }
            }
            else
            {
                if (string.IsNullOrEmpty(Email))
                    Email = GetEmail(userId);
                Shared.Notify._2Fa mailNotify = new Shared.Notify._2Fa(Credential);
                mailNotify.LoadMailConfig();
                // The recipient is set here in only three cases: a company 2FAEmail key is
                // configured; a SUPPORT payroll login with 2FASupport set to "1", which also tags
                // the subject; or the ADMIN user. Otherwise To is not assigned here.
                if (!string.IsNullOrEmpty(Lorrerex.Misc.Utils.ConfigUtil.Key(Company + "-2FAEmail"))) //指定特定Email获提交OTP
                {
                    mailNotify.To = Email;
                }
                if (Lorrerex.Misc.Utils.ConfigUtil.Key("2FASupport") == "1" && userId.ToUpper() == "SUPPORT" && Method == "PayrollLogin")
                {
                    mailNotify.To = Email;
                    mailNotify.SubSubject = "SUPPORT";
                }
                if (userId.ToUpper() == "ADMIN") mailNotify.To = Email;
                // The code reaches the 2FA mail template as the item's Password.
                var item = new PItem
                {
                    LoginMethod = Method,
                    TemplateId = "2FA",
                    IsUser = IsUser,
                    EmpNo = userId,
                    Password = otp
                };
                ResultItem rItem = mailNotify.Notify(item);
                if (!rItem.Ok) return rItem;
                // The success message shows only the first four characters of the address, or none
                // when the address is shorter than four.
                string mail = Email.Length >= 4 ? Email.Substring(0, 4) : string.Empty;
                string messages = Language.TwoFA.ResourceManager.GetString("MailSentTo", new System.Globalization.CultureInfo(Credential.Language));
                string message = string.Format(messages, mail);
                return new ResultItem { Message = message, Status = 1 };
            }
            return new ResultItem { Message = "No Action.", Status = 1 };
        }

        /// <summary>
        /// 发送提交的OTP
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public virtual ResultItem Send2(string userId)
        {
            // Send2 asks for access approval instead of sending a code: it stamps the admin record
            // and mails the 2FAR template.
            AdminHandler handler = new AdminHandler(Credential);
            AdminParam param = new AdminParam();
            param.Query.UserId = userId;
            AdminEntity entity = handler.GetEntity(param);
            // LinkDateTime is set two minutes ahead and LinkDateTime2 to now. Match requires
            // LinkDateTime2 to be later than the current time, so these stamps alone do not let an
            // IsUser account pass.
            var expiredDate = DateTime.Now.AddMinutes(2);
            entity.LinkDateTime = expiredDate;
            entity.LinkDateTime2 = DateTime.Now;
            handler.Update(entity, false);
            _2far mailNotify = new _2far(Credential);
            mailNotify.LoadMailConfig();
            var item = new PItem
            {
                TemplateId = "2FAR",
                EmpNo = userId
            };
            ResultItem rItem = mailNotify.Notify(item);
            if (!rItem.Ok)
                return rItem;
            string messages = Language.TwoFA.ResourceManager.GetString("RequestSentTo", new System.Globalization.CultureInfo(Credential.Language));
            // The confirmation names the admin record's LinkEmail.
            string message = string.Format(messages, entity.LinkEmail);
            return new ResultItem { Message = message, Status = 1 };
        }

        /// <summary>
        /// 验证OTP
        /// </summary>
        /// <param name="empNo"></param>
        /// <param name="otp"></param>
        /// <returns></returns>
        public virtual ResultItem Match(string empNo, string otp)
        {
            // For IsUser accounts, LinkDateTime2 acts as the end of an access grant. A missing
            // value becomes DateTime.MinValue, which is always expired, so the user gets the
            // WaitingAccessGranted message and the code is not checked.
            if (IsUser)
            {
                AdminHandler handler = new AdminHandler(Credential);
                AdminParam param = new AdminParam();
                param.Query.UserId = empNo;
                AdminEntity entity = handler.GetEntity(param);
                DateTime expiredDate = DateTime.MinValue;
                if (entity.LinkDateTime2.HasValue)
                    expiredDate = entity.LinkDateTime2.Value;
                if (expiredDate < DateTime.Now)
                {
                    string messages = Language.TwoFA.ResourceManager.GetString("WaitingAccessGranted", new System.Globalization.CultureInfo(Credential.Language));
                    return new ResultItem { Message = string.Format(messages, entity.LinkEmail), Status = -1 };
                }
            }
            // Code checking itself is left to IntPassHandler.MatchOtp, and its result is returned
            // unchanged.
            ResultItem rItem = new IntPassHandler(Credential).MatchOtp(empNo, otp);
            return rItem;
        }

        public ITwoFa GetTwoFa(string nameSpace, string customKey, string handler, object[] objs)
        {
            ITwoFa purchaseRemoteSpec = null;
            Assembly asm;
            try
            {
                // The assembly name is the namespace and key joined by a dot; for example, key X
                // with the default namespace loads Lorrerex.Solution.Web.X. A load failure returns
                // null so that LoadDll can fall back.
                asm = Assembly.Load(string.Format("{0}.{1}", nameSpace, customKey));
            }
            catch (Exception)
            {
                return null;
            }
            Type[] types = asm.GetTypes();
            foreach (Type t in types)
            {
                // The first type that implements ITwoFa and whose HandlerAttribute value equals
                // handler is created. With no objs it receives this instance's company, so it
                // needs a constructor that matches those arguments.
                if (t.GetInterface("ITwoFa") != null)
                {
                    Lorrerex.Misc.Attributes.HandlerAttribute attr = (Lorrerex.Misc.Attributes.HandlerAttribute)Attribute.GetCustomAttribute(t, typeof(Lorrerex.Misc.Attributes.HandlerAttribute));
                    if (attr != null && attr.Value == handler)
                    {
                        if (objs == null)
                            objs = new object[] { Company };
                        purchaseRemoteSpec = (ITwoFa)Activator.CreateInstance(t, objs);
                        break;
                    }
                }
            }
            return purchaseRemoteSpec;
        }

        public ITwoFa LoadDll(string customKey, object[] objs = null, string nameSpace = null)
        {
            // An empty key, a class without HandlerAttribute, or no matching type in the custom
            // assembly all leave this instance in use.
            if (string.IsNullOrEmpty(customKey)) return this;
            var me = GetType();
            var attr = (Lorrerex.Misc.Attributes.HandlerAttribute)Attribute.GetCustomAttribute(me, typeof(Lorrerex.Misc.Attributes.HandlerAttribute));
            if (attr != null)
            {
                // The custom assembly must match this class's own handler name ("_2Fa"); a
                // subclass with a different attribute value searches for its own name.
                ITwoFa obj = GetTwoFa(!string.IsNullOrEmpty(nameSpace) ? nameSpace : NameSpace, customKey, attr.Value, objs);
                if (obj != null) return obj;
            }
            return this;
        }
    }
}
