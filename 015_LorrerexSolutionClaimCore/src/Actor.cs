/*
 * Holds one user's role, requested action and the record's status and approval flag, and turns
 * them into yes/no answers through read-only properties. Action is compared with the
 * Resource.Execute strings, Role with literal codes, and Status with Approved decides the record's
 * stage. Combined properties such as DoEditDraft and IsAdminApprove AND two of these answers
 * together. OnSubmit is the one auto-property and carries no logic.
 */
using System;

namespace Lorrerex.Solution.Claim.Core
{
    public class Actor
    {
        public String Role = string.Empty;
        public String Action = string.Empty;
        public String Status = string.Empty;
        public Boolean? Approved;

        /// <summary>
        /// Sets Role, Action and Status to null, replacing the empty-string initializers. Until
        /// those fields are set, the Do* and role properties throw NullReferenceException, because
        /// they call Equals on the field.
        /// </summary>
        public Actor()
        {
            Role = null;
            Action = null;
            Status = null;
            Approved = null;
        }

        public Actor(String role, String action, String status = null, Boolean? approved = null)
        {
            this.Role = role;
            this.Action = action;
            this.Status = status;
            this.Approved = approved;
        }

        public Boolean DoEdit
        {
            // The comparison is ordinal and case-sensitive, so an Action of "edit" does not match
            // Resource.Execute.Edit ("Edit").
            get { return Action.Equals(Resource.Execute.Edit); }
        }

        public Boolean DoSubmit
        {
            get { return Action.Equals(Resource.Execute.Submit); }
        }

        public Boolean DoApprove
        {
            get { return Action.Equals(Resource.Execute.Approve); }
        }

        public Boolean DoReject
        {
            get { return Action.Equals(Resource.Execute.Reject); }
        }

        public Boolean DoImport
        {
            get { return Action.Equals(Resource.Execute.Import); }
        }

        public Boolean IsAdmin
        {
            // Both "hr" and "admin" count as admin, so every IsAdmin* combination below accepts
            // either code.
            get { return Role.Equals("hr") || Role.Equals("admin"); }
        }

        public Boolean IsEntry
        {
            get { return Role.Equals("entry"); }
        }

        public Boolean IsSup
        {
            get { return Role.Equals("sup"); }
        }

        public Boolean IsEmp
        {
            get { return Role.Equals("emp"); }
        }

        public Boolean IsDraft
        {
            // A null, empty or "0" Status with Approved unset is a draft. Status "0" with Approved
            // null is also IsPending, because "0" is not empty. Status "P" with Approved null is
            // pending but not draft.
            get { return (string.IsNullOrEmpty(Status) || Status.Equals("0")) && !Approved.HasValue; }
        }

        public Boolean IsPending
        {
            get { return !string.IsNullOrEmpty(Status) && !Approved.HasValue; }
        }

        public Boolean IsApproved
        {
            // Approved must be exactly true; a null Approved makes a record neither approved nor
            // rejected.
            get { return !string.IsNullOrEmpty(Status) && Approved == true; }
        }

        public Boolean IsRejected
        {
            get { return !string.IsNullOrEmpty(Status) && Approved == false; }
        }

        public Boolean OnSubmit { get; set; }

        public Boolean DoEditDraft
        {
            get { return DoEdit && IsDraft; }
        }

        public Boolean DoSubmitDraft
        {
            get { return DoSubmit && IsDraft; }
        }

        public Boolean DoImportDraft
        {
            get { return DoImport && IsDraft; }
        }

        public Boolean DoResubmit
        {
            // Unlike DoEditDraft and DoSubmitDraft, this checks Action alone and ignores the draft
            // state.
            get { return Action.Equals(Resource.Execute.Resubmit); }
        }

        public Boolean IsAdminApprove
        {
            get { return IsAdmin && DoApprove; }
        }

        public Boolean IsAdminReject
        {
            get { return IsAdmin && DoReject; }
        }

        public Boolean IsAdminSubmit
        {
            get { return IsAdmin && DoSubmit; }
        }

        public Boolean IsEmpEdit
        {
            get { return IsEmp && DoEdit; }
        }

        public Boolean IsSupEdit
        {
            get { return IsSup && DoEdit; }
        }

        public Boolean IsEntryEdit
        {
            get { return IsEntry && DoEdit; }
        }

        public Boolean IsAdminEdit
        {
            get { return IsAdmin && DoEdit; }
        }

        public Boolean IsAdminImport => IsAdmin && DoImport;
    }
}
