/*
 * Builds the feedback notification email from a FeedbackMailItem: its template name, subject,
 * sender, fixed recipient, attachments and view-bag values for rendering. Each override casts the
 * incoming IItem to FeedbackMailItem, so passing any other item type throws InvalidCastException.
 * The sender is read from the mail configuration table, with a system parameter as fallback.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Handlers;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Params;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;


namespace Lorrerex.Solution.Shared.Notify {
  public class Feedback : Notify {
    public Feedback(CredentialToken credential)
      : base(credential) {
    }

    public Feedback(CredentialToken credential, BaseToken token)
      : base(credential, token) {
    }

    public override string TemplateName => "Feedback.aspx";

    public override string GetSubject(IItem iitem) {
      var item = (FeedbackMailItem)iitem;
      return item.Subject;
    }

    public override string GetFrom(IItem iitem) {
      var item = (FeedbackMailItem)iitem;
      var p = new MailConfigParam { Query = { Value = "Password2" } };
      var handler = new MailConfigHandler(CredentialToken);
      var dt = handler.Get(p);
      // Uses the FROM column of the first returned row, trimmed; when the query returns no rows,
      // the smtp_auth_id system parameter is used instead.
      var emailFormat = dt.Rows.Count > 0 ? dt.Rows[0]["FROM"].ToTrim() : GetSystemParam("smtp_auth_id");
      return emailFormat;
    }

    public override string GetTo(IItem iitem) {
      var item = (FeedbackMailItem)iitem;
      var hrEmail = "feedback_case@company.example";
      return hrEmail;
    }

    public override List<Tuple<byte[], string>> GetAttachment(IItem iitem,
      Approver approver = null) {
      var item = (FeedbackMailItem)iitem;
      return item.File;
    }

    public override object GetViewBag(IItem iitem) {
      var item = (FeedbackMailItem)iitem;
      // Starts from the base view bag so shared values are kept, then adds the reference number
      // and body that the template displays.
      dynamic viewBag = base.GetViewBag(iitem);
      viewBag.RefNo = item.RefNo;
      viewBag.Content = item.Body;
      return viewBag;
    }
  }
}
