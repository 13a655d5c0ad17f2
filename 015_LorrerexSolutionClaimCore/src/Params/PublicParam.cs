/*
 * Sets up public lookups. Field offers Default or Basic, and OrderBy sorts by Id. Query filters by
 * Id and by one nullable Date, both starting null.
 */
using System;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class PublicParam : BaseParam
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
            public DateTime? Date = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
