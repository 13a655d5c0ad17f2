/*
 * Signs a user in by checking the user id and password against company tables, recording the
 * outcome in Result and, on success, in Token. The caller fills Param (company, year, month, user
 * id, password) and calls TryLogin. TryLogin loads the System parameters into a fresh Token and
 * refuses the attempt during maintenance. It then checks the admin password or, for anyone else,
 * finds the employee and checks the password. Each step writes Result and returns false to stop
 * the chain. GetCredential is a separate call that copies the gathered employee details into
 * Token.
 */
using System;
using System.Data;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Encryption;
using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Web.Core.Entities;
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Core.Handlers
{
    public class SignInHandler
    {
        /// <summary>
        /// Param is a struct field, so the steps below update its members in place. It must hold
        /// Company, Year, Month, UserId and Pwd before TryLogin runs.
        /// </summary>
        public SignInEntity.Param Param;
        public SignInEntity.Result Result;
        public SignInToken Token;

        public SignInHandler(SignInToken token)
        {
            Token = token;
            // Param is still default here, so UserId is null and the quote doubling in
            // ReadConfiguration has no effect until ReadConfiguration is called again after UserId
            // is set.
            ReadConfiguration();
        }

        private DataTable GetEmployees(string company)
        {
            // Only the login id and grace fields are requested. The lookup column comes from
            // LoginIdField, so the user id may be matched against a column other than EMP_NO.
            var empHandler = new EmpHandler(new CredentialToken {Company = company});
            var param = new EmpParam
            {
                Field = EmpParam.Fields.LoginIdAndGrace,
                Query =
                {
                    Field = Param.LoginIdField,
                    FieldValue = Param.UserId,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin,
                    TerminationDate = Param.LoginGraceDate
                }
            };

            return empHandler.Get(param);
        }

        private DataTable GetParams(string company, string category, string param = null)
        {
            var handler = new ParameterHandler(new CredentialToken {Company = company});
            var p = new ParameterParam {Query = {Category = category, Param = param}};

            return handler.Get(p);
        }

        public bool StopApplication()
        {
            // The ADMIN check ignores case, so "admin" also bypasses the maintenance stop. A null
            // UserId throws here.
            if (Param.UserId.ToUpper() == "ADMIN")
            {
                return false;
            }
            if (Token.StopApp == "1")
            {
                // A blank configured message falls back to the standard maintenance text.
                Result.ErrMsg = !string.IsNullOrEmpty(Token.StopAppMsg) ? Token.StopAppMsg : SignInEntity.ErrMsg.StopApp;
                return true;
            }

            return false;
        }

        public void ReadConfiguration()
        {
            Param.NonCaseSensitiveLogin = ConfigUtil.Key("NonCaseSensitiveLogin") == "1";
            // A missing LoginIdField defaults to EMP_NO. A missing NonCaseSensitiveLogin, or any
            // value other than "1", means a case-sensitive match.
            Param.LoginIdField = string.IsNullOrEmpty(ConfigUtil.Key("LoginIdField")) ? "EMP_NO" : ConfigUtil.Key("LoginIdField");

            var days = string.IsNullOrEmpty(ConfigUtil.Key("LoginGraceDay")) ? "0" : ConfigUtil.Key("LoginGraceDay");
            // Example: LoginGraceDay "7" gives midnight today plus seven days, and a missing key
            // gives midnight today. Convert.ToInt16 throws on text that is not a whole number
            // between -32768 and 32767.
            Param.LoginGraceDate = DateTime.Now.Date.AddDays(Convert.ToInt16(days));

            // Single quotes are doubled, so O'Neil becomes O''Neil.
            if (!string.IsNullOrEmpty(Param.UserId)) Param.UserId = Param.UserId.Replace("'", "''"); // special case
        }

        private bool VerifyAdminPwd()
        {
            Result.IsLogin = false;
            var pay1Handler = new PayPara1Handler(new CredentialToken {Company = Param.Company});
            var tblPara1 = pay1Handler.Get(Param.Year);
            // Every PayPara1 row for Param.Year is tried, and the first row whose MASTEREL matches
            // ends the loop. An empty table leaves IsLogin false.
            foreach (DataRow dr in tblPara1.Rows)
            {
                var payPassword = dr["MASTEREL"].ToTrim();
                // Token.PwdEncrypt is set to "1" on the shared token. As a result, each row is
                // compared first with the Rijndael-encrypted input and then with the plain input.
                Token.PwdEncrypt = "1";
                if (Token.PwdEncrypt == "1")
                {
                    var pwdEncrypt = new RijndaelEncrypt().Encrypting(Param.Pwd);
                    if (payPassword == pwdEncrypt)
                    {
                        Result.IsLogin = true;
                        break;
                    }
                    // when the database password not encrypted, try again
                    if (payPassword == Param.Pwd)
                    {
                        Result.IsLogin = true;
                        break;
                    }
                }
                else
                {
                    if (payPassword == Param.Pwd)
                    {
                        Result.IsLogin = true;
                        break;
                    }
                }
            }

            if (!Result.IsLogin)
                Result.ErrMsg = SignInEntity.ErrMsg.InvalidCredential;

            return Result.IsLogin;
        }

        public bool VerifyUserId()
        {
            Result.IsLogin = false;
            var empHandler = GetEmployees(Param.Company);
            // When no employee is found in Company, the setup table's first row for this user id
            // names the company to search next.
            if (empHandler.Rows.Count == 0)
            {
                var setupHandler = new SetupHandler(new CredentialToken {Company = Param.Company});
                var setupParam = new SetupParam
                {
                    Query = new SetupParam.Querys
                    {
                        NonCaseSensitive = Param.NonCaseSensitiveLogin,
                        EmpNo = Param.UserId
                    }
                };
                var tblSetup = setupHandler.Get(setupParam);
                if (tblSetup.Rows.Count > 0)
                {
                    // Only the first setup row counts. An empty EMPCOM leaves the empty employee
                    // result, and the login fails.
                    Param.CrossCompany = tblSetup.AsEnumerable().First().Field<string>("EMPCOM").ToTrim();
                    if (!(string.IsNullOrEmpty(Param.CrossCompany)))
                        empHandler = GetEmployees(Param.CrossCompany);
                }
            }

            if (empHandler.Rows.Count > 0)
            {
                Result.IsLogin = true;
                // When several employees match, only the first row is used.
                var row = empHandler.Rows[0];

                Param.EmpNo = row["EMP_NO"].ToTrim();
                Param.EmpName = row["EMP_NAME"].ToTrim();
                Param.EmpAlias = row["EMP_ALIAS"].ToTrim();
                Param.IcNo = row["NEW_IC"].ToTrim();
                Param.Dob = row["DOB"].ToTrim();
                Param.EmpHiredDate = row["HIRED_DATE"].ToTrim();
                Param.EmpEmail = row["EMAIL_AC_NO"].ToTrim();
                Param.EmpCompany = row["COMPANY_CODE"].ToTrim();
                Param.EmpDivision = row["DIVISION_CODE"].ToTrim();
                Param.EmpSection = row["SECTION_CODE"].ToTrim();
                Param.EmpDepartment = row["DEPARTMENT_CODE"].ToTrim();
                Param.EmpCategory = row["CATEGORY_CODE"].ToTrim();
                Param.EmpCostCentre = row["COST_CENTRE_CODE"].ToTrim();
                Param.EmpOccupation = row["OCCUPATION_CODE"].ToTrim();
                // The employee's codes, which the role queries ("$COMPANY" …) read, as 043's SignInHandler keeps them.
                Token.EmpField = row.Table.Columns.Cast<DataColumn>().Where(dc => dc.ColumnName.EndsWith("_CODE")).ToDictionary(dc => dc.ColumnName, dc => row[dc].ToTrim());
                
                // A hired date later than now undoes the match and sets InvalidHiredDate. A null
                // or blank HIRED_DATE skips the check.
                if (row["HIRED_DATE"] != DBNull.Value && row["HIRED_DATE"].ToTrim().Length > 0)
                {
                    var tdate = row["HIRED_DATE"].ToDateTime();
                    if (tdate > DateTime.Now)
                    {
                        Result.IsLogin = false;
                        Result.ErrMsg = SignInEntity.ErrMsg.InvalidHiredDate;
                    }
                }
            }

            // InvalidCredential covers an unknown user id and any other failure, except the
            // hired-date message set above, which is kept.
            if (!Result.IsLogin && Result.ErrMsg != SignInEntity.ErrMsg.InvalidHiredDate)
                Result.ErrMsg = SignInEntity.ErrMsg.InvalidCredential;

            return Result.IsLogin;
        }

        public bool VerifyInputPwd()
        {
            Result.IsLogin = false;
            // This must run after VerifyUserId, which may set CrossCompany; the password table is
            // then read from that company.
            var company = !string.IsNullOrEmpty(Param.CrossCompany) ? Param.CrossCompany : Param.Company;
            var intHandler = new IntPassHandler(new CredentialToken {Company = company});
            // With case-insensitive login, the id is upper-cased before the lookup and the handler
            // is told to match without case.
            var param = new IntPassParam
            {
                Query =
                {
                    Field = "ID",
                    FieldValue = Param.NonCaseSensitiveLogin ? Param.UserId.ToUpper() : Param.UserId,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };

            var tblIntPass = intHandler.Get(param);
            if (tblIntPass.Rows.Count > 0)
            {
                var row = tblIntPass.Rows[0];
                var sysPassword = row["PASSWORD"].ToTrim();
                Param.LastChangePwd = row["CHANGE_DATE"].ToTrim();
                // When called through TryLogin, PwdEncrypt comes from the System parameters loaded
                // there.
                if (Token.PwdEncrypt == "1")
                {
                    var pwdEncrypt = new RijndaelEncrypt().Encrypting(Param.Pwd);
                    if (sysPassword == pwdEncrypt)
                    {
                        Result.IsLogin = true;
                    }
                    else
                    {
                        // when the database password not encrypted, try again
                        if (sysPassword == Param.Pwd)
                        {
                            Result.IsLogin = true;
                            // A stored password that matched in plain form and is 15 characters or
                            // shorter is replaced by its encrypted form, keyed by the user id.
                            // Later logins then match on the first comparison.
                            if (sysPassword.Length <= 15)
                            {
                                intHandler.Update(new IntPassEntity {EmpNo = Param.UserId, Password = pwdEncrypt});
                            }
                        }
                    }
                }
                else
                {
                    if (sysPassword == Param.Pwd)
                    {
                        Result.IsLogin = true;
                    }
                }

                // A LOCK_DATETIME that is now or in the future refuses even a correct password.
                // Example: with a lock time of 10:30 and the current time 10:00, the result is
                // PwdIsTempLock; at 10:31 the lock no longer applies.
                if (!string.IsNullOrEmpty(row["LOCK_DATETIME"].ToTrim()))
                {
                    var tdate = row["LOCK_DATETIME"].ToDateTime();
                    if (tdate >= DateTime.Now)
                    {
                        Result.IsLogin = false;
                        Result.ErrMsg = SignInEntity.ErrMsg.PwdIsTempLock;
                    }
                }
            }
            else
            {
                // No password row means a default password applies. With DefaultPwd "dob", the
                // input must equal the date of birth formatted as yyyyMMdd (eight digits).
                // Otherwise it must equal the IC number, and an empty input never matches.
                if (Token.DefaultPwd == "dob")
                {
                    if (!string.IsNullOrEmpty(Param.Dob))
                    {
                        if (Param.Dob.ToDateTime().ToString("yyyyMMdd") == Param.Pwd)
                            Result.IsLogin = true;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(Param.Pwd) && Param.IcNo == Param.Pwd)
                    {
                        Result.IsLogin = true;
                    }
                }
            }

            // The temporary lock message is kept; every other failure reports InvalidCredential.
            if (!Result.IsLogin && Result.ErrMsg != SignInEntity.ErrMsg.PwdIsTempLock)
                Result.ErrMsg = SignInEntity.ErrMsg.InvalidCredential;

            return Result.IsLogin;
        }

        public bool VerifyEmailPwd()
        {
            // Reads only Param.Company, never CrossCompany, and performs no lock check.
            var intHandler = new IntPassHandler(new CredentialToken {Company = Param.Company});
            var param = new IntPassParam
            {
                Query =
                {
                    Field = "ID",
                    FieldValue = Param.NonCaseSensitiveLogin ? Param.UserId.ToUpper() : Param.UserId,
                    NonCaseSensitive = Param.NonCaseSensitiveLogin
                }
            };
            var tblIntPass = intHandler.Get(param);

            if (tblIntPass.Rows.Count > 0)
            {
                var row = tblIntPass.Rows[0];
                var sysPassword = row["PASSWORD"].ToTrim();
                Param.LastChangePwd = row["CHANGE_DATE"].ToTrim();

                // The caller supplies the stored password in HexEncrypt form. Both sides are
                // upper-cased, so the case of the hex letters doesn't matter.
                Result.IsLogin = (EncryptUtil.HexEncrypt(sysPassword).ToUpper() == Param.Pwd.ToUpper());
            }
            else
            {
                // Without a password row, the IC number is accepted. If that also fails,
                // Result.IsLogin keeps the value it had before this call and no ErrMsg is written.
                if (!string.IsNullOrEmpty(Param.Pwd) && Param.IcNo == Param.Pwd)
                {
                    Result.IsLogin = true;
                }
            }

            return Result.IsLogin;
        }

        public bool GetCredential()
        {
            if (string.IsNullOrEmpty(Param.UserId))
            {
                // A blank user id fails with BlankUserId before any Token field is written.
                Result.ErrMsg = SignInEntity.ErrMsg.BlankUserId;
                return false;
            }
            else if (Param.UserId.ToUpper() == "ADMIN")
            {
                // The admin account has no employee row, so the descriptive fields get the
                // placeholder "NONE" and ChangePwd is set to "0".
                Token.EmpNo = Param.UserId;
                Token.EmpName = "NONE";
                Token.EmpAlias = "NONE";
                Token.EmpEmail = "NONE";
                Token.EmpCompany = "NONE";
                Token.EmpDivision = "NONE";
                Token.EmpSection = "NONE";
                Token.EmpDepartment = "NONE";
                Token.EmpCategory = "NONE";
                Token.EmpCostCentre = "NONE";
                Token.EmpOccupation = "NONE";
                Token.ChangePwd = "0";
                return true;
            }

            // Copies what VerifyUserId and VerifyInputPwd stored in Param, so this must run after
            // them. EmpNo here is the login id, not the employee number that was found.
            Token.EmpNo = Param.UserId;
            Token.EmpName = Param.EmpName;
            Token.EmpAlias = Param.EmpAlias;
            Token.IcNo = Param.IcNo;
            Token.Dob = Param.Dob;
            Token.EmpHiredDate = Param.EmpHiredDate;
            Token.EmpEmail = Param.EmpEmail;
            Token.EmpCompany = Param.EmpCompany;
            Token.EmpDivision = Param.EmpDivision;
            Token.EmpDepartment = Param.EmpDepartment;
            Token.EmpSection = Param.EmpSection;
            Token.EmpCategory = Param.EmpCategory;
            Token.EmpCostCentre = Param.EmpCostCentre;
            Token.EmpOccupation = Param.EmpOccupation;
            // An empty LastChangePwd keeps the token's existing value.
            if (!string.IsNullOrEmpty(Param.LastChangePwd)) Token.LastChangePwd = Param.LastChangePwd;
            return true;
        }

        private void SetSignInToken()
        {
            if (Result.IsLogin)
            {
                // The admin path never sets Param.EmpNo, so its EmpNo falls back to the user id.
                Token.EmpNo = string.IsNullOrEmpty(Param.EmpNo) ? Param.UserId : Param.EmpNo;
                Token.LoginId = Param.UserId;
                Token.P = EncryptUtil.HexEncrypt(Param.Pwd);
                Token.LastChangePwd = Param.LastChangePwd;
                Token.Company = Param.Company;
                Token.CrossCompany = Param.CrossCompany;
                // Period is Year followed directly by Month with no separator, so any zero padding
                // must already be present in Month.
                Token.Period = Param.Year + Param.Month;
                Token.Year = Param.Year;
                Token.Month = Param.Month;
            }
        }

        public SignInEntity.Result TryLogin()
        {
            // Replaces the token given to the constructor with one built from the company's System
            // parameters. StopApp, PwdEncrypt and DefaultPwd therefore come from there, and later
            // writes such as EmpField land on this new token.
            Token = GetParams(Param.Company, "System").ToToken<SignInToken>();
            // check application is needed to stop
            if (StopApplication())
            {
                return Result;
            }

            // ADMIN, in any case, checks only the PayPara1 password. Every other id needs both an
            // employee row and a matching password.
            if (Param.UserId.ToUpper() == "ADMIN")
            {
                if (!VerifyAdminPwd())
                {
                    return Result;
                }
            }
            else
            {
                if (!VerifyUserId())
                {
                    return Result;
                }
                if (!VerifyInputPwd())
                {
                    return Result;
                }
            }

            SetSignInToken();

            return Result;
        }
    }
}
