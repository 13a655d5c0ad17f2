/*
 * Builds the SQL pieces for reading employment rows from EMPLOYMT, the same table EmpAdapter joins
 * as an employee's child. Filters on ID, employee number and employment type are each added only
 * when supplied, with the type stored in the TENURE_SERV column.
 */
#region Using Directives
using System.Collections.Generic;

using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;

using Lorrerex.Solution.CasualLabour.Params;
#endregion

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public sealed class EmploymentAdapter : BaseAdapter
    {
        // sbtable
        public override string TableName { get; set; } = "EMPLOYMT";

        #region Constructors
        public EmploymentAdapter(DbPointer dbPointer) : base(dbPointer){ }
        #endregion

        #region Overrides
        // query string
        public override string GetField(IParam iparam)
        {
            var param = (EmploymentParam)iparam;
            var fields = "*";

            switch (param.Field)
            {
                case EmploymentParam.Fields.Basic:
                    // Matches the child columns and join key EmpAdapter uses for this table.
                    fields = "EMP_NO,TENURE_SERV,JOBLEVEL \n";
                    break;
            }

            return fields;
        }

        // condition
        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // No base call is made, so only the filters below apply; with none supplied, no
            // condition is added.
            var param = (EmploymentParam)iparam;

            // Specify employee
            if (param.Query.Id != null)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpNo))
            {
                conditions.Add("EMP_NO", param.Query.EmpNo);
                queries.Add("EMP_NO={0}EMP_NO \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EmpType))
            {
                // EmpType is filtered on TENURE_SERV, as in EmpAdapter's child-join condition.
                conditions.Add("TENURE_SERV", param.Query.EmpType);
                queries.Add("TENURE_SERV={0}TENURE_SERV \n");
            }
        }

        // "ORDER BY"
        public override string GetOrderBy(IParam iparam)
        {
            var param = (EmploymentParam)iparam;
            // Only Id produces an ordering; other OrderBy values return an empty string.
            var orderBy = string.Empty;

            switch (param.OrderBy)
            {
                case EmploymentParam.OrderBys.Id:
                    orderBy = "ID \n";
                    break;
            }

            return orderBy;
        }
        #endregion
    }
}
