/*
 * Composes the notice sent to an approver when a claim is submitted. The subject marks
 * resubmissions and admin actions. The sender is resolved through a chain of token settings and
 * employee lookups. SetUrl, SetApple and SetAndroid each let the base create the link item first,
 * then fill it with supervisor-role details aimed at the recipient so the approver can act on the
 * claim from the web or mobile apps.
 */
using System.Collections.Generic;

using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.Claim.Business.Notify
{
    public class SubmitWithLink : Notify
    {
        public SubmitWithLink(CredentialToken credential)
            : base(credential) { }

        public SubmitWithLink(CredentialToken credential, ClaimToken token)
            : base(credential, token) { }

        public override string GetSubject(IItem iitem)
        {
            var item = (ClaimItem)iitem;

            // The format keeps a trailing space after {1}, so the admin suffix needs no leading
            // space, giving "X Application has been submitted [Resubmit] by Admin" or "X
            // Application has been submitted by Admin".
            var subject = string.Format("{0} Application has been submitted {1}", item.ModuleName, item.IsResubmit ? "[Resubmit] " : "");
            if (item.IsAdmin) subject += "by Admin";
            return subject;
        }

        public override string GetSubject(IItem iitem, string subject)
        {
            var item = (ClaimItem)iitem;
            subject = base.GetSubject(iitem, subject);
            // Unlike the single-argument overload, each suffix here brings its own spacing because
            // it is appended to an arbitrary base subject.
            subject += item.IsResubmit ? " [Resubmit] " : "";
            subject += item.IsAdmin ? " by Admin" : "";
            return subject;
        }

        /// <summary>
        /// Sender precedence: ApplySender, replaced by AdmEmail when the current credential is an
        /// admin. If the result is still empty, it falls back to the claimant's EMAIL_AC_NO field.
        /// </summary>
        public override string GetFrom(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            var h = new EmployeeHandler(CredentialToken);
            //output
            var from = ClaimToken.ApplySender;
            
            if (CredentialToken.IsAdmin)
                from = ClaimToken.AdmEmail;

            if (string.IsNullOrEmpty(from))
            {
                from = h.GetField(item.EmpNo, "EMAIL_AC_NO");
                // The first row of TransData is read unconditionally, so the item must carry at
                // least one transaction row.
                var emp = item.TransData.Rows[0]["SUBMITTED_BY"].ToTrim();
                // With SentByEntry set to "1", a claim entered by someone other than the claimant
                // is sent from the submitter's address instead.
                if (ClaimToken.SentByEntry == "1" && item.EmpNo != emp && !string.IsNullOrEmpty(emp))
                    from = EmpEmail[emp];
            }
            return from;
        }

        public override void SetUrl(IItem iitem)
        {
            //link
            var item = (ClaimItem)iitem;

            base.SetUrl(iitem);
            var url = item.Url;
            // The base may leave Url null, in which case no link details are filled in.
            if (url == null) return;

            // The recipient must be loaded into Emp before Emp[...] is indexed for the login id
            // below.
            Emp.Load(new List<string> { item.RecipientEmpNo });
            //output
            if (!string.IsNullOrEmpty(ClaimToken.UrlText)) url.Text = ClaimToken.UrlText;
            if (!string.IsNullOrEmpty(ClaimToken.UrlText2)) url.Text2 = ClaimToken.UrlText2;
            url.Role = "sup";
            url.Location = item.ModulePage;
            url.UserId = item.RecipientEmpNo;
            url.LoginId = Emp[item.RecipientEmpNo].LoginId;
            // The link carries the recipient's login id and encrypted password as supplied by
            // EmpManager.
            url.Pwd = new EmpManager(CredentialToken).GetEncrytedPassword(item.RecipientEmpNo);
        }

        public override void SetApple(IItem iitem)
        {
            //apple
            var item = (ClaimItem)iitem;
            base.SetApple(iitem);
            var apple = item.Apple;
            //output
            if (!string.IsNullOrEmpty(ClaimToken.AppleText)) apple.Text = ClaimToken.AppleText;
            // The mobile item opens the ApproveClaim screen in the supervisor role for the
            // recipient.
            apple.Role = "sup";
            apple.Location = "ApproveClaim";
            apple.UserId = item.RecipientEmpNo;
        }

        public override void SetAndroid(IItem iitem)
        {
            //android
            var item = (ClaimItem)iitem;
            base.SetAndroid(iitem);
            var android = item.Android;
            //output
            if (!string.IsNullOrEmpty(ClaimToken.AndroidText)) android.Text = ClaimToken.AndroidText;
            // The Android fields mirror the Apple ones, and the text override applies only when
            // AndroidText is set.
            android.Role = "sup";
            android.Location = "ApproveClaim";
            android.UserId = item.RecipientEmpNo;
        }
    }
}
