/*
 * Selects fields, ordering and grouping for cost-centre lookups, with optional Id, Category and
 * Code filters in Querys.
 */
using Lorrerex.Solution.Shared.Params;
namespace Lorrerex.Solution.CasualLabour.Params
{
    public class CostCentreParam : BaseParam
    {
        public CostCentreParam.Fields Field;
        public CostCentreParam.OrderBys OrderBy;
        public CostCentreParam.GroupBys GroupBy;
        public Querys Query = new Querys();

        public enum OrderBys
        {
            Default ,
            Code ,
            Desc
        }

        #region QUERYS
        public class Querys
        {
            /// <summary>
            /// Nullable, so null means no Id filter is set.
            /// </summary>
            public int? Id = null;
            public string Category;
            public string Code;
        }

        #endregion
    }
}
