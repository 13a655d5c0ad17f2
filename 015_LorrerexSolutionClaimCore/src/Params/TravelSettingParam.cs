/*
 * Sets up travel setting lookups. Field offers Basic. OrderBy sorts by Id or sort number, plus
 * aliases. Query filters by Id, claim code or a list of claim codes, sub claim, and the nullable
 * IsPreDefined flag.
 */
using System.Collections.Generic;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class TravelSettingParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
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
            SortNo = 2,
            /// <summary>
            /// ID equals Id (1). Index, Category and SORTINCREMENT all equal SortNo (2), and
            /// UpdateDate equals Default (0).
            /// </summary>
            ID = Id,
            Index = SortNo,
            Category = SortNo,
            SORTINCREMENT = SortNo,
            UpdateDate = Default,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public string ClaimCode = string.Empty;
            public List<string> InClaimCode = null;
            public string SubClaim = string.Empty;
            /// <summary>
            /// IsPreDefined is bool?, so null is a third state besides true and false.
            /// </summary>
            public bool? IsPreDefined = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
