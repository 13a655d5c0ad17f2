/*
 * Builds the notice sent to a supervisor about an overtime request awaiting approval. It uses a
 * fixed subject and takes the sender from TimeSheetToken.ApplySender. The recipient's e-mail is
 * looked up by employee number. The request data goes into the view bag as OtRequisition. The link
 * points to the ApproveOtRequisition location in the otreq flow.
 */
#region

using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.Shared.Items;
using NotifyItem = Lorrerex.Solution.TimeSheet.Items.NotifyItem;

#endregion

namespace Lorrerex.Solution.TimeSheet.NotifyBatch
{
    public class PendingOtReq : BaseNotify
    {
        /// <summary>
        /// Leaves TimeSheetToken null, so GetFrom throws NullReferenceException unless the property
        /// is assigned before sending.
        /// </summary>
        public PendingOtReq(CredentialToken credential)
            : base(credential)
        {
            
        }
        public PendingOtReq(CredentialToken credential, TimeSheetToken timesheetToken)
            : base(credential, timesheetToken)
        {
            TimeSheetToken = timesheetToken;
        }

        public TimeSheetToken TimeSheetToken { get; set; }

        public override string GetSubject(IItem iitem)
        {
            return "OT Request For Approval";
        }

        public override string GetFrom(IItem iitem)
        {
            return TimeSheetToken.ApplySender;
        }

        public override string GetTo(IItem iitem)
        {
            var item = (NotifyItem)iitem;
            // The cast above requires a NotifyItem, and EmpEmail is indexed by the recipient's
            // employee number.
            return EmpEmail[item.Recipient.EmpNo];
        }

        public override object GetViewBag(IItem iitem)
        {
            var item = (NotifyItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);
            viewBag.OtRequisition = GetData(CredentialToken, item);
            return viewBag;
        }

        public override void SetUrl(IItem iitem)
        {
            var item = (NotifyItem)iitem;
            // Base URL setup comes first so the supervisor, flow and location values below are
            // written after it.
            base.SetUrl(iitem);
            var urlItem = ((BaseDataItem)iitem).Url;
            urlItem.Role = "sup";
            urlItem.Module = "TimeSheet";
            urlItem.Flow = "otreq";
            urlItem.UserId = item.Recipient.EmpNo;
            urlItem.LoginId = item.Recipient.EmpNo;
            // A new EmpManager is created on every call, using the base Token cast to
            // TimeSheetToken.
            urlItem.Pwd = new EmpManager(this.CredentialToken, (TimeSheetToken) Token).GetEncrytedPassword(item.Recipient.EmpNo);
            urlItem.Location = "ApproveOtRequisition";
        }

    }
}
