/*
 * Groups the claim cards of one transaction and rolls their states up into a transfer flag and one
 * overall status. Both computed properties walk ClaimCards on every read, so ClaimCards must be
 * set first; reading either one while ClaimCards is null throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorrerex.eSolution.eClaim.Core
{
    public class ClaimCardBatchItem
    {
        #region Public Properties

        [Column("EMPCODE")]
        public string Emp_No { get; set; }

        [Column("MEDICAL_CODE")]
        public string Claim_Code { get; set; }

        [Column("TRANS_NO")]
        public string Trans_No { get; set; }

        [Column("EE_AMOUNT")]
        public double Employee_Amount { get; set; }

        [Column("ER_AMOUNT")]
        public double Employer_Amount { get; set; }

        public IEnumerable<ClaimCardItem> ClaimCards { get; set; }

        /// <summary>
        /// True when at least one card has a non-null, non-empty Period_To_Transfer. An empty
        /// ClaimCards gives false.
        /// </summary>
        public bool IsTransfered
        {
            get
            {
                bool bIsTransfered = false;

                foreach (var c in ClaimCards)
                {
                    if (!string.IsNullOrEmpty(c.Period_To_Transfer))
                        bIsTransfered = true;
                }

                return bIsTransfered;
            }
        }

        /// <summary>
        /// 0 - Pending, 1 - Incompleted, 2 - Approved, 3 - Rejected
        /// </summary>
        public int Status
        {
            // Compares each count with the total: the result is 0 only if every card's Status is
            // 0, 2 only if all are 2, 3 only if all are 3, and otherwise 1. Example: cards with
            // statuses 2, 2, 3 match no total, so the result is 1. An empty list gives 0, because
            // a total of 0 equals the count of 0.
            get
            {
                int iStatus = 0;

                int iTotalCard = ClaimCards.Count();
                int iApprovedCard = ClaimCards.Count(o => o.Status == 0);
                int iAppovedCard = ClaimCards.Count(o => o.Status == 2);
                int iRejectedCard = ClaimCards.Count(o => o.Status == 3);

                if (iTotalCard == iApprovedCard) iStatus = 0;
                else if (iTotalCard == iAppovedCard) iStatus = 2;
                else if (iTotalCard == iRejectedCard) iStatus = 3;
                else iStatus = 1;

                return iStatus;
            }
        }

        #endregion Public Properties
    }
}
