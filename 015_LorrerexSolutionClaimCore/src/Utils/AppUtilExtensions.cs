using System;

namespace Lorrerex.Solution.Claim.Core.Utils
{
    /// <summary>AppUtil's age, anniversary and contract-month counts, called on the date (as the mobile claim select page does).</summary>
    public static class AppUtilExtensions
    {
        public static int ReturnAge(this DateTime dateOfBirth, DateTime today) { return AppUtil.ReturnAge(dateOfBirth, today); }

        public static int ReturnAnniversary(this DateTime date, DateTime today) { return AppUtil.ReturnAnniversary(date, today); }

        public static int ReturnContractMonth(this DateTime date, DateTime today) { return AppUtil.ReturnContractMonth(date, today); }
    }
}
