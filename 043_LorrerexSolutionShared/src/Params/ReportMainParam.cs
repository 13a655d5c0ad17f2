/*
 * Holds the options for a report lookup: Field picks Default, Basic or MaxReportId, OrderBy picks
 * the report name sort, and Querys holds the filters.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class ReportMainParam : BaseParam
    {
        #region "Constructors"

        public ReportMainParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            Basic,
            MaxReportId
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
            ReportName
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();
        
        public class Querys
        {
            public int? Id = null;
            public string ReportType = string.Empty;
            public string ReportName = string.Empty;
            /// <summary>
            /// InDistinctReportId and IsShared are nullable bools, so each has three states (null,
            /// true and false), and both start null.
            /// </summary>
            public bool? InDistinctReportId = null;
            public bool? IsShared = null; 
        }


        #endregion


    }
}
