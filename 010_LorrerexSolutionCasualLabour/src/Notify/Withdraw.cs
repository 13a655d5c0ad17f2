/*
 * Composes the notice that a casual labour request has been withdrawn, using the same sender and
 * recipient rules as a submission. Only the single-argument GetTo is overridden here, and every
 * override casts the item to CasualLabourItem, so any other item type throws.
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

	public class Withdraw : Notify
	{
		#region Constructor

		public Withdraw(CredentialToken credential, CasualLabourToken token)
			: base(credential, token)
		{
		}
		#endregion

		#region Override Properties
		public override string TemplateName => "Withdraw.aspx";
		#endregion

		#region Override Methods
		public override string GetSubject(IItem iitem)
		{
			return "CasualLabour Has Been Withdrawal";
		}

		public override string GetFrom(IItem iitem)
		{
			CasualLabourItem item = (CasualLabourItem)iitem;
			// A non-empty ApplySender wins, and the lookups below run only when it is null or
			// empty.
			string from = this.CasualLabourToken.ApplySender;
			if (string.IsNullOrEmpty(from))
			{
				from = this.EmpEmail[item.CasualLabour.SubmittedBy];
				// The signed-in user becomes the sender only when SentByEntry is "1" and the
				// submitter differs from the request's employee.
				if (this.CasualLabourToken.SentByEntry == "1" && item.CasualLabour.EmpNo != item.CasualLabour.SubmittedBy) from = this.EmpEmail[CredentialToken.EmpNo];
			}
			return from;
		}

		public override string GetTo(IItem iitem)
		{
			CasualLabourItem item = (CasualLabourItem)iitem;
			// Status "A" sends to the employee, and every other status sends to the approver.
			string empNo = item.CasualLabour.Status == "A" ? item.Employee.EmpNo : item.Approver.EmpNo;
			string to = this.EmpEmail[empNo];
			return to;
		}

		public override object GetViewBag(IItem iitem)
		{
			CasualLabourItem item = (CasualLabourItem)iitem;
			var viewBag = base.GetViewBag(iitem);
			return viewBag;
		}
		#endregion
	}
}
