using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Core.Params.Querys
{
    public class ClaimQuerys
    {
        /// <summary>
        /// No field is initialised, so lists, strings and nullable values start as null and the
        /// bools start as false.
        /// </summary>
        public List<int> InId;
        public int? ReceiptYear;
        public string EmpNo;
        public List<string> InEmpNo;
        public string ClaimCode;
        public List<string> InClaimCode;
        public string LikeTransNo;
		public string NotTranNo;
        public string Stage;
        public string Status;
        public string StatusCode;
        public string SupNo;
        public string StandIn;
        public string SupNoOrStandIn;
        public string Period;
        public bool HasAllowanceCode;
        public bool IsAllowance;
        public bool IsApproved;
        public bool NotIsTransferred;
		public DateTime? GreaterEqualApprovedDate;
		public DateTime? LesserEqualApprovedDate;
		public List<MapFieldItem> MapFieldGrouping;
        public string ApproverEmpNo;
        public string BillNo;
        public DateTime? MedicalDate;
        public DateTime? StartDate;
    }
}
