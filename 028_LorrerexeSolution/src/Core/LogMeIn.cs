/*
 * Checks a user's credentials against several database tables and fills a shared LoginToken with
 * the user's payroll rights and settings. IsLogin is the entry point. It turns users away while
 * the application is stopped, then takes one of two paths. On the payroll path it resolves the
 * user's profile and hands off to PayrollTokenProcess. On the other path it tries coordinator
 * lists, a lock counter, fixed admin passwords and finally the EMPLOYEE and INTPASS records.
 * PayrollAfterProcess reads the UserId, ProfileEmpNo and PayRollCustomKFC that PayrollTokenProcess
 * writes into tokenLogin.PayrollEntity, so the token must be filled before it runs. IsCrossLogin
 * repeats the INTPASS check on a second connection, GetCompanyList builds a company picker list,
 * and TrackLog appends failures to debug files.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.Misc.Utils;
using Lorrerex.WebUtil;

namespace Lorrerex.eSolution.Core
{
    /// <summary>
    /// Has no instance fields. State flows only through the ref LoginToken, the Parameter struct,
    /// app settings, the current HTTP request and the LoginSession members written here. Because
    /// Parameter is a struct passed by value, IsLogin's edits to p.EmpNo or p.ProfileId never reach
    /// the caller. They do reach PayrollTokenProcess, which receives the edited copy, while
    /// p.DbConn is a shared reference in both.
    /// </summary>
    public class LogMeIn
    {
        /// <summary>
        /// Runs only when p.PayrollRun is set; otherwise it returns a bare failure with no message.
        /// It first copies ePayroll setup values onto the token, then fetches the user row for
        /// USERID plus PROFILE_ID. It rejects a locked user or the group "NON", compares the
        /// uppercased id and the encrypted password, and finally needs at least one group-rights
        /// row that allows viewing. sProfileEmpNo is written as soon as the user row is read, so
        /// the caller gets it even when the password later fails.
        /// </summary>
        private LoginResult PayrollTokenProcess(Parameter p, ref LoginToken tokenLogin, ref string sProfileEmpNo)
        {
            // Nothing in this method assigns this local after it is declared, so every result that
            // carries PwErrorCountSetting reports 0.
            int iPwErrorCountSetting = 0;
            int iPwErrCount = 0;

            if (p.PayrollRun)
            {
                // The nine PARAM names are fixed literals inside the SQL. The loop below compares
                // them trimmed and lowercased, so a row whose PARAM differs only in case or in
                // surrounding spaces still lands in the right variable.
                string SQL = "SELECT [PARAM], VALUE from E_SETUP0 where [PARAM] in ('PAYROLL_CUSTOM_TORMENEX','PAYROLL_SHOWDROPDOWN','SHOW_ALL_COMPANY_TORMENEX','CUST_PARAM_GROUP','EADDRESS','E_PAYROLL_PRINTER_NAME','CURRENCY','GL_PAYROLL','GL_CAT_MAP') and CATEGORY = 'ePayroll'";
                IDataReader dr = null;
                bool bResult = p.DbConn.FillReader(SQL, false, ref dr);

                if (!bResult)
                {
                    return new LoginResult
                    {
                        IsLogin = false,
                        ErrMsg = "Failed to load parameter table",
                        ErrMsgDetail = p.DbConn.ErrMsg
                    };
                }

                // Each value starts as an empty string, so a parameter with no row in E_SETUP0
                // reaches the token as "" rather than null.
                string payrollcustomkfc = string.Empty;
                string showall_company_tormenex = string.Empty;
                string showdropdownlist = string.Empty;
                string custparamgroup = string.Empty;
                string eaddress = string.Empty;
                string printer = string.Empty;
                string currency = string.Empty;
                string glPayroll = string.Empty;
                string glCatMap= string.Empty;

                // Each match overwrites its variable, so if E_SETUP0 holds two rows for one PARAM
                // the value read last wins. With no ORDER BY, which row that is depends on the
                // database.
                while (dr.Read())
                {
                    if (dr.GetValue(0).ToString().Trim().ToLower() == "payroll_custom_tormenex")
                        payrollcustomkfc = dr.GetValue(1).ToString().Trim();
                    else if (dr.GetValue(0).ToString().Trim().ToLower() == "payroll_showdropdown")
                        showdropdownlist = dr.GetValue(1).ToString().Trim();
                    else if (dr.GetValue(0).ToString().Trim().ToLower() == "show_all_company_tormenex")
                        showall_company_tormenex = dr.GetValue(1).ToString().Trim();
                    else if (dr.GetValue(0).ToString().Trim().ToLower() == "cust_param_group")
                        custparamgroup = dr.GetValue(1).ToString().Trim();
                    else if (dr.GetValue(0).ToString().Trim().ToLower() == "eaddress")
                        eaddress = dr.GetValue(1).ToString().Trim();
                    else if (dr.GetValue(0).ToString().Trim().ToLower() == "e_payroll_printer_name")
                        printer = dr.GetValue(1).ToString().Trim();
                    else if (dr.GetValue(0).ToString().Trim().ToLower() == "currency")
                        currency = dr.GetValue(1).ToString().Trim();
                    else if (dr.GetValue(0).ToString().Trim().ToLower() == "gl_payroll")
                        glPayroll = dr.GetValue(1).ToString().Trim();
                    else if (dr.GetValue(0).ToString().Trim().ToLower() == "gl_cat_map")
                        glCatMap = dr.GetValue(1).ToString().Trim(); 
                }
                dr.Close();

                // The setup values are stored before the credentials are checked. They therefore
                // stay on the token even when a later step in this method rejects the login.
                tokenLogin.PayrollEntity.PayRollCustomKFC = payrollcustomkfc;
                tokenLogin.PayrollEntity.ShowDropdownList = showdropdownlist;
                tokenLogin.PayrollEntity.CustParamGroup = custparamgroup;
                tokenLogin.PayrollEntity.IsEAddress = eaddress;
                tokenLogin.PayrollEntity.PrinterName = printer;
                tokenLogin.PayrollEntity.Multicur = currency;
                tokenLogin.PayrollEntity.GLPayroll = glPayroll;
                tokenLogin.PayrollEntity.GLCatMap = glCatMap;

                // An empty employee number or password fails here, after the setup values were
                // already copied but before the user tables are queried.
                if (string.IsNullOrEmpty(p.EmpNo) || string.IsNullOrEmpty(p.Pwd))
                     return new LoginResult
                     {
                              IsLogin = false,
                              ErrMsg = "You do not have accesses to Payroll.",
                              ErrMsgDetail = "Invalid User/Password."
                         };
                else
                {
                    string sUserId = p.EmpNo;

                    // The reader below picks columns by position 0 to 18. Inserting, removing or
                    // reordering a column in this SELECT shifts every GetValue index that follows.
                    // Positions 2, 4, 15 and 16 are fetched but never read.
                    SQL = "select UP.USERID, UP.USER_PW, UP.USER_NAME,GUP.GROUP_ID, GUP.PROFILE_ID,UAP.EMP_NO, UAP.ACCESS_QUERY, UAP.WAGE_QUERY, UAP.IS_RESTRICT_USRE,UAP.LOCK_BASIC,UAP.IS_AUTOPROMT_RPT,UAP.DISABLE_UPDATE_SALARY,UP.ISLOCK,UAP.IS_SHOW_AGAIN,GPM.[DESCRIPTION],UAP.IS_LEAVE_ADMIN,UAP.IS_CLAIM_ADMIN,UAP.MODULE_ADMIN,UP.PW_ERR_COUNT";
                    SQL = SQL + " from dbo.USER_PROFILE as UP inner join dbo.GROUP_USER_PROFILE as GUP on UP.USERID = GUP.USERID inner join USER_ACCESS_PROFILE as UAP on UP.USERID = UAP.USERID inner join GROUP_PROFILE_MASTER as GPM on GUP.GROUP_ID = GPM.GROUP_ID";
                    // Each placeholder is ParamSyntax followed by a name, and FillReader binds it
                    // from the args entry with the same key. That is why the keys USERID and
                    // PROFILE_ID must match the text after ParamSyntax exactly.
                    SQL = SQL + " where UP.USERID = " + p.DbConn.ParamSyntax + "USERID and GUP.PROFILE_ID = " + p.DbConn.ParamSyntax + "PROFILE_ID";

                    var args = new Dictionary<string, object>();
                    args.Add("USERID", sUserId);
                    // p.ProfileId is the value IsLogin found in GROUP_USER_PROFILE. If that lookup
                    // returned no row, it keeps whatever the caller put in the Parameter.
                    args.Add("PROFILE_ID", p.ProfileId);
                    dr = null;
                    bResult = p.DbConn.FillReader(SQL, false, ref dr, args);

                    if (!bResult)
                    {
                        return  new LoginResult
                        {
                            IsLogin = false,
                            ErrMsg = "Failed to load emmployee table",
                            ErrMsgDetail = p.DbConn.ErrMsg
                        };
                    }

                    // Only the first row is read. If several group rows match the same user and
                    // profile, the rest are ignored, and which one comes first depends on the
                    // database.
                    if (dr.Read())
                    {
                        sProfileEmpNo = dr.GetValue(5).ToString().Trim();

                        // PW_ERR_COUNT is first taken as text because a NULL column turns into ""
                        // through ToString. The test below then maps that to 0 instead of letting
                        // Convert.ToInt32 throw on DBNull. Non-numeric text in the column still
                        // throws.
                        var pw_errCount = dr.GetValue(18).ToString().Trim();
                        tokenLogin.PayrollEntity.UserId = dr.GetValue(0).ToString().Trim();
                        tokenLogin.PayrollEntity.UserPwd = dr.GetValue(1).ToString().Trim();
                        tokenLogin.PayrollEntity.GroupId = dr.GetValue(3).ToString().Trim();
                        tokenLogin.PayrollEntity.ProfileEmpNo = sProfileEmpNo;
                        tokenLogin.PayrollEntity.AccessQuery = dr.GetValue(6).ToString().Trim();
                        tokenLogin.PayrollEntity.WageQuery = dr.GetValue(7).ToString().Trim();
                        tokenLogin.PayrollEntity.IsProfileUser = dr.GetValue(8).ToString().Trim();
                        // This is a direct unboxing cast, so column 9 (LOCK_BASIC) must come back
                        // as a boolean. A NULL there arrives as DBNull, and the cast throws
                        // InvalidCastException.
                        tokenLogin.PayrollEntity.IsLockBasicSalary = (bool)dr.GetValue(9);
                        tokenLogin.PayrollEntity.IsAutoPromRpt = dr.GetValue(10).ToString().Trim();
                        tokenLogin.PayrollEntity.IsDisableUpdateSalary = dr.GetValue(11).ToString().Trim();
                        tokenLogin.PayrollEntity.IsLock = dr.GetValue(12).ToString().Trim();
                        tokenLogin.PayrollEntity.IsShowAgain = dr.GetValue(13).ToString().Trim();
                        tokenLogin.PayrollEntity.GroupDesc = dr.GetValue(14).ToString().Trim();
                        tokenLogin.PayrollEntity.ModuleAdmin = dr.GetValue(17).ToString().Trim();
                        
                        iPwErrCount = pw_errCount == string.Empty ? 0 : Convert.ToInt32(dr.GetValue(18));

                        // MODULE_ADMIN is tested by case-sensitive substring, so one text value
                        // can set many flags. For example, "eLeave,eClaim" sets IsProfileAdmin,
                        // IsProfileAdminOfeClaim and also IsProfileAdminOfClaim, because "eClaim"
                        // contains "Claim". Flags are only ever set to "1" here and never cleared,
                        // and they are written before the lock and group checks, so a rejected
                        // login still leaves them on the token.
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("eLeave")) tokenLogin.IsProfileAdmin = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("eClaim")) tokenLogin.IsProfileAdminOfeClaim = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("Claim")) tokenLogin.IsProfileAdminOfClaim = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("eHR")) tokenLogin.IsProfileAdminOfeHR = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("Hris")) tokenLogin.IsProfileAdminOfHris = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("Recruit")) tokenLogin.IsProfileAdminOfRecruit = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("TimeSheet")) tokenLogin.IsProfileAdminOfTimeSheet = "1"; 
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("CasualLabour")) tokenLogin.IsProfileAdminOfCasualLabour = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("JobSheet")) tokenLogin.IsProfileAdminOfJobSheet = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("eTransfer")) tokenLogin.IsProfileAdminOfeTransfer = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("Allocation")) tokenLogin.IsProfileAdminOfAllocation = "1";
                        if (tokenLogin.PayrollEntity.ModuleAdmin.Contains("eTraining")) tokenLogin.IsProfileAdminOfeTraining = "1";

                        // ISLOCK must be exactly "T" after trimming to block the login. Lowercase
                        // "t" or any other value lets the login continue.
                        if (tokenLogin.PayrollEntity.IsLock == "T")
                        {
                            dr.Close();
                            return new LoginResult
                            {
                                IsLogin = false,
                                ErrMsg = LoginErrMsg.UserIdIsLock
                            };
                        }

                        // A GROUP_ID of exactly "NON" means the user has no group profile, and the
                        // login stops with NoGroupProfile.
                        if (tokenLogin.PayrollEntity.GroupId == "NON")
                        {
                            dr.Close();
                            return new LoginResult
                            {
                                IsLogin = false,
                                ErrMsg = LoginErrMsg.NoGroupProfile
                            };
                        }


                        // The password is compared in its stored form: the typed password goes
                        // through CryptorEngine.Encrypt and the result must equal USER_PW as text.
                        // Both user ids are uppercased first, so "ab12" and "AB12" match, but the
                        // password comparison stays case-sensitive.
                        string sPwd = CryptorEngine.Encrypt(p.Pwd, true);
                        tokenLogin.PayrollEntity.UserId = tokenLogin.PayrollEntity.UserId.ToUpper();
                        sUserId = sUserId.ToUpper();

                        if (sUserId == tokenLogin.PayrollEntity.UserId && sPwd == tokenLogin.PayrollEntity.UserPwd)
                        {
                            dr.Close();

                            // The same args dictionary is cleared and refilled because the rights
                            // query binds GROUP_ID from the user row instead of PROFILE_ID.
                            args.Clear();
                            args.Add("USERID", sUserId);
                            args.Add("GROUP_ID", tokenLogin.PayrollEntity.GroupId);

                            // The new_user_setup setting must be exactly "1" to choose the first
                            // query. That query reads rights for PROFILE_ID 'DEFAULT' and does not
                            // join GROUP_USER_PROFILE. Any other value joins through the user's
                            // profile and binds p.ProfileId, which is why PROFILE_ID is added to
                            // args only in the else branch.
                            if (ConfigurationManager.AppSettings["new_user_setup"] != null && ConfigurationManager.AppSettings["new_user_setup"].ToString() == "1")
                            {
                                SQL = "SELECT NODE_ID, GPD.ALLOW_ADD, GPD.ALLOW_DELETE, GPD.ALLOW_EDIT, GPD.ALLOW_VIEW,GPD.WORD, GPD.PARENT_ID FROM \r\n USER_PROFILE UP, GROUP_PROFILE_DETAILS GPD \r\n WHERE UP.USERID = " + p.DbConn.ParamSyntax + "USERID AND GPD.GROUP_ID = " + p.DbConn.ParamSyntax + "GROUP_ID AND PROFILE_ID = 'DEFAULT' ";
                            }
                            else
                            {
                                SQL = " select NODE_ID, GPD.ALLOW_ADD, GPD.ALLOW_DELETE, GPD.ALLOW_EDIT, GPD.ALLOW_VIEW,GPD.WORD, GPD.PARENT_ID";
                                SQL = SQL + " from dbo.USER_PROFILE as UP inner join dbo.GROUP_USER_PROFILE as GUP on UP.USERID = GUP.USERID inner join dbo.GROUP_PROFILE_DETAILS as GPD";
                                SQL = SQL + " on GUP.PROFILE_ID = GPD.PROFILE_ID";
                                SQL = SQL + " where UP.USERID = " + p.DbConn.ParamSyntax + "USERID and GPD.GROUP_ID = " + p.DbConn.ParamSyntax + "GROUP_ID and GPD.PROFILE_ID = " + p.DbConn.ParamSyntax + "PROFILE_ID";
                                args.Add("PROFILE_ID", p.ProfileId);

                            }
                            // The rights table is later stored whole on the token. The DataView
                            // below only counts the rows whose ALLOW_VIEW is 'T' and does not
                            // remove the other rows from dt.
                            DataTable dt = new DataTable();

                            bResult = p.DbConn.FillTable(SQL, false, ref dt, args);

                            DataView view = new DataView(dt);
                            view.RowFilter = "ALLOW_VIEW = 'T'";

                            // At least one viewable row is required to log in. With none, the user
                            // gets NoAccess even though the id and password matched.
                            if (view.Count == 0)
                            {
                                return new LoginResult
                                {
                                    IsLogin = false,
                                    ErrMsg = LoginErrMsg.NoAccess
                                };
                            }
                            else if (!bResult)
                            {
                                return new LoginResult
                                {
                                    IsLogin = false,
                                    ErrMsg = LoginErrMsg.LoginFailed,
                                    ErrMsgDetail = p.DbConn.ErrMsg
                                };
                            }
                            else
                            {
                                dr.Close();

                                // Every rights row is kept in dtUserAccess, including those
                                // without view permission. ProfileId and Company are copied from
                                // the incoming Parameter.
                                tokenLogin.PayrollEntity.dtUserAccess = dt;
                                tokenLogin.PayrollEntity.ProfileId = p.ProfileId;
                                tokenLogin.PayrollEntity.Company = p.Company;
                                tokenLogin.PayrollEntity.IsUserLogin = "1";

                                return new LoginResult { IsLogin = true };

                            }
                        }
                        else
                        {
                            // A wrong password leaves ErrMsg null and fills only ErrMsgDetail.
                            // PwErrCount carries PW_ERR_COUNT exactly as read; this method does
                            // not increase it.
                            dr.Close();

                            return new LoginResult
                            {
                                IsLogin = false,
                                ErrMsgDetail = "Invalid User/Password.",
                                PwErrCount = iPwErrCount,
                                PwErrorCountSetting = iPwErrorCountSetting
                            };
                        }
                    }
                    else
                    {
                        // No row for this USERID and PROFILE_ID pair is reported as NoAccess
                        // rather than as a password error, with the invalid user/password text
                        // only in the detail.
                        dr.Close();
                        return new LoginResult
                        {
                            IsLogin = false,
                            ErrMsg = LoginErrMsg.NoAccess,
                            ErrMsgDetail = "Invalid User/Password."
                        };
                    }
                }
            }
            else
                return new LoginResult { IsLogin = false };
        }

        /// <summary>
        /// Returns an empty string both on success and when it does nothing. Any other return value
        /// is an error text. It acts only when the request's eApplication query value, trimmed and
        /// in any case, is EPAYROLL and the Enterprise setting is exactly "1". Each database
        /// failure returns p.DbConn.ErrMsg at once, leaving the token partly updated.
        /// </summary>
        public string PayrollAfterProcess(Parameter p, ref LoginToken tokenLogin)
        {
            bool result;
            var enterprise = ConfigUtil.GetAppSettingValue("Enterprise");

            if (HttpContext.Current.Request.QueryString["eApplication"] != null && !string.IsNullOrEmpty(HttpContext.Current.Request.QueryString["eApplication"].ToString())
                && HttpContext.Current.Request.QueryString["eApplication"].ToString().Trim().ToUpper() == "EPAYROLL" &&
                enterprise == "1")
            {
                // PayrollLogin is marked only when PayrollRun is set. The rest of the method runs
                // either way.
                if (p.PayrollRun)
                    tokenLogin.PayrollLogin = "1";

                // A year counts as initialised when ALLOWNCE has at least one row for p.Year. The
                // year is bound as a parameter, not pasted into the SQL.
                string sSQL = "SELECT COUNT(*) AS RECORDCOUNT FROM ALLOWNCE WHERE [YEAR]=" + p.DbConn.ParamSyntax + "YEAR";
                var yearArgs = new Dictionary<string, object>();
                yearArgs.Add("YEAR", p.Year);
                IDataReader dr = null;

                string sResult = string.Empty;
                bool bResult = p.DbConn.FillReader(sSQL, false, ref dr, yearArgs);

                if (!bResult)
                {
                    return p.DbConn.ErrMsg;
                }

                // COUNT(*) always yields exactly one row, so a single Read without checking its
                // result is enough. The values "0" and "" both mean the year is not initialised.
                dr.Read();
                sResult = dr.GetValue(0).ToString().Trim();
                dr.Close();
                if (sResult == string.Empty || sResult == "0")
                {
                    return "Initialize new year haven't done.";
                }


                string QueryAccess = "";
                string QueryWage = "";
                // Only the first USER_ACCESS_PROFILE row is used. With no row, the two query
                // texts, the audit flag and SHOW_AUTOPROMT_BY all stay empty strings on the token.
                sSQL = "SELECT ACCESS_QUERY_TEXT,WAGE_QUERY_TEXT,IS_AUDIT_TRAIL,SHOW_AUTOPROMT_BY from USER_ACCESS_PROFILE where USERID = " + p.DbConn.ParamSyntax + "USERID";
                var args = new Dictionary<string, object>();
                args.Add("USERID", tokenLogin.PayrollEntity.UserId);

                DataTable dt = new DataTable();
                result = p.DbConn.FillTable(sSQL, false, ref dt, args);

                string sWages = string.Empty;
                string sUserAudit = string.Empty;

                if (!result)
                {
                    return p.DbConn.ErrMsg;
                }

                if (dt.Rows.Count > 0)
                {
                    QueryAccess = dt.Rows[0]["ACCESS_QUERY_TEXT"].ToString().Trim();
                    QueryWage = dt.Rows[0]["WAGE_QUERY_TEXT"].ToString().Trim();
                    sUserAudit = dt.Rows[0]["IS_AUDIT_TRAIL"].ToString().Trim();
                    sWages = dt.Rows[0]["SHOW_AUTOPROMT_BY"].ToString().Trim();
                }

                tokenLogin.PayrollEntity.UQuery = QueryAccess;
                tokenLogin.PayrollEntity.WQuery = QueryWage;

                // A non-empty DefaultCountry setting is stored trimmed as Country. Only
                // "INDONESIA", in any case, also sets CountryCode to "IDN"; any other country
                // leaves CountryCode as it already was. Without the setting, both fall back to
                // SINGAPORE and SGP.
                if (System.Configuration.ConfigurationManager.AppSettings["DefaultCountry"] != null &&
                    System.Configuration.ConfigurationManager.AppSettings["DefaultCountry"].ToString() != "")
                {
                    tokenLogin.PayrollEntity.Country = System.Configuration.ConfigurationManager.AppSettings["DefaultCountry"].ToString().Trim();
                    if (System.Configuration.ConfigurationManager.AppSettings["DefaultCountry"].ToString().Trim().ToUpper() == "INDONESIA")
                        tokenLogin.PayrollEntity.CountryCode = "IDN";
                }
                else
                {
                    tokenLogin.PayrollEntity.Country = "SINGAPORE";
                    tokenLogin.PayrollEntity.CountryCode = "SGP";
                }

                tokenLogin.PayrollEntity.IsAuditTrail = sUserAudit;
                tokenLogin.PayrollEntity.ShowAutoPromptBy = sWages;
                // dtEmployeeFilter is replaced with a fresh empty table, so a filter left on a
                // reused token from an earlier session is dropped.
                tokenLogin.PayrollEntity.dtEmployeeFilter = new DataTable();

                // Update the pw_err_count if login is success, reset the value to '0'

                string UpdateCountSQL = string.Empty;

                // With no UserId, the employee number takes its place and no reset is done.
                // Otherwise PW_ERR_COUNT is set back to '0' for that user. If that update fails,
                // the method stops and returns the prefixed error text.
                if (string.IsNullOrEmpty(tokenLogin.PayrollEntity.UserId))
                {
                    tokenLogin.PayrollEntity.UserId = tokenLogin.PayrollEntity.EmpNo;
                    tokenLogin.PayrollEntity.IsUserLogin = "0";
                }
                else
                {
                    UpdateCountSQL = "update USER_PROFILE set PW_ERR_COUNT = '0' where USERID = " + p.DbConn.ParamSyntax + "USERID ";

                    var para = new Dictionary<string, object>();
                    para.Add("USERID", tokenLogin.PayrollEntity.UserId);

                    result = p.DbConn.ExecuteNonQuery(UpdateCountSQL, false, para);

                    if (!result)
                    {
                        return "Error update in user profile PW_ERR_COUNT " + p.DbConn.ErrMsg;
                    }
                }

                // IsUserLogin is set to "1" at this point, whatever the branch above did.
                tokenLogin.PayrollEntity.IsUserLogin = "1";

                if (tokenLogin.PayrollEntity.IsUserLogin == "1")
                {
                    // The order of these assignments matters. First PayrollEntity.EmpNo takes the
                    // login's emp number, trimmed and uppercased. Then tokenLogin.EmpNo is
                    // replaced by the profile's EMP_NO when there is one. UserId falls back to
                    // that value only if empty, and tokenLogin.EmpNo is cleared last. For example,
                    // login "ab1" with profile EMP_NO "E007" gives PayrollEntity.EmpNo "AB1" and
                    // an empty tokenLogin.EmpNo.
                    tokenLogin.PayrollEntity.EmpNo = !string.IsNullOrEmpty(tokenLogin.EmpNo) ? tokenLogin.EmpNo.Trim().ToUpper() : string.Empty;
                    tokenLogin.EmpNo = !string.IsNullOrEmpty(tokenLogin.PayrollEntity.ProfileEmpNo) ? tokenLogin.PayrollEntity.ProfileEmpNo : tokenLogin.EmpNo;
                    tokenLogin.PayrollEntity.UserId = !string.IsNullOrEmpty(tokenLogin.PayrollEntity.UserId) ?
                                                tokenLogin.PayrollEntity.UserId.Trim().ToUpper() : tokenLogin.EmpNo;
                    tokenLogin.EmpNo = string.Empty;
                }

                else
                    tokenLogin.PayrollEntity.EmpNo = tokenLogin.EmpNo;


                string strCountry = "SINGAPORE";
                string sCompanyCode = string.Empty;
                string strProfileCode = string.Empty;

                if (!string.IsNullOrEmpty(tokenLogin.EmpNo) && !string.IsNullOrEmpty(strCountry))
                {
                    // Matches the employee's company to a Companies_Countries row for strCountry
                    // and takes that company's PAYPARA1 profile code. Both values are bound
                    // parameters.
                    UpdateCountSQL = "SELECT e.COMPANYCODE, p.PROFILECODE FROM Companies_Countries cc INNER JOIN EMPLOYEE AS e ON cc.CompanyCode = e.COMPANYCODE ";
                    UpdateCountSQL = UpdateCountSQL + " INNER JOIN PAYPARA1 AS p ON cc.PROFILECODE = p.PROFILECODE WHERE e.EMP_NO = " + p.DbConn.ParamSyntax + "EMP_NO AND cc.Country = " + p.DbConn.ParamSyntax + "Country ";

                    args.Clear();
                    args.Add("EMP_NO", tokenLogin.EmpNo);
                    args.Add("Country", strCountry);

                    dr = null;
                    result = p.DbConn.FillReader(UpdateCountSQL, false, ref dr, args);

                    if (!result)
                    {
                        return p.DbConn.ErrMsg;
                    }

                    // Only the first match is used. With no match, the company code stays empty
                    // and the profile code falls back to "DEFAULT".
                    if (dr.Read())
                    {
                        sCompanyCode = dr.GetValue(0).ToString().Trim();
                        strProfileCode = dr.GetValue(1).ToString().Trim();
                    }
                    else
                    {
                        strProfileCode = "DEFAULT";
                    }

                    dr.Close();

                    tokenLogin.PayrollEntity.EmpCompanyCode = sCompanyCode;
                    tokenLogin.PayrollEntity.CompanyProfileCode = strProfileCode;

                }
                else
                {

                    strProfileCode = "DEFAULT";
                    tokenLogin.PayrollEntity.CompanyProfileCode = strProfileCode;

                }


                // With PayRollCustomKFC "1", Company becomes the employee's company code. When
                // that code is empty and the profile is DEFAULT, PAYPARA1.DEFAULT_COMPANY for
                // DEFAULT is tried. If it is still empty, Company is "ALL". Any other
                // PayRollCustomKFC value always gives "ALL".
                if (tokenLogin.PayrollEntity.PayRollCustomKFC == "1")
                {
                    if (strProfileCode == "DEFAULT" && string.IsNullOrEmpty(sCompanyCode))
                    {
                        var paras = new Dictionary<string, object>();
                        paras.Add("PROFILECODE", strProfileCode);
                        UpdateCountSQL = "SELECT DEFAULT_COMPANY FROM PAYPARA1 WHERE PROFILECODE = " + p.DbConn.ParamSyntax + "PROFILECODE ";
                        dr = null;
                        result = p.DbConn.FillReader(UpdateCountSQL, false, ref dr, paras);

                        if (!result)
                        {
                            return p.DbConn.ErrMsg;
                        }

                        if (dr.Read())
                        {
                            sCompanyCode = dr.GetValue(0).ToString().Trim();
                        }

                        dr.Close();
                    }
                    if (!string.IsNullOrEmpty(sCompanyCode))
                        tokenLogin.PayrollEntity.Company = sCompanyCode;
                    else
                        tokenLogin.PayrollEntity.Company = "ALL";
                }
                else
                {
                    tokenLogin.PayrollEntity.Company = "ALL";
                }

            }
            return string.Empty;
        }

        /// <summary>
        /// The first check that succeeds returns. Every database failure returns IsLogin false with
        /// p.DbConn.ErrMsg, usually in ErrMsgDetail. The payroll path returns PayrollTokenProcess's
        /// result unchanged. Every other path builds its own LoginResult, and none of them touches
        /// tokenLogin.
        /// </summary>
        public LoginResult IsLogin(Parameter p, ref LoginToken tokenLogin)
        {
            // Single quotes are doubled before any other step, so every later comparison and bound
            // value uses the doubled text. For example, O'Neil becomes O''Neil, and that is what
            // the coordinator lists, INTPASS and the returned EmpNo see, unless an EMPLOYEE row
            // later replaces it.
            p.EmpNo = p.EmpNo.Replace("'", "''");

            LoginResult lr = new LoginResult();


            // The caller must supply MiscSettingTable. The non-payroll path reads pwd_encrypt,
            // login_grace_day, default_pwd and pwd_lock from it, and when it is null every login,
            // payroll included, fails here.
            if (p.MiscSettingTable == null)
            {
                lr.IsLogin = false;
                lr.ErrMsg = LoginErrMsg.LoadParamFailed;
                lr.ErrMsgDetail = string.Empty;

                return lr;
            }

            string SQL = string.Empty;
            bool result;

            //username convert to uppercase, default is true.
            string LowerCaseX = ConfigUtil.GetAppSettingValue("LoginIdUpperCase");
            // Only the exact value "1" of LoginIdUpperCase uppercases the id. A missing or any
            // other value leaves it as typed.
            if (!string.IsNullOrEmpty(LowerCaseX) && LowerCaseX == "1")
                p.EmpNo = p.EmpNo.ToUpper();



            /// Following code should Only execute when Application is Stopped
            /// and EmpNo is not ADMIN
            /// 
            if (!string.IsNullOrEmpty(p.ApplicationIsStopped) && p.ApplicationIsStopped == "1")
            {

                // While the application is stopped, bProceed true means the login is turned away.
                // An eLeave row in E_SETUP0 keyed by this id clears it. If that row's MODULE text
                // has four or more characters, the fourth character decides: "1" lets the user in,
                // anything else blocks again. For example, "0001" is allowed, "1110" is blocked
                // and "11" is allowed.
                bool bProceed = true;
                string sAppStoppedValid = string.Empty;

                var pars = new Dictionary<string, object>();
                // The lookup key is p.EmpNo with a fixed suffix appended, and it is passed as a
                // bound parameter rather than concatenated into the SQL.
                pars.Add("PARAM_VAL", p.EmpNo + "@dm'");
                string satpsnsql = "select MODULE from E_SETUP0 where CATEGORY = 'eLeave' and PARAM = " + p.DbConn.ParamSyntax + "PARAM_VAL ";
                IDataReader drs = null;
                result = p.DbConn.FillReader(satpsnsql, false, ref drs, pars);
                if (!result)
                {
                    lr.IsLogin = false;
                    lr.ErrMsg = LoginErrMsg.LoadParamFailed;
                    lr.ErrMsgDetail = p.DbConn.ErrMsg;

                    return lr;
                }
                else
                {
                    if (drs.Read())
                    {
                        bProceed = false;
                        sAppStoppedValid = drs.GetValue(0).ToString().Trim();
                    }
                    drs.Close();
                }

                //
                // Check to See if Id has been set to ignore login to eLeave where
                //

                if (sAppStoppedValid != "" && sAppStoppedValid.Length >= 4)
                {
                    bProceed = true;
                    if (sAppStoppedValid.Substring(3, 1) == "1")
                        bProceed = false;  // applay Id
                }

                // ADMIN and ADMINISTRATOR, in any case, always get past the stopped-application
                // gate, whatever the E_SETUP0 row says.
                if (p.EmpNo.Equals("ADMIN", System.StringComparison.CurrentCultureIgnoreCase) ||
                    p.EmpNo.Equals("ADMINISTRATOR", System.StringComparison.CurrentCultureIgnoreCase))
                    bProceed = false;


                // A blocked user gets the caller's ApplicationStopMsg as ErrMsg, and no other
                // check runs.
                if (bProceed == true)
                {
                    lr.IsLogin = false;
                    lr.ErrMsg = p.ApplicationStopMsg;
                    lr.ErrMsgDetail = string.Empty;

                    return lr;
                }

            }
            /// End




            string sProfileEmpNo = string.Empty;

            #region Payroll Run

            // Payroll logins read the user's PROFILE_ID and write it into the local copy of p
            // before PayrollTokenProcess sees it. With no row, p.ProfileId keeps the caller's
            // value. sProfileEmpNo is filled only through the ref and is not used afterwards on
            // this path.
            if (p.PayrollRun)
            {
                IDataReader drprof = null;

                SQL = "SELECT PROFILE_ID FROM GROUP_USER_PROFILE WHERE USERID = " + p.DbConn.ParamSyntax + "USERID ";
                var profArgs = new Dictionary<string, object>();
                profArgs.Add("USERID", p.EmpNo);
                result = p.DbConn.FillReader(SQL, false, ref drprof, profArgs);
                if (!result)
                {
                    lr.IsLogin = false;
                    lr.ErrMsg = LoginErrMsg.LoadParamFailed;
                    lr.ErrMsgDetail = p.DbConn.ErrMsg;

                    return lr;
                }
                else
                {
                    if (drprof.Read())
                        p.ProfileId = drprof.GetValue(0).ToString().Trim();

                    drprof.Close();

                    return PayrollTokenProcess(p, ref tokenLogin, ref sProfileEmpNo);
                }
            }

            #endregion

            #region HRis Run

            else
            {
                // Check if it is Training needed coordinator login

                SQL = "select PARAM,VALUE,MEMO from E_SETUP0 where PARAM = 'lna_cood' and CATEGORY = 'eTraining'";
                // The lna_cood MEMO is a comma-separated list of id:password entries. A match here
                // logs the user in as a training coordinator without touching EMPLOYEE or INTPASS.
                IDataReader drparam = null;
                result = p.DbConn.FillReader(SQL, false, ref drparam);
                if (!result)
                {
                    lr.IsLogin = false;
                    lr.ErrMsg = LoginErrMsg.LoadParamFailed;
                    lr.ErrMsgDetail = p.DbConn.ErrMsg;

                    return lr;
                }
                else
                {
                    // read into memo field
                    if (drparam.Read())
                    {
                        // A NULL MEMO becomes "", which splits into one empty entry, so the loop
                        // still runs once.
                        string sTempMemo = drparam.GetValue(2).ToString().Trim();

                        //parse memo field
                        string[] arrTemp = sTempMemo.Split(',');
                        // Each entry is split at its last colon, and entries are not trimmed. For
                        // example, "T01:abc, T02:x:y" gives ("T01", "abc") and (" T02:x", "y"),
                        // with a leading space. Both the id and the password must match exactly,
                        // case included.
                        for (int i = 0; i < arrTemp.Length; i++)
                        {
                            string temp_empno = arrTemp[i];
                            string sTemp = string.Empty;

                            int iIndex = 0;
                            iIndex = arrTemp[i].LastIndexOf(":");
                            if (iIndex > -1)
                            {
                                temp_empno = arrTemp[i].Substring(0, iIndex);
                                sTemp = arrTemp[i].Substring(iIndex + 1, (arrTemp[i].Length) - (iIndex) - 1);
                            }

                            if (p.EmpNo == temp_empno && p.Pwd == sTemp)
                            {
                                drparam.Close();
                                // A coordinator login returns IsTrnCood "1" and leaves EmpNo
                                // unset. ProfileEmpNo is always empty here, because only the
                                // payroll path ever fills sProfileEmpNo.
                                return new LoginResult
                                {
                                    IsLogin = true,
                                    IsTrnCood = "1",
                                    ProfileEmpNo = sProfileEmpNo
                                };
                            }
                        }
                    }

                    drparam.Close();

                    // The same list format is read for appraisal coordinators. A failure on this
                    // query puts the database error in ErrMsg, unlike the other failures in this
                    // method, which use ErrMsgDetail.
                    SQL = "select PARAM,VALUE,MEMO from E_SETUP0 where PARAM = 'app_cood' and CATEGORY = 'eAppraisal'";
                    drparam = null;
                    result = p.DbConn.FillReader(SQL, false, ref drparam);
                    if (!result)
                        return new LoginResult { IsLogin = false, ErrMsg = p.DbConn.ErrMsg };
                    else
                    {
                        // read into memo field
                        if (drparam.Read())
                        {
                            string sTempMemo = drparam.GetValue(2).ToString().Trim();

                            //parse memo field
                            string[] arrTemp = sTempMemo.Split(',');
                            for (int i = 0; i < arrTemp.Length; i++)
                            {
                                string temp_empno = arrTemp[i];
                                string sTemp = string.Empty;

                                int iIndex = 0;
                                iIndex = arrTemp[i].LastIndexOf(":");
                                if (iIndex > -1)
                                {
                                    temp_empno = arrTemp[i].Substring(0, iIndex);
                                    sTemp = arrTemp[i].Substring(iIndex + 1, (arrTemp[i].Length) - (iIndex) - 1);
                                }

                                if (p.EmpNo == temp_empno && p.Pwd == sTemp)
                                {
                                    drparam.Close();
                                    return new LoginResult
                                    {
                                        IsLogin = true,
                                        IsAppCood = "1",
                                        ProfileEmpNo = sProfileEmpNo
                                    };
                                }
                            }
                        }

                        drparam.Close();

                        string pwd_encrypt = string.Empty;
                        string sLockCount = string.Empty;
                        string sGraceDay = string.Empty;
                        string strDefPwd = string.Empty;
                        string sNonCaseSensitiveLogin = string.Empty;

                        // Settings are matched by exact, case-sensitive PARAM after trimming. If a
                        // PARAM appears twice, the later row wins. A setting with no row leaves
                        // its variable empty.
                        foreach (DataRow pRow in p.MiscSettingTable.Rows)
                        {
                            if (pRow["PARAM"].ToString().Trim() == "pwd_encrypt")
                                pwd_encrypt = pRow["VALUE"].ToString().Trim();
                            else if (pRow["PARAM"].ToString().Trim() == "login_grace_day")
                                sGraceDay = pRow["VALUE"].ToString().Trim();
                            else if (pRow["PARAM"].ToString().Trim() == "default_pwd")
                                strDefPwd = pRow["VALUE"].ToString().Trim();
                            else if (pRow["PARAM"].ToString().Trim() == "pwd_lock")
                                sLockCount = pRow["VALUE"].ToString().Trim();
                        }

                        sNonCaseSensitiveLogin = ConfigUtil.GetAppSettingValue("NonCaseSensitiveLogin");

                        string strCondition = string.Empty;

                        var args = new Dictionary<string, object>();
                        // The lock check runs only when pwd_lock is set and is not "-1". The
                        // PwdLock row for this id holds a failure count in VALUE, and a count at
                        // or above the limit blocks the login. For example, pwd_lock "3" with
                        // VALUE "3" locks, and VALUE "2" continues. Non-numeric text in either
                        // value makes Convert.ToInt32 throw.
                        if (sLockCount != "" && sLockCount != "-1")
                        {
                            string sCount = "";

                            args.Clear();

                            if (sNonCaseSensitiveLogin == "1")
                            {
                                // With NonCaseSensitiveLogin "1", both sides are uppercased: the
                                // column through ucase() in SQL and the id in C#. The same pattern
                                // is repeated for the EMPLOYEE and INTPASS lookups below.
                                strCondition = "ucase(PARAM) = " + p.DbConn.ParamSyntax + "PARAM_VAL";
                                args.Add("PARAM_VAL", p.EmpNo.ToUpper());
                            }
                            else
                            {
                                strCondition = "PARAM = " + p.DbConn.ParamSyntax + "PARAM_VAL";
                                args.Add("PARAM_VAL", p.EmpNo);
                            }

                            SQL = "select PARAM,VALUE,MEMO from E_SETUP0 where " + strCondition + " and CATEGORY = 'PwdLock'";
                            drparam = null;
                            result = p.DbConn.FillReader(SQL, false, ref drparam, args);
                            if (!result)
                            {
                                lr.IsLogin = false;
                                lr.ErrMsg = LoginErrMsg.LoadParamFailed;
                                lr.ErrMsgDetail = p.DbConn.ErrMsg;

                                return lr;
                            }
                            if (drparam.Read())
                            {
                                sCount = drparam.GetValue(1).ToString().Trim();
                            }
                            drparam.Close();

                            if (sCount != "")
                            {
                                if (Convert.ToInt32(sCount) >= Convert.ToInt32(sLockCount))
                                {
                                    lr.IsLogin = false;
                                    lr.IsPwdLock = "1";
                                    lr.ErrMsg = LoginErrMsg.PwdIsLock;
                                    lr.ErrMsgDetail = string.Empty;

                                    return lr;
                                }
                            }
                        }

                        // nwPW is the Rijndael form of the password when pwd_encrypt is "1" or
                        // "2", and the plain typed password otherwise. Most results return it in
                        // EncryptedPwd, whether the login succeeds or fails.
                        string nwPW = p.Pwd;

                        // If rijndael encryption is used then encrypt the password.
                        if (pwd_encrypt == "1" || pwd_encrypt == "2")
                        {
                            RijndaelEncrypt myRijenrEcr = new RijndaelEncrypt();
                            nwPW = myRijenrEcr.Encrypting(p.Pwd);
                        }

                        /// Added to Handle when Administrator is trying to login
                        /// and is following the LoginID Field, because Admin has no account in Employee Table
                        /// 

                        if (p.EmpNo.Equals("ADMIN", System.StringComparison.CurrentCultureIgnoreCase) ||
                            p.EmpNo.Equals("ADMINISTRATOR", System.StringComparison.CurrentCultureIgnoreCase) ||
                            p.EmpNo.Equals("FINANCE", System.StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Handle Master Administrator

                            string adminstring = "MASTEREL";

                            // By having a user called FINANCE in the LoginID would take the option to used
                            // a 'FINANCE' user to login into the database still prefering to follow the tenant
                            // as of below logic

                            if (p.EmpNo.Equals("FINANCE", System.StringComparison.CurrentCultureIgnoreCase))
                            {
                                // FINANCE reads a different PAYPARA1 column, chosen by the
                                // ClientName setting, while ADMIN and ADMINISTRATOR read MASTEREL.
                                string sClientName = ConfigUtil.GetAppSettingValue("ClientName").ToUpper();

                                if (sClientName == "ALRORO") adminstring = "FINANCEL";
                                else adminstring = "CTABUNG_HAJI_AC";
                            }


                            // The column name is concatenated rather than bound because SQL
                            // parameters cannot name a column. It is always one of the three
                            // literals chosen above.
                            SQL = "select " + adminstring + " from paypara1";

                            args.Clear();

                            // With Enterprise "1", every PAYPARA1 row is read. Otherwise only rows
                            // for p.Year and the year before are read, so p.Year must be numeric
                            // or Convert.ToInt32 throws. Sorting by YEAR desc puts the newest row
                            // first, and only that row's value is taken.
                            if (ConfigUtil.GetAppSettingValue("Enterprise") == "1")
                            {
                                //
                                // most likely this is a multi tenant DB, should be fall to using just 1 record
                                // any difference, raise it up.
                            }
                            else
                            {
                                SQL = SQL + " where (YEAR = " + p.DbConn.ParamSyntax + "YEAR or YEAR = " + p.DbConn.ParamSyntax + "PREV_YEAR)";
                                args.Add("YEAR", p.Year);
                                args.Add("PREV_YEAR", Convert.ToString(Convert.ToInt32(p.Year) - 1));
                            }

                            SQL += " order by YEAR desc";


                            IDataReader drpara1 = null;
                            result = p.DbConn.FillReader(SQL, false, ref drpara1, args);
                            if (!result)
                            {
                                lr.IsLogin = false;
                                lr.ErrMsg = LoginErrMsg.LoadPayPara1Failed;
                                lr.ErrMsgDetail = p.DbConn.ErrMsg;

                                return lr;
                            }

                            string sAdminPass = string.Empty;
                            if (drpara1.Read())
                                sAdminPass = drpara1.GetValue(0).ToString().Trim();
                            drpara1.Close();

                            // If no password was found and p.Year is not the current calendar
                            // year, the current year's row is tried next. This retry always reads
                            // MASTEREL, even for FINANCE, and its year comes from the system clock
                            // rather than user input.
                            if (sAdminPass == "" && p.Year != (DateTime.Now.Year).ToString())
                            {
                                SQL = "select MASTEREL from paypara1 where year = '" + DateTime.Now.Year.ToString() + "'";
                                drpara1 = null;
                                result = p.DbConn.FillReader(SQL, false, ref drpara1);
                                if (!result)
                                {
                                    lr.IsLogin = false;
                                    lr.ErrMsg = LoginErrMsg.LoadPayPara1Failed;
                                    lr.ErrMsgDetail = p.DbConn.ErrMsg;

                                    return lr;
                                }
                                if (drpara1.Read())
                                    sAdminPass = drpara1.GetValue(0).ToString().Trim();
                                drpara1.Close();

                            }

                            string sSettingCompany = string.Empty;

                            if (!string.IsNullOrEmpty(ConfigUtil.GetAppSettingValue("SettingCompany")))
                                sAdminPass = sSettingCompany;

                            // With encryption on, the admin password may match in three forms: the
                            // Rijndael value, the plain text, or, only for pwd_encrypt "2", the
                            // AES value. EncryptedPwd returns nwPW for the first two forms and the
                            // AES text for the third.
                            if (pwd_encrypt == "1" || pwd_encrypt == "2")
                            {
                                if (sAdminPass == nwPW)
                                {
                                    lr.IsLogin = true;
                                    lr.PwdEncrypt = pwd_encrypt;
                                    lr.EncryptedPwd = nwPW;
                                    lr.ErrMsg = string.Empty;
                                    lr.ErrMsgDetail = string.Empty;
                                    lr.ProfileEmpNo = sProfileEmpNo;

                                    return lr;
                                }
                                else if (sAdminPass == p.Pwd)
                                {
                                    lr.IsLogin = true;
                                    lr.PwdEncrypt = pwd_encrypt;
                                    lr.EncryptedPwd = nwPW;
                                    lr.ErrMsg = string.Empty;
                                    lr.ErrMsgDetail = string.Empty;
                                    lr.ProfileEmpNo = sProfileEmpNo;

                                    return lr;
                                }
                                else if (pwd_encrypt == "2")
                                {
                                    string sAesPW = EncryptUtil.AesEncrypt(p.Pwd);

                                    if (sAdminPass == sAesPW)
                                    {
                                        lr.IsLogin = true;
                                        lr.PwdEncrypt = pwd_encrypt;
                                        lr.EncryptedPwd = sAesPW;
                                        lr.ErrMsg = string.Empty;
                                        lr.ErrMsgDetail = string.Empty;
                                        lr.ProfileEmpNo = sProfileEmpNo;

                                        return lr;
                                    }
                                }

                            }
                            else
                            {
                                if (sAdminPass == p.Pwd)
                                {
                                    lr.IsLogin = true;
                                    lr.PwdEncrypt = pwd_encrypt;
                                    lr.EncryptedPwd = nwPW;
                                    lr.ErrMsg = string.Empty;
                                    lr.ErrMsgDetail = string.Empty;
                                    lr.ProfileEmpNo = sProfileEmpNo;

                                    return lr;
                                }
                            }

                            // The admin path never falls through to the employee lookup. Any
                            // mismatch here ends with LoginFailed.
                            return new LoginResult { IsLogin = false, ErrMsg = LoginErrMsg.LoginFailed };

                        }
                        else
                        {
                            // The LoginIdField setting can name another EMPLOYEE column to match
                            // the id against. It is concatenated into the SQL, so it must be a
                            // plain column name. Without the setting, EMP_NO is used.
                            string loginIdField = "EMP_NO";

                            if (!string.IsNullOrEmpty(ConfigUtil.GetAppSettingValue("LoginIdField")))
                            {
                                loginIdField = ConfigUtil.GetAppSettingValue("LoginIdField");
                            }

                            args.Clear();

                            if (sNonCaseSensitiveLogin == "1")
                            {
                                strCondition = "ucase(" + loginIdField + ") = " + p.DbConn.ParamSyntax + "UNFIELD ";
                                args.Add("UNFIELD", p.EmpNo.ToUpper());
                            }
                            else
                            {
                                strCondition = loginIdField + " = " + p.DbConn.ParamSyntax + "UNFIELD ";
                                args.Add("UNFIELD", p.EmpNo);
                            }

                            string sdate;

                            // sdate is the cutoff for TERMINATION_DATE. An employee passes if that
                            // date is NULL, equals '01/01/1900', or falls on or after the cutoff.
                            // Adding the grace days moves the cutoff: for example, with
                            // login_grace_day "-7", someone terminated five days ago still passes,
                            // while a positive value demands a later termination. Non-numeric
                            // grace text makes Convert.ToInt16 throw.
                            sdate = DateTime.Now.ToString("yyyy-MM-dd");

                            if (!string.IsNullOrEmpty(sGraceDay))
                            {
                                sdate = DateTime.Now.AddDays(Convert.ToInt16(sGraceDay)).ToString("yyyy-MM-dd");
                            }

                            SQL = "select NEW_IC,EMP_NAME,DEPARTMENT_CODE,OCCUPATION_CODE,DOB,EMP_NO,HIRED_DATE from EMPLOYEE where {0} and (TERMINATION_DATE is null or TERMINATION_DATE >= '" + sdate + "' or TERMINATION_DATE = '01/01/1900')";

                            // Only strCondition is put in with string.Format. It contains just a
                            // column name and a placeholder, while the id itself is bound through
                            // args.
                            SQL = string.Format(SQL, strCondition);

                            IDataReader dremp = null;
                            result = p.DbConn.FillReader(SQL, false, ref dremp, args);


                            if (!result)
                            {
                                lr.IsLogin = false;
                                lr.PwdEncrypt = pwd_encrypt;
                                lr.EncryptedPwd = nwPW;
                                lr.ErrMsg = LoginErrMsg.LoadEmployeeFailed;
                                lr.ErrMsgDetail = p.DbConn.ErrMsg;

                                return lr;
                            }

                            string EmpNo = p.EmpNo;
                            string strMatchName = string.Empty;
                            bool enabled = false;

                            // Only the first employee row is used. Its EMP_NO replaces p.EmpNo, so
                            // the INTPASS lookup and the returned EmpNo use the employee number
                            // even when the user logged in through another LoginIdField.
                            if (dremp.Read())
                            {
                                enabled = true;
                                EmpNo = dremp.GetValue(5).ToString().Trim();
                                p.EmpNo = EmpNo;

                                // A HIRED_DATE later than now blocks the login. A value that
                                // Convert.ToDateTime cannot parse throws.
                                if (dremp.GetValue(6).ToString().Length > 0)
                                {
                                    DateTime _hireDate = Convert.ToDateTime(dremp.GetValue(6).ToString());
                                    if (_hireDate > DateTime.Now)
                                    {
                                        dremp.Close();

                                        lr.IsLogin = false;
                                        lr.PwdEncrypt = pwd_encrypt;
                                        lr.EncryptedPwd = nwPW;
                                        lr.ErrMsg = LoginErrMsg.LoadEmployeeFailed;
                                        lr.ErrMsgDetail = "Unable to login before Hired Date.";

                                        return lr;
                                    }
                                }


                                // strMatchName is the fallback password, used only when INTPASS
                                // has no row for the employee. default_pwd "dob" uses DOB
                                // formatted yyyyMMdd, "dob2" uses ddMMyyyy, and any other value
                                // uses NEW_IC trimmed. A NULL DOB gives "".
                                if (strDefPwd == "dob")
                                {
                                    if (dremp.IsDBNull(4))
                                        strMatchName = "";
                                    else
                                        strMatchName = dremp.GetDateTime(4).ToString("yyyyMMdd");
                                }
                                else if (strDefPwd == "dob2")
                                {
                                    if (dremp.IsDBNull(4))
                                        strMatchName = "";
                                    else
                                        strMatchName = dremp.GetDateTime(4).ToString("ddMMyyyy");
                                }
                                else
                                    strMatchName = dremp.GetValue(0).ToString().Trim();
                            }



                            // No active employee row found gives LoadEmployeeFailed with no detail
                            // text.
                            if (!enabled)
                            {
                                lr.IsLogin = false;
                                lr.PwdEncrypt = pwd_encrypt;
                                lr.EncryptedPwd = nwPW;
                                lr.ErrMsg = LoginErrMsg.LoadEmployeeFailed;

                                return lr;


                            }
                            else
                            {
                                dremp.Close();

                                args.Clear();

                                // INTPASS is keyed by the employee number taken from EMPLOYEE, not
                                // by the id as typed, so logins through a different LoginIdField
                                // still find the password row.
                                if (sNonCaseSensitiveLogin == "1")
                                {
                                    strCondition = "ucase(ID) = " + p.DbConn.ParamSyntax + "ID";
                                    args.Add("ID", p.EmpNo.ToUpper());
                                }
                                else
                                {
                                    strCondition = "ID = " + p.DbConn.ParamSyntax + "ID";
                                    args.Add("ID", p.EmpNo);
                                }

                                SQL = "select PASSWORD,CHANGE_DATE,LOCK_DATETIME from INTPASS where {0}";

                                SQL = string.Format(SQL, strCondition);

                                IDataReader dr = null;


                                result = p.DbConn.FillReader(SQL, false, ref dr, args);

                                if (!result)
                                {
                                    lr.IsLogin = false;
                                    lr.PwdEncrypt = pwd_encrypt;
                                    lr.EncryptedPwd = nwPW;
                                    lr.ErrMsg = LoginErrMsg.LoadIntPassFailed;
                                    lr.ErrMsgDetail = p.DbConn.ErrMsg;

                                    return lr;
                                }

                                if (dr.Read())
                                {
                                    string sPwd = dr.GetValue(0).ToString().Trim();
                                    // LastChangePwd is stored on LoginSession before the password
                                    // is compared, so a failed attempt still updates it.
                                    LoginSession.LastChangePwd = dr.GetValue(1).ToString().Trim();

                                    string tmpLockDateTime = dr.GetValue(2).ToString().Trim();

                                    // A LOCK_DATETIME in the future blocks the login and sets
                                    // IsPwdLock "1". If the text cannot be parsed, TryParse leaves
                                    // lockTime as DateTime.MinValue, which is never at or after
                                    // now, so the login continues.
                                    if (!string.IsNullOrEmpty(tmpLockDateTime))
                                    {
                                        DateTime lockTime;
                                        bool succ = DateTime.TryParse(tmpLockDateTime, out lockTime);

                                        if (lockTime >= DateTime.Now)
                                        {
                                            dr.Close();

                                            lr.IsLogin = false;
                                            lr.PwdEncrypt = pwd_encrypt;
                                            lr.EncryptedPwd = nwPW;
                                            lr.IsPwdLock = "1";
                                            lr.ErrMsg = LoginErrMsg.PwdIsTempLock;
                                            lr.ErrMsgDetail = LoginErrMsg.PwdIsTempLock;

                                            return lr;
                                        }
                                    }

                                    // Enhanced the password encryption using Rijndael method
                                    if (pwd_encrypt == "1" || pwd_encrypt == "2")
                                    {
                                        // A stored Rijndael value that matches sets IsRijndaelP
                                        // "1" and logs in without changing the row.
                                        if (sPwd == nwPW)
                                        {
                                            LoginSession.IsRijndaelP = "1";
                                            dr.Close();

                                            lr.EmpNo = p.EmpNo;
                                            lr.IsLogin = true;
                                            lr.PwdEncrypt = pwd_encrypt;
                                            lr.EncryptedPwd = nwPW;
                                            lr.ErrMsg = string.Empty;
                                            lr.ErrMsgDetail = string.Empty;
                                            lr.ProfileEmpNo = sProfileEmpNo;

                                            return lr;
                                        }
                                        else if (sPwd == p.Pwd)
                                        {
                                            dr.Close();


                                            var empno = new Dictionary<string, object>();
                                            empno.Add("PASSWORD", nwPW);
                                            empno.Add("ID", p.EmpNo);
                                            SQL = "update INTPASS set PASSWORD = " + p.DbConn.ParamSyntax + "PASSWORD where ID = " + p.DbConn.ParamSyntax + "ID ";
                                            result = p.DbConn.ExecuteNonQuery(SQL, false, empno);
                                            if (result)
                                            {
                                                LoginSession.IsRijndaelP = "1";
                                            }
                                            lr.IsLogin = true;
                                            lr.EmpNo = p.EmpNo;
                                            lr.PwdEncrypt = pwd_encrypt;
                                            lr.EncryptedPwd = nwPW;
                                            lr.ErrMsg = string.Empty;
                                            lr.ErrMsgDetail = string.Empty;
                                            lr.ProfileEmpNo = sProfileEmpNo;

                                            return lr;
                                        }
                                        else if (pwd_encrypt == "2")
                                        {
                                            string sAesPW = EncryptUtil.AesEncrypt(p.Pwd);

                                            if (sPwd == sAesPW)
                                            {
                                                LoginSession.IsRijndaelP = "1";
                                                dr.Close();

                                                lr.EmpNo = p.EmpNo;
                                                lr.IsLogin = true;
                                                lr.PwdEncrypt = pwd_encrypt;
                                                lr.EncryptedPwd = sAesPW;
                                                lr.ErrMsg = string.Empty;
                                                lr.ErrMsgDetail = string.Empty;
                                                lr.ProfileEmpNo = sProfileEmpNo;

                                                return lr;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // With encryption off, the stored and typed passwords are
                                        // compared as plain text, case included.
                                        if (sPwd == p.Pwd)
                                        {
                                            dr.Close();

                                            lr.EmpNo = p.EmpNo;
                                            lr.IsLogin = true;
                                            lr.PwdEncrypt = pwd_encrypt;
                                            lr.EncryptedPwd = nwPW;
                                            lr.ErrMsg = string.Empty;
                                            lr.ErrMsgDetail = string.Empty;
                                            lr.ProfileEmpNo = sProfileEmpNo;

                                            return lr;
                                        }
                                    }
                                }
                                else
                                {
                                    // No INTPASS row means the employee has not set a password
                                    // yet, so the default built from DOB or NEW_IC is compared as
                                    // plain text.
                                    if (p.Pwd == strMatchName)
                                    {
                                        dr.Close();

                                        lr.EmpNo = p.EmpNo;
                                        lr.IsLogin = true;
                                        lr.PwdEncrypt = pwd_encrypt;
                                        lr.EncryptedPwd = nwPW;
                                        lr.ErrMsg = string.Empty;
                                        lr.ErrMsgDetail = string.Empty;
                                        lr.ProfileEmpNo = sProfileEmpNo;

                                        return lr;
                                    }
                                }

                                // Every path that reaches this point returns LoginFailed with no
                                // detail.
                                return new LoginResult { IsLogin = false, ErrMsg = LoginErrMsg.LoginFailed };
                            }
                        }
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Checks only the password on p.CrossDbConn. pwd_encrypt comes from that database's System
        /// setup rather than from MiscSettingTable, which is only tested for null. There are no
        /// coordinator, lock, termination or hire-date checks. When INTPASS has no row, p.NewIC
        /// serves as the password. Successful results carry only IsLogin.
        /// </summary>
        public LoginResult IsCrossLogin(Parameter p)
        {
            // Quotes are doubled as in IsLogin, and the doubled text is the id bound into the
            // INTPASS query.
            p.EmpNo = p.EmpNo.Replace("'", "''");


            if (p.MiscSettingTable == null)
                return new LoginResult { IsLogin = false, ErrMsg = LoginErrMsg.LoadParamFailed };

            bool result;

            string SQL = string.Empty;
            string NonCaseSensitiveLogin = string.Empty;


            /// For Cross Login
            /// 
            SQL = "select PARAM,VALUE from E_SETUP0 where PARAM = 'pwd_encrypt' and CATEGORY = 'System'";


            IDataReader drx = null;

            result = p.CrossDbConn.FillReader(SQL, false, ref drx);

            if (!result)
            {
                return new LoginResult { IsLogin = false, ErrMsg = "Failed to load parameter table", ErrMsgDetail = p.CrossDbConn.ErrMsg };
            }

            string pwd_encrypt = string.Empty;
            // With no System pwd_encrypt row, the value stays "", which selects the plain-text
            // comparison below.
            if (drx.Read())
            {
                pwd_encrypt = drx.GetValue(1).ToString().Trim();
            }
            drx.Close();
            /// End


            NonCaseSensitiveLogin = ConfigUtil.GetAppSettingValue("NonCaseSensitiveLogin");

            string strCondition = string.Empty;
            var args = new Dictionary<string, object>();
            if (NonCaseSensitiveLogin == "1")
            {
                strCondition = "ucase(ID) = " + p.CrossDbConn.ParamSyntax + "ID ";
                args.Add("ID", p.EmpNo.ToUpper());
            }
            else
            {
                strCondition = "ID = " + p.CrossDbConn.ParamSyntax + "ID ";
                args.Add("ID", p.EmpNo);
            }

            SQL = "select PASSWORD,CHANGE_DATE,LOCK_DATETIME from INTPASS where {0}";

            SQL = string.Format(SQL, strCondition);

            IDataReader dri = null;


            result = p.CrossDbConn.FillReader(SQL, false, ref dri, args);

            if (!result)
            {
                return new LoginResult { IsLogin = false, ErrMsg = LoginErrMsg.LoadIntPassFailed, ErrMsgDetail = p.CrossDbConn.ErrMsg };
            }

            // nwPW is encrypted only when a row exists and encryption is on. The rest of the
            // method does not read it.
            string nwPW = p.Pwd;
            if (dri.Read())
            {
                string sPwd = dri.GetValue(0).ToString().Trim();
                // As in IsLogin, LastChangePwd is written before the password is compared.
                LoginSession.LastChangePwd = dri.GetValue(1).ToString().Trim();

                // Enhanced the password encryption using Rijndael method
                if (pwd_encrypt == "1" || pwd_encrypt == "2")
                {
                    RijndaelEncrypt myRijenrEcr = new RijndaelEncrypt();
                    nwPW = myRijenrEcr.Encrypting(p.Pwd);

                    // The three accepted forms mirror IsLogin: the Rijndael value, the plain text,
                    // and the AES value for "2" only. Here no row is rewritten after a plain-text
                    // match.
                    if (sPwd == nwPW)
                    {
                        dri.Close();
                        return new LoginResult
                        {
                            IsLogin = true
                        };
                    }
                    else if (sPwd == p.Pwd)
                    {
                        dri.Close();
                        return new LoginResult
                        {
                            IsLogin = true
                        };
                    }
                    else if (pwd_encrypt == "2")
                    {
                        string sAesPW = EncryptUtil.AesEncrypt(p.Pwd);

                        if (sPwd == sAesPW)
                        {
                            dri.Close();
                            return new LoginResult
                            {
                                IsLogin = true
                            };
                        }
                    }
                }
                else
                {
                    if (sPwd == p.Pwd)
                    {
                        dri.Close();
                        return new LoginResult
                        {
                            IsLogin = true
                        };
                    }
                }
            }
            else
            {
                // Without an INTPASS row, the typed password must equal the caller-supplied NewIC
                // exactly.
                if (p.Pwd == p.NewIC)
                {
                    dri.Close();
                    return new LoginResult
                    {
                        IsLogin = true
                    };
                }
            }

            dri.Close();
            return new LoginResult { IsLogin = false };
        }


        /// <summary>
        /// What it returns depends on the ConnectionType setting. ADS and ADSOLEDB use a static
        /// AdvDatabase list if one is set, and otherwise read mcompany over a new connection. SQL
        /// splits the SqlDatabase setting. Any other type, or ADS with bIsShowDllCompany false,
        /// returns a default struct: IsSuccess false with null lists.
        /// </summary>
        public CompanyListResult GetCompanyList(bool bIsShowDllCompany)
        {
            var connType = ConfigUtil.GetAppSettingValue("ConnectionType");
            var resetIIS = ConfigUtil.GetAppSettingValue("RestartIISOnError");
            string SQL = string.Empty;
            bool result;
            bool restart = false;

            switch (connType)
            {
                case "ADS":
                case "ADSOLEDB":
                    #region advantage connection


                    var AdvDatabase = ConfigUtil.GetAppSettingValue("AdvDatabase");

                    if (!string.IsNullOrEmpty(AdvDatabase))
                    {
                        string[] optionItems = null;

                        // The whole setting is trimmed, but the entries are not. "A, B" yields "A"
                        // and " B". Name and Value are always the same text.
                        optionItems = AdvDatabase.Trim().Split(',');

                        var json = optionItems.Select(itm => new CompanyItem { Name = itm, Value = itm });

                        return new CompanyListResult { IsSuccess = true, CompanyList = json.ToList() };
                    }

                    // Connection details come from the AdvServerMode and AdvDBRoot settings.
                    // Reading a missing key through the AppSettings indexer returns null, so
                    // ToString() throws NullReferenceException. DbSource is 3 for ADS and 2 for
                    // ADSOLEDB.
                    var AdvObj = new DbToken();
                    AdvObj.Server = System.Configuration.ConfigurationManager.AppSettings["AdvServerMode"].ToString();
                    AdvObj.Database = System.Configuration.ConfigurationManager.AppSettings["AdvDBRoot"].ToString();
                    AdvObj.User = "TIMESPAY8";
                    AdvObj.Id = "<ADS_PASSWORD>";
                    if (connType == "ADS")
                        AdvObj.DbSource = 3;
                    else if (connType == "ADSOLEDB")
                        AdvObj.DbSource = 2;
                    if (System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"] != null)
                        AdvObj.PromptDebugInfo = System.Configuration.ConfigurationManager.AppSettings["PromptDebugInfo"].ToString();
                    if (System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"] != null)
                        AdvObj.DebugFilePath = System.Configuration.ConfigurationManager.AppSettings["DebugFilePath"].ToString();


                    // With ParamSyntax ":", placeholders later appear as ":COUNTRY", matched to
                    // the args key COUNTRY.
                    AdvObj.ParamSyntax = ":";

                    DbConnect db = new DbConnect();
                    // When the connection fails to open, TrackLog runs with SQL still empty, and
                    // IsNeedResetIIS is set only when RestartIISOnError is "1".
                    if (!db.OpenConnection(AdvObj))
                    {
                        TrackLog(db.ErrMsg, SQL);
                        if (resetIIS == "1") restart = true;
                        return new CompanyListResult { IsSuccess = false, ErrMsg = "TP8DbConn: " + db.ErrMsg, IsNeedResetIIS = restart };
                    }

                    result = false;
                    string selectedCountry = string.Empty;
                    bool showCountry = false;
                    List<string> countryList = new List<string>();
                    string showCountryOpt = ConfigUtil.GetAppSettingValue("ShowCountryDropdownList");
                    // With ShowCountryDropdownList "1", the distinct mcompany countries are
                    // listed. The request's Country value is selected only if it is in that list;
                    // when it is absent, the first country is selected. A value that is given but
                    // not in the list leaves selectedCountry empty, so the company query then runs
                    // with no country filter.
                    if (showCountryOpt == "1")
                    {
                        showCountry = true;
                        SQL = "select distinct country from mcompany order by country";

                        IDataReader dr = null;

                        result = db.FillReader(SQL, false, ref dr);

                        // Unlike the other failures here, a failed country query is not logged and
                        // never sets IsNeedResetIIS.
                        if (!result)
                        {
                            string tmpError = string.Empty;
                            if (db != null)
                            {
                                tmpError = db.ErrMsg;
                                db.CloseConnection();
                                db = null;
                            }
                            return new CompanyListResult { IsSuccess = false, IsShowCountry = showCountry, ErrMsg = "TP8DbConn: " + tmpError };
                        }
                        while (dr.Read())
                        {
                            countryList.Add(dr[0].ToString().Trim());
                        }

                        dr.Close();

                        string defCountry = HttpContext.Current.Request["Country"];

                        if (!string.IsNullOrEmpty(defCountry))
                        {
                            if (countryList.Contains(defCountry))
                                selectedCountry = defCountry;
                        }
                        else
                        {
                            if (countryList.Count > 0)
                                selectedCountry = countryList.First();
                        }
                    }

                    if (bIsShowDllCompany)
                    {
                        string strWhere = "";
                        var countryArgs = new Dictionary<string, object>();
                        if (showCountryOpt == "1" && !string.IsNullOrEmpty(selectedCountry))
                        {
                            strWhere = "where country = " + db.ParamSyntax + "COUNTRY ";
                            countryArgs.Add("COUNTRY", selectedCountry);
                        }

                        // strWhere ends with a space when it is used, so "order by" stays
                        // separated. Without a country, the SQL reads "from mcompany order by".
                        SQL = "select company_code,company_name from mcompany " + strWhere + "order by company_code";

                        IDataReader drAD = null;

                        result = db.FillReader(SQL, false, ref drAD, countryArgs);

                        if (!result)
                        {
                            TrackLog(db.ErrMsg, SQL);
                            if (resetIIS == "1") restart = true;
                            string tmpError = db.ErrMsg;
                            db.CloseConnection();
                            db = null;
                            return new CompanyListResult { IsSuccess = false, IsShowCountry = showCountry, CountryList = countryList, ErrMsg = "mcompany " + tmpError, IsNeedResetIIS = restart };
                        }

                        // ShowCompanyNameInDropDownList "1" shows company_name, while Value always
                        // holds company_code.
                        var ConmpanyNameDropDown = ConfigUtil.GetAppSettingValue("ShowCompanyNameInDropDownList");

                        var optionItems = new List<CompanyItem>();
                        var exclusionLst = new List<string>();

                        // ExcludeCompany is split on commas without trimming, and each code is
                        // compared exactly with the trimmed company_code. With "A, B", only "A"
                        // and " B" are excluded, so "B" still appears.
                        if (!string.IsNullOrEmpty(ConfigUtil.GetAppSettingValue("ExcludeCompany")))
                        {
                            string[] sOpt = ConfigUtil.GetAppSettingValue("ExcludeCompany").Split(',');
                            exclusionLst = sOpt.ToList();
                        }

                        while (drAD.Read())
                        {
                            string compNo = drAD[0].ToString().Trim();
                            if (!exclusionLst.Contains(compNo))
                            {
                                string compName = drAD[0].ToString().Trim();
                                if (ConmpanyNameDropDown == "1")
                                {
                                    compName = drAD[1].ToString().Trim();
                                }
                                optionItems.Add(new CompanyItem { Name = compName, Value = compNo });
                            }
                        }

                        drAD.Close();
                        db.CloseConnection();
                        db = null;

                        return new CompanyListResult { IsSuccess = true, IsShowCountry = showCountry, CountryList = countryList, CompanyList = optionItems };
                    }
                    else
                    {
                        // When no company list is wanted, any countries already loaded are
                        // discarded, and the method falls through to the default empty result.
                        db.CloseConnection();
                        db = null;
                    }
                    break;
                #endregion

                // In the SQL case, no database is opened. Only the comma-split SqlDatabase setting
                // becomes the list, and an empty setting falls through to the default result.
                case "SQL":
                    string sqlConnStr = ConfigUtil.GetAppSettingValue("SqlDatabase");

                    if (!string.IsNullOrEmpty(sqlConnStr))
                    {
                        string[] optionItems = null;

                        optionItems = sqlConnStr.Split(',');

                        var json = optionItems.Select(itm => new CompanyItem { Name = itm, Value = itm });

                        return new CompanyListResult { IsSuccess = true, CompanyList = json.ToList() };
                    }

                    break;
            }

            return new CompanyListResult();
        }

        #region track
        /// <summary>
        /// Does nothing unless DebugFilePath is set. It appends one line to that file and a second,
        /// timestamp-prefixed line to a file named by replacing "debuglog.txt" with "reset.000" in
        /// the lowercased path. If the path lacks that name, the second name is just the lowercased
        /// path. All exceptions are swallowed, so logging failures never reach the caller, and if
        /// the first write throws, the second is skipped.
        /// </summary>
        public void TrackLog(string sErrMsg, string sSQL)
        {
            string sPath = ConfigUtil.GetAppSettingValue("DebugFilePath");
            if (!string.IsNullOrEmpty(sPath))
            {
                string now = DateTime.Now.ToString("yyyyMMddHHmmss");

                try
                {
                    StreamWriter sw = new StreamWriter(sPath, true);
                    sw.WriteLine(DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + sErrMsg + " >> " + sSQL);
                    sw.Close();

                    var resetfile = sPath.ToLower().Replace("debuglog.txt", "reset.000");
                    sw = new StreamWriter(resetfile, true);
                    sw.WriteLine(now + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "  >> " + sErrMsg + " >> " + sSQL);
                    sw.Close();
                }
                catch (Exception)
                {
                }
            }
        }
        #endregion

        #region LoginStatus
        /// <summary>
        /// "\\n" in these strings is a backslash followed by n, not a newline. PayrollAfterProcess
        /// returns the same NotInitializeNewYear and UpdateUserProfileFailed texts as literals, so
        /// editing these constants does not change its messages.
        /// </summary>
        public struct LoginErrMsg
        {
            public const string LoginFailed = "Failed";
            public const string LoadEmployeeFailed = "Failed to load emmployee table";
            public const string LoadIntPassFailed = "Failed to load intpass table";
            public const string LoadParamFailed = "Failed to load parameter table";
            public const string LoadPayPara1Failed = "Failed to load para1 table";
            public const string LoadSetupFailed = "Failed to load setup table";
            public const string LoadAllowanceFailed = "Failed to load allowance table";
            public const string PwdIsLock = "Your password has been locked, please contact the administrator!";
            public const string PwdIsTempLock = "Your password has been locked, please wait a while to re-login.";
            public const string UserIdIsLock = "The UserID has been locked.\\nPlease contact your Administrator.!";
            public const string NoGroupProfile = "This User has not setup yet GROUP PROFILE.\\nPlease contact your Administrator.!";
            public const string NoAccess = "You do not have accesses to Payroll.";
            public const string NotInitializeNewYear = "Initialize new year haven't done.";
            public const string UpdateUserProfileFailed = "Error update in user profile PW_ERR_COUNT";
        }

        /// <summary>
        /// Being a struct, a new LoginResult has IsLogin false and null strings. Which fields are
        /// filled depends on the path taken: IsTrnCood and IsAppCood only for coordinators,
        /// IsPwdLock only for locks, and PwErrCount only from PayrollTokenProcess.
        /// </summary>
        public struct LoginResult
        {
            public bool IsLogin;
            public string ErrMsg;
            public string ErrMsgDetail;
            public string EmpNo;
            public string IsTrnCood;
            public string IsAppCood;
            public string IsPwdLock;

            public string PwdEncrypt;
            public string EncryptedPwd;
            public string ProfileEmpNo;
            public int PwErrCount;
            public int PwErrorCountSetting;

        }


        /// <summary>
        /// Copied on every call. EmpNo and ProfileId are rewritten inside IsLogin, and those
        /// changes stay local to that call. Year must be numeric text for the admin-password lookup
        /// when Enterprise is not "1".
        /// </summary>
        public struct Parameter
        {
            public DbConnect DbConn;
            public DbConnect CrossDbConn;
            public string EmpNo;
            public string Pwd;
            public string ProfileId;
            public string Company;
            public string Year;
            public string Month;
            public string NewIC;
            public bool PayrollRun;
            public string ApplicationIsStopped;
            public string ApplicationStopMsg;
            public DataTable MiscSettingTable;
        }

        /// <summary>
        /// IsNeedResetIIS is set only by the open-connection and company-query failures in
        /// GetCompanyList, and only when RestartIISOnError is "1".
        /// </summary>
        public struct CompanyListResult
        {
            public bool IsSuccess;
            public List<CompanyItem> CompanyList;
            public string ErrMsg;
            public string ErrMsgDetail;
            public bool IsShowCountry;
            public List<string> CountryList;
            public bool IsNeedResetIIS;
        }

        /// <summary>
        /// Name is the text shown to the user and Value is the code. In static lists from settings,
        /// both hold the same entry.
        /// </summary>
        public class CompanyItem
        {
            public string Name { get; set; }
            public string Value { get; set; }
        }


        #endregion
    }



}
