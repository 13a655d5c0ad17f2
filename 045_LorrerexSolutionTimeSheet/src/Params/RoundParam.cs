/*
 * Carries the selection that RoundAdapter reads. Profile returns distinct profiles, the one named
 * order sorts by work group through [FROM], and the Query members filter ID, WORKGROUP, SHIFT,
 * WDAY and PROFILE.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class RoundParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, Profile }
        public enum GroupBys { Default }
        /// <summary>
        /// Only this one named order produces an ORDER BY in RoundAdapter.
        /// </summary>
        public enum OrderBys { Default, Workgroup_Shift_Weekday_Category_SortNo_TimeIn_From }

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
