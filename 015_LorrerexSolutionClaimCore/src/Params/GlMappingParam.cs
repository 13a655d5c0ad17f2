/*
 * Sets up GL mapping lookups. Query filters by Id, claim code, sub claim and company, with the
 * strings starting empty and Id starting null. Field and OrderBy each contain aliases.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class GlMappingParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            All = 2,
            RecordCode_Asc = 3,
            /// <summary>
            /// BasedOnSort equals All (2) and CoGlMapping equals Default (0). RecordCode_Asc is a
            /// Fields member (3), not an OrderBys one.
            /// </summary>
            BasedOnSort = All,
            CoGlMapping = Default,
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
            ClaimCode_SubClaim_AccountCode = 2,
            ClaimCode_SubClaim_Group_AccountCode = 3,

            /// <summary>
            /// ID aliases Id (1), BasedOnSort aliases Default (0) and SeqNo aliases Seq_Asc (5).
            /// OrderBys.BasedOnSort is 0 while Fields.BasedOnSort is 2, so the same name means
            /// different things in the two enums.
            /// </summary>
            ID = Id,
            ClaimCode = 4,
            Seq_Asc = 5,
            BasedOnSort = Default,
            SeqNo = Seq_Asc,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public string ClaimCode = string.Empty;
            public string SubClaim = string.Empty;
            public string Company = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
