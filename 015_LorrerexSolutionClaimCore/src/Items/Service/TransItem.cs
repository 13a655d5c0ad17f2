/*
 * Bundles one claim transaction: its number, level, approval text and total, the claim code and
 * employee entities, per-record data, mail log entries and entitlement tables.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Claim.Core.Items.Service
{
    public class TransItem
    {
        public String TransNo { get; set; }
        public String Level { get; set; }
        /// <summary>
        /// Approved is a string here, not a Boolean.
        /// </summary>
        public String Approved { get; set; }
        public Double TotalAmount { get; set; }
        public Entities.CodeEntity ClaimCode { get; set; }
        public EmployeeEntity Employee { get; set; }
        public List<RecordItem> Records { get; set; }
        public List<MailLogEntity> Mails { get; set; }
        public DataTable Entitlement { get; set; }
        public DataTable SubClaimEntitlement { get; set; }
    }
}
