/*
 * Carries the options for an AlcProject lookup. Field chooses Default, Basic or All columns,
 * GroupBy offers only Default, and OrderBy sorts by Default or Id. Query holds one optional Id
 * filter, which starts null. Every selector starts at its Default member, value 0.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class AlcProjectParam : BaseParam
    {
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
        }
        public Querys Query = new Querys();
        #endregion
    }
}
