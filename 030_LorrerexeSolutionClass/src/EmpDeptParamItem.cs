/*
 * Holds an employee number pair (empNo1, empNo2) and a department pair (dept1, dept2), read as
 * ranges. The properties are plain get/set with no checks, so nothing keeps the first value of a
 * pair at or below the second.
 */
using System.Web;

/// <summary>
/// The EmpDeptParamItem is a class for manage the employee and department range
/// </summary>
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// The backing fields have no initializers, so all four properties read null until set, unlike
    /// the empty-string defaults of the other items.
    /// </summary>
    public class EmpDeptParamItem
    {
        // Member Field
        protected string sEmpNo1;
        protected string sEmpNo2;
        protected string sDept1;
        protected string sDept2;

        // Get/ Set Property
        public string empNo1
        {
            get
            {
                return sEmpNo1;
            }
            set
            {
                sEmpNo1 = value;
            }
        }
        public string empNo2
        {
            get
            {
                return sEmpNo2;
            }
            set
            {
                sEmpNo2 = value;
            }
        }
        public string dept1
        {
            get
            {
                return sDept1;
            }
            set
            {
                sDept1 = value;
            }
        }
        public string dept2
        {
            get
            {
                return sDept2;
            }
            set
            {
                sDept2 = value;
            }
        }
    }

}
