/*
 * Holds the options for a report detail query, filtered by an optional ReportId and sorted either
 * by ReportId or in the default order.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class ReportDetailParam : BaseParam
    {
     
       #region "Constructors"

        public ReportDetailParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            /// <summary>
            /// This member is set to 2 explicitly, so the value 1 has no name in this enum.
            /// </summary>
            DistinctReportId = 2
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
     
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            ReportId

        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public int? ReportId = null;
         
        }
        #endregion

    }
}
