/*
 * Sets up mail route lookups. Query filters by Id, event, level, claim code and ExistClaimCode.
 * OrderBy can sort by Id or by either of two level values.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MailRouteParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            NameCodeDesc = 2,
            /// <summary>
            /// Min, All and CoMailRoute all equal Default (0). None of them selects more than the
            /// default column set.
            /// </summary>
            Min = Default,
            All = Default,
            CoMailRoute = Default,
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
            /// <summary>
            /// Level (2) and level_asc (3) are separate values, not aliases.
            /// </summary>
            Level = 2,
            level_asc = 3,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public int? Event = null;
            public int? Level = null;
            /// <summary>
            /// ClaimCode and ExistClaimCode start null rather than empty.
            /// </summary>
            public string ClaimCode = null;
            public string ExistClaimCode = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
