namespace Lorrerex.Solution.Web.Controls
{
    /// <summary>
    /// The application's data filter (BaseDataFilter).
    /// </summary>
    public partial class DataFilter : Lorrerex.Solution.Web.Base.Controls.BaseDataFilter
    {
    }
}
