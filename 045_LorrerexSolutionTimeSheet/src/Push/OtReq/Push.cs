/*
 * Fills in the subject, record id and view data for a push message about an OtReq2Item. Each
 * override casts the item to OtReq2Item, so any other item type throws InvalidCastException. The
 * subject and view bag start from the base result and are then extended. Employee and department
 * details come from EmpHandler and CodeHandler, both built from the credential token.
 */
using Microsoft.CSharp;
using System;
using System.Linq;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Push;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.TimeSheet.Entities;
using Lorrerex.Solution.TimeSheet.Handlers;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.TimeSheet.Push.OtReq
{
    [Handler("Push")]
    public class Push : BasePush
    {
        public Push(CredentialToken credential, TimeSheetToken timesheetToken) : base(credential, timesheetToken)
        {

            // The token goes to the base constructor and is also kept here, so this class can read
            // it through its own property.
            TimeSheetToken = timesheetToken;
        }

        public TimeSheetToken TimeSheetToken { get; set; }

        public override string GetSubject(IItem iitem, string subject)
        {
            subject = base.GetSubject(iitem, subject);

            OtReq2Item item = (OtReq2Item)iitem;

            // Placeholders are replaced after the base subject is built. For example, "OT #EMP_NO"
            // with EmpNo "E01" becomes "OT E01". Date.Value is read only when "#DATE" is present,
            // and a null date then throws.
            if (subject.Contains("#DATE"))
            {
                subject = subject.Replace("#DATE", item.OtReq.Date.Value.ToString("dd/MM/yyyy"));
            }

            if (subject.Contains("#EMP_NO"))
            {
                subject = subject.Replace("#EMP_NO", item.OtReq.EmpNo);
            }

            return subject;
        }

        public override string GetRecordId(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;

            return item.RecordId;
        }

        public override dynamic GetViewBag(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;

            dynamic viewBag = base.GetViewBag(iitem);

            EmpHandler empHandler = new EmpHandler(CredentialToken);
            EmpEntity requestBy = empHandler.GetEntity(item.OtReq.EmpNo);
            // The logged-in employee's record supplies the alias name for both the login fields
            // and the fallback process-by fields.
            EmpEntity processBy = empHandler.GetEntity(CredentialToken.EmpNo);

            CodeHandler codeHandler = new CodeHandler(CredentialToken);

            viewBag.LoginEmpNo = CredentialToken.EmpNo;
            viewBag.LoginEmpName = CredentialToken.EmpName;
            viewBag.LoginEmpAliasName = processBy.EmpAliasName;

            viewBag.EmpNo = item.OtReq.EmpNo;
            viewBag.EmpName = requestBy.EmpName;
            viewBag.EmpAliasName = requestBy.EmpAliasName;

            // With an approver, the names come from the Emp lookup, but only when the approver's
            // EmpName is non-empty; otherwise they are "". With no approver, the logged-in user is
            // shown as the processor.
            if ((object)item.Approver != null)
            {
                viewBag.ProcessByNo = item.Approver.EmpNo;
                viewBag.ProcessByName = !string.IsNullOrEmpty(item.Approver.EmpName) ? Emp[item.Approver.EmpNo].EmpName.ToTrim() : "";
                viewBag.ProcessByAliasName = !string.IsNullOrEmpty(item.Approver.EmpName) ? Emp[item.Approver.EmpNo].EmpAliasName.ToTrim() : "";
            }
            else
            {
                viewBag.ProcessByNo = CredentialToken.EmpNo;
                viewBag.ProcessByName = CredentialToken.EmpName;
                viewBag.ProcessByAliasName = processBy.EmpAliasName;
            }

            var query = codeHandler.GetDepartments().Where(c => c.Code == requestBy.DepartmentCode);

            viewBag.Department = requestBy.DepartmentCode;
            // If no department code matches, the raw code is used as its description.
            viewBag.DepartmentDescription = query.Any() ? query.First().Description : requestBy.DepartmentCode;
            // Unlike the subject, a null date here gives "" instead of throwing.
            viewBag.Date = item.OtReq.Date?.ToString("dd/MM/yyyy") ?? "";
            viewBag.Remark = item.OtReq.Remark;
            viewBag.SupRemark = item.OtReq.SupRemark;

            return viewBag;
        }
    }
}
