/*
 * Groups the value types used for one login attempt: fixed message texts for each kind of failure,
 * the inputs and employee details gathered while checking credentials, and the outcome. Param and
 * Result are structs, so assigning, passing or returning one copies it, and changes made to a copy
 * never reach the original.
 */
using System;

namespace Lorrerex.Solution.Web.Core.Entities
{
    public class LoginEntity
    {
        /// <summary>
        /// The messages are compile-time constants, so a caller can test a result's ErrMsg against
        /// them with plain string equality.
        /// </summary>
        public struct ErrMsg
        {
            public const string LoginFailed = "Failed.";
            public const string LoadEmployeeFailed = "Failed to load emmployee table.";
            public const string LoadIntPassFailed = "Failed to load intpass table.";
            public const string LoadParamFailed = "Failed to load parameter table.";
            public const string LoadPayPara1Failed = "Failed to load para1 table.";
            public const string LoadSetupFailed = "Failed to load setup table.";
            public const string PwdIsLock = "Password has been locked, please contact the administrator.";
            public const string PwdIsTempLock = "Password has been locked, please wait a while to re-login.";
            public const string UserIdIsLock = "User Id has been locked, please contact your Administrator.";
            public const string InvalidCredential = "User Id or password is invalid.";
            public const string InvalidHiredDate = "Unable to login before Hired Date.";
            public const string BlankUserId = "User Id is blank.";
            public const string StopApp = "System is under the maintenance.";
        }

        /// <summary>
        /// Every field starts at its default until filled: null for the strings, false for
        /// NonCaseSensitiveLogin and DateTime.MinValue for LoginGraceDate.
        /// </summary>
        public struct Param
        {
            public string Company;
            public string CrossCompany;
            public string Year;
            public string Month;
            public string UserId;
            public string Pwd;
            public string EmpNo;
            public string EmpName;
            public string EmpAlias;
            public string IcNo;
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
            public string ApplicationIsStopped;
            public string ApplicationStopMsg;
            public bool NonCaseSensitiveLogin;
            public string LoginIdField;
            public DateTime LoginGraceDate;
            public string LastChangePwd;
        }

        /// <summary>
        /// A default Result has IsLogin false and both message fields null.
        /// </summary>
        public struct Result
        {
            public bool IsLogin;
            public string ErrMsg;
            public string ErrMsgDetail;
        }
    }

}
