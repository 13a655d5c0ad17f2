/*
 * Collects the filters for a claim transaction search. These cover employee and supervisor,
 * transaction and request numbers with their Like variants, workflow level and status, and the
 * caller's role and flags. They also include list filters, column names with parameter values, and
 * a sort order.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class TransQueryItem
    {
        public string EmpNo { get; set; }
        public string SupNo { get; set; }
        public string TransNo { get; set; }
        public string LikeTransNo { get; set; }
        public string RecordId { get; set; }
        public string RequestId { get; set; }
        public string LikeRequestId { get; set; }
        public string Level { get; set; }
        public string Status { get; set; }
        public string Approved { get; set; }
        public string LoginUser { get; set; }
        public string RoleQuery { get; set; }
        public string ApproverRole { get; set; }
        /// <summary>
        /// LoginDate and TerminationDate are non-nullable, so when unset they read as
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LoginDate { get; set; }
        public DateTime TerminationDate { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsAdminApprove { get; set; }
        public bool IsEntryOfficer { get; set; }
        public bool IsEnableStandIn { get; set; }
        public bool IsEnableTravelRequest { get; set; }
        public bool IsTravelRequest { get; set; }
        public bool IsTravelRequestDetail { get; set; }
        public bool IsTravelExpense { get; set; }
        public bool IsWithdraw { get; set; }
        /// <summary>
        /// The list and array members start as null, not empty.
        /// </summary>
        public List<string> EmpNos { get; set; }
        public List<string> ClaimCodes { get; set; }
        public List<string> DepartmentCodes { get; set; }
        public string[] ColumnName { get; set; }
        public object[] ObjectParam { get; set; }
        /// <summary>
        /// MapFieldGrouping is a public field, unlike the properties around it.
        /// </summary>
        public List<MapFieldItem> MapFieldGrouping;
        public string ViewClaimSorting { get; set; }
    }
}
