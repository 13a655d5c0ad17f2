/*
 * Builds the copy notice for the group of CC addresses set for a claim code, event and approval
 * level, using the CcGroup.aspx template. Recipients come from MailCcRouteHandler rather than from
 * an employee number. The notice carries no link or mobile push data. NotifyManager calls it after
 * the next-approver mail when CC mail is enabled.
 */
using System.Linq;
using System.Web;
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Notify
{
    public class CcGroup : Notify
    {
        public CcGroup(CredentialToken credential) : base(credential) { }
        public CcGroup(CredentialToken credential, ClaimToken token) : base(credential, token) { }
        public override string TemplateName
        {
            get
            {
                return "CcGroup.aspx";
            }
        }
        public override string GetSubject(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            string s = "";
            // EventId is a string code: 0 submit, 1 approve, 2 reject, 3 withdraw. Any other value
            // leaves the subject empty apart from the admin suffix.
            switch (c.EventId)
            {
                case "0": //Submit
                    s = c.ModuleName + " Application has been submitted " + (c.IsResubmit ? "[Resubmit] " : "");
                    break;
                case "1": //Approve
                    s = c.ModuleName + " Application has been approved {0}" + (c.IsResubmit ? "[Resubmit] " : "");
                    // Uses the same level numbering as the approval notice: Status 3, not yet
                    // fully approved, names the approver by the ordinal of 2.
                    s = string.Format(s, c.IsApproved ? "" : "by " + (c.Status - 1).ToOrdinal() + " Approver ");
                    break;
                case "2": //Reject
                    s = c.ModuleName + " Application has been rejected";
                    break;
                case "3": //Withdraw
                    s = c.ModuleName + " Application has been withdrawn ";
                    break;
            }
            if (c.IsAdmin) s += "by Admin";
            return s;
        }
        public override string GetFrom(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            EmployeeHandler emp = new EmployeeHandler(base.CredentialToken);
            string from = ClaimToken.ApplySender;
            // For an admin user, the admin address replaces the configured sender. If the result
            // is empty, the applicant's EMAIL_AC_NO field is used.
            if (base.CredentialToken.IsAdmin) from = ClaimToken.AdmEmail;
            if (string.IsNullOrEmpty(from))
            {
                from = emp.GetField(c.EmpNo, "EMAIL_AC_NO");
            }
            return from;
        }
        public override string GetTo(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            ClaimItem c = (ClaimItem)iitem;
            var list = new MailCcRouteHandler(base.CredentialToken).GetCcs(c.ClaimCode, c.EventId.ToInt(), c.CurrentLevel);
            // Addresses are joined with semicolons. A null list yields an empty recipient string.
            return list != null ? string.Join(";", list) : string.Empty;
        }
        public override void SetUrl(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            base.SetUrl(iitem);
            ((BaseDataItem)iitem).Url = null;
        }
        /// <summary>
        /// These empty bodies skip the base logic, so no mobile push items are set.
        /// </summary>
        public override void SetApple(Lorrerex.Shared.Interfaces.IItem iitem)
        {
        }
        public override void SetAndroid(Lorrerex.Shared.Interfaces.IItem iitem)
        {
        }
    }
}
