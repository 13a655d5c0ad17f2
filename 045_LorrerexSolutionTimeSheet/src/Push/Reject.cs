/*
 * Tells the timesheet's owner that an amendment was rejected. It gives the Push base class the
 * Reject.aspx template, a fixed subject and the owner's employee number as recipient.
 */
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.Shared;

using Lorrerex.Solution.Shared.Managers.Approval;

namespace Lorrerex.Solution.TimeSheet.Push
{
    public class Reject : Push
    {
        public Reject(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {
        }

        public override string TemplateName
        {
            get { return "Reject.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            return "TimeSheet Amendment Has Been Rejected";
        }

        public override string GetTo(IItem iitem)
        {
            // The cast requires a TimeSheetItem; any other IItem throws InvalidCastException.
            TimeSheetItem item = (TimeSheetItem)iitem;
            return item.TimeSheet.EmpNo;
            
        }
    }
}
