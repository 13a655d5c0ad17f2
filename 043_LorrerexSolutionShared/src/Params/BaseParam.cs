using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Managers.Approval;

namespace Lorrerex.Solution.Shared.Params
{
    /// <summary>
    /// What every query param shares: paging, the employee / code / child / route joins and the
    /// custom SQL pieces the adapters read.
    /// </summary>
    public class BaseParam : IParam
    {
        /// <summary>
        /// Default (also named None) is the plain join; the others put their name before "join".
        /// </summary>
        public enum JoinTypes { Default, None = Default, Inner, Left, Right, Outer, FullJoin, EMP }

        /// <summary>
        /// The choices of a param that declares no grouping or ordering of its own.
        /// </summary>
        public enum GroupBys { Default }
        public enum OrderBys { Default }

        public JoinTypes JoinType;
        public Filters Filter = new Filters();
        public Based Base = new Based();
        public Columns Column = new Columns();
        public EmpItem Emp;
        public CodeItem Code;
        public ChildItem Child;
        public ChildItem Child2;
        public RouteItem Route;
        public EmploymentItem Employment;

        /// <summary>
        /// Paging: Top rows from StartAt (DbConnToken.GetSqlFetchRow).
        /// </summary>
        public class Filters
        {
            public int? Top;
            public int? StartAt;
        }

        /// <summary>
        /// Approval-flow and sub-query filters.
        /// </summary>
        public class Based
        {
            public string Module;
            public string EmpNo;
            public string FlowType;
            public string Code;
            public string StandIn;
            public string GlobalFlow;
            public string DefaultFlow;
            public string SubQuery;
        }

        /// <summary>
        /// Custom SQL pieces for the Custom field / group / order choices.
        /// </summary>
        public class Columns
        {
            public string CustomField = string.Empty;
            public string CustomQuery = string.Empty;
            public string CustomGroupBy = string.Empty;
            public string CustomOrderBy = string.Empty;
            public string JoinField = string.Empty;
        }
    }
}
