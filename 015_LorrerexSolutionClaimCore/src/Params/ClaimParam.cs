/*
 * Sets up claim queries. Field chooses the claim, summary or claim-balance column set, GroupBy
 * groups by claim, Id or TransNo, and OrderBy sorts by transaction number or date. The filters
 * live in a ClaimQuerys object from the Querys namespace rather than in a nested class. All three
 * selectors start at 0.
 */
using Lorrerex.Misc;
using Lorrerex.Solution.Claim.Core.Params.Querys;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class ClaimParam : BaseParam
    {
        #region Constructor
        public ClaimParam() { }
        /// <summary>
        /// Leaves filling the new instance from obj to CopyValue. None of the fields is set here
        /// beyond its initializer.
        /// </summary>
        public ClaimParam(object obj)
        {
            this.CopyValue(obj);
        }
        #endregion

        #region Field
        public enum Fields
        {
            Default = 0,
            Claim = 1,
            Summary = 2,
            ClaimBalance = 3,
        }
        public Fields Field = Fields.Default;
        #endregion

        #region GroupBy
        public enum GroupBys
        {
            Default = 0,
            Claim = 1,
            Id = 2,
            TransNo = 3,
        }
        public GroupBys GroupBy = GroupBys.Default;
        #endregion

        #region OrderBy
        public enum OrderBys
        {
            Default = 0,
            /// <summary>
            /// tRANS_NO (1) is a separate value from TransNoDesc (2). Its odd casing is part of the
            /// name and must be matched exactly.
            /// </summary>
            tRANS_NO = 1,
            TransNoDesc = 2,
            DateTimeDesc = 3,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public ClaimQuerys Query = new ClaimQuerys();
        #endregion
    }
}
