namespace Lorrerex.Solution.Shared.Reports
{
    public partial class BaseChartManager : BaseReportManager
    {
    }
}
