/*
 * Sets up PGrpTrx lookups. Field offers Default or Basic, and OrderBy sorts by Id. Query filters
 * by Id, which starts null, and PayGroup, which starts empty.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class PGrpTrxParam : BaseParam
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
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public string PayGroup = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
