/*
 * Adapter for the CFG_DASHBOARD_EMP table that selects all columns, filters by the optional Id and
 * EmpNo on the parameter's Query, and adds no grouping or ordering.
 */
using System.Collections.Generic;

using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared2.Params;
using Lorrerex.Solution.Shared2.Items;

namespace Lorrerex.Solution.Shared2.Adapters
{
    public class DashboardEmpAdapter : BaseAdapter
    {
        /// <summary>
        /// Settable through TableName, so one instance can be pointed at another table.
        /// </summary>
        private string _tableName = "CFG_DASHBOARD_EMP";
        public override string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public DashboardEmpAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }

        public override string GetField(IParam iparam)
        {
            DashboardEmpParam param = (DashboardEmpParam)iparam;
            string field = "*";
            return field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            DashboardEmpParam param = (DashboardEmpParam)iparam;
            // Each filter adds a keyed value to conditions and a matching fragment to queries. For
            // example, Id 5 adds conditions["ID"] = 5 and "ID={0}ID \n". Dictionary.Add throws if
            // the key is already present.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // A null or empty EmpNo adds no filter.
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }
        }

        public override string GetGroupBy(IParam iparam)
        {
            return "";
        }

        public override string GetOrderBy(IParam iparam)
        {
            return "";
        }

    }
}
