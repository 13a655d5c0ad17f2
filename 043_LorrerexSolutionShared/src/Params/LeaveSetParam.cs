/*
 * Holds the options for a period-based query: the enums pick the columns, grouping and sort, and
 * Queries, named differently from the other classes' Querys, holds one Period text filter that
 * starts empty.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class LeaveSetParam : BaseParam
    {
        #region "Constructors"

        public LeaveSetParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            Basic,
            Period
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
            Default,
            Period
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            Period,
            /// <summary>
            /// pERIOD is its own member with value 2, distinct from Period (1).
            /// </summary>
            pERIOD
        }
        #endregion


        #region "Query"
        public Queries Query = new Queries();

        public class Queries
        {
            public string Period = string.Empty;
        }
        #endregion


    }
}
