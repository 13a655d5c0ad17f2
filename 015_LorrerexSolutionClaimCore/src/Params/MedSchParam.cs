/*
 * Sets up medical scheme lookups, and is also nested as CodeParam.Scheme. Field offers many column
 * sets plus several aliases. OrderBy sorts by Id, claim code or scheme code. Query filters by Id,
 * transaction numbers (exact, excluded or greater), age, year, anniversary, contract month,
 * minimum max-claim amount, scheme code and claim code.
 */
using System;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MedSchParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            Range = 2,
            Yearly = 3,
            MaxTrn = 4,
            Detail = 5,
            Header = 6,
            Overview = 7,
            MaxTrnNo = 8,
            Limit = 9,
            Full = 10,
            RangeType = 11,
            /// <summary>
            /// Upper equals MaxTrnNo (8). MaxClaim, All, ClaimCode, Benefits and MedSch all equal
            /// Default (0), so choosing any of them is the same as leaving Field unset.
            /// </summary>
            Upper = MaxTrnNo, MaxClaim = Default,
            All = Default, ClaimCode = Default,
            Benefits = Default, MedSch = Default,
        }
        public Fields Field = Fields.Default;
        #endregion

        #region GroupBy
        public enum GroupBys
        {
            Default = 0,
        }
        public GroupBys GroupBy = GroupBys.Default;
        #endregion

        #region OrderBy
        public enum OrderBys
        {
            Default = 0,
            Id = 1,
            ClaimCode = 2,
            SchemeCode = 3,
            /// <summary>
            /// ID aliases Id (1).
            /// </summary>
            ID = Id,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// Exact TM_TRN_NO
            /// </summary>
            public int? TrnNo = null;
            /// <summary>
            /// Not Exact TM_TRN_NO
            /// </summary>
            public int? NotTrnNo = null;
            /// <summary>
            /// Greater TM_TRN_NO
            /// </summary>
            public int? GreaterTrnNo = null;
            /// <summary>
            /// Age, Year, Anniversary and ContractMonth are nullable ints that start null. Any one
            /// can be set without the others.
            /// </summary>
            public int? Age = null;
            public int? Year = null;
            public int? Anniversary = null;
            public int? ContractMonth = null;
            /// <summary>
            /// TM_MAX_CLAIM >= Value
            /// </summary>
            public double? GreaterEqualMaxClaim = null;
            /// <summary>
            /// SchemeCode and ClaimCode start as empty strings, not null.
            /// </summary>
            public string SchemeCode = string.Empty;
            public string ClaimCode = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
