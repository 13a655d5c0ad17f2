/*
 * Carries the filters for factor queries, by Id or Code. Only Default exists for the column,
 * grouping and ordering choices.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class FactorParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default }
        public enum GroupBys { Default }
        public enum OrderBys { Default }

        public class Querys
        {
            /// <summary>
            /// Id is nullable, so leaving it null sets no id.
            /// </summary>
            public int? Id;
            public string Code;
        }
    }
}
