/*
 * Supplies the Push base with the overtime-requisition submission notice and picks its recipient
 * from the requisition status. While the status string has no "A", the notice goes to an approver;
 * once it contains "A", it goes to the employee.
 */
using System;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Language;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.TimeSheet.Items;
using Lorrerex.Solution.TimeSheet.Tokens;

namespace Lorrerex.Solution.TimeSheet.Push.OtReq
{
    public class Submit : Push
    {
        public Submit(CredentialToken credential, TimeSheetToken token) : base(credential, token) { }
        #region template
        public override string TemplateName
        {
            get
            {
                return "SubmitOtReq.aspx";
            }
        }
        #endregion
        #region get subject
        public override string GetSubject(IItem iitem)
        {
            return "Online Overtime Requisition"; 
        }
        #endregion
        #region get to
        public override string GetTo(IItem iitem)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            // Contains is case-sensitive, so only an uppercase A switches the recipient to the
            // employee. A null Status throws.
            switch (item.OtReq.Status.Contains("A"))
            {
                case false:
                   // Takes the first approver in the list; an empty Approvers list throws.
                   return item.Approvers[0].EmpNo;
                default:
                   return item.Employee.EmpNo;
            }
        }
        public override string GetTo(IItem iitem, Approver approver)
        {
            OtReq2Item item = (OtReq2Item)iitem;
            switch (item.OtReq.Status.Contains("A"))
            {
                case false:
                    // When no approver is passed in, this falls back to the item's single Approver
                    // property.
                    return approver == null ? item.Approver.EmpNo : approver.EmpNo;
                default:
                    return item.Employee.EmpNo;
            }
        }
        #endregion
    }
}
