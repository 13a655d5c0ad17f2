/*
 * Carries payroll user, access, query and company settings as public fields with no behaviour.
 * Most fields are strings that start empty, three are bools that start false, and two DataTables
 * start null. Flag-like values such as IsLock, IsHRAdmin and IsAuditTrail are kept as strings, so
 * the code that fills them decides their encoding.
 */
using System.Data;
using System.Web;

namespace Lorrerex.WebUtil
{
    public class PayrollEntityProperty
    {

        #region Fields

        public string UserId = string.Empty;
        public string GroupId = string.Empty;
        public string GroupDesc = string.Empty;

        public string AccessQuery = string.Empty;

        public string WageQuery = string.Empty;

        public string UserPwd = string.Empty;

        public string IsProfileUser = string.Empty;

        public string IsAutoPromRpt = string.Empty;

        public string IsDisableUpdateSalary = string.Empty;

        public string IsShowAgain = string.Empty;

        public string IsLock = string.Empty;

        public string UserEncryptedPwd = string.Empty;

        public string ProfileEmpNo = string.Empty;

        public string ProfileId = string.Empty;

        public string Company = string.Empty;

        public string IsUserLogin = string.Empty;

        public string EmpNo = string.Empty;

        public string UQuery = string.Empty;

        public string WQuery = string.Empty;

        public string XQuery = string.Empty;

        public string Country = string.Empty;

        public string CountryCode = string.Empty;

        public string IsAuditTrail = string.Empty;

        public string ShowAutoPromptBy = string.Empty;

        /// <summary>
        /// Starts null, unlike the string fields, so readers have to check it before use.
        /// </summary>
        public System.Data.DataTable dtUserAccess;

        public string PayRollCustomKFC = string.Empty;

        public string ShowDropdownList = string.Empty;

        public string CustParamGroup = string.Empty;

        public string IsEAddress = string.Empty;

        public string PrinterName = string.Empty;

        public string Multicur = string.Empty;
        public string GLPayroll = string.Empty;

        public string GLCatMap = string.Empty;

        public string EmpCompanyCode = string.Empty;

        public string CompanyProfileCode = string.Empty;

        public bool IsEnabledEntryInModifyPayWithHideWage = false;

        public string IsLeaveAdmin = string.Empty;

        public string IsClaimAdmin = string.Empty;

        public string IsHRAdmin = string.Empty;

        public string ModuleAdmin = string.Empty;

        /// <summary>
        /// Also null until assigned; it is not initialized to an empty table.
        /// </summary>
        public System.Data.DataTable dtEmployeeFilter;

        /// <summary>
        /// Has no initializer, but as a bool field it still starts false, like the two bools that
        /// are set explicitly.
        /// </summary>
        public bool IsLockBasicSalary;

        public bool IsEnabledAPISubmission = false;
        #endregion

    }

}
