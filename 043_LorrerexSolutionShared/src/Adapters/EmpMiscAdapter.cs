/*
 * Builds the pieces of a query on the EMPMISC table from an EmpMiscParam: the column list, WHERE
 * fragments with their parameter values, and the ORDER BY text. Each override casts the IParam to
 * EmpMiscParam, so passing any other param type throws InvalidCastException.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class EmpMiscAdapter: BaseAdapter
    {
        /// <summary>
        /// Backing field that lets TableName be pointed at another table through the setter; it
        /// starts as EMPMISC.
        /// </summary>
        private string _tableName = "EMPMISC";
        public EmpMiscAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName { get { return _tableName; } set { _tableName = value; } }

        public override string GetField(IParam iparam)
        {
            var param = (EmpMiscParam)iparam;
            string _field = "*";
            switch (param.Field)
            {
                // Custom passes the caller's column text through as is; every other field choice
                // selects all columns.
                case EmpMiscParam.Fields.Custom:
                    _field = param.Column.CustomField;
                    break;
            }
            return _field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (EmpMiscParam)iparam;
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }

            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                // The employee numbers are inlined as quoted literals rather than bound as
                // parameters, with each single quote doubled. For example ["A1","O'B"] becomes
                // 'A1','O''B', and a null entry becomes ''.
                string _emp = string.Format("'{0}'", string.Join(",", param.Query.InEmpNo.Select(v => (v ?? "").Replace("'", "''"))).Replace(",", "','"));
                queries.Add("EMP_NO  in (" + _emp + ") \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (EmpMiscParam)iparam;
            string _orderBy = "EMP_NO";
            switch (param.OrderBy)
            {
                case EmpMiscParam.OrderBys.EmpNo:
                    _orderBy = "EMP_NO";
                    break;
                case EmpMiscParam.OrderBys.Custom:
                    _orderBy = param.Column.CustomOrderBy;
                    break;
            }
            return _orderBy;
        }
    }
}
