/*
 * Sets up medical table lookups. Field offers Basic, Range, Overview and Detail. OrderBy sorts by
 * Id or transaction number. Query filters by Id and a minimum max-claim amount.
 */
using System;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MedTblParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            Range = 2,
            Overview = 3,
            Detail = 4,
            /// <summary>
            /// Benefits and MedTbl both equal Default (0). They select the same columns as an unset
            /// Field.
            /// </summary>
            Benefits = Default, MedTbl = Default,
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
            TrnNo = 2,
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
            /// TM_MAX_CLAIM >= Value
            /// </summary>
            public double? GreaterEqualMaxClaim = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
