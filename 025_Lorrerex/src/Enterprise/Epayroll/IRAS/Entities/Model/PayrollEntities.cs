/*
 * Gives each shared payroll type behind the PayrollModel alias its own subclass in this namespace,
 * and the context and repositories work with these subclasses. Most of the subclasses add nothing.
 * EMP_PROS, IR8ACODE, Employee and IR8AR add properties that the shared base types lack.
 */
using PayrollModel = Lorrerex.Enterprise.Payroll.IRAS.Entities.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Entities.Model
{
    // The EF Core entities of this part: the plain payroll entities of part 026 plus the columns
    // only this part reads.
    public class Appd8b : PayrollModel.Appd8b { }
    public class CODETABLE : PayrollModel.CODETABLE { }
    public class Company : PayrollModel.Company { }
    public class EmpMerge : PayrollModel.EmpMerge { }
    public class IR8AADJ : PayrollModel.IR8AADJ { }
    public class IR8APARA : PayrollModel.IR8APARA { }
    public class IRASApi : PayrollModel.IRASApi { }
    public class IRASApiDtl : PayrollModel.IRASApiDtl { }
    public class IRASApiSetup : PayrollModel.IRASApiSetup { }
    public class IrasApiLog : PayrollModel.IrasApiLog { }

    public class EMP_PROS : PayrollModel.EMP_PROS
    {
        public string COMPANYCODE { get; set; }
    }

    public class IR8ACODE : PayrollModel.IR8ACODE
    {
        public string IRASCODE { get; set; }
    }

    public class Employee : PayrollModel.Employee
    {
        public string CITIZEN_CODE { get; set; }
        public string COMPANYCODE { get; set; }
        public string ADDRO1 { get; set; }
        public string ADDRO2 { get; set; }
        public string ADDRO3 { get; set; }
        /// <summary>
        /// Both fund amounts are nullable, so an employee without a voluntary fund amount loads
        /// with null rather than zero.
        /// </summary>
        public double? EE_VOLNTRY_FUND { get; set; }
        public double? ER_VOLNTRY_FUND { get; set; }
    }

    public class IR8AR : PayrollModel.IR8AR
    {
        public string Type { get; set; }
        public double? PENSIONAMT { get; set; }
        public string IdNumber { get; set; }
        /// <summary>
        /// Hire and termination dates are nullable, so a missing date reads as null.
        /// </summary>
        public DateTime? HiredDate { get; set; }
        public DateTime? Termination_Date { get; set; }
    }
}
