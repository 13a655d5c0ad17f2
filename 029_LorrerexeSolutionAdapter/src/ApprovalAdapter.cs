/*
 * Holds an application name and an own-approval flag and offers an approval-item lookup. The
 * shorter overload passes the stored application name to the full overload, which returns an empty
 * string without using the connection.
 */
using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.Adapter
{
    public class ApprovalAdapter
    {
        CodeAdapter adpCode = new CodeAdapter();
        EmpAdapter adpEmp = new EmpAdapter();
        ParameterAdapter adpParm = new ParameterAdapter();

        public ApprovalAdapter()
        {
        }

        public ApprovalAdapter(string sParamApplication)
        {
            this.sApplication = sParamApplication;
        }

        public string sApplication = "";
        public bool bOwnApproval = false;
      
        public string GetApprovalItem(ref DbConnect DbConn, string sEmpNo)
        {
            return GetApprovalItem(ref DbConn, sEmpNo, this.sApplication);
        }

        /// <summary>
        /// Ignores all three arguments and returns an empty string for every input, including a
        /// null employee number.
        /// </summary>
        public string GetApprovalItem(ref DbConnect DbConn, string sEmpNo, string sParamApplication)
        {
            return "";
        }
    }
}
