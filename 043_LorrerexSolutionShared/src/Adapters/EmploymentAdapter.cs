/*
 * Builds query parts for the EMPLOYMT table from an EmploymentParam: the column list, WHERE
 * fragments with their parameter values, and the ORDER BY text. The table name can be changed
 * through the TableName setter.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.Data.Helpers;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class EmploymentAdapter : BaseAdapter
    {
        private string _tableName = "EMPLOYMT";

        public EmploymentAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName { get { return _tableName; } set { _tableName = value; } }

        public override string GetField(IParam iparam)
        {
            var param = (EmploymentParam) iparam;
            string _field;
            switch (param.Field)
            {
                case EmploymentParam.Fields.Basic:
                    _field = "ID,EMP_NO,JOBLEVEL,SHIFT_WORKER,STATE,TENURE_SERV,REEMPLOY_DATE,EXPIRY_DATE \n";
                    break;
                case EmploymentParam.Fields.Custom:
                    // Custom uses the caller's column text as is.
                    _field = param.Column.CustomField;
                    break;
                case EmploymentParam.Fields.State:
                    _field = "EMP_NO,STATE \n";
                    break;
                case EmploymentParam.Fields.All:
                    _field = "*";
                    break;
                // Any field choice without its own case gets the Basic list; only All returns
                // every column.
                default:
                    _field = "ID,EMP_NO,JOBLEVEL,SHIFT_WORKER,STATE,TENURE_SERV,REEMPLOY_DATE,EXPIRY_DATE \n";
                    break;
            }
            return _field;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (EmploymentParam)iparam;
            // Each fragment names its parameter after {0} and adds a matching key. Each query
            // needs its own dictionary, because a repeated key throws ArgumentException.
            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }

            if (param.Query.InEmpNo != null && param.Query.InEmpNo.Count > 0)
            {
                // The numbers are inlined as quoted literals with single quotes doubled, so
                // ["E1","E2"] gives EMP_NO in ('E1','E2').
                string _emp = string.Format("'{0}'", string.Join(",", param.Query.InEmpNo.Select(v => (v ?? "").Replace("'", "''"))).Replace(",", "','"));
                queries.Add("EMP_NO  in (" + _emp + ") \n");
            }

            if (!string.IsNullOrEmpty(param.Query.ServiceGrade))
            {
                conditions.Add("SERVICE_GRADE", param.Query.ServiceGrade);
                queries.Add("SERVICE_GRADE={0}SERVICE_GRADE \n");
            }
        }


        public override string GetOrderBy(IParam iparam)
        {
            var param = (EmploymentParam)iparam;
            // EMP_NO is the default order for any choice that has no case of its own.
            string _orderBy = "EMP_NO";
            switch (param.OrderBy)
            {
                case EmploymentParam.OrderBys.EmpNo:
                    _orderBy = "EMP_NO";
                    break;
                // Groups each employee's rows together, with the latest EFFECTIVE_DATE first.
                case EmploymentParam.OrderBys.EmpNo_eFFECTIVEdATE:
                    _orderBy = "EMP_NO, EFFECTIVE_DATE desc";
                    break;
                // Custom uses the caller's ORDER BY text as is.
                case EmploymentParam.OrderBys.Custom:
                    _orderBy = param.Column.CustomOrderBy;
                    break;
            }
            return _orderBy;
        }
    }
}
