/*
 * Supplies the Update.aspx template, a fixed amendment subject and the recipient for a timesheet
 * amendment notification, which goes to the item's approver.
 */
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Push
{
    public class Update : Push
    {
        public Update(CredentialToken credential, TimeSheetToken token)
            : base(credential, token)
        {
        }

        public override string TemplateName
        {
            get { return "Update.aspx"; }
        }

        public override string GetSubject(IItem iitem)
        {
            return "Online TimeSheet Amendment";
        }

        public override string GetTo(IItem iitem)
        {
            TimeSheetItem item = (TimeSheetItem)iitem;
            // With no approver on the item, the recipient is an empty string rather than a null
            // reference; the cast still requires a TimeSheetItem.
            if (item.Approver != null)
            {
                return item.Approver.EmpNo;
            }
            else
            {
                return string.Empty;
            }
        }
    }
}
