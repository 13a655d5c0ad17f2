using Lorrerex.Shared;
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Solution.Shared2.Params;

using System.Runtime.CompilerServices;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared2.Adapters
{
    /// <summary>
    /// Keeps the Shared2 namespace for the report log adapter; all behaviour, including the table,
    /// comes from the base class in Lorrerex.Solution.Shared.
    /// </summary>
    public class ReportLogAdapter : Lorrerex.Solution.Shared.Adapters.ReportLogAdapter
    {
        public ReportLogAdapter(DbPointer dbPointer) : base(dbPointer)
        {

        }
    }
}
