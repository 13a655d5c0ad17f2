/*
 * Groups claim cards under one employee, claim code and transaction, and derives two summary
 * values from the cards it holds. Both derived properties walk ClaimCards on every read, so that
 * collection must be set first.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Misc.Attributes;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class ClaimCardBatchItem
    {
        [Field("EMPCODE")]
        public string EmpNo { get; set; }
        [Field("MEDICAL_CODE")]
        public string ClaimCode { get; set; }
        [Field("TRANS_NO")]
        public string TransNo { get; set; }
        [Field("EE_AMOUNT")]
        public double? EmployeeAmount { get; set; }
        [Field("ER_AMOUNT")]
        public double? EmployerAmount { get; set; }
        public IEnumerable<ClaimCardItem> ClaimCards { get; set; }
        /// <summary>
        /// True when at least one card has a non-empty PeriodToTransfer. An empty collection gives
        /// false.
        /// </summary>
        public bool IsTransfered {
            get {
                var result = false;
                foreach(var claimCard in ClaimCards) {
                    if (!string.IsNullOrEmpty(claimCard.PeriodToTransfer)) result = true;
                }
                return result;
            }
        }
        /// <summary>
        /// A single letter summing up the card statuses. It is D, A or R only when every card
        /// carries that same letter, and P otherwise. Cards A, A, R give P. An empty collection
        /// gives D, because zero equals zero in the first test.
        /// </summary>
        public string Status
        {
            get
            {
                string result;
                var countAll = ClaimCards.Count();
                var countDelete = ClaimCards.Count(p => p.Status == "D");
                var countApprove = ClaimCards.Count(p => p.Status == "A");
                var countReject = ClaimCards.Count(p => p.Status == "R");
                if (countAll == countDelete) result = "D";
                else if (countAll == countApprove) result = "A";
                else if (countAll == countReject) result = "R";
                else result = "P";
                return result;
            }
        }
    }
}
