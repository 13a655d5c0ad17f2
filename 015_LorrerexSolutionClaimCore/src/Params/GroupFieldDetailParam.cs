/*
 * Sets up lookups of group field detail rows. Field offers Basic or Detail, OrderBy sorts by Id,
 * by LinkId and Column, or by LinkId, and Query filters by Id or a list of field names.
 */
using System.Collections.Generic;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class GroupFieldDetailParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            Detail = 2,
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
            LinkId_Column = 2,
            /// <summary>
            /// ID aliases Id (1) and Date aliases Default (0). LinkId (3) is a separate sort from
            /// LinkId_Column (2).
            /// </summary>
            ID = Id,
            LinkId = 3,
            Date = Default,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// InField starts null, not as an empty list.
            /// </summary>
            public List<string> InField = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
