/*
 * Holds one claim card's row data, a numeric status derived from its approval fields, and slots
 * for the card's claim code details and approval flow records. Those two slots are plain fields
 * set from outside; nothing in the class fills them. The reload delegates only declare the shape
 * of handlers that take a database connection by reference and return a card.
 */
using System;
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Class;

namespace Lorrerex.eSolution.eClaim.Core
{
    #region ClaimCardItem
    public class ClaimCardItem
    {
        #region Private Objects

        /// <summary>
        /// Backing field for ClaimCodeInfo; it stays null until assigned.
        /// </summary>
        private ClaimCodeItem _ClaimCodeInfo;
        /// <summary>
        /// Backing field for FlowInfo; it is null, not empty, until assigned.
        /// </summary>
        private IEnumerable<ClaimFlowItem> _ClaimFlows;

        #endregion Private Objects

        #region Public Properties

        [Column("EMPCODE")]
        public string Emp_No { get; set; }

        [Column("MEDICAL_CODE")]
        public string Claim_Code { get; set; }

        [Column("TRANS_NO")]
        public string Trans_No { get; set; }

        [Column("REC_ID")]
        public string Rec_ID { get; set; }

        /// <summary>
        /// Nullable so that a card with no decision yet can be told apart from an approved or
        /// rejected one, which the Status property relies on.
        /// </summary>
        [Column("CLAIM_APPROVED")]
        public bool? IsApproved { get; set; }

        [Column("CURR_SUPERVISOR_CODE")]
        public string Current_Supervisor_Code { get; set; }

        [Column("CURR_STANDIN")]
        public string Current_Stin_Code { get; set; }

        [Column("STATUS")]
        public string Claim_Status { get; set; }

        [Column("AMENDED_BY")]
        public string Amended_By { get; set; }

        [Column("REASON_AMENDMENT")]
        public string Reason_Amendment { get; set; }

        [Column("REASON")]
        public string Reason { get; set; }

        [Column("APPLY_DATE")]
        public DateTime Apply_Date { get; set; }

        [Column("MESSAGE")]
        public string Message { get; set; }

        [Column("PERIOD_TO_TRANSFER")]
        public string Period_To_Transfer { get; set; }

        public int Status
        {
            // IsApproved true gives 2 and false gives 3. With no value, the result is 0 only when
            // Claim_Status is exactly the empty string, and 1 otherwise. Example: IsApproved null
            // with Claim_Status null gives 1, not 0, because null does not equal an empty string.
            get
            {
                int iStatus = 0;

                if (IsApproved == true)
                    iStatus = 2;
                else if (IsApproved == false)
                    iStatus = 3;
                else if (!IsApproved.HasValue && Claim_Status == "") iStatus = 0;
                else iStatus = 1;

                return iStatus;
            }
        }

        /// <summary>
        /// Unlike the fields above, Approval_Level carries no Column attribute.
        /// </summary>
        public int Approval_Level { get; set; }

        #endregion Public Properties

        #region Delegate
        /// <summary>
        /// The connection is passed by ref, so a handler can replace the caller's DbConnect
        /// variable. The returned card can also be a different instance from the one passed in.
        /// </summary>
        public delegate ClaimCardItem DelegateCodeReload(ref DbConnect DbConn, ClaimCardItem cardInfo);
        public delegate ClaimCardItem DelegateFlowReload(ref DbConnect DbConn, ClaimCardItem cardInfo);
        #endregion

        #region Event
        /// <summary>
        /// If several handlers are attached, invoking the event yields only the last handler's
        /// returned card, as with any multicast delegate that has a return value.
        /// </summary>
        public event DelegateCodeReload OnCodeReload;
        public event DelegateFlowReload OnFlowReload;
        #endregion

        #region Public Properties

        /// <summary>
        /// Contains all the claim code detail info
        /// </summary>
        public ClaimCodeItem ClaimCodeInfo
        {
            get { return _ClaimCodeInfo; }
            set { _ClaimCodeInfo = value; }
        }

        /// <summary>
        /// Returns the stored sequence as is, with no copying or loading.
        /// </summary>
        public IEnumerable<ClaimFlowItem> FlowInfo
        {
            get { return _ClaimFlows; }
            set { _ClaimFlows = value; }
        }

        #endregion Public Properties
    }
    #endregion
}
