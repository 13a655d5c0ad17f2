/*
 * Extends the shared employee parameters with casual-labour fields, ordering, a nested employment
 * filter and an EmpQuerys object shared with the base.
 */
using Lorrerex.Solution.CasualLabour.Params.Querys;

namespace Lorrerex.Solution.CasualLabour.Params
{
    public class EmpParam : Shared.Params.EmpParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        /// <summary>
        /// Starts null, unlike Query, so callers must create it before setting its filters.
        /// </summary>
        public EmploymentParam EmploymentParam;
        public EmpQuerys Query = new EmpQuerys();

        /// <summary>The shared employee filters (base Query) read the same conditions as this Query.</summary>
        public EmpParam() { base.Query = Query; }

        public enum Fields
        {
            Default,
            Basic,
            ServerDate,            
            Custom,
            EmpAll_
        }

        public enum OrderBys
        {
            Default,
            EmpNo,
            EmpNoAsc,
        }
    }
}
