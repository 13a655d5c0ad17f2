/*
 * Sets up mail header detail lookups. Field offers Basic or NameCodeDesc, and OrderBy sorts by Id.
 * Query filters by Id and LinkId, both nullable and starting null.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MailHeaderDetailParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            NameCodeDesc = 2,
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
            public int? LinkId = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
