/*
 * Holds a leave code, an employee number, an employee name and a year behind plain properties. The
 * strings start as null and Year as 0 until assigned.
 */
namespace Lorrerex.eSolution.eLeave.Class
{
    public class LeaveEntitlementItem
    {
        protected string sLeaveCode;
        protected string sEmpNo;
        protected string sEmpName;
        protected int iYear;

        public string LeaveCode { get { return sLeaveCode; } set { sLeaveCode = value; } }
        public string EmpNo { get { return sEmpNo; } set { sEmpNo = value; } }
        public string EmpName { get { return sEmpName; } set { sEmpName = value; } }
        public int Year { get { return iYear; } set { iYear = value; } }
    }

}
