/*
 * Sets up GL template lookups. Field offers Default or Basic, and OrderBy offers Id, sort number
 * with header, sort number, or sequence. Query filters by Id, sort number, header, table and field
 * name.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class GlTemplateParam : BaseParam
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
            SortNo_Header = 2,
            /// <summary>
            /// ID equals Id (1), NoAsc equals SortNo (3) and Date equals Default (0). Date
            /// therefore gives the default order, not a separate date sort.
            /// </summary>
            ID = Id,
            SortNo = 3,
            Seq_Asc = 4,
            NoAsc = SortNo,
            Date = Default,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public int? SortNo = null;
            public string Header = string.Empty;
            public string Table = string.Empty;
            /// <summary>
            /// This Field is a string filter inside Querys. It is separate from the outer Field
            /// selector of type Fields.
            /// </summary>
            public string Field = string.Empty;

        }
        public Querys Query = new Querys();
        #endregion
    }
}
