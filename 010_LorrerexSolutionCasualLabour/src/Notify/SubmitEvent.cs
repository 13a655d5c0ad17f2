/*
 * Composes the e-mail for a newly submitted event request, with a sender taken from the token or
 * the EmpEmail lookup and a recipient chosen by the event's status. Each override casts to
 * EventItem, so any other item type throws.
 */
namespace Lorrerex.Solution.CasualLabour.Notify
{
	using Lorrerex.Solution.CasualLabour.Items;
	using Lorrerex.Solution.CasualLabour.Tokens;
	using Lorrerex.Solution.Shared.Tokens;
	using Lorrerex.Shared.Interfaces;
	using Lorrerex.Solution.Shared.Managers.Approval;

	public class SubmitEvent : EventNotify
	{
		#region Constructor

		public SubmitEvent(CredentialToken credential, CasualLabourToken token)
			: base(credential, token)
		{
		}
		#endregion

		#region Override Properties
		public override string TemplateName => "SubmitEvent.aspx";
		#endregion

		#region Override Methods
		public override string GetSubject(IItem iitem)
		{
			return "Online Event Request";
		}

		public override string GetFrom(IItem iitem)
		{
			EventItem item = (EventItem)iitem;
			// A non-empty ApplySender is returned unchanged; otherwise the submitter's address is
			// looked up first.
			string from = this.CasualLabourToken.ApplySender;
			if (string.IsNullOrEmpty(from))
			{
				from = this.EmpEmail[item.Event.SubmittedBy];
				// SentByEntry "1" switches to the signed-in user's address even when the submitter
				// is the event's own employee, because no EmpNo comparison is made here.
				if (this.CasualLabourToken.SentByEntry == "1") from = this.EmpEmail[CredentialToken.EmpNo];
			}
			return from;
		}

		public override string GetTo(IItem iitem)
		{
			EventItem item = (EventItem)iitem;
			// Status "A" goes to the item's employee, and any other status goes to the approver.
			string empNo = item.Event.Status == "A" ? item.Employee.EmpNo : item.Approver.EmpNo;
			return this.EmpEmail[empNo];
		}

		public override string GetTo(IItem iitem, Approver approver)
		{
			EventItem item = (EventItem)iitem;
			// The overload sends status "A" to the submitter and anything else to the approver
			// that was passed in.
			string empNo = item.Event.Status == "A" ? item.Event.SubmittedBy : approver.EmpNo;
			return this.EmpEmail[empNo];
		}

		public override object GetViewBag(IItem iitem)
		{
			EventItem item = (EventItem)iitem;
			var viewBag = base.GetViewBag(iitem);
			return viewBag;
		}

		#endregion
	}
}
