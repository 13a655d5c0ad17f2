/*
 * Describes EMPLOYEE reads by handing both the selected field list and the filter building to
 * EmpQuery, so this adapter selects and filters exactly as EmpQuery decides.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// The employees (EMPLOYEE), read with the same filters as EmpAdapter.
    /// </summary>
    public partial class EmpAdapter3
    {
        public EmpAdapter3(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = "EMPLOYEE";

        public override string GetField(IParam iparam)
        {
            // The cast throws InvalidCastException when iparam is not an EmpParam; only the whole
            // param reaches GetField, but GetQuery passes on just its Query part.
            return EmpQuery.GetField((EmpParam)iparam);
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            EmpQuery.GetQuery(((EmpParam)iparam).Query, queries, conditions);
        }
    }
}
