/*
 * Defines two notification kinds for overtime requisitions. Each gives the Push base class a
 * template file name, a subject and a recipient employee number for an OtReq2Item. Approve
 * addresses the employee who raised the requisition. Pending addresses an approver and words the
 * subject by that approver's level.
 */
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Managers.Approval;


namespace Lorrerex.Solution.TimeSheet.Push.OtReq
{
    public class Approve : Push
    {
        public Approve(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {
        }

        public override string TemplateName
        {
            get { return "ApproveOtReq.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            // The cast throws InvalidCastException for anything other than an OtReq2Item, and the
            // subject does not depend on the item.
            OtReq2Item item = (OtReq2Item)iitem;
            return "Overtime Requisition Has Been Approved";
        }

        public override string GetTo(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            return item.OtReq.EmpNo;
        }
    }
    public class Pending : Push
    {
        public Pending(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {
        }

        public override string TemplateName
        {
            get { return "PendingOtReq.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            string result = "";
            // Level 2 gives the recommended text and level 3 the verified text. Any level above 3
            // names the approver's employee number, and level 1 or below leaves the subject empty.
            if (item.Approver.Level == 2)
            {
                result = "Overtime Requisition Has Been Recommended";
            }else if (item.Approver.Level == 3)
            {
                result = "Overtime Requisition Has Been Verified";
            }else if (item.Approver.Level > 3)
            {
                result = string.Format("Overtime Requisition is pending for {0} approver",item.Approver.EmpNo);
            }

            return result;
        }

        public override string GetTo(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            return item.Approver.EmpNo;
           
        }

        /// <summary>
        /// Ignores the item and returns the given approver's number, so the approver passed in must
        /// not be null.
        /// </summary>
        public override string GetTo(IItem iitem, Approver approver)
        {
            return approver.EmpNo;
        }
    }
}
