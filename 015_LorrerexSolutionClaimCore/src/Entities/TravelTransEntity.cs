using System;
using Lorrerex.Misc;
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Claim.Core.Entities;

namespace Lorrerex.Solution.Claim.Core.Entities
{
    public class TravelTransEntity : BaseEntity
    {
        private const string _table = "TRV_TRANS";
        private const string _key = "ID";
        
        #region Constructor

        public TravelTransEntity() : base(_table, _key) { }

        #endregion

        #region Properties

        /// <summary>
        /// String fields start as string.Empty, and the date and flag fields start as null.
        /// </summary>
        private string _transNo = string.Empty;
        private string _recordId = string.Empty;
        private string _currentSupervisor = string.Empty;
        private string _currentStandIn = string.Empty;
        private string _level = string.Empty;
        private string _modifiedBy = string.Empty;
        private string _submittedBy = string.Empty;
        private string _reasonAmendment = string.Empty;
        private string _reasonRejection = string.Empty;
        private string _message = string.Empty;
        /// <summary>
        /// Fields without an access modifier are private by C# default.
        /// </summary>
        System.Nullable<DateTime> _approvedDate;
        System.Nullable<DateTime> _creationDate;
        System.Nullable<DateTime> _modifiedDate;
        System.Nullable<DateTime> _submittedDate;
        private System.Nullable<bool> _approved;
 
        [Field("ID", true)]
        public System.Nullable<int> Id { get; set; }

        [Field("TRANS_NO", true)]
        public string TransNo
        {
            get { return _transNo; }
            set { base.Set("TRANS_NO"); _transNo = value; }
        }

        [Field("REC_ID", true)]
        public string RecordId
        {
            get { return _recordId; }
            set { base.Set("REC_ID"); _recordId = value; }
        }

        [Field("CURR_SUP_NO", true)]
        public string CurrentSupervisor
        {
            get { return _currentSupervisor; }
            set { base.Set("CURR_SUP_NO"); _currentSupervisor = value; }
        }

        [Field("CURR_STANDIN", true)]
        public string CurrentStandIn
        {
            get { return _currentStandIn; }
            set { base.Set("CURR_STANDIN"); _currentStandIn = value; }
        }

        /// <summary>
        /// Level is the property name for the STATUS column, stored as text.
        /// </summary>
        [Field("STATUS", true)]
        public string Level
        {
            get { return _level; }
            set { base.Set("STATUS"); _level = value; }
        }

        /// <summary>
        /// ModifiedBy and SubmittedBy are free text; the entity does not fill them or their dates,
        /// so ModifiedDate stays null unless a caller sets it.
        /// </summary>
        [Field("MODIFIED_BY", true)]
        public string ModifiedBy
        {
            get { return _modifiedBy; }
            set { base.Set("MODIFIED_BY"); _modifiedBy = value; }
        }

        [Field("SUBMITTED_BY", true)]
        public string SubmittedBy
        {
            get { return _submittedBy; }
            set { base.Set("SUBMITTED_BY"); _submittedBy = value; }
        }

        [Field("REASON_AMENDMENT", true)]
        public string ReasonAmendment
        {
            get { return _reasonAmendment; }
            set { base.Set("REASON_AMENDMENT"); _reasonAmendment = value; }
        }

        [Field("REASON_REJECTION", true)]
        public string ReasonRejection
        {
            get { return _reasonRejection; }
            set { base.Set("REASON_REJECTION"); _reasonRejection = value; }
        }

        [Field("MESSAGE", true)]
        public string Message
        {
            get { return _message; }
            set { base.Set("MESSAGE"); _message = value; }
        }

        [Field("APPROVED_DATE", true)]
        public System.Nullable<DateTime> ApprovedDate
        {
            get { return _approvedDate; }
            set { base.Set("APPROVED_DATE"); _approvedDate = value; }
        }

        /// <summary>
        /// CreadtionDate is the property name for APPLY_DATE.
        /// </summary>
        [Field("APPLY_DATE", true)]
        public System.Nullable<DateTime> CreadtionDate
        {
            get { return _creationDate; }
            set { base.Set("APPLY_DATE"); _creationDate = value; }
        }

        /// <summary>
        /// The modified and submitted timestamps map to MODIFIED_DATETIME and SUBMITTED_DATETIME,
        /// and no ordering between them or against the apply date is checked.
        /// </summary>
        [Field("MODIFIED_DATETIME", true)]
        public System.Nullable<DateTime> ModifiedDate
        {
            get { return _modifiedDate; }
            set { base.Set("MODIFIED_DATETIME"); _modifiedDate = value; }
        }

        [Field("SUBMITTED_DATETIME", true)]
        public System.Nullable<DateTime> SubmittedDate
        {
            get { return _submittedDate; }
            set { base.Set("SUBMITTED_DATETIME"); _submittedDate = value; }
        }

        /// <summary>
        /// Approved and ApprovedDate are set separately: assigning true to Approved leaves
        /// ApprovedDate null until it is assigned too.
        /// </summary>
        [Field("CLAIM_APPROVED", true)]
        public System.Nullable<bool> Approved
        {
            get { return _approved; }
            set { base.Set("CLAIM_APPROVED"); _approved = value; }
        }
        #endregion
    }
}
