/*
 * Holds an employee master row: identity, dates, codes, address and account numbers. Nearly every
 * field is nullable, so a missing value stays null.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class Employee
    {
    public string? EMP_NO { get; set; }
    public string? EMP_NAME { get; set; }
    public string? SEX { get; set; }
    public string? MARITAL_STATUS { get; set; }
    /// <summary>
    /// These dates are all DateTime?, so code comparing them must handle null before reading
    /// .Value.
    /// </summary>
    public DateTime? HIRED_DATE { get; set; }
    public DateTime? TERMINATION_DATE { get; set; }
    public DateTime? LAST_PAYMENT_DATE { get; set; }
    public DateTime? PR_APPROVE_DATE { get; set; }
    public DateTime? DOB { get; set; }
    public string? COMPANYCODE { get; set; }
    public string? NATIONAL_CODE { get; set; }
    public string? RACE_CODE { get; set; }
    public string? FUND_LEVY { get; set; }
    public string? NEW_IC { get; set; }
    public string? BANK_ID { get; set; }
    public string? IS_CP22A_OLD { get; set; }
    /// <summary>
    /// This defaults to 0.0 when unset, which cannot be told apart from a real zero.
    /// </summary>
    public double HRS_WORK_PERYEAR { get; set; } // Not nullable
    public int? DEPENDENT_CHILD { get; set; } // Making nullable
    public string? ADDR1 { get; set; }
    public string? ADDR2 { get; set; }
    public string? ADDR3 { get; set; }
    public string? POSTAL_CODE { get; set; }
    public string? IS_EA_OLD { get; set; }
    public string? PASSPORT_NO { get; set; }
    public string? INCOME_TAX_AC_NO { get; set; }
    public string? EMP_PASS_AC_NO { get; set; }
    }
}
