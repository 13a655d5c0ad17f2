/*
 * Records one pay change for an employee: its dates, occupation, department, category and section,
 * and old, new and increment salary. The three salaries are separate nullable doubles, and no
 * relation between them is computed or checked here.
 */
using System;

namespace Lorrerex.Enterprise.Payroll.IRAS.Entities.Model
{
    public class EMP_PROS
    {
        public int CAREERID { get; set; }
        public string? EMP_NO { get; set; }
        public string? CODE { get; set; }
        public DateTime? PAY_EFFECTIVE_DATE { get; set; }
        public DateTime? PROGRESSION_DATE { get; set; }
        public int? ID { get; set; }
        public string? OCCUPATION { get; set; }
        public string? DEPARTMENT { get; set; }
        public string? CATEGORY { get; set; }
        public string? SECTION { get; set; }
        public double? NEW_SALARY { get; set; }
        public double? INCREMENT_AMT { get; set; }
        public double? OLD_SALARY { get; set; }
    }
}
