/*
 * Shared base for the claim notification types. It maps a ClaimItem to the record id, the
 * recipient and the template view data, and fills claim placeholders into subjects. Submit,
 * Approve, Reject and Withdraw add their own template and wording. Every override casts the
 * incoming item to ClaimItem, so any other item type throws InvalidCastException.
 */
using System;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Business.Handlers;
using Lorrerex.Solution.Claim.Business.Managers;
using Lorrerex.Solution.Claim.Core;
using Lorrerex.Solution.Claim.Core.Items;
using Lorrerex.Solution.Claim.Core.Tokens;
using Lorrerex.Solution.Shared.Push;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.Claim.Business.Push
{
    [Handler("Push")]
    public class Push : BasePush
    {
        public Push(CredentialToken credential) : base(credential) { }
        /// <summary>
        /// Only this constructor sets ClaimToken; the single-argument constructor leaves it null.
        /// </summary>
        public Push(CredentialToken credential, ClaimToken token) : base(credential, token)
        {
            ClaimToken = token;
        }
        public ClaimToken ClaimToken { get; set; }
        public override string GetSubject(IItem iitem, string subject)
        {
            var item = (ClaimItem)iitem;

            subject = base.GetSubject(iitem, subject);
            // The placeholders are replaced after the base subject is built. Subclasses that call
            // this method therefore get the claim code and transaction number filled in before
            // they append their own text.
            subject = subject.Replace("#CLAIM_CODE", item.ClaimCode);
            subject = subject.Replace("#TRANS_NO", item.TransNo);
            return subject;
        }

        public override string GetRecordId(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            return item.TransNo;
        }

        public override string GetTo(IItem iitem)
        {
            var item = (ClaimItem)iitem;
            return item.RecipientEmpNo;
        }

        public override object GetViewBag(IItem iitem)
        {
            var item = (ClaimItem)iitem;

            dynamic viewBag = base.GetViewBag(iitem);
            var transManager = new TransManager(CredentialToken, ClaimToken);
            viewBag.Title = item.ModuleName + " Application";
            viewBag.EmpNo = item.EmpNo;
            viewBag.RecipientEmpNo = item.RecipientEmpNo;
            viewBag.EmpName = GetEmpName(item.EmpNo);
            viewBag.RecippientEmpName = GetEmpName(item.RecipientEmpNo);
            viewBag.TransNo = item.TransNo;
            return viewBag;
        }

        private string GetEmpName(string empNo)
        {
            var employeeHandler = new EmployeeHandler(CredentialToken);
            var empName = employeeHandler.GetField(empNo, "EMP_NAME");

            // Returns the looked-up name followed by the employee number in brackets, so name N
            // for E001 gives "N [E001]".
            return empName + " [" + empNo + "]";
        }
    }
}
