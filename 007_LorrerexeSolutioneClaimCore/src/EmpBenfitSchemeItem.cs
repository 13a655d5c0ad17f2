/*
 * Maps a row of the EMPLOYEE table to an employee number and a benefit scheme code. Only EMP_NO
 * gives its Field attribute the extra true argument.
 */
using System.ComponentModel;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Table("EMPLOYEE")]
    [Description("EMPLOYEE Table")]
    public class EmpBenfitSchemeItem
    {
        [Column("EMP_NO")]
        [Field("EMP_NO", true)]
        [Description("Employee No.")]
        public string sEmpNo { get; set; }

        [Column("BENEFIT_SCHEME")]
        [Field("BENEFIT_SCHEME")]
        [Description("Benefit Scheme")]
        public string sBenefitScheme { get; set; }        
    }
}
