/*
 * Looks up an employee's name by number in the employee list stored under "EmpList" in the current
 * approval setup context. It returns an empty string when the list is absent or has no match.
 */
using System;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;

namespace Lorrerex.eSolution.Controls
{
    public class ExpressionHandler
    {
        /// <summary>
        /// The attribute registers this method under the same key as the context entry it reads.
        /// </summary>
        [ExpressionHandlerAttribute("EmpList")]
        public string GetEmpList(string sEmpNo)
        {
            if (ApprovalSetupContext.Current["EmpList"] != null)
            {
                EmpItemList empList = (EmpItemList)ApprovalSetupContext.Current["EmpList"];
                foreach (EmpItem itm in empList)
                {
                    // The comparison is ordinal and case-sensitive, with no trimming, so the
                    // number must match exactly. If there are duplicates, the first one wins.
                    if (itm.EmpNo == sEmpNo)
                    {
                        return itm.EmpName;
                    }
                }
            }

            return String.Empty;
            
        }
    }
}
