/*
 * Implements two-factor login for one company. Check reads the employee's email and mobile number
 * into instance fields. Send generates a code, stores it with a two-minute expiry and delivers it
 * by email or SMS. Match compares an entered code with the stored one. Database work goes through
 * OpenDB, which builds a connection token from application settings for the company and reopens
 * the shared DbConn before each batch of queries. Send reads MobilePhone as set by Check, so Check
 * must run first on the same instance. LoadDll and GetTwoFa can swap in a handler type from
 * another assembly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.Misc.Attributes;
using Lorrerex.Misc2.Utils;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Interfaces;

namespace Lorrerex.eSolution._2FA
{
    /// <summary>
    /// LoadDll reads this Handler value and passes it to GetTwoFa, which picks the type in the
    /// loaded assembly that carries the same value.
    /// </summary>
    [Handler("_2Fa")]
    public class _2Fa : ITwoFa
    {
        /// <summary>
        /// Names the SQL database or the company folder; OpenDB rewrites it in place, replacing
        /// "-HASH-" with "#".
        /// </summary>
        private string Company { get; set; }
        /// <summary>
        /// Filled by Check and read by Send as the SMS destination; null on a fresh instance.
        /// </summary>
        private string MobilePhone { get; set; }
        /// <summary>
        /// Filled by Check with the employee's trimmed email.
        /// </summary>
        private string Email { get; set; }
        /// <summary>
        /// Shared connection reused by the database methods; each query stores its result in
        /// dbDataSet under the table name it passes.
        /// </summary>
        DbConnect DbConn = new DbConnect();

        /// <summary>
        /// By default, GetTwoFa calls a matching handler's constructor with Company as the only
        /// argument, so handlers need this single-string signature.
        /// </summary>
        public _2Fa(string company)
        {
            Company = company;
        }

        /// <summary>
        /// Default namespace prefix for the assembly name that LoadDll hands to GetTwoFa.
        /// </summary>
        public string NameSpace
        {
            get
            {
                return "Lorrerex.eSolution";
            }
        }

        /// <summary>
        /// Looks up the employee row. If LoginSession.TwoFactorAuthenticated is "Email", an email
        /// is required; if it is "SMS", a mobile number is required; any other value requires
        /// neither. Status -1 carries the reason, and Status 1 means the contact fields were stored
        /// on this instance.
        /// </summary>
        public ResultItem Check(string userId)
        {
            OpenDB();

            // A null userId becomes an empty string, and single quotes are doubled before the
            // value goes inside the SQL literal, e.g. O'Neil becomes O''Neil.
            string sql = "select EMP_NO,EMAIL_AC_NO,MOBILE_PHONE from EMPLOYEE where EMP_NO = '" + (userId ?? "").Replace("'", "''") + "'";
            bool ok = DbConn.OpenTable(sql, false, "dtEmp");
            if (!ok)
            {
                DbConn.CloseConnection();
                return new ResultItem() { Message = "Fail to open database.", Status = -1 };
            }

            ResultItem result = new ResultItem() { Status = -1 };
            // Only the first row is used; an unknown employee returns Status -1.
            if (DbConn.dbDataSet.Tables["dtEmp"].Rows.Count < 1)
            {
                result.Message = "No employee found.";
                return result;
            }

            DataRow dr = DbConn.dbDataSet.Tables["dtEmp"].Rows[0];

            if (LoginSession.TwoFactorAuthenticated == "Email")
            {
                if (string.IsNullOrEmpty(dr["EMAIL_AC_NO"].ToString().Trim()))
                {
                    return new ResultItem() { Message = string.Format("{0} in emp profile is required.", "Email"), Status = -1 };
                }
            }
            else if (LoginSession.TwoFactorAuthenticated == "SMS")
            {
                if (string.IsNullOrEmpty(dr["MOBILE_PHONE"].ToString().Trim()))
                {
                    return new ResultItem() { Message = string.Format("{0} in emp profile is required.", "Mobile No"), Status = -1 };
                }
            }

            // These fields are set only after the required-field check passes; Send later reads
            // MobilePhone from here.
            Email = dr["EMAIL_AC_NO"].ToString().Trim();
            MobilePhone = dr["MOBILE_PHONE"].ToString().Trim();

            DbConn.CloseConnection();

            return new ResultItem() { Data = Email + ", " + Email, Status = 1 };
        }

        /// <summary>
        /// Loads the SMS settings, issues an OTP and saves it, then delivers it by email or SMS
        /// according to LoginSession.TwoFactorAuthenticated.
        /// </summary>
        public virtual ResultItem Send(string userId, bool postBack = false)
        {
            string smtpAdd = string.Empty;
            string smtpAuthID = string.Empty;
            string smtpAuth = string.Empty;
            string smtpAuthPassword = string.Empty;
            string mail_sender = string.Empty;
            string sms_message = string.Empty;

            OpenDB();

            // Only rows in category System are read here; NotifyWithMsg loads the mail settings
            // separately.
            string sql = "select PARAM,VALUE,MEMO from E_SETUP0 where category = 'System'";
            bool ok = DbConn.OpenTable(sql, false, "dtSetup0");
            if (!ok)
            {
                DbConn.CloseConnection();
                return new ResultItem() { Message = "Fail to open database.", Status = -1 };
            }

            foreach (DataRow dr in DbConn.dbDataSet.Tables["dtSetup0"].Rows)
            {
                string param = dr["PARAM"].ToString().Trim();
                string value = dr["VALUE"].ToString().Trim();
                string memo = dr["MEMO"].ToString().Trim();

                // Rows with an empty VALUE are skipped, so that parameter keeps its empty default
                // and counts as missing below.
                if (!string.IsNullOrEmpty(value))
                {
                    switch (param)
                    {
                        // For sms_provider, VALUE selects the provider and MEMO holds the gateway
                        // URL later passed to OneWaySmsUtil.
                        case "sms_provider":
                            smtpAdd = value;
                            smtpAuth = memo;
                            break;
                        case "sms_auth_id":
                            smtpAuthID = value;
                            break;
                        case "sms_auth_pwd":
                            smtpAuthPassword = value;
                            break;
                        case "sms_sender":
                            mail_sender = value;
                            break;
                        case "sms_message":
                            sms_message = value;
                            break;
                    }
                }
            }
            DbConn.CloseConnection();

            // All six settings must be present even when delivery will go by email; otherwise no
            // OTP is generated or saved.
            if (string.IsNullOrEmpty(smtpAdd) || string.IsNullOrEmpty(smtpAuth) || string.IsNullOrEmpty(smtpAuthID) || string.IsNullOrEmpty(smtpAuthPassword) || string.IsNullOrEmpty(mail_sender) || string.IsNullOrEmpty(sms_message))
                return new ResultItem() { Message = "No Configuration.", Status = -1 };
            else
            {
                string otp = ScrambleUtil.Get2FA(userId, Company, 6);

                // OtpDateTime is the expiry, two minutes from now; Match rejects the code once
                // DateTime.Now passes it, e.g. a code saved at 09:00:00 stops matching after
                // 09:02:00.
                IntPassItem intPassItem = new IntPassItem()
                {
                    ID = userId,
                    Company = Company,
                    Otp = otp,
                    OtpDateTime = DateTime.Now.AddMinutes(2)
                };

                // The connection was closed after the settings read, so it is reopened for the
                // save.
                OpenDB();
                bool bRet = new IntPassAdapter().SaveOtp(ref DbConn, false, intPassItem);
                DbConn.CloseConnection();

                if (LoginSession.TwoFactorAuthenticated == "Email")
                {
                    // The email result is not returned; after sending, control falls through to
                    // the Status 1 "No Action." result.
                    this.NotifyWithMsg(this.DbConn, userId, otp, true);
                }
                else
                {
                    if (smtpAdd == "OneWaySms")
                    {
                        OneWaySmsUtil sms = new OneWaySmsUtil(smtpAuth, smtpAuthID, smtpAuthPassword);
                        // sms_message is a format string whose {0} receives the code, e.g. "Code:
                        // {0}" gives "Code: 482913".
                        string message = string.Format(sms_message, otp);
                        // MobilePhone comes from an earlier Check on this instance.
                        return sms.Send(MobilePhone, mail_sender, message);
                    }
                }

                // Also reached in SMS mode when the provider value does not select OneWaySmsUtil.
                return new ResultItem() { Message = "No Action.", Status = 1 };
            }
        }

        /// <summary>
        /// Builds a DbToken from application settings for the current Company, opens DbConn with it
        /// and returns the result of OpenConnection.
        /// </summary>
        private bool OpenDB()
        {
            DbToken DBAttrToken = new DbToken();
            // The replacement is written back to Company, so it persists for later calls and for
            // the Company value saved with the OTP.
            Company = Company.Replace("-HASH-", "#");
            string[] DBUser = new string[2];
            DBUser[0] = new AESEncryption().DecryptString("");
            DBUser[1] = new AESEncryption().DecryptString("");
            // Credentials come from AccessUtil only when both the DBUserFilePath and DBUser
            // settings exist; only the DBUser value is passed to it. Its first element becomes
            // User and its second becomes Id.
            if ((System.Configuration.ConfigurationManager.AppSettings["DBUserFilePath"] != null)
          && (System.Configuration.ConfigurationManager.AppSettings["DBUser"] != null))
            {
                AccessUtil au = new AccessUtil();
                DBUser = au.GetAccessInfo(System.Configuration.ConfigurationManager.AppSettings["DBUser"].ToString());
            }
            // A per-company key overrides the root, e.g. company ABC uses the ABC-AdvDBRoot
            // setting when present.
            string advDBRoot = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString().Trim();
            if ((System.Configuration.ConfigurationManager.AppSettings[Company + "-AdvDBRoot"] != null))
                advDBRoot = System.Configuration.ConfigurationManager.AppSettings[Company + "-AdvDBRoot"].ToString();
            // A ConnectionType other than these three leaves the token's connection fields at
            // their defaults.
            switch (System.Configuration.ConfigurationManager.AppSettings["ConnectionType"].ToString().Trim())
            {
                case "ADS":
                    DBAttrToken.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    // With root D:\Data and company ABC this gives D:\Data\Company\ABC\ABC.add.
                    DBAttrToken.Database = advDBRoot + "\\Company\\" + Company + "\\" + Company + ".add";
                    DBAttrToken.User = DBUser[0];
                    DBAttrToken.Id = DBUser[1];
                    DBAttrToken.DbSource = 3;
                    // ParamSyntax is the parameter prefix NotifyWithMsg uses to build its employee
                    // query.
                    DBAttrToken.ParamSyntax = ":";
                    break;
                case "ADSOLEDB":
                    DBAttrToken.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString().Trim();
                    DBAttrToken.Database = advDBRoot + "\\Company\\" + Company + "\\" + Company + ".add";
                    DBAttrToken.User = DBUser[0];
                    DBAttrToken.Id = DBUser[1];
                    DBAttrToken.DbSource = 2;
                    DBAttrToken.ParamSyntax = ":";
                    break;
                case "SQL":
                    DBAttrToken.Server = System.Configuration.ConfigurationManager.AppSettings["SqlServer"].ToString().Trim();
                    // For SQL the company name is the database name, and SqlUser and SqlPassword,
                    // when set, override the credentials chosen above.
                    DBAttrToken.Database = Company;
                    DBAttrToken.User = DBUser[0];
                    DBAttrToken.Id = DBUser[1];
                    DBAttrToken.DbSource = 1;
                    DBAttrToken.ParamSyntax = "@";
                    if (System.Configuration.ConfigurationManager.AppSettings["SqlUser"] != null) DBAttrToken.User = System.Configuration.ConfigurationManager.AppSettings["SqlUser"].ToString().Trim();
                    if (System.Configuration.ConfigurationManager.AppSettings["SqlPassword"] != null) DBAttrToken.Id = System.Configuration.ConfigurationManager.AppSettings["SqlPassword"].ToString().Trim();
                    break;
            }
            if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                DBAttrToken.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
            if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                DBAttrToken.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();
            // Recreates the connection object only if it has been cleared.
            if (DbConn == null)
                DbConn = new DbConnect();

            return DbConn.OpenConnection(DBAttrToken);
        }

        /// <summary>
        /// Compares the entered OTP with the employee's stored INTPASS row. It succeeds only if the
        /// code has not expired and equals the trimmed stored value.
        /// </summary>
        public virtual ResultItem Match(string empNo, string otp)
        {
            ResultItem result = new ResultItem() { Status = -1 };

            OpenDB();

            // Uses the same quoting as Check; only the first INTPASS row for the ID is examined.
            string sql = "select AUTOID,OTP,OTP_DATETIME from INTPASS where ID = '" + (empNo ?? "").Replace("'", "''") + "'";
            bool ok = DbConn.OpenTable(sql, false, "dtIntPass");
            if (!ok)
            {
                DbConn.CloseConnection();
                return new ResultItem() { Message = "Fail to open database.", Status = -1 };
            }

            if (DbConn.dbDataSet.Tables["dtIntPass"].Rows.Count < 1)
            {
                result.Message = "No employee found.";
                return result;
            }

            DataRow dr = DbConn.dbDataSet.Tables["dtIntPass"].Rows[0];

            if (dr["AUTOID"] == DBNull.Value)
            {
                result.Message = "Fail to load data.";
            }

            // OTP_DATETIME holds the expiry saved by Send, so the code is valid only up to and
            // including that moment.
            bool expired = DateTime.Now > Convert.ToDateTime(dr["OTP_DATETIME"]);
            if (expired)
            {
                result.Message = "Password expired.";
            }

            // The comparison is case-sensitive, and the entered otp is not trimmed.
            if (!expired && dr["OTP"].ToString().Trim() == otp)
            {
                result = new ResultItem() { Message = "Password matched.", Status = 1 };
            }

            if (!result.Success)
                result.Message = "Invalid password.";

            DbConn.CloseConnection();

            return result;
        }

        /// <summary>
        /// Loads the assembly named "{nameSpace}.{customKey}", e.g. namespace N with key ABC gives
        /// N.ABC. It returns a new instance of the first type that implements ITwoFa and whose
        /// Handler value equals handler. It returns null when the assembly fails to load or no type
        /// matches.
        /// </summary>
        public ITwoFa GetTwoFa(string nameSpace, string customKey, string handler,
                    object[] objs)
        {
            ITwoFa instance = null;
            Assembly assembly = null;
            try
            {
                assembly = Assembly.Load(string.Format("{0}.{1}", nameSpace, customKey));
            }
            catch (Exception)
            {
                return null;
            }

            Type[] types = assembly.GetTypes();
            foreach (Type type in types)
            {
                // The interface is matched by simple name, so any interface called ITwoFa
                // qualifies.
                if (type.GetInterface("ITwoFa") != null)
                {
                    HandlerAttribute handlerAttribute = (HandlerAttribute)
                                    Attribute.GetCustomAttribute(type, typeof(HandlerAttribute));

                    if (handlerAttribute != null && handlerAttribute.Value == handler)
                    {
                        // Without explicit arguments the type is built with Company alone, so it
                        // needs a constructor taking one string.
                        if (objs == null)
                            objs = new object[] { Company };

                        // Activator.CreateInstance throws if no constructor fits objs.
                        instance = (ITwoFa)Activator.CreateInstance(type, objs);
                        break;
                    }
                }
            }

            return instance;
        }

        /// <summary>
        /// Returns the replacement handler from GetTwoFa. It returns this instance instead when
        /// customKey is empty, when the runtime type has no Handler attribute, or when GetTwoFa
        /// finds nothing.
        /// </summary>
        public ITwoFa LoadDll(string customKey, object[] objs = null, string nameSpace = null)
        {
            if (string.IsNullOrEmpty(customKey))
                return this;

            // GetType() gives the runtime type, so a derived class's own Handler value is used.
            HandlerAttribute handlerAttribute = (HandlerAttribute)
                                Attribute.GetCustomAttribute(GetType(), typeof(HandlerAttribute));

            if (handlerAttribute != null)
            {
                // Load the Assembly for Helper here
                ITwoFa instance = GetTwoFa(!string.IsNullOrEmpty(nameSpace) ? nameSpace : this.NameSpace,
                                                            customKey, handlerAttribute.Value, objs);
                if (instance != null)
                    return instance;
            }

            return this;
        }

        /// <summary>
        /// Emails the OTP to the employee, or stores the message in the EMAIL table, using mail
        /// settings from E_SETUP2 and E_SETUP0. When called from Send, the DbConn parameter is the
        /// field's object, and OpenDB opens that same object.
        /// </summary>
        private ResultItem NotifyWithMsg(Lorrerex.DbUtil.DbConnect DbConn, string sEmpNo, string sPass, bool bEmail)
        {
            bool blnResult = false;
            string strSQL = "";
            string smtpAdd = "";
            string mail_domain = "";
            string mail_domain2 = "";
            string fromEmailAdd = "";
            string toEmailAdd = "";
            string empName = "";
            string mobileNo = "";
            string eTable = "";
            string smtpAuthID = "";
            string smtpAuthName = "";
            string smtpAuthPassword = "";
            string smtpPort = "";
            string smtpType = "";
            string disable_email = "";
            string store_email = "";
            string show_emp_name = "";
            string hide_emp_no = "";
            string Process = "";
            string HIDEMSG = "";
            string msgFont = "";
            string pwd_mail_subj = "OPT Login";
            string pwdEncrypt = "";
            string no_reply_msg = "";
            string empEmail = string.Empty;

            bool bthoAuth = false;
            bool bSSL = false;

            string frm_LoginId = "twofa@mailhost.example";
            string subject = string.Empty;

            ResultItem result = new ResultItem() { Status = -1 };

            try
            {
                OpenDB();

                // The first E_SETUP2 row gives the starting server and domains; matching E_SETUP0
                // rows read next override them.
                strSQL = "select SMTP_ADD,DOMAIN,DOMAIN2 from E_SETUP2";
                System.Data.IDataReader dbSetupReader = null;
                blnResult = DbConn.FillReader(strSQL, false, ref dbSetupReader);
                if (!blnResult)
                {
                    result.Message = DbConn.ErrMsg;
                    return result;
                }
                if (dbSetupReader.Read())
                {
                    smtpAdd = dbSetupReader.GetValue(0).ToString().Trim();
                    mail_domain = dbSetupReader.GetValue(1).ToString().Trim();
                    mail_domain2 = dbSetupReader.GetValue(2).ToString().Trim();
                }
                dbSetupReader.Close();

                // Rows arrive in descending PARAM, then CATEGORY, order, and later assignments
                // win. So for a PARAM set in both System and Mail, the Mail row comes last and its
                // value is kept.
                strSQL = "select PARAM, VALUE, CATEGORY, MEMO from E_SETUP0 where (value is not null and value <> '') order by param desc, CATEGORY desc";
                blnResult = DbConn.OpenTable(strSQL, false, "dtESETUP0");
                if (!blnResult)
                {
                    DbConn.CloseConnection();
                    result.Message = DbConn.ErrMsg;
                    return result;
                }
                for (int i = 0; i < DbConn.dbDataSet.Tables["dtESETUP0"].Rows.Count; i++)
                {
                    DataRow dr = DbConn.dbDataSet.Tables["dtESETUP0"].Rows[i];
                    if (dr["PARAM"].ToString().Trim() == "smtp_add")
                        smtpAdd = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "domain")
                        mail_domain = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "domain2")
                        mail_domain2 = dr["VALUE"].ToString().Trim();
                    // Authentication is enabled for smtp_auth 1 or 2 alike; SSL is enabled only
                    // for smtp_ssl 1.
                    if (dr["PARAM"].ToString().Trim() == "smtp_auth" && (dr["VALUE"].ToString().Trim() == "1" || dr["VALUE"].ToString().Trim() == "2"))
                        bthoAuth = true;
                    if (dr["PARAM"].ToString().Trim() == "smtp_auth_id")
                        smtpAuthID = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_auth_name")
                        smtpAuthName = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_auth_pwd")
                        smtpAuthPassword = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_port")
                        smtpPort = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_type")
                        smtpType = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "disable_email")
                        disable_email = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "store_email")
                        store_email = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "mail_font_size")
                        msgFont = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "smtp_ssl" && dr["VALUE"].ToString().Trim() == "1")
                        bSSL = true;
                    if (dr["PARAM"].ToString().Trim() == "hid_unsend_msg")
                        HIDEMSG = dr["VALUE"].ToString().Trim();
                    // The subject and the no-reply text are read from MEMO, not VALUE.
                    if (dr["PARAM"].ToString().Trim() == "pwd_mail_subj")
                        pwd_mail_subj = dr["MEMO"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "pwd_encrypt")
                        pwdEncrypt = dr["VALUE"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "no_reply_msg")
                        no_reply_msg = dr["MEMO"].ToString().Trim();
                    if (dr["PARAM"].ToString().Trim() == "mail_sender")
                    {
                        frm_LoginId = dr["VALUE"].ToString().Trim();
                    }
                }

                DbConn.dbDataSet.Tables["dtESETUP0"].Dispose();

                Dictionary<string, object> Param = new Dictionary<string, object>();
                // The employee number goes in as a parameter whose prefix depends on the
                // connection type, e.g. @EMP_NO for SQL and :EMP_NO for ADS.
                strSQL = "select EMAIL_AC_NO, EMP_ALIAS, EMP_NAME, DEPARTMENT_CODE, MOBILE_PHONE from EMPLOYEE where EMP_NO = " + DbConn.ParamSyntax + "EMP_NO ";
                Param.Add("EMP_NO", sEmpNo);
                System.Data.IDataReader dbReader = null;
                blnResult = DbConn.FillReader(strSQL, false, ref dbReader, Param);
                if (!blnResult)
                {
                    result.Message = DbConn.ErrMsg;
                    return result;
                }
                // With no employee row the recipient stays empty, so no mail is sent or stored,
                // yet Status still becomes 1.
                if (dbReader.Read())
                {
                    eTable = dbReader.GetValue(0).ToString().Trim();
                    toEmailAdd = dbReader.GetValue(0).ToString().Trim();
                    mobileNo = dbReader.GetValue(4).ToString().Trim();

                    if (dbReader.GetValue(2).ToString().Trim() != "" && show_emp_name == "1")
                    {
                        empName = dbReader.GetValue(2).ToString().Trim();
                    }
                    else if (dbReader.GetValue(1).ToString().Trim() != "")
                    {
                        empName = dbReader.GetValue(1).ToString().Trim();
                    }
                    empEmail = dbReader.GetValue(0).ToString().Trim();

                    string sAppend = "Emp No: " + sEmpNo + ", ";
                    if (hide_emp_no == "1") sAppend = "";
                    Process = Process + " (" + sAppend + "Dept: " + dbReader.GetValue(3).ToString().Trim() + ")";
                }
                dbReader.Close();

                fromEmailAdd = frm_LoginId;
                if (fromEmailAdd == "") fromEmailAdd = "postmaster@mailhost.example";

                //BODY
                subject = "<head><style type=text/css>";
                // msgFont is the mail_font_size value, placed directly into the CSS font-size.
                subject = subject + "body { font-family:Verdana; font-size:" + msgFont + "; }";
                subject = subject + "</style></head>";
                subject = subject + "<body>";

                // The variable named subject holds the HTML body; the mail subject is
                // pwd_mail_subj.
                subject = subject + "Your OTP to login is: " + sPass;

                subject = subject + "<br>";
                subject = subject + "<br>";
                if (!string.IsNullOrEmpty(no_reply_msg))
                {
                    subject = subject + no_reply_msg;
                }
                else
                {
                    subject = subject + "";
                }
                subject = subject + "<br>";
                subject = subject + "</body></html>";

                // Mail is handled only when an address was found and bEmail is true.
                if ((toEmailAdd != null && toEmailAdd != "") & bEmail)
                {
                    // With store_email 1 the message is inserted into the EMAIL table instead of
                    // being sent. MAIL_ID is the current time formatted yyMMddhhmmss, followed by
                    // the employee number.
                    if (store_email == "1")
                    {
                        strSQL = "insert into EMAIL (MAIL_ID,MAIL_FROM,MAIL_TO,MAIL_CC,MAIL_SUBJECT,MAIL_BODY) values ('" + DateTime.Now.ToString("yyMMddhhmmss") + sEmpNo.ToString().Replace("'", "''") + "','" + fromEmailAdd.Replace("'", "''") + "','" + toEmailAdd.Replace("'", "''") + "','','" + pwd_mail_subj.Replace("'", "''") + "','" + subject.Replace("'", "''") + "')";
                        blnResult = DbConn.ExecuteNonQuery(strSQL, false);
                        if (!blnResult)
                        {
                            // The failing SQL is appended after a literal backslash-n, matching
                            // the escaped newlines used in the catch block.
                            result.Message = DbConn.ErrMsg + "\\n" + strSQL;
                            return result;
                        }
                    }
                    else
                    {
                        Email.Parameter parameter = new Email.Parameter();
                        parameter.DbConn = DbConn;
                        parameter.IsSaveLog = true;
                        parameter.Log.Action = "Forgot Password";
                        parameter.Log.Trans = "2FA Request";
                        parameter.Log.Category = "System";
                        parameter.MailServerIP = smtpAdd;
                        parameter.MailServerPort = smtpPort;
                        parameter.EnableSSL = bSSL;
                        parameter.EnableAuthentication = bthoAuth;
                        parameter.LoginId = smtpAuthID;
                        parameter.LoginName = smtpAuthName;
                        parameter.LoginPwd = smtpAuthPassword;
                        parameter.MailTool = smtpType;
                        parameter.From = frm_LoginId;
                        parameter.To = empEmail;
                        parameter.Body = subject;
                        parameter.Subject = pwd_mail_subj;

                        Email emObj = new Email(parameter);
                        // A send failure only sets Message; Status is still set to 1 below.
                        blnResult = emObj.Send();
                        if (!blnResult)
                            result.Message = emObj.ErrMsg;
                    }
                }

                DbConn.CloseConnection();

                result.Status = 1;
                
                return result;
            }
            catch (Exception ex)
            {
                string strMessage = "EMail cannot be sent!\n";
                strMessage = strMessage + "Mail Server: " + smtpAdd + "   From: " + fromEmailAdd + "   To: " + toEmailAdd + "\n";
                // This known transport error is replaced by a plain explanation; other errors keep
                // their own text.
                if (ex.Message.ToLower().Contains("the transport failed to connect to the server."))
                    strMessage += "Reason: Either mail server is down or invalid server setting, please check with IT Administrator.";
                else strMessage = strMessage + "Reason: " + ex.Message + "\n";
                // Real newlines and carriage returns become the two-character sequences \n and \r,
                // so the message stays on one line.
                strMessage = strMessage.Replace("\n", "\\n");
                strMessage = strMessage.Replace("\r", "\\r");
                // With hid_unsend_msg 1 the error text is not put into Message, and only Status -1
                // reports the failure.
                if (HIDEMSG != "1")
                    result.Message = strMessage;

                return result;
            }
        }
    }
}
