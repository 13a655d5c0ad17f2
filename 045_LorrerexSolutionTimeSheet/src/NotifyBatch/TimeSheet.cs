/*
 * Builds a time sheet notice for one recipient, addressed through the EmpEmail lookup by employee
 * number. The template data holds the recipient's name, the time sheet table from GetData, and
 * optional header and footer text. Unlike PendingTimeSheet, it does not override SetUrl.
 */
using System.Data;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Notify;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.NotifyBatch
{
    public class TimeSheet : BaseNotify
    {
        #region Constructor
        public TimeSheet(CredentialToken credential) : base(credential) { }
        public TimeSheet(CredentialToken credential, TimeSheetToken token) : base(credential, token) { }
        #endregion

        public override string GetTo(IItem iitem)
        {
            // The cast assumes a NotifyItem; other IItem types throw InvalidCastException.
            var item = (Items.NotifyItem)iitem;
            return this.EmpEmail[item.Recipient.EmpNo];
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            var item = (Items.NotifyItem)iitem;
            dynamic viewBag = base.GetViewBag(iitem);

            var emp = this.Emp[item.Recipient.EmpNo];

            viewBag.EmpName = emp.EmpName;

            viewBag.TimeSheet = this.GetData(CredentialToken, item);
            
            var schema = this.GetVariable(CredentialToken, item);

            // Header and Footer come from the first row only and stay unset when the schema is
            // null, has no rows or lacks that column.
            if (schema != null && schema.Rows.Count > 0)
            {
                if (schema.Columns.Contains("HEADER"))
                    viewBag.Header = schema.Rows[0]["HEADER"].ToString();
                if (schema.Columns.Contains("FOOTER"))
                    viewBag.Footer = schema.Rows[0]["FOOTER"].ToString();
            }

            return viewBag;
        }
    }
}
