/*
 * Passes the parameter to the base class as a dynamic value, so the report-query overload matching
 * its actual type is chosen at run time.
 */
using Lorrerex.Shared.Items;
using Lorrerex.Shared.Interfaces;

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public class AdvanceReportAdapter : Shared.Adapters.AdvanceReportAdapter
    {
        public AdvanceReportAdapter(DbPointer dbPointer)
            : base(dbPointer)
        {

        }

        public override void GetReportQuery<T>(IParam iparam)
        {
            dynamic dy = (T)iparam;

            GetReportQuery(dy);
        }
    }
}
