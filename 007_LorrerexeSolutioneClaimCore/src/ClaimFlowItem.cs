using System;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClaimFlowItem
    public class ClaimFlowItem
    {
        #region Public Properties

        [Column("EMP_NO")]
        public string Emp_No { get; set; }

        [Column("FLOW_GROUP")]
        public string Flow_Group { get; set; }

        [Column("TRANS_NO")]
        public string Trans_No { get; set; }

        [Column("REC_ID")]
        public string Rec_ID { get; set; }

        [Column("CLAIM_TYPE")]
        public string Claim_Type { get; set; }

        [Column("LEVEL")]
        public int Level { get; set; }

        [Column("SUPERVISOR_CODE")]
        public string Supervisor_Code { get; set; }

        [Column("STANDIN")]
        public string StandIn { get; set; }

        [Column("APPROVER")]
        public string Approver { get; set; }

        /// <summary>
        /// A plain bool, unlike ClaimCardItem.IsApproved, so a step has no undecided state here and
        /// an unset value reads as false.
        /// </summary>
        [Column("APPROVED")]
        public bool IsApproved { get; set; }

        /// <summary>
        /// Non-nullable, so an unset date is DateTime.MinValue.
        /// </summary>
        [Column("APPROVED_DATE")]
        public DateTime ApprovalDate { get; set; }

        [Column("APPROVED_HOUR")]
        public int ApprovedHour { get; set; }
        #endregion Public Properties
    }
    #endregion
}
