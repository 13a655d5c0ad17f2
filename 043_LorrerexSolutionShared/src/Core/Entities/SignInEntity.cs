/*
 * Value types for a sign-in attempt, with no behaviour of their own. Param gathers the request,
 * the employee's profile fields, company and period values and login policy settings. Result holds
 * a login flag, code, message, Controller and Action names, data and password-change flags. ErrMsg
 * holds fixed message texts. As structs, Param and Result are copied on assignment and start with
 * null strings and false flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared;

namespace Lorrerex.Solution.Shared.Core.Entities
{
  public class SignInEntity
  {
    public SignInEntity()
    {

    }

    /// <summary>
    /// These are const fields, so their text is compiled into each assembly that uses them, and
    /// changing one means rebuilding those assemblies.
    /// </summary>
    public struct ErrMsg
    {
      public const string LoginFailed = "Failed.";
      public const string LoadEmployeeFailed = "Failed to load employee table.";
      public const string LoadIntPassFailed = "Failed to load intpass table.";
      public const string LoadParamFailed = "Failed to load parameter table.";
      public const string LoadPayPara1Failed = "Failed to load para1 table.";
      public const string LoadSetupFailed = "Failed to load setup table.";
      public const string PwdIsLock = "User Id has been locked, please contact administrator.";
      public const string InvalidMethod = "Invalid Login Method.";
      public const string InvalidCredential = "User Id or password is invalid.";
      public const string DuplicateCredential = "Duplicate User Id.";
      public const string InvalidHiredDate = "Unable to login before Hired Date.";
      public const string BlankUserId = "User Id is blank.";
      public const string InitializeNewYearError = "Initialize new year haven't done.";
      public const string FirstTimeLogin = "Please login from web browser for first time login.";
      public const string InvalidSingPass = "You are not authorised to access TIMES applications. Please contact your system administrator.";
      public const string TwoFARegister = "Please login via web browser to activate MFA first";
    }

    public struct Param
    {
      public string AdDomain;
      public string AdEmailDomain;
      public string Method;
      public string Company;
      public string CrossCompany;
      public string Year;
      public string Month;
      public string Cycle;
      public string LoginId;
      public string WinId;
      public string Pwd;
      public string EmpNo;
      public string EmpName;
      public string EmpAlias;
      public string IcNo;
      public string PassportNo;
      public string Dob;
      public string EmpHiredDate;
      public string EmpEmail;
      public string EmpCompany;
      public string EmpDivision;
      public string EmpSection;
      public string EmpDepartment;
      public string EmpCategory;
      public string EmpCostCentre;
      public string EmpOccupation;
      /// <summary>
      /// Copying a Param copies only this dictionary reference, so the copies share one dictionary;
      /// it stays null until assigned.
      /// </summary>
      public Dictionary<string, string> EmpField;
      public string AppIsStopped;
      public string AppStopMsg;
      public bool NonCaseSensitiveLogin;
      public string LoginIdField;
      public DateTime HiredDate;
      /// <summary>
      /// HiredDate defaults to DateTime.MinValue when unset, while these two nullable dates stay
      /// null.
      /// </summary>
      public DateTime? PwdChangeDate;
      public DateTime? LastLoginDateTime;
      public bool PwdChange;
      public bool TempChange;
      public string FailRetryMax;
      public string FailRetryInterval;
      public string CustomKey;
      public string LicenseCount;
      /// <summary>
      /// These are strings, whereas PasswordEntity.Param holds a DateTime LoginGraceDate, so a
      /// value moved between them needs conversion.
      /// </summary>
      public string LoginGraceDay;
      public string LoginGraceDay2;
      public string Ip;
      public bool IsUser;
      public bool IsUser2FA;
      public string Language;
      public string TwoFactor;
      public string TwoFactorRegister;
      public bool AppResume;
    }

    public struct Result
    {
      public bool IsLogin;
      public string Code;
      public string Message;
      public string Controller;
      public string Action;
      public string Data;
      public DateTime? PwdChangeDate;
      public bool PwdChange;
      public bool TempChange;
      public bool IsLock;
    }
  }
}
