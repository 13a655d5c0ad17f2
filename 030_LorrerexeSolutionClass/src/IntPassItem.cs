/*
 * Carries an ID and password pair together with a company, a one-time code and a date-time for
 * that code, as plain properties with no logic.
 */
namespace Lorrerex.eSolution.Class
{
    using System;

    public class IntPassItem
    {
        /// <summary>
        /// The strings start empty, not null, so on a fresh instance ID, Password, Company and Otp
        /// all equal "".
        /// </summary>
        private string sID = string.Empty;
        private string sPassword = string.Empty;
        /// <summary>
        /// Nullable, so OtpDateTime stays null until set, which keeps "no time recorded" apart from
        /// any real value.
        /// </summary>
        private DateTime? _otpDateTime;
        private string _company = string.Empty;
        private string _otp = string.Empty;

        public string ID
        {
            get
            {
                return this.sID;
            }
            set
            {
                this.sID = value;
            }
        }

        public string Password
        {
            get
            {
                return this.sPassword;
            }
            set
            {
                this.sPassword = value;
            }
        }

        public string Company
        {
            get
            {
                return this._company;
            }
            set
            {
                this._company = value;
            }
        }

        public string Otp
        {
            get
            {
                return this._otp;
            }
            set
            {
                this._otp = value;
            }
        }

        public DateTime? OtpDateTime
        {
            get
            {
                return this._otpDateTime;
            }
            set
            {
                this._otpDateTime = value;
            }
        }
    }
}
