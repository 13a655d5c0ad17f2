/*
 * Sets up RTable lookups. Field offers Basic or All, and OrderBy offers Id or Field. Query filters
 * by Id or a list of databases.
 */
using System.Collections.Generic;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class RTableParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            All = 2,
            /// <summary>
            /// Database1 and TableName both equal Default (0).
            /// </summary>
            Database1 = Default,
            TableName = Default,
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
            Field = 2,
            /// <summary>
            /// AnyAsc and DescendingByTableName both equal Default (0), so DescendingByTableName
            /// gives the default order rather than a separate sort.
            /// </summary>
            AnyAsc = Default,
            DescendingByTableName = Default,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// InDatabase starts null rather than as an empty list.
            /// </summary>
            public List<string> InDatabase = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
