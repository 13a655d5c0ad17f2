using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.Shared2.Handlers;
using Lorrerex.Solution.Shared2.Params;

namespace Lorrerex.Solution.Shared2.Managers.Approval
{
    public class ApprovalManager : Shared.Managers.Approval.ApprovalManager
    {

        /// <summary>
        /// Backing field for Emp; null until Emp is first read.
        /// </summary>
        private BaseHandler.Employees _emp;

        public ApprovalManager(CredentialToken credentialToken, BaseToken token)
            : base(credentialToken, token)
        {
            base.Token = token;
        }

        public ApprovalManager(CredentialToken credentialToken, BaseToken token, string empNo = null, ApprovalItem item = null, DataTable approverData = null)
            : base(credentialToken, token, empNo, item, approverData)
        {

        }

        protected BaseHandler.Employees Emp
        {
            get { return _emp ?? (_emp = new BaseHandler.Employees(CredentialToken)); }
        }
        
        /// <summary>
        /// Returns null for a null list; otherwise returns the same list, with its entries changed
        /// in place.
        /// </summary>
        public override List<Approver> LoadDetails(List<Approver> approvers, bool load)
        {
            if (approvers == null) return null;
            // Top-level numbers are taken as they are, duplicates included, while inner members
            // are added only when not yet present.
            var empNos = approvers.Select(x => x.EmpNo).ToList();
            for (int i = 0; i < approvers.Count; i++)
            {
                if (approvers[i].StandIn != null && approvers[i].StandIn.Count > 0)
                {
                    foreach (var sinInner in approvers[i].StandIn)
                    {
                        if (!empNos.Contains(sinInner.EmpNo))
                            empNos.Add(sinInner.EmpNo);
                    }
                }

                if (approvers[i].Group != null && approvers[i].Group.Count > 0)
                {
                    foreach (var groupInner in approvers[i].Group)
                    {
                        if (!empNos.Contains(groupInner.EmpNo))
                            empNos.Add(groupInner.EmpNo);
                    }
                }

                if (approvers[i].Adhoc != null && approvers[i].Adhoc.Count > 0)
                {
                    foreach (var adhocInner in approvers[i].Adhoc)
                    {
                        if (!empNos.Contains(adhocInner.EmpNo))
                            empNos.Add(adhocInner.EmpNo);
                    }
                }
            }

            // All gathered numbers are loaded in this single call, before any Emp[...] lookup in
            // the fill loop below.
            Emp.Load(empNos);

            for (int i = 0; i < approvers.Count; i++)
            {
                string empNo = approvers[i].EmpNo;
                // Entries with a null or empty number are left unchanged, here and in each inner
                // list.
                if (!string.IsNullOrEmpty(empNo))
                {
                    approvers[i].LoginId = Emp[empNo].LoginId;
                    approvers[i].EmpName = Emp[empNo].Name;
                    approvers[i].EmpAlias = Emp[empNo].Alias;
                    approvers[i].Email = Emp[empNo].Email;
                }

                if (approvers[i].StandIn != null && approvers[i].StandIn.Count > 0)
                {
                    foreach (var sinInner in approvers[i].StandIn)
                    {
                        // empNo is reused for each inner member, so from here on it holds that
                        // member's number, not the approver's.
                        empNo = sinInner.EmpNo;
                        if (!string.IsNullOrEmpty(empNo))
                        {
                            
                            sinInner.EmpName = Emp[empNo].Name;
                            sinInner.EmpAlias = Emp[empNo].Alias;
                            sinInner.Email = Emp[empNo].Email;
                            sinInner.LoginId = Emp[empNo].LoginId;
                        }
                    }
                }

                if (approvers[i].Group != null && approvers[i].Group.Count > 0)
                {
                    foreach (var grpInner in approvers[i].Group)
                    {
                        empNo = grpInner.EmpNo;
                        if (!string.IsNullOrEmpty(empNo))
                        {

                            grpInner.EmpName = Emp[empNo].Name;
                            grpInner.EmpAlias = Emp[empNo].Alias;
                            grpInner.Email = Emp[empNo].Email;
                            grpInner.LoginId = Emp[empNo].LoginId;
                        }
                    }
                }

                if (approvers[i].Adhoc != null && approvers[i].Adhoc.Count > 0)
                {
                    foreach (var adInner in approvers[i].Adhoc)
                    {
                        empNo = adInner.EmpNo;
                        if (!string.IsNullOrEmpty(empNo))
                        {

                            adInner.EmpName = Emp[empNo].Name;
                            adInner.EmpAlias = Emp[empNo].Alias;
                            adInner.Email = Emp[empNo].Email;
                            adInner.LoginId = Emp[empNo].LoginId;
                        }
                    }
                }
            }

            return approvers;
        }
    }
}
