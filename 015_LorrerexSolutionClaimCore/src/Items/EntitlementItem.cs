/*
 * Collects one entitlement result for an employee or dependant under a claim code. It holds the
 * period, scheme and dependancy settings that applied, the per sub-claim results, the supporting
 * transactions and the money figures.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Shared.Entities;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class EntitlementItem
    {
        /// <summary>
        /// Fully qualified so that it names the Claim.Core EmployeeEntity, whatever the
        /// Shared.Entities namespace also holds.
        /// </summary>
        public Lorrerex.Solution.Claim.Core.Entities.EmployeeEntity Employee { get; set; }
        public FamilyEntity Dependant { get; set; }
        public ClaimCodeItem ClaimCode { get; set; }
        public List<SubEntitlementItem> SubClaims { get; set; }
        public DataTable Trans { get; set; }
        public string BenefitScheme { get; set; }
        public string RangeType { get; set; }
        public string DependantType { get; set; }
        public string Dependancy { get; set; }
        public string DependancyType { get; set; }
        public string DependancyQuery { get; set; }
        public int BlockYearNo { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Entitlement { get; set; }
        /// <summary>
        /// These figures are non-nullable doubles, so unset ones read as 0 rather than null.
        /// </summary>
        public double MaxClaim { get; set; }
        public double Pending { get; set; }
        public double Taken { get; set; }
        public double MonthlyTaken { get; set; }
        public double Balance { get; set; }
        public double BringForward { get; set; }
        public double Bonus { get; set; }
    }
}
