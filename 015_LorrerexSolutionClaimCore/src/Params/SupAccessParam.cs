/*
 * Sets up supervisor access lookups. Field offers Basic, Editable, DistinctClaimCode, StatusType,
 * GroupClaimCode and ClaimCode. OrderBy offers Id, claim code with level, or AutoId. Query filters
 * by Id, level, claim code and ExistClaimCode.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class SupAccessParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            Editable = 2,
            DistinctClaimCode = 3,
            StatusType = 4,
            GroupClaimCode = 5,
            ClaimCode = 6,
            /// <summary>
            /// Setup equals StatusType (4), so both names select the same columns.
            /// </summary>
            Setup = StatusType, // GetSupervisorEditSetupType reads its STATUSTYPE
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
            ClaimCode_Level = 2,
            AutoId = 3,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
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
