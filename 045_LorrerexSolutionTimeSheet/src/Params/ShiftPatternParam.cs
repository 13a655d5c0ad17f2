/*
 * Carries the choices and filters for shift pattern queries. Codes are matched exactly or through
 * LikeCode, and patterns can be filtered by work group or by IsNullId.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class ShiftPatternParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, DisctinctCode }
        public enum GroupBys { Default }
        public enum OrderBys { Default, Code, SortNo }

        public class Querys
        {
            public string Code;
            /// <summary>
            /// A plain bool that starts false, unlike the string filters, which start null.
            /// </summary>
            public bool IsNullId;
            public string LikeCode;
            public string WorkGroup;
        }
    }
}
