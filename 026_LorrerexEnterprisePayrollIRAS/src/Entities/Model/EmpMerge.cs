/*
 * Links two employee numbers, EmpNo and EmpNo2, under one company and year, with the hire date
 * kept alongside.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class EmpMerge
    {
        public int Id { get; set; }
        public string? EmpNo { get; set; }
        public string? EmpNo2 { get; set; }
        public DateTime? HiredDate { get; set; }
        public string? CompanyCode { get; set; }
        public string? Year { get; set; }
    }
}
