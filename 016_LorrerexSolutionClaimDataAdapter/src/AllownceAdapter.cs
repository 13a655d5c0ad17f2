/*
 * Turns an AllownceParam into filter pieces for the allowance table. For each filter that is set,
 * GetQuery appends one condition value and one matching query fragment, and it skips unset
 * filters.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Entities;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    /// <summary>
    /// The allowance rows (the table AllownceEntity names), by id, allowance code and year.
    /// </summary>
    public sealed class AllownceAdapter : BaseAdapter
    {
        public AllownceAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = new AllownceEntity().Table;

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var p = (AllownceParam)iparam;
            // Each key added to conditions reappears after {0} in its fragment, so the pairs must
            // match. Dictionary.Add throws if conditions already holds the key, and a param of
            // another type fails the cast.
            if (p.Query.Id.HasValue) { conditions.Add("ID", p.Query.Id); queries.Add("ID={0}ID \n"); }
            if (!string.IsNullOrEmpty(p.Query.AllowCode)) { conditions.Add("ALLOW_CODE", p.Query.AllowCode); queries.Add("ALLOW_CODE={0}ALLOW_CODE \n"); }
            // YEAR is bracketed only in the SQL text; its condition key stays YEAR.
            if (!string.IsNullOrEmpty(p.Query.Year)) { conditions.Add("YEAR", p.Query.Year); queries.Add("[YEAR]={0}YEAR \n"); }
        }
    }
}
