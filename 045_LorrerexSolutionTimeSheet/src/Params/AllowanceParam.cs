/*
 * Carries the choices for an allowance query: the column, grouping and ordering choices as enums,
 * each starting at Default, and the filters in Query, which starts as an empty object rather than
 * null.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class AllowanceParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, Code, DistinctProfile, Profile }
        public enum GroupBys { Default, Code }
        public enum OrderBys { Default, Code, WorkGroup_Shift_Weekday_Code_SortNo_Ceiling_Time1_Time2, Profile }

        public class Querys
        {
            public int? Id;
            /// <summary>
            /// A list of codes to match, alongside the single-value filters below.
            /// </summary>
            public List<string> InCode;
            public string Profile;
            public string Shift;
            public string WeekDay;
            public string WorkGroup;
        }
    }
}
