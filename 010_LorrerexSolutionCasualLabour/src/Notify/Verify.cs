/*
 * Composes the notice that a casual labour request has been verified, sent to the approver
 * together with a link that carries the approver's login details. SetUrl lets the base build the
 * link and then points it at the ApproveCasualLabour location in the "sup" role. Every override
 * casts to CasualLabourItem, so any other item type throws an InvalidCastException.
 */
namespace Lorrerex.Solution.CasualLabour.Notify
{
	using Lorrerex.Solution.CasualLabour.Items;
	using Lorrerex.Solution.CasualLabour.Tokens;
	using Lorrerex.Solution.Shared.Tokens;
	using Lorrerex.Shared.Interfaces;
	using Lorrerex.Solution.Shared.Items;
	using Lorrerex.Solution.Shared.Managers;
	using Lorrerex.Solution.Shared.Managers.Approval;

	public class Verify : Notify
	{
		#region Constructor
		public Verify(CredentialToken credential, CasualLabourToken token)
			: base(credential, token)
		{
		}
		#endregion

		#region Override Properties
		public override string TemplateName
		{
			get { return "Verify.aspx"; }
		}
		#endregion

		#region Override Methods
		public override string GetSubject(IItem iitem)
		{
			return "CasualLabour Has Been Verified";
		}

		public override string GetFrom(IItem iitem)
		{
			CasualLabourItem item = (CasualLabourItem)iitem;
			string from = this.CasualLabourToken.ApplySender;
			// Without ApplySender, the sender is always the user in CredentialToken and never the
			// submitter.
			if (string.IsNullOrEmpty(from)) from = this.EmpEmail[CredentialToken.EmpNo];
			return from;
		}

		public override string GetTo(IItem iitem)
		{
			CasualLabourItem item = (CasualLabourItem)iitem;
			// The recipient is the item's approver whatever the request's status.
			string to = this.EmpEmail[item.Approver.EmpNo];
			return to;
		}

		public override string GetTo(IItem iitem, Approver approver)
		{
			CasualLabourItem item = (CasualLabourItem)iitem;
			// This overload ignores the item's own approver and uses the one passed in.
			string to = this.EmpEmail[approver.EmpNo];
			return to;
		}

		public override object GetViewBag(IItem iitem)
		{
			CasualLabourItem item = (CasualLabourItem)iitem;
			var viewBag = base.GetViewBag(iitem);
			return viewBag;
		}

		public override void SetUrl(IItem iitem)
		{
			CasualLabourItem item = (CasualLabourItem)iitem;
			// Because this runs after the base, the assignments below win over anything the base
			// set; UrlText is applied only when it is non-empty.
			base.SetUrl(iitem);
			UrlItem url = item.Url;
			if (!string.IsNullOrEmpty(CasualLabourToken.UrlText)) url.Text = CasualLabourToken.UrlText;
			url.Role = "sup";
			url.Location = "ApproveCasualLabour";
			url.UserId = item.Approver.EmpNo;
			url.LoginId = item.Approver.LoginId;
			// A new EmpManager looks up the password for the approver's employee number on every
			// call.
			url.Pwd = new EmpManager(CredentialToken, CasualLabourToken).GetEncrytedPassword(item.Approver.EmpNo);
		}
		#endregion
	}
}
