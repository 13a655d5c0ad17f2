/*
 * Checks that a casual labour or event item has approvers and, for casual labour, that the
 * approvers include a level allowed to submit. A failing check sets the inherited Validate result
 * to status -1 with a message and returns false. A passing check returns true and leaves Validate
 * unchanged. The allowed levels come from the comma-separated setting
 * CasualLabourToken.SupSubmitCasualLabour, and when that setting is empty every approver list
 * passes.
 */
using System;
using System.Linq;

using Lorrerex.Solution.Shared.Entities;
using Lorrerex.Solution.Shared.Tokens;
using Lorrerex.Solution.CasualLabour.Tokens;
using Lorrerex.Solution.CasualLabour.Items;
using Lorrerex.Solution.CasualLabour.Interfaces;

namespace Lorrerex.Solution.CasualLabour.Managers.Validate
{
    public class Approvers : BaseValidate
    {
        #region CONSTRUCTOR

        public Approvers(CredentialToken credentialToken) : base(credentialToken) { }

        #endregion

        #region PUBLIC METHODS

        public bool Check(CasualLabourItem item)
        {
            // A null list and an empty list are both rejected with the same require-approval
            // message.
            if (item.Approvers == null || item.Approvers.Count == 0)
            {
                this.Validate.Status    = -1;
                this.Validate.Message   = Lorrerex.Shared.Resource.Messages.Alert.RequireApproval;
                return false;
            }

            return true;
        }

        public bool CheckSupSubmit(CasualLabourItem item)
        {
            bool check = true;

            // An empty setting skips the level check entirely. item.Approvers must be non-null
            // here because CheckSupSubmit does not test it, so ValidateApply runs Check first.
            if (!string.IsNullOrEmpty(CasualLabourToken.SupSubmitCasualLabour))
            {
                check = false;
                // Levels are compared as exact strings, so with the setting "2,3" an approver at
                // level 3 matches "3" and passes. An entry written as " 3", with a leading space,
                // would not match.
                var levels  = CasualLabourToken.SupSubmitCasualLabour.Split(',').ToList();

                foreach (var approver in item.Approvers)
                {
                    // normal sup submit => if level in sup submit level list
                    if (levels.Contains(approver.Level.ToString())) return true;

                    // swapping sup submit => if it received from sup swapped level list
                    if (approver.Group != null)
                    {
                        // Only group entries belonging to the logged-in employee
                        // (CredentialToken.EmpNo) count, and one such entry at a listed level is
                        // enough to pass.
                        var currentApprover = approver.Group.Where(a => a.EmpNo == CredentialToken.EmpNo);
                        if (currentApprover.Any(g => levels.Contains(g.Level.ToString()))) return true;
                    }
                }

                // check stays false through the loop, so this branch runs whenever no approver or
                // group entry matched.
                if (!check)
                {
                    this.Validate.Status = -1;
                    this.Validate.Message = "Current sup level is not allow to submit.";
                    return false;
                }
            }

            return true;
        }

        public bool Check(EventItem item)
        {
            if (item.Approvers == null || item.Approvers.Count == 0)
            {
                this.Validate.Status    = -1;
                this.Validate.Message   = Lorrerex.Shared.Resource.Messages.Alert.RequireApproval;
                return false;
            }

            return true;
        }

        #endregion
    }
}
