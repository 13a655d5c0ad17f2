/*
 * Query filters by a nullable Id and a Year string. Field may be Default or Basic, and OrderBy
 * chooses among Default, Id, No and Date.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class PublishParam : BaseParam
    {
        public enum Fields { Default, Basic }
        public enum OrderBys { Default, Id, No, Date }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string Year;
        }
    }
}
