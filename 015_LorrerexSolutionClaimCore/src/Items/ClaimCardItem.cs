/*
 * Holds one claim card: record columns map through Field attributes, and Status is derived from
 * the approval flag and Level. It also carries claim code details, approvers and a benefit scheme
 * with no column mapping, plus two reload events.
 */
using System;
using System.Collections.Generic;

using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Managers.Approval;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class ClaimCardItem
    {
        [Field("DATE_SERIALNUM", true)]
        public Int32? Id { get; set; }
        [Field("EMPCODE", true)]
        public String EmpNo { get; set; }
        [Field("MEDICAL_CODE", true)]
        public String ClaimCode { get; set; }
        [Field("TRANS_NO", true)]
        public String TransNo { get; set; }
        [Field("REC_ID", true)]
        public String RecordId { get; set; }
        [Field("CURR_SUP_NO", true)]
        public String CurrentSupNo { get; set; }
        [Field("CURR_STANDIN", true)]
        public String CurrentStandIn { get; set; }
        /// <summary>
        /// Level holds the STATUS column; the Status property below is computed and has no column.
        /// </summary>
        [Field("STATUS", true)]
        public String Level { get; set; }
        /// <summary>
        /// Computed on every read: IsApproved true gives "A", false gives "R"; when null, a null or
        /// empty Level gives "D" and any other Level gives "P", so IsApproved null with Level "1"
        /// yields "P".
        /// </summary>
        public String Status
        {
            get
            {
                String result;
                switch (IsApproved)
                {
                    case true:
                        result = "A";
                        break;
                    case false:
                        result = "R";
                        break;
                    default:
                        if (IsApproved == null && String.IsNullOrEmpty(Level))
                            result = "D";
                        else
                            result = "P";
                        break;
                }
                return result;
            }
        }
        [Field("REJECTED_LEVEL", true)]
        public String RejectedLevel { get; set; }
        [Field("AMENDED_BY", true)]
        public String AmendedBy { get; set; }
        [Field("REASON_AMENDMENT", true)]
        public String ReasonAmendment { get; set; }
        [Field("REASON_REJECTION", true)]
        public String ReasonRejection { get; set; }
	    [Field("MESSAGE", true)]
	    public string Message { get; set; }
	    [Field("PERIOD_TO_TRANSFER", true)]
        public String PeriodToTransfer { get; set; }
        [Field("APPLY_DATE", true)]
        public DateTime? CreationDate { get; set; }
        [Field("CLAIM_APPROVED", true)]
        public Boolean? IsApproved { get; set; }

        [Field("SUBMITTED_BY", true)]
        public String SubmittedBy { get; set; }
        [Field("SUBMITTED_DATETIME", true)]
        public DateTime? SubmittedDate { get; set; }
        [Field("MODIFIED_BY", true)]
        public String ModifiedBy { get; set; }
        [Field("MODIFIED_DATETIME", true)]
        public DateTime? ModifiedDate { get; set; }
        /// <summary>
        /// ApprovalLevel has no Field attribute, so it is not mapped to a column.
        /// </summary>
        public Int32? ApprovalLevel { get; set; }       

        /// <summary>
        /// The code-reload handler takes a ClaimCodeItem and the flow-reload handler a
        /// ClaimCardItem; both return a ClaimCardItem.
        /// </summary>
        public delegate ClaimCardItem DelegateCodeReload(ClaimCodeItem cardInfo);
        public event DelegateCodeReload OnCodeReload;
        public delegate ClaimCardItem DelegateFlowReload(ClaimCardItem cardInfo);
        public event DelegateFlowReload OnFlowReload;

        public ClaimCodeItem ClaimCodeDetail { get; set; }
        public List<Approver> Approvers { get; set; }
        public String BenefitScheme { get; set; }
    }
}
