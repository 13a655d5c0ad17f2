/*
 * Supplies the template, subject and recipient that the base Push uses to send the notice for an
 * amended overtime requisition.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Items;

namespace Lorrerex.Solution.TimeSheet.Push.OtReq
{
    public class Update : Push
    {
        public Update(CredentialToken credential, TimeSheetToken token) :
            base(credential, token)
        {
        }
        public override string TemplateName
        {
            get { return "UpdateOtReq.aspx"; }
        }
        public override string GetSubject(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            return "Overtime Requisition Has Been Amended";
        }
        public override string GetTo(IItem iitem)
        {
            // Picks the first approver in list order whose Status is "P", ignoring later matches;
            // an empty string comes back when no approver has that status or the list is empty.
            foreach (var approver in ((OtReq2Item)iitem).Approvers)
            {
                if (approver.Status == "P")
                    return approver.EmpNo;
            }
            return string.Empty;
        }
    }
}
