/*
 * Builds the withdrawal notice: a fixed subject, a sender taken from configuration or the
 * applicant, and empty link and push items, so no recipient-specific sign-in data is attached.
 * NotifyManager uses it both for the next approver and for other recipients of a withdraw event.
 */
using System.Linq;
using System.Web;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Notify
{
    public class Withdraw : Notify
    {
        public Withdraw(CredentialToken credential) : base(credential) { }
        public Withdraw(CredentialToken credential, ClaimToken token) : base(credential, token) { }
        public override string GetSubject(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            string s = c.ModuleName + " Application has been withdrawn ";
            return s;
        }
        /// <summary>
        /// Returns the base subject unchanged, so no level or resubmit markers are added.
        /// </summary>
        public override string GetSubject(Lorrerex.Shared.Interfaces.IItem iitem, string subject)
        {
            ClaimItem c = (ClaimItem)iitem;
            subject = base.GetSubject(iitem, subject);
            return subject;
        }
        public override string GetFrom(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            EmployeeHandler emp = new EmployeeHandler(base.CredentialToken);
            string from = ClaimToken.ApplySender;
            if (base.CredentialToken.IsAdmin) from = ClaimToken.AdmEmail;
            // Falls back to the applicant's EMAIL_AC_NO when neither the configured sender nor,
            // for admins, the admin address is set.
            if (string.IsNullOrEmpty(from))
            {
                from = emp.GetField(c.EmpNo, "EMAIL_AC_NO");
                // With SentByEntry 1, a submitter other than the applicant becomes the sender
                // through the EmpEmail lookup. This needs TransData, which NotifyManager fills
                // before sending.
                string replyUserId = c.TransData.Rows[0]["SUBMITTED_BY"].ToTrim();
                if (base.ClaimToken.SentByEntry == "1" && c.EmpNo != replyUserId && !string.IsNullOrEmpty(replyUserId)) from = base.EmpEmail[replyUserId];
            }
            return from;
        }
        public override object GetViewBag(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            object vb = base.GetViewBag(iitem);
            return vb;
        }
        /// <summary>
        /// A fresh UrlItem replaces whatever the base would build, leaving every link field at its
        /// default.
        /// </summary>
        public override void SetUrl(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ((BaseDataItem)iitem).Url = new UrlItem();
        }
        public override void SetApple(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ((BaseDataItem)iitem).Apple = new AppleItem();
        }
        public override void SetAndroid(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ((BaseDataItem)iitem).Android = new AndroidItem();
        }
    }
}
