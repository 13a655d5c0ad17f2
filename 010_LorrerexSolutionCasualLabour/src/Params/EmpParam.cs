using Lorrerex.Solution.CasualLabour.Params.Querys;

namespace Lorrerex.Solution.CasualLabour.Params
{
    /// <summary>
    /// Employee lookup with an optional nested employment filter.
    /// </summary>
    public class EmpParam : Shared.Params.EmpParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public EmploymentParam EmploymentParam;
        public EmpQuerys Query = new EmpQuerys();

        public enum Fields
        {
            Default,
            Basic,
            /// <summary>
            /// Field set for the server date, as the name suggests.
            /// </summary>
            ServerDate,            
            Custom
        }

        public enum OrderBys
        {
            Default,
            EmpNo,
        }
    }
}
