/*
 * Holds an employee's number, name and nullable hire, termination and last payment dates, with no
 * logic.
 */
using System;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Dtos
{
    public class EmployeeIrasDto
    {
        public string EMP_NO { get; set; }

        public string EMP_NAME { get; set; }

        public DateTime? HIRED_DATE { get; set; }

        public DateTime? TERMINATION_DATE { get; set; }
        public DateTime? LAST_PAYMENT_DATE { get; set; }
    }
}
