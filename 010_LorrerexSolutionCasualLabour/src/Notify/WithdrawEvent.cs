/*
 * Composes the notice that an event has been withdrawn, with a sender taken from the token or from
 * EmpEmail and a recipient chosen by the event's status. Each override casts to EventItem, so any
 * other item type throws.
 */
namespace Lorrerex.Solution.CasualLabour.Notify
{
	using Lorrerex.Solution.CasualLabour.Items;
	using Lorrerex.Solution.CasualLabour.Tokens;
	using Lorrerex.Solution.Shared.Tokens;
	using Lorrerex.Shared.Interfaces;

	public class WithdrawEvent : EventNotify
	{
		#region Constructor

		public WithdrawEvent(CredentialToken credential, CasualLabourToken token)
			: base(credential, token)
		{
		}
		#endregion

		#region Override Properties
		public override string TemplateName => "WithdrawEvent.aspx";
		#endregion

		#region Override Methods
		public override string GetSubject(IItem iitem)
		{
			return "Event Has Been Withdrawal";
		}

		public override string GetFrom(IItem iitem)
		{
			EventItem item = (EventItem)iitem;
			// ApplySender is used whenever it is non-empty; otherwise the submitter's address is
			// looked up.
			string from = this.CasualLabourToken.ApplySender;
			if (string.IsNullOrEmpty(from))
			{
				from = this.EmpEmail[item.Event.SubmittedBy];
				// SentByEntry "1" always replaces the submitter with the signed-in user, because
				// there is no check against the event's employee.
				if (this.CasualLabourToken.SentByEntry == "1") from = this.EmpEmail[CredentialToken.EmpNo];
			}
			return from;
		}

		public override string GetTo(IItem iitem)
		{
			EventItem item = (EventItem)iitem;
			// Status "A" goes to the item's employee, and any other status goes to its approver.
			string empNo = item.Event.Status == "A" ? item.Employee.EmpNo : item.Approver.EmpNo;
			string to = this.EmpEmail[empNo];
			return to;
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
