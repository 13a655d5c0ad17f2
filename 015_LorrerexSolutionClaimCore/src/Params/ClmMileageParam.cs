/*
 * Chooses the columns, sort order and employee filter for mileage rows. Fields.ALL is an alias of
 * All (3), so both names give the same value, and a switch on Field cannot tell them apart.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class ClmMileageParam : BaseParam
    {
        #region Constructor
        public ClmMileageParam() { }
        #endregion

        #region Field
        public enum Fields
        {
            Default = 0,
            General = 1,
            Content = 2,
            All = 3,
            ALL = All,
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
            /// <summary>
            /// LinkId_dATE_tIME (1) and dATE_tIME (2) are separate sort choices, and their mixed
            /// casing is part of the names.
            /// </summary>
            LinkId_dATE_tIME = 1,
            dATE_tIME = 2,
            Id = 3,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            /// <summary>
            /// EmpNo starts as an empty string, not null.
            /// </summary>
            public string EmpNo = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
