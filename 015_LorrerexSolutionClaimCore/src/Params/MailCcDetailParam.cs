/*
 * Sets up mail CC detail lookups. Field offers Basic or IdLinkIdEmpNo, and OrderBy sorts by Id.
 * Query filters by Id, LinkId and employee number; the nullable ints start null and EmpNo starts
 * empty.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MailCcDetailParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            IdLinkIdEmpNo = 2,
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
            public string EmpNo = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
