namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Result of a module's eSolutionProcess.ProcessIndexSearch.
    /// </summary>
    public class IndexSearchItem
    {
    }
}
