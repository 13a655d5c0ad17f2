/*
 * Sets up group field lookups. Field offers Basic, Detail, Suggestion, Base, CLAIMCODE_SUBCODE,
 * IncludeAll and FieldName. OrderBy offers several claim and sequence sorts. Query filters by Id,
 * claim code and sub claim, with the strings starting empty.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class GroupFieldParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            Detail = 2,
            Suggestion = 3,
            Base = 4,
            CLAIMCODE_SUBCODE = 5,
            IncludeAll = 6,
            FieldName = 7,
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
            ClaimCode_SubClaim = 2,
            /// <summary>
            /// ID aliases Id (1), and Date further down aliases Default (0).
            /// </summary>
            ID = Id,
            Claim = 3,
            SubClaim = 4,
            Sequence = 5,
            Desc = 6,
            /// <summary>
            /// This OrderBy is an enum member with value 7. It is distinct from the OrderBy field
            /// declared below the enum.
            /// </summary>
            OrderBy = 7,
            Date = Default,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public string ClaimCode = string.Empty;
            public string SubClaim = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
