/*
 * Turns a ClaimDetailParam into filters on the MEDICAL table, adding a condition value and a
 * matching query fragment only for each filter that is non-empty.
 */
using System.Collections.Generic;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Claim.Core.Params;

namespace Lorrerex.Solution.Claim.Data.Adapters
{
    /// <summary>
    /// The claim detail rows (MEDICAL), by employee, transaction number and claim code.
    /// </summary>
    public sealed class ClaimDetailAdapter : BaseAdapter
    {
        public ClaimDetailAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = "MEDICAL";

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var p = (ClaimDetailParam)iparam;
            // EmpNo filters EMPCODE and ClaimCode filters MEDICAL_CODE. A key already present in
            // conditions makes Add throw, and a param of another type fails the cast.
            if (!string.IsNullOrEmpty(p.Query.EmpNo)) { conditions.Add("EMPCODE", p.Query.EmpNo); queries.Add("EMPCODE={0}EMPCODE \n"); }
            if (!string.IsNullOrEmpty(p.Query.TransNo)) { conditions.Add("TRANS_NO", p.Query.TransNo); queries.Add("TRANS_NO={0}TRANS_NO \n"); }
            if (!string.IsNullOrEmpty(p.Query.ClaimCode)) { conditions.Add("MEDICAL_CODE", p.Query.ClaimCode); queries.Add("MEDICAL_CODE={0}MEDICAL_CODE \n"); }
        }
    }
}
