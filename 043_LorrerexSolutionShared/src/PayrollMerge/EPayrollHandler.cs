/*
 * Exposes the payroll user queries to callers, creating a new EPayrollAdapter on the handler's
 * DbPointer for every call and passing arguments straight through. Where one value is wanted, it
 * takes the first row's column, trimmed, and falls back to an empty string when no row exists; the
 * license count is also decrypted. CheckLock takes its period from the credential token, not from
 * the caller.
 */
using System;
using System.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Encryption;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Shared.PayrollMerge
{
    public class EPayrollHandler : BaseHandler
    {
        public EPayrollHandler(CredentialToken credentialToken) : base(credentialToken)
        {
        }
        #region Handler
        public DataTable GetUser(string userId)
        {
            DataTable dataTable = new EPayrollAdapter(DbPointer).GetUserProfile(userId);
            return dataTable;
        }

        public DataTable GetUserByTempGroup(string userId)
        {
            DataTable dataTable = new EPayrollAdapter(DbPointer).GetUserProfileByTempGroup(userId);
            return dataTable;
        }

        public DataTable GetUserByEmail(string email)
        {
            DataTable dataTable = new EPayrollAdapter(DbPointer).GetUserProfileByEmail(email);
            return dataTable;
        }

        /// <summary>
        /// The argument is passed on as the AD ID.
        /// </summary>
        public DataTable GetUserByAdId(string email)
        {
            DataTable dataTable = new EPayrollAdapter(DbPointer).GetUserProfileByAdId(email);
            return dataTable;
        }

        /// <summary>
        /// Returns "-1" when HEADCOUNT has no row, the decrypted first value when decryption yields
        /// text, and "" when it yields null or empty; only the first row is read.
        /// </summary>
        public string GetLicenseCount(string company)
        {
            string result = "";
            DataTable dataTable = new EPayrollAdapter(DbPointer).GetHeadCount();

            if(dataTable.Rows.Count>0)
            {
                string count = dataTable.Rows[0]["HEADCOUNT"].ToTrim();

                string licenseCount = CryptorEngine.Decrypt(count, true);

                if (!string.IsNullOrEmpty(licenseCount))
                    result = licenseCount;
            }
            else
                result = "-1";

            return result;
        }

        /// <summary>
        /// Trimmed first row, or "" when the user has no access row.
        /// </summary>
        public string GetMobilePhone(string userId)
        {
            string result = "";
            DataTable dataTable = new EPayrollAdapter(DbPointer).GetMobilePhone(userId);

            if (dataTable.Rows.Count > 0)
                result = dataTable.Rows[0]["MOBILE_PHONE"].ToTrim();

            return result;
        }

        public string GetEmail(string userId)
        {
            string result = "";
            DataTable dataTable = new EPayrollAdapter(DbPointer).GetEmail(userId);

            if (dataTable.Rows.Count > 0)
                result = dataTable.Rows[0]["EMAIL_AC_NO"].ToTrim();

            return result;
        }

        /// <summary>
        /// Trimmed PERSONALEMAIL of the first matching address, or "" when none matches.
        /// </summary>
        public string GetTwoFaEmail(string empNo,string addressType)
        {
            string result = "";

            DataTable dataTable = new EPayrollAdapter(DbPointer).GetTwoFaEmail(empNo, addressType);

            if (dataTable.Rows.Count > 0)
                result = dataTable.Rows[0]["PERSONALEMAIL"].ToTrim();

            return result;
        }

        public DataTable GetModuleAdmin(string loginId)
        {
            DataTable dataTable = new EPayrollAdapter(DbPointer).GetModuleAdmin(loginId);
            return dataTable;
        }

        public string GetPasswordErrorCount(string ProfileCode)
        {
            string count = new EPayrollAdapter(DbPointer).GetPasswordErrorCount(ProfileCode);
            return count;
        }

        public string GetPWErrorCountByUserID(string UserID)
        {
            string count = new EPayrollAdapter(DbPointer).GetPwErrorCountByUserID(UserID);
            return count;
        }

        /// <summary>
        /// false unlocks and resets the error count to 0; true only sets the lock.
        /// </summary>
        public int UpdateUserLockByUserID(string UserID,bool IsLock)
        {
            int result = new EPayrollAdapter(DbPointer).UpdateUserLockByUserID(UserID, IsLock);
            return result;
        }

        /// <summary>
        /// Count is written as given, not added to the stored value.
        /// </summary>
        public int UpdateUserErroCountByUserID(string UserID,int Count)
        {
            int result = new EPayrollAdapter(DbPointer).UpdateUserErrorCount(UserID, Count);
            return result;
        }

        public int UpdateUserAccessDateByUserID(string UserID, DateTime datetime)
        {
            int result = new EPayrollAdapter(DbPointer).UpdateUserAccessDate(UserID, datetime);
            return result;
        }

        public bool CheckYear(string year)
        {
            bool result = new EPayrollAdapter(DbPointer).CheckYear(year);
            return result;
        }

        /// <summary>
        /// The period comes from CredentialToken.Period and must have the yyyyMM prefix that the
        /// adapter's CheckLock slices.
        /// </summary>
        public bool CheckLock(string country)
        {
            bool result = new EPayrollAdapter(DbPointer).CheckLock(country, CredentialToken.Period);
            return result;
        }

        public bool ProcessAutoLockedUserID()
        {
            bool result = new EPayrollAdapter(DbPointer).ProcessAutoLockedUserID();
            return result;
        }
        #endregion
    }
}
