/*
 * Keeps one set of employer-level settings tagged with Year and CompanyCode. It covers contact
 * details, payer and registration references, bonus payment and period text, and several approval
 * dates.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class IR8APARA
    {
        public int Id { get; set; }        
        public string? Year { get; set; }
        /// <summary>
        /// Periods and payment settings are plain strings, so nothing here checks their format or
        /// range.
        /// </summary>
        public string? CommPeriod1 { get; set; }
        public string? CommPeriod2 { get; set; }
        public string? CommPayment { get; set; }
        public string? Paid19971998 { get; set; }
        public string? BonusPaid1999 { get; set; }
        public string? BonusPayment1997 { get; set; }
        /// <summary>
        /// Only four fields are DateTime?: BonusDeclared1997, BonusDeclared1998, DirectorApproval
        /// and ErisDate. BonusFrom and BonusTo stay strings.
        /// </summary>
        public DateTime? BonusDeclared1997 { get; set; }
        public string? BonusPayment1998 { get; set; }
        public DateTime? BonusDeclared1998 { get; set; }
        public string? AuthorisedPerson { get; set; }
        public string? Designation { get; set; }
        public string? CompanyType { get; set; }
        public string? CurYearBonusPayment { get; set; }
        public string? BonusFrom { get; set; }
        public string? BonusTo { get; set; }
        public string? BonusPeriod { get; set; }
        public string? PayerId { get; set; }
        public DateTime? DirectorApproval { get; set; }
        public string? EmailAddr { get; set; }
        public DateTime? ErisDate { get; set; }
        public string? CompanyCode { get; set; }
        public string? TelNo { get; set; }
        public string? CoReg { get; set; }
        public string? IncomeTax { get; set; }
    }
}
