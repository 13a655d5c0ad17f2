/*
 * Sets up mail template detail lookups. Field offers Basic or NameCodeDesc, and OrderBy offers Id,
 * Order and two sort-number choices. Query filters by Id, LinkId, or a list of field names.
 */
using System.Collections.Generic;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MailTemplateDetailParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            NameCodeDesc = 2,
            /// <summary>
            /// All equals Default (0), so it adds no wider column set.
            /// </summary>
            All = Default,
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
            Order = 2,
            SortNo = 3,
            sortno_asc = 4,
            /// <summary>
            /// SortNoASC equals SortNo (3), while sortno_asc is a separate value (4). Date equals
            /// Default (0).
            /// </summary>
            SortNoASC = SortNo,
            Date = Default,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public int? LinkId = null;
            public List<string> InField = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
