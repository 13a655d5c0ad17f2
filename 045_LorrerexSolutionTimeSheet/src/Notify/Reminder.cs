/*
 * Builds reminder mails for a NotifyItem recipient. The address, header, footer and data tables
 * come from lookups keyed by the credential and item, and the reminder links the recipient to the
 * approval page with credentials generated for them.
 */
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Managers;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Notify
{
    public class Reminder : Notify
    {
        #region ctor
        public Reminder(CredentialToken credential) : base(credential)
        {
        }

        public Reminder(CredentialToken credential, TimeSheetToken token) : base(credential, token)
        {
        }
        #endregion

        #region Abstract
        public override string GetTo(IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;

            // The address comes from the Emp record for the recipient's EmpNo, not from EmpEmail.
            return this.Emp[notifyItem.Recipient.EmpNo].EmailAddress;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);

            viewBag.Tables = this.GetData(this.CredentialToken, iitem);
            DataTable variable = this.GetVariable(this.CredentialToken, iitem);
            // Header and footer are read from the first row of the variable table, so that table
            // must have at least one row.
            viewBag.Header = variable.Rows[0]["HEADER"].ToString();
            viewBag.Footer = variable.Rows[0]["FOOTER"].ToString();

            return viewBag;
        }

        public override void SetUrl(IItem iitem)
        {
            NotifyItem notifyItem = (NotifyItem)iitem;

            // base.SetUrl runs first so that the Url it leaves on the item can be adjusted below.
            base.SetUrl(iitem);

            UrlItem url = ((BaseDataItem)iitem).Url;

            // Link text is replaced only when the token supplies non-empty text.
            if (!string.IsNullOrEmpty(this.Token.UrlText))
            {
                url.Text = this.Token.UrlText;
            }

            url.Role = "sup";
            url.Location = "ApproveTimeSheet";
            // The recipient's EmpNo serves as both user and login ID, paired with the encrypted
            // password that EmpManager returns.
            url.UserId = notifyItem.Recipient.EmpNo;
            url.LoginId = notifyItem.Recipient.EmpNo;
            url.Pwd = new EmpManager(CredentialToken, (TimeSheetToken)Token).GetEncrytedPassword(notifyItem.Recipient.EmpNo);
        }
        #endregion
    }
}
