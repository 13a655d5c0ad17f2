/*
 * Holds the face query choices for FaceAdapter, which reads only the Querys filters; the defaults
 * of null Id, null EmpNo and false Active leave every filter off.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class FaceParam : BaseParam
    {
        public enum Fields
        {
            Default
        }
        public enum OrderBys
        {
            Default
        }

        public Fields Field = Fields.Default;
        public GroupBys GroupBy;
        public OrderBys OrderBy = OrderBys.Default;

        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id = null;
            public string EmpNo;
            public bool Active = false;
        }
    }
}
