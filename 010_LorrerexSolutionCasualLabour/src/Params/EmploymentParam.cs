/*
 * Selects fields and ordering for employment lookups, filtered by optional Id, employee number and
 * employee type.
 */
using Lorrerex.Solution.Shared.Params;
namespace Lorrerex.Solution.CasualLabour.Params
{
    public class EmploymentParam : BaseParam
    {
        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public enum Fields
        {            
            Default,            
            Basic
        }

        public enum OrderBys
        {            
            Default,            
            Id
        }

        #region QUERYS
        public class Querys
        {
            /// <summary>
            /// Declared without an initializer; as a nullable field it still starts null.
            /// </summary>
            public int? Id;
            public string EmpNo;
            public string EmpType;
        }

        #endregion
    }
}
