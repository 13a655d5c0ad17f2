using System;

namespace Lorrerex.eSolution.ePayroll
{
    /// <summary>
    /// Criteria of the linked-employee checks: company, year, pay period and the two employee numbers.
    /// </summary>
    public class CommonsClass
    {
        public string sCompanyCode;
        public string sYear;
        public string sEmpNo;
        public string sEmp2;
        public DateTime dFromDate;
        public DateTime dToDate;
    }
}
