/*
 * Maps one INTPASS row to typed properties: an identity GID, the employee number stored in the ID
 * column, and the password, company, role, lock, login, TEMP, MFA, G_* and OTP columns. String
 * fields start as string.Empty and date fields as null. Every setter except Id's calls Set with
 * its column name before it stores the value. A new instance therefore reads empty strings and
 * null dates until something assigns them.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared.Attributes;

namespace Lorrerex.Solution.Shared.Entities
{
    /// <summary>
    /// A row of INTPASS.
    /// </summary>
    public class IntPassEntity : BaseEntity
    {
        private const string _table = "INTPASS";
        /// <summary>
        /// The key column is ID, which here is the column EmpNo maps to, not GID, the identity
        /// column behind Id.
        /// </summary>
        private const string _key = "ID";

        public IntPassEntity() : base(_table, _key) { }

        /// <summary>
        /// Id maps to GID and is marked IsIdentity; its auto-property setter does not call Set.
        /// </summary>
        [Field("GID")] [IsIdentity]
        public int? Id { get; set; }

        /// <summary>
        /// EmpNo is stored in the ID column, the same name given to BaseEntity as the key.
        /// </summary>
        private string _empNo = string.Empty;
        [Field("ID")]
        public string EmpNo { get => _empNo; set { Set("ID"); _empNo = value; } }

        private string _password = string.Empty;
        [Field("PASSWORD")]
        public string Password { get => _password; set { Set("PASSWORD"); _password = value; } }

        private string _oldPassword = string.Empty;
        [Field("OLD_PASSWORD")]
        public string OldPassword { get => _oldPassword; set { Set("OLD_PASSWORD"); _oldPassword = value; } }

        private string _company = string.Empty;
        [Field("COMPANY")]
        public string Company { get => _company; set { Set("COMPANY"); _company = value; } }

        private string _role = string.Empty;
        [Field("ROLE")]
        public string Role { get => _role; set { Set("ROLE"); _role = value; } }

        /// <summary>
        /// Date columns are nullable, so null stands for a value that was never set, while the
        /// string columns default to string.Empty.
        /// </summary>
        private DateTime? _changeDate;
        [Field("CHANGE_DATE")]
        public DateTime? ChangeDate { get => _changeDate; set { Set("CHANGE_DATE"); _changeDate = value; } }

        private DateTime? _lockDateTime;
        [Field("LOCK_DATETIME")]
        public DateTime? LockDateTime { get => _lockDateTime; set { Set("LOCK_DATETIME"); _lockDateTime = value; } }

        private string _repPassword = string.Empty;
        [Field("REPASSWORD")]
        public string RepPassword { get => _repPassword; set { Set("REPASSWORD"); _repPassword = value; } }

        private string _temp = string.Empty;
        [Field("TEMP")]
        public string Temp { get => _temp; set { Set("TEMP"); _temp = value; } }

        private DateTime? _tempDatetime;
        [Field("TEMP_DATETIME")]
        public DateTime? TempDatetime { get => _tempDatetime; set { Set("TEMP_DATETIME"); _tempDatetime = value; } }

        private DateTime? _lastLoginDateTime;
        [Field("LAST_LOGIN_DATETIME")]
        public DateTime? LastLoginDateTime { get => _lastLoginDateTime; set { Set("LAST_LOGIN_DATETIME"); _lastLoginDateTime = value; } }

        private string _mFA = string.Empty;
        [Field("MFA")]
        public string MFA { get => _mFA; set { Set("MFA"); _mFA = value; } }

        private string _googleCode = string.Empty;
        [Field("G_CODE")]
        public string GoogleCode { get => _googleCode; set { Set("G_CODE"); _googleCode = value; } }

        private string _googleKey = string.Empty;
        [Field("G_KEY")]
        public string GoogleKey { get => _googleKey; set { Set("G_KEY"); _googleKey = value; } }

        private string _googleKeyQR = string.Empty;
        [Field("G_KEY_QR")]
        public string GoogleKeyQR { get => _googleKeyQR; set { Set("G_KEY_QR"); _googleKeyQR = value; } }

        /// <summary>
        /// Otp and OtpExpiredDate are separate properties, and nothing in this class checks the
        /// code against its expiry.
        /// </summary>
        private string _otp = string.Empty;
        [Field("OTP")]
        public string Otp { get => _otp; set { Set("OTP"); _otp = value; } }

        private DateTime? _otpExpiredDate;
        [Field("OTP_EXPIRED_DATE")]
        public DateTime? OtpExpiredDate { get => _otpExpiredDate; set { Set("OTP_EXPIRED_DATE"); _otpExpiredDate = value; } }
    }
}
