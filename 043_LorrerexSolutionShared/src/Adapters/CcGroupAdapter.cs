/*
 * CcGroupAdapter builds lookups over the CFG_CC table, which holds CC entries keyed by fields such
 * as module, employee number, role, code and CC. GetQuery turns each filled field of the
 * parameter's Query into a queries fragment whose placeholder name matches a key added to
 * conditions. JoinTableByEmp appends a left join to EMPLOYEE (alias E) onto the table name.
 * JoinQueryByEmp then adds a termination-date filter on E, so it depends on that join already
 * being in the table text.
 */
using System.Collections.Generic;
using Lorrerex.Misc;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    public class CcGroupAdapter : BaseAdapter
    {
        /// <summary>
        /// Backing field for TableName, kept writable so JoinTableByEmp can append join text to it;
        /// the change stays on this instance.
        /// </summary>
        private string _tableName = "CFG_CC";

        public CcGroupAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {
        }

        public override string TableName
        {
            get => _tableName;
            set => _tableName = value;
        }

        public override string GetField(IParam iparam)
        {
            return "*";
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (CcGroupParam)iparam;

            if (param.Query.Id.HasValue)
            {
                // Dictionary.Add throws if the key is already present, so the conditions passed in
                // must not already hold these names.
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Module))
            {
                conditions.Add("MODULE", param.Query.Module);
                queries.Add("MODULE={0}MODULE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Apply))
            {
                conditions.Add("APPLY", param.Query.Apply);
                queries.Add("APPLY={0}APPLY \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Approve))
            {
                conditions.Add("APPROVE", param.Query.Approve);
                queries.Add("APPROVE={0}APPROVE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Role))
            {
                // "_Blank" matches rows with an empty or null ROLE and adds no condition value.
                // For example, Role "_Blank" adds only the OR fragment, while Role "ADMIN" adds
                // ROLE={0}ROLE with the value "ADMIN".
                if (param.Query.Role == "_Blank")
                    queries.Add("(ROLE = '' or ROLE is null) \n");
                else
                {
                    conditions.Add("ROLE", param.Query.Role);
                    queries.Add("ROLE={0}ROLE \n");
                }
            }

            if (!string.IsNullOrEmpty(param.Query.Code))
            {
                conditions.Add("CODE", param.Query.Code);
                queries.Add("CODE={0}CODE \n");
            }

            if (!string.IsNullOrEmpty(param.Query.Cc))
            {
                conditions.Add("CC", param.Query.Cc);
                queries.Add("CC={0}CC \n");
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (CcGroupParam)iparam;

            var orderBy = "";
            // Only Company_CcTo produces a sort, on COMPANY then CC; any other option returns the
            // empty string.
            switch (param.OrderBy)
            {
                case CcGroupParam.OrderBys.Company_CcTo:
                    orderBy += "[COMPANY], [CC]";
                    break;
            }
            return orderBy;
        }

        public override void JoinTableByEmp(IParam iparam)
        {
            var param = (CcGroupParam)iparam;
            // Joins on the given JoinField when one is set, otherwise on the inherited EmpNoField.
            // Each call appends another join to TableName.
            if (!string.IsNullOrEmpty(param.Column.JoinField))
            {
                TableName += $"left join EMPLOYEE E ON T.{param.Column.JoinField} = E.EMP_NO";
            }
            else
            {
                TableName += $"left join EMPLOYEE E ON T.{EmpNoField} = E.EMP_NO";
            }
        }

        public override void JoinQueryByEmp(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (CcGroupParam)iparam;

            // The filter is added only when TerminationDate passes IsDateTime. It keeps employees
            // with no termination date or one on or after the given date.
            if (param.Emp.TerminationDate.IsDateTime())
            {
                conditions.Add("TERMINATION_DATE", param.Emp.TerminationDate);
                queries.Add("(E.TERMINATION_DATE IS NULL OR E.TERMINATION_DATE >= {0}TERMINATION_DATE) \n");
            }
        }
    }
}
