/*
 * Carries a logged-in user's identity, company, period and request details as a serializable
 * object, extending a shared credential type. Computed properties read Period as a four-digit year
 * followed by a two-digit month. From that they derive the year, the month and the hired and
 * terminated cut-off dates, widening the cut-offs by the grace-day strings. Other flags compare
 * the company, login and language fields.
 */
using Lorrerex.Data;
using System;
using System.Collections.Generic;
using System.Reflection;
using Lorrerex.Shared;

namespace Lorrerex.Solution.Shared.Tokens
{
    [Serializable]
    public class CredentialToken : Lorrerex.Shared.Tokens.CredentialToken
    {
        /// <summary>
        /// The role codes a login may hold (Role).
        /// </summary>
        public const string Admin = "admin", Hr = "hr", Sup = "sup", Emp = "emp", Entry = "entry";
        public string LoginId { get; set; }
        public string EmpNo { get; set; }
        public string EmpName { get; set; }
        /// <summary>
        /// Not initialized, so it stays null until a caller assigns a dictionary.
        /// </summary>
        public Dictionary<string, string> EmpField { get; set; }
        public string Module { get; set; }
        /// <summary>
        /// Holds one of the role constants above, such as "hr" or "sup", as plain text.
        /// </summary>
        public string Role { get; set; }
        public string Company { get; set; }
        public string CrossCompany { get; set; }
        public string Period { get; set; }
        public string Cycle { get; set; }
        public string Location { get; set; }
        public string Protocol { get; set; }
        public string Ip { get; set; }
        public DateTime LogDateTime { get; set; }
        public string SolutionName { get; set; }
        public string SolutionVersion { get; set; }
        public string Language { get; set; }
        public bool IsRoot { get; set; }
        public bool IsUser { get; set; }
        public bool AuditOff { get; set; }
        public string Controller { get; set; }
        public string Action { get; set; }
        public string Mobile { get; set; }

        /// <summary>
        /// Takes the first four characters of Period. When Period is empty, it falls back to the
        /// current year from the local clock.
        /// </summary>
        public string Year
        {
            get
            {
                if (string.IsNullOrEmpty(this.Period))
                    return DateTime.Now.Year.ToString();
                else
                    return this.Period.Substring(0, 4);
            }
        }
        /// <summary>
        /// Returns Period's two month characters, for example "03". The fallback from DateTime.Now
        /// is not padded, so March comes back as "3" in that case.
        /// </summary>
        public string Month
        {
            get
            {
                if (string.IsNullOrEmpty(this.Period))
                    return DateTime.Now.Month.ToString();
                else
                    return this.Period.Substring(4, 2);
            }
        }
        /// <summary>
        /// Builds the first day of the period month, adds one month and steps back one day to get
        /// the month's last day. A February period yields the 28th or 29th. Period must be set and
        /// hold at least six digits, or the Substring or conversion calls throw.
        /// </summary>
        public DateTime HiredDate
        {
            get
            {
                Int16 y, m;

                y = Convert.ToInt16(this.Period.Substring(0, 4));
                m = Convert.ToInt16(this.Period.Substring(4, 2));

                var d = new DateTime(y, m, 1);
                d = d.AddMonths(1);
                return d.AddDays(-1);
            }
        }
        /// <summary>
        /// Starts from the same last-of-month date as HiredDate and adds LoginGraceDay2 days when
        /// it is set. A non-numeric value makes Convert.ToInt16 throw, and a negative value moves
        /// the date earlier.
        /// </summary>
        public DateTime GraceHiredDate
        {
            get
            {
                Int16 y, m;

                y = Convert.ToInt16(this.Period.Substring(0, 4));
                m = Convert.ToInt16(this.Period.Substring(4, 2));
                var d = new DateTime(y, m, 1).AddMonths(1).AddDays(-1);

                if(!string.IsNullOrEmpty(this.LoginGraceDay2))
                    d = d.AddDays(Convert.ToInt16(this.LoginGraceDay2));                

                return d;
            }
        }
        /// <summary>
        /// The first day of the period month. It has the same Period requirements as HiredDate.
        /// </summary>
        public DateTime TerminatedDate
        {
            get
            {
                Int16 y, m;

                y = Convert.ToInt16(this.Period.Substring(0, 4));
                m = Convert.ToInt16(this.Period.Substring(4, 2));

                return new DateTime(y, m, 1);
            }
        }
        /// <summary>
        /// Adds LoginGraceDay days to the first of the period month. For example, "5" gives the
        /// sixth day, and an empty grace value leaves the first day.
        /// </summary>
        public DateTime GraceTerminatedDate
        {
            get
            {
                Int16 y, m;

                y = Convert.ToInt16(this.Period.Substring(0, 4));
                m = Convert.ToInt16(this.Period.Substring(4, 2));

                var d = new DateTime(y, m, 1);
                if (!string.IsNullOrEmpty(this.LoginGraceDay))
                    d = d.AddDays(Convert.ToInt16(this.LoginGraceDay));

                return d;
            }
        }
        /// <summary>
        /// True only when CrossCompany is set and differs from Company. An empty CrossCompany, or
        /// one equal to Company, counts as not cross-company.
        /// </summary>
        public bool IsCrossCompany
        {
            get
            {
                if (string.IsNullOrEmpty(this.CrossCompany))
                    return false;
                else
                    return this.CrossCompany != this.Company;
            }
        }
        /// <summary>
        /// Upper-cases LoginId before comparing, so "admin" and "Admin" both match. It checks the
        /// login name, not the Role property.
        /// </summary>
        public bool IsAdmin
        {
            get
            {
                if (string.IsNullOrEmpty(this.LoginId))
                    return false;
                else
                    return this.LoginId.ToUpper() == "ADMIN";
            }
        }
        /// <summary>
        /// Prefers the employee number and uses the login name only when EmpNo is null or empty.
        /// </summary>
        public string UserId
        {
            get
            {
                return !string.IsNullOrEmpty(this.EmpNo) ? this.EmpNo : this.LoginId;
            }
        }

        public string LoginMethod { get; set; }
        public string LoginGraceDay { get; set; }

        public string LoginGraceDay2 { get; set; }

        /// <summary>
        /// An unset Language counts as English. Otherwise only the exact, case-sensitive text "En"
        /// matches.
        /// </summary>
        public bool IsEnglish { get { return string.IsNullOrEmpty(this.Language) || this.Language == "En"; } }
    }
}
