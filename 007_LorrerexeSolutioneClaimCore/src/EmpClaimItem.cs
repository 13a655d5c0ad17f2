/*
 * Maps the EMPCLAIM table, where a row gives an employee's entitlement for one claim code in one
 * year. The year is held as a string, and dEntitle is a double starting at 0. Nothing here checks
 * that an entitlement is positive, or that a given year, employee and code appear only once.
 */
using Lorrerex.eSolution.Class;
using System.ComponentModel;

namespace Lorrerex.eSolution.eClaim.Core
{
    [Lorrerex.eSolution.Class.Table("EMPCLAIM")]
    [Description("Employee Entitlement Table")]
    public class EmpClaimItem
    {
        [Column("ID")]
        [Field("ID", true)]
        [Description("Id")]
        public int Id
        {
            get;
            set;
        }

        [Column("YEAR")]
        [Field("YEAR", false)]
        [Description("Year")]
        public string sYear 
        {
            get;
            set;
        }

        [Column("EMPCODE")]
        [Field("EMPCODE", false)]
        [Description("Emp No")]
        public string sEmpNo 
        {
            get;
            set;
        }

        [Column("MEDICAL_CODE")]
        [Field("MEDICAL_CODE", false)]
        [Description("Claim Code")]
        public string sClaimCode 
        {
            get;
            set;
        }

        [Column("ENTITLE")]
        [Field("ENTITLE", false)]
        [Description("Entitlement")]
        public double dEntitle
        {
            get;
            set;
        }

    }
}
