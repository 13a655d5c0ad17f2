/*
 * Chart controls add nothing to the report control base class.
 */
using Lorrerex.Misc.Attributes;
using Lorrerex.Solution.Shared.Reports;

namespace Lorrerex.Solution.Shared.Chart
{
    public class ChartControl : BaseReportControl
    {
    }
}
