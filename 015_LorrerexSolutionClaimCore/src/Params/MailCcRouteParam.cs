/*
 * Sets up mail CC route lookups. Field offers Basic, and OrderBy sorts by Id. Query filters by Id,
 * LinkId, claim code and event.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MailCcRouteParam : BaseParam
    {
        #region Constructor
        public MailCcRouteParam() { }
        #endregion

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
            public int? LinkId = null;
            public string ClaimCode = string.Empty;
            /// <summary>
            /// Event is a string here, while MailCcParam and MailRouteParam declare Event as int?.
            /// </summary>
            public string Event = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
