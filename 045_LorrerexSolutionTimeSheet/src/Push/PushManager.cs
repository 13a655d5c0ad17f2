/*
 * Sends a notification through the Push subclass that matches an action name. First it stamps the
 * item with the caller's login and employee number, and with record keys taken from the timesheet
 * or overtime requisition. Push handles timesheet items and PushOtReq handles overtime requisition
 * items. Both return a fresh, empty ResultItem when the action matches no branch or a branch sends
 * nothing. Action names are compared exactly, so case matters.
 */
using Lorrerex.Shared;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet;
using Resource = Lorrerex.Solution.Shared.Resource;

#pragma warning disable CS0162 // 检测到无法访问的代码

namespace Lorrerex.Solution.TimeSheet.Push
{
    public class PushManager : BaseHandler
    {
        public PushManager(CredentialToken credential) : base(credential)
        {

        }

        public PushManager(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {

        }

        public ResultItem Push(TimeSheetItem item, string action)
        {
            ResultItem result = new ResultItem();

            // LoginId and EmpNo identify the sender, while RecordEmpNo, RecordId and Key1 to Key3
            // identify the timesheet. Key3 is the date as yyyy-MM-dd, and Date must hold a value
            // or .Value throws InvalidOperationException.
            item.LoginId = this.CredentialToken.LoginId;
            item.EmpNo = this.CredentialToken.EmpNo;
            item.RecordEmpNo = item.TimeSheet.EmpNo;
            item.RecordId = item.TimeSheet.Id.ToString();
            item.Key1 = item.TimeSheet.EmpNo;
            item.Key2 = item.TimeSheet.WorkGroup;
            item.Key3 = item.TimeSheet.Date.Value.ToString("yyyy-MM-dd");

            if (action == "Submit")
            {
                item.TemplateId = "Submit";
                // Submissions by an administrator, or by a user whose role is exactly "entry",
                // send nothing and return the empty result, even though TemplateId is already set.
                if(!this.CredentialToken.IsAdmin && ! (this.CredentialToken.Role == "entry"))
                {
                    result = new Submit(this.CredentialToken, this.TimeSheetToken).Push(item);                    
                }
            }
            else if (action == "Approve")
            {
                // A timesheet approval is sent only when its status text contains the resource
                // text for status "A"; otherwise no push is made.
                if (item.TimeSheet.Status.Contains(Resource.ApprovalStatusText["A"]))
                {
                    item.TemplateId = "Approve";
                    result = new Approve(this.CredentialToken, this.TimeSheetToken).Push(item);
                }
                else if (item.Status.Status == "B")
                {
                }
            }
            else if (action == "Reject")
            {
                item.TemplateId = "Reject";
                result = new Reject(this.CredentialToken, this.TimeSheetToken).Push(item);
            }
            else if (action == "Update")
            {
                item.TemplateId = "Update";
                result = new Update(this.CredentialToken, this.TimeSheetToken).Push(item);
            }

            return result;
        }

        public ResultItem PushOtReq(OtReq2Item item, string action)
        {
            ResultItem result = new ResultItem();

            // Uses the same stamping as Push, with the values taken from the requisition rather
            // than a timesheet.
            item.LoginId = this.CredentialToken.LoginId;
            item.EmpNo = this.CredentialToken.EmpNo;
            item.RecordEmpNo = item.OtReq.EmpNo;
            item.RecordId = item.OtReq.Id.ToString();
            item.Key1 = item.OtReq.EmpNo;
            item.Key2 = item.OtReq.WorkGroup;
            item.Key3 = item.OtReq.Date.Value.ToString("yyyy-MM-dd");

            if (action == "SubmitOtReq")
            {
                item.TemplateId = "SubmitOtReq";
                result = new OtReq.Submit(this.CredentialToken, this.TimeSheetToken).Push(item);
            }
            else if (action == "ApproveOtReq")
            {
                item.TemplateId = "ApproveOtReq";
                result = new OtReq.Approve(this.CredentialToken, this.TimeSheetToken).Push(item);
            }
            else if (action == "RejectOtReq")
            {
                item.TemplateId = "RejectOtReq";
                result = new OtReq.Reject(this.CredentialToken, this.TimeSheetToken).Push(item);
            }
            else if (action == "UpdateOtReq")
            {
                item.TemplateId = "UpdateOtReq";
                result = new OtReq.Update(this.CredentialToken, this.TimeSheetToken).Push(item);
            }
            else if (action == "PendingOtReq")
            {
                item.TemplateId = "PendingOtReq";
                // Unlike the other actions, Pending is pushed with the item's own Approver passed
                // alongside the item.
                result = new OtReq.Pending(this.CredentialToken, this.TimeSheetToken).Push(item,item.Approver);
            }
            

            return result;
        }

    }
}
