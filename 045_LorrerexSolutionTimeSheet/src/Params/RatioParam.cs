/*
 * Carries the selection that RatioAdapter reads. Field Profile switches to distinct profiles, the
 * two named orders map to its column orders, and the Query members become the ID, WORKGROUP,
 * SHIFT, WDAY and PROFILE filters.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class RatioParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, Profile }
        public enum GroupBys { Default }
        /// <summary>
        /// GroupBy is kept, but RatioAdapter's overrides never read it.
        /// </summary>
        public enum OrderBys { Default, WorkGroup_Shift_Weekday_Category_Genre_Ceiling, ProfileCeilingAes }

        public class Querys
        {
            public int? Id;
            public string WorkGroup;
            public string Shift;
            public string WeekDay;
            public string Profile;
        }
    }
}
