/*
 * Gathers the inputs for an entitlement lookup: employee, claim code, scheme, switches for which
 * options and columns apply, and the dates from which one reference Date is chosen.
 */
using System;
using System.Data;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Items
{
    public class EntitlementQueryItem
    {
        public int? EntitlementYear { get; set; }
        public int? FinancialYearStartMonth { get; set; }
        public string EmpNo { get; set; }
        public string ClaimCode { get; set; }
        public string CompanyName { get; set; }
        public string BenefitScheme { get; set; }
        public string ProrateMethod { get; set; }
        public string IgnorePrefixCode { get; set; }
        public string BlockYearDateType { get; set; }
        public bool IsEnableYearlyEntitlement { get; set; }
        public bool IsEnableYearlyEntitlementProrate { get; set; }
        public bool IsEnableRangeEntitlement { get; set; }
        public bool IsEnableAdjustEntitlement { get; set; }
        public bool IsEnableBlockYearByYear { get; set; }
        public bool IsAppendEmpCol { get; set; }
        public bool ShowBonus { get; set; }
        public bool ShowBringForward { get; set; }
        public bool ShowCurrentMonthTaken { get; set; }
        public bool ShowSubClaim { get; set; }
        public bool ShowTaken { get; set; }
        public bool ShowTrans { get; set; }
        public DateTime? LoginDate { get; set; }
        public DateTime? ReceiptDate { get; set; }
        /// <summary>
        /// Picks the reference date in priority order. With yearly entitlement on and
        /// EntitlementYear above zero, it is 1 January of that year. Otherwise it is ReceiptDate's
        /// date part, when that is set and not DateTime.MinValue. Otherwise it is LoginDate's date
        /// part. A null EntitlementYear fails the above-zero test and falls through. Example: with
        /// yearly entitlement off and ReceiptDate set to an afternoon time, the result is that day
        /// at midnight.
        /// </summary>
        public DateTime Date
        {
            get
            {
                if (IsEnableYearlyEntitlement && EntitlementYear > 0)
                {
                    return new DateTime(EntitlementYear.ToInt(), 1, 1);
                }
                else if (ReceiptDate != null && ReceiptDate.ToDateTime() != DateTime.MinValue)
                {
                    return ReceiptDate.ToDateTime().Date;
                }
                else
                {
                    return LoginDate.ToDateTime().Date;
                }
            }
        }
        public DataTable Trans { get; set; }
    }
}
