/*
 * Batch notification that mails a journal to one recipient. The recipient's address is looked up
 * through Emp by the recipient's employee number. The view bag carries the current date and the
 * journal data from GetData for the current credential.
 */
using System;
using Lorrerex.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;



namespace Lorrerex.Solution.TimeSheet.NotifyBatch
{
    public class Journal : Shared.Notify.BaseNotify
    {
        public Journal(CredentialToken credential) : base(credential)
        {

        }

        public Journal(CredentialToken credential, TimeSheetToken token) : base(credential, token)
        {

        }

        public override string GetTo(IItem iitem)
        {
            NotifyItem item = (NotifyItem)iitem;
            // Emp is indexed by employee number, and the EmailAddress of that record is the sole
            // recipient.
            return Emp[item.Recipient.EmpNo].EmailAddress;
        }

        public override object GetViewBag(IItem iitem)
        {
            NotifyItem item = (NotifyItem)iitem;

            dynamic viewBag = base.GetViewBag(iitem);
			// Uses the local clock, formatted day first as a two-digit day, a two-digit month and
			// a four-digit year.
			viewBag.Date = DateTime.Now.ToString("dd/MM/yyyy");
            viewBag.Journal = GetData(CredentialToken, item);
            return viewBag;
        }

    }
}
