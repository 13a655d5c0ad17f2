/*
 * Sets up GST lookups. Its Field, GroupBy and OrderBy enums have only Default members, so every
 * selector stays at 0. Query holds one optional Id filter that starts null.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class GstParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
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
