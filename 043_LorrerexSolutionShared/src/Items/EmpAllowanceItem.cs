/*
 * One allowance for one employee with an amount and a date range. The dates are non-nullable, so
 * an unset one is DateTime.MinValue.
 */
using System;

namespace Lorrerex.Solution.Shared.Items
{
    public class EmpAllowanceItem
    {
        public string EmpNo { get; set; }
        public string Code { get; set; }
        public string Allowance { get; set; }
        public double Amount { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
