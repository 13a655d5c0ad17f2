/*
 * Builds the e-mail sent when an event request is resubmitted: a fixed subject and template, a
 * sender taken from the token or from the Emp lookup, a recipient chosen by the event's status,
 * and an approval link aimed at the item's approver. Every override casts the item to EventItem,
 * so passing any other item type throws an InvalidCastException.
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

	public class ReSubmitEvent : EventNotify
	{
		#region Constructor
		public ReSubmitEvent(CredentialToken credential, CasualLabourToken token)
			: base(credential, token)
		{
		}
		#endregion

		#region Override Properties
		public override string TemplateName
		{
			get { return "ReSubmitEvent.aspx"; }
		}
		#endregion

		#region Override Methods
		public override string GetSubject(IItem iitem)
		{
			return "Online Event Request";
		}

		public override string GetFrom(IItem iitem)
		{
			EventItem item = (EventItem)iitem;
			// A non-empty ApplySender on the token is used as is, and the employee lookups run
			// only when it is null or empty.
			string from = this.CasualLabourToken.ApplySender;
			if (string.IsNullOrEmpty(from))
			{
				var emp = Emp[item.Event.SubmittedBy];
				from = emp.EmailAddress;
				// With SentByEntry "1", the signed-in user's address replaces the submitter's, so
				// the submitter lookup still runs first.
				if (this.CasualLabourToken.SentByEntry == "1")
				{
					emp = Emp[CredentialToken.EmpNo];
					from = emp.EmailAddress;
				}
			}
			return from;
		}

		public override string GetTo(IItem iitem)
		{
			EventItem item = (EventItem)iitem;
			// Status "A" sends to the item's employee; any other status, including null, sends to
			// the approver.
			string empNo = item.Event.Status == "A" ? item.Employee.EmpNo : item.Approver.EmpNo;
			var emp = Emp[empNo];
			return emp.EmailAddress;
		}

		public override string GetTo(IItem iitem, Approver approver)
		{
			EventItem item = (EventItem)iitem;
			// With an explicit approver, status "A" goes back to the submitter rather than the
			// employee.
			string empNo = item.Event.Status == "A" ? item.Event.SubmittedBy : approver.EmpNo;
			var emp = Emp[empNo];
			return emp.EmailAddress;
		}

		public override object GetViewBag(IItem iitem)
		{
			EventItem item = (EventItem)iitem;
			var viewBag = base.GetViewBag(iitem);
			return viewBag;
		}

		public override void SetUrl(IItem iitem)
		{
			EventItem item = (EventItem)iitem;
			// The base runs first so that the fields set below overwrite its values; UrlText
			// replaces the link text only when it is non-empty.
			base.SetUrl(iitem);
			UrlItem url = item.Url;
			if (!string.IsNullOrEmpty(CasualLabourToken.UrlText)) url.Text = CasualLabourToken.UrlText;
			url.Role = "sup";
			url.Location = "ApproveEvent";
			url.UserId = item.Approver.EmpNo;
			url.LoginId = item.Approver.LoginId;
			// The link carries the approver's login id and the password that a new EmpManager
			// returns for that employee number.
			url.Pwd = new EmpManager(CredentialToken, CasualLabourToken).GetEncrytedPassword(item.Approver.EmpNo);
		}
		#endregion
	}
}
