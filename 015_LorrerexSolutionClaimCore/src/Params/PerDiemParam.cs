/*
 * Sets up per diem lookups. Field offers Basic, All and Search, and OrderBy offers Id,
 * date-day-time or Detail. Query filters by Id, event, country code and day.
 */
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class PerDiemParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            All = 2,
            Search = 3,
            /// <summary>
            /// PerDiem equals All (2), so both names select the same columns.
            /// </summary>
            PerDiem = All,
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
            Date_Day_Time = 2,
            Detail = 3,
            /// <summary>
            /// ID aliases Id (1).
            /// </summary>
            ID = Id,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// Event is a nullable int that starts null. CountryCode and Day below start as empty
            /// strings.
            /// </summary>
            public int? Event = null;
            /// <summary>
            /// Default Query : =
            /// </summary>
            public string CountryCode = string.Empty;
            /// <summary>
            /// Default Query : =
            /// </summary>
            public string Day = string.Empty;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
