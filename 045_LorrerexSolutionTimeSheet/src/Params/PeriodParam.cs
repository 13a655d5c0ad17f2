/*
 * Carries the ordering choices and filters for pay period queries. Year and period can be given
 * exactly or as string bounds, and Category is an extra filter.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class PeriodParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default }
        public enum GroupBys { Default }
        /// <summary>
        /// Eight orders are available, from Default through KeyDesc.
        /// </summary>
        public enum OrderBys { Default, Year_Period, PeriodDesc, Year, Period_Asc, StartDateAsc, PeriodFrom, KeyDesc }

        public class Querys
        {
            public string Year;
            public string Period;
            public string GreaterEqualYear;
            public string LesserEqualYear;
            public string Category;
            public string GreaterEqualPeriod;
            public string LesserEqualPeriod;
        }
    }
}
