/*
 * Adapts the shared push handler to timesheet items: it fills timesheet placeholders in the
 * subject, reports the item's record id and builds the view bag used for rendering. Each override
 * casts the incoming item to TimeSheetItem, so it expects only timesheet items. The view bag pulls
 * employee records through EmpHandler and department descriptions through CodeHandler, both
 * created with the current credential token.
 */
using System.Linq;
using Lorrerex.Data;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Shared;
using Lorrerex.Shared.Tokens;
using Lorrerex.Shared.Entities;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Shared.Handlers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Entities;
using CredentialToken = Lorrerex.Solution.Shared.Tokens.CredentialToken;

namespace Lorrerex.Solution.TimeSheet.Push
{
    [Handler("Push")]
    public class Push : Lorrerex.Solution.Shared.Push.BasePush
    {
        public Push(CredentialToken credential, TimeSheetToken timesheetToken) : base(credential, timesheetToken)
        {
            // Keeps the timesheet token in a typed property as well as passing it to the base
            // constructor.
            TimeSheetToken = timesheetToken;
        }
        public TimeSheetToken TimeSheetToken { get; set; }

        public override string GetSubject(IItem iitem, string subject)
        {
            // Base substitution runs first; the timesheet placeholders are then replaced in the
            // text it returns.
            subject = base.GetSubject(iitem, subject);

            TimeSheetItem item = (TimeSheetItem)iitem;
            if (subject.Contains("#DATE"))
            {
                // The date is written day/month/year with two-digit day and month, and the date is
                // read only when the placeholder is present.
                subject = subject.Replace("#DATE", item.TimeSheet.Date.Value.ToString("dd/MM/yyyy"));
            }
            if (subject.Contains("#EMP_NO"))
            {
                subject = subject.Replace("#EMP_NO", item.TimeSheet.EmpNo);
            }
            return subject;
        }

        public override string GetRecordId(Lorrerex.Shared.Interfaces.IItem iitem)
        {
            return ((TimeSheetItem)iitem).RecordId;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            var item = (TimeSheetItem)iitem;

            var viewBag = base.GetViewBag(iitem);
            var empHandle = new EmpHandler(this.CredentialToken);
            var emp = empHandle.GetEntity(item.TimeSheet.EmpNo);
            // The logged-in employee's record is loaded to supply an alias name, which the
            // credential token does not carry.
            var creator = empHandle.GetEntity(this.CredentialToken.EmpNo);
            var codeHdl = new CodeHandler(this.CredentialToken);

            viewBag.LoginEmpNo = this.CredentialToken.EmpNo;
            viewBag.LoginEmpName = this.CredentialToken.EmpName;
            viewBag.LoginEmpAliasName = creator.EmpAliasName;
            viewBag.EmpNo = item.TimeSheet.EmpNo;
            viewBag.EmpName = emp.EmpName;
            viewBag.EmpAliasName = emp.EmpAliasName;
            if(item.Approver != null) {
                viewBag.ProcessByNo = item.Approver.EmpNo;
                // The approver's name and alias come from the Emp lookup by number, and only when
                // the approver item carries a non-empty name; otherwise both are empty strings.
                viewBag.ProcessByName = !string.IsNullOrEmpty(item.Approver.EmpName) ? this.Emp[item.Approver.EmpNo].EmpName.ToTrim() : "";
                viewBag.ProcessByAliasName = !string.IsNullOrEmpty(item.Approver.EmpName) ? this.Emp[item.Approver.EmpNo].EmpAliasName.ToTrim() : "";
            } else {
                // With no approver, the logged-in user is shown as the one processing the
                // timesheet.
                viewBag.ProcessByNo = this.CredentialToken.EmpNo;
                viewBag.ProcessByName = this.CredentialToken.EmpName;
                viewBag.ProcessByAliasName = creator.EmpAliasName;
            }
            var department = codeHdl.GetDepartments().Where(c => (c.Code == emp.DepartmentCode));
            viewBag.Department = emp.DepartmentCode;
            // If no department code matches, the raw code is shown; for example, code "D1" with no
            // entry displays "D1".
            viewBag.DepartmentDescription = department.Any() ?  department.First().Description : emp.DepartmentCode;
            // A missing timesheet date becomes an empty string.
            viewBag.Date = item.TimeSheet.Date != null ? item.TimeSheet.Date.Value.ToString("dd/MM/yyyy") : "";
            viewBag.Remark=item.TimeSheet.EmpRemark;
            viewBag.SupRemark=item.TimeSheet.SupRemark;
            return viewBag;
        }
    }
}
