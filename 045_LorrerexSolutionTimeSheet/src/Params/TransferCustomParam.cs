/*
 * Each enum offers only Default, so Field, GroupBy and OrderBy can't choose anything else; Query
 * is created at once with every filter null.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class TransferCustomParam : BaseParam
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
            public string Active;
            public string Category;
            public string Code;
            public int? Id;
            public string Type;
        }
    }
}
