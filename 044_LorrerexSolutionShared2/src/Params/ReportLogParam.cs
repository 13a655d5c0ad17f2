namespace Lorrerex.Solution.Shared2.Params
{
    /// <summary>
    /// The Shared report log param under the Shared2 namespace, like ReportLogAdapter and ReportLogHandler.
    /// </summary>
    public class ReportLogParam : Lorrerex.Solution.Shared.Params.ReportLogParam { }
}
