/*
 * Supplies the template, fixed subject and recipient for a submitted timesheet, and chooses the
 * recipient by whether the timesheet is already approved.
 */
using System;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.Shared;

using Lorrerex.Solution.Shared.Managers.Approval;

namespace Lorrerex.Solution.TimeSheet.Push
{
    public class Submit : Push
    {
        public Submit(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {
        }

        public override string TemplateName
        {
            get { return "Submit.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            return "Online TimeSheet Application";
        }

        public override string GetTo(IItem iitem)
        {
            TimeSheetItem item = (TimeSheetItem)iitem;
            // While the status text lacks the resource text for status "A", the approver is
            // notified. Once it contains it, the employee on the item is addressed instead.
            if(!item.TimeSheet.Status.Contains(Resource.ApprovalStatusText["A"]))
            {
                return item.Approver.EmpNo;
            }
            else
            {
                return item.Employee.EmpNo;
            }
            
        }

        public override string GetTo(IItem iitem, Approver approver)
        {
            TimeSheetItem item = (TimeSheetItem)iitem;
            if (!item.TimeSheet.Status.Contains(Resource.ApprovalStatusText["A"]))
            {
                // An approver passed in explicitly takes precedence, and null falls back to the
                // item's own Approver, as in the single-argument overload.
                if (approver == null)
                {
                    return item.Approver.EmpNo;
                }else
                {
                    return approver.EmpNo;
                }
            }
            else
            {
                return item.Employee.EmpNo;
            }

        }
    }
}
