/*
 * Sets up GL account lookups. Field chooses Basic or All columns and OrderBy sorts by Id. Query
 * filters by Id, account code, company and category; the strings start empty and Id starts null.
 * GroupBy has only Default, and all selectors start at 0.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class GlParam : BaseParam
    {
        #region Constructor
        public GlParam() { }
        #endregion

        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            All = 2,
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
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// AccountCode, Company and Category start as empty strings, not null.
            /// </summary>
            public string AccountCode = string.Empty;
            public string Company = string.Empty;
            public string Category = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
