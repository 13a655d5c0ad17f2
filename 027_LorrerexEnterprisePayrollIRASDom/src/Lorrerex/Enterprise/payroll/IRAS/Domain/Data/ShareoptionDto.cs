/*
 * Holds an employee number and three share option amounts as settable doubles, without validation
 * or computation.
 */
namespace Lorrerex.Enterprise.payroll.IRAS.Domain.Data
{
    public class ShareoptionDto
    {
        /// <summary>
        /// Stays null until a caller assigns it.
        /// </summary>
        public string EmpNo { get; set; }
        public double Profit { get; set; }
        public double gainsAndProfitsFromSOGS101b { get; set; }

        public double gainsAndProfitsUnderS101g { get; set; }
    }
}
