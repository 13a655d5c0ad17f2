/*
 * Builds the approval notice sent to the next approver, with a link and mobile push items that
 * carry the recipient's identity. The subject marks resubmissions and admin actions. While the
 * claim is not fully approved, the subject also names the approver level that acted. SetUrl loads
 * the recipient into Emp before it reads their login id.
 */
using System.Collections.Generic;
using System.Web;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Notify
{
    public class ApproveWithLink : Notify
    {
        public ApproveWithLink(CredentialToken credential) : base(credential) { }
        public ApproveWithLink(CredentialToken credential, ClaimToken token) : base(credential, token) { }
        /// <summary>
        /// The approving level is Status - 1. With Status 3 and IsApproved false, {0} becomes "by "
        /// plus the ordinal of 2 plus " Approver ". When the claim is fully approved, {0} is empty.
        /// </summary>
        public override string GetSubject(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            string s = c.ModuleName + " Application has been approved {0}" + (c.IsResubmit ? "[Resubmit] " : "");
            s = string.Format(s, c.IsApproved ? "" : "by " + (c.Status - 1).ToOrdinal() + " Approver ");
            if (c.IsAdmin) s += " by Admin";

            return s;
        }
        public override string GetSubject(Lorrerex.Shared.Interfaces.IItem iitem, string subject)
        {
            ClaimItem c = (ClaimItem)iitem;
            subject = base.GetSubject(iitem, subject);
            // Appends the same level and resubmit markers to the base subject, for the overload
            // that receives a subject.
            subject += string.Format(" {0}", c.IsApproved ? "" : "by " + (c.Status - 1).ToOrdinal() + " Approver ");
            subject += c.IsResubmit ? " [Resubmit] " : "";
            if (c.IsAdmin) subject += " by Admin";
            return subject;
        }
        public override void SetUrl(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            base.SetUrl(iitem);
            UrlItem urlItem = ((BaseDataItem)iitem).Url;
            // The base may leave Url null, and then no link fields are filled.
            if (urlItem == null) return;
            // Loads the recipient into the Emp cache before the Emp[...] lookup below reads their
            // login id.
            base.Emp.Load(new List<string>() { c.RecipientEmpNo }, false);
            if (!string.IsNullOrEmpty(ClaimToken.UrlText)) urlItem.Text = ClaimToken.UrlText;
            urlItem.Role = "sup";
            urlItem.Location = c.ModulePage;
            urlItem.UserId = c.RecipientEmpNo;
            urlItem.LoginId = base.Emp[c.RecipientEmpNo].LoginId;
            urlItem.Pwd = new EmpManager(base.CredentialToken).GetEncrytedPassword(c.RecipientEmpNo);
        }
        public override void SetApple(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            base.SetApple(iitem);
            AppleItem appleItem = ((BaseDataItem)iitem).Apple;
            if (!string.IsNullOrEmpty(ClaimToken.AppleText)) appleItem.Text = ClaimToken.AppleText;
            appleItem.Role = "sup";
            appleItem.Location = "ApproveClaim";
            appleItem.UserId = c.RecipientEmpNo;
        }
        public override void SetAndroid(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            base.SetAndroid(iitem);
            AndroidItem appleItem = ((BaseDataItem)iitem).Android;
            if (!string.IsNullOrEmpty(ClaimToken.AndroidText)) appleItem.Text = ClaimToken.AndroidText;
            appleItem.Role = "sup";
            appleItem.Location = "ApproveClaim";
            appleItem.UserId = c.RecipientEmpNo;
        }
    }
}
