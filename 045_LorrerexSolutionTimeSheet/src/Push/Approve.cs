
/*
 * Supplies the Push base class with the template name, a fixed subject line and the employee
 * number as the recipient for an approved timesheet amendment.
 */
using Tokens = Lorrerex.Solution.TimeSheet.Tokens;
using Items = Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.TimeSheet.Push
{
    public class Approve : Push
    {
        public Approve(CredentialToken credential, Tokens.TimeSheetToken token) : base(credential, token) { }
        public override string TemplateName { get { return "Approve.aspx"; } }
        public override string GetSubject(IItem iitem)
        {
            return "TimeSheet Amendment Has Been Approved";
        }
        public override string GetTo(IItem iitem)
        {
            // A non-TimeSheetItem argument makes the cast throw InvalidCastException, and a null
            // one throws on the TimeSheet access.
            return ((Items.TimeSheetItem)iitem).TimeSheet.EmpNo;
        }
    }
}
