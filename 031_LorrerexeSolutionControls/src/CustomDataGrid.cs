namespace Lorrerex.eSolution.Controls
{
    /// <summary>
    /// The data grid with frozen header rows and columns (the suite's BaseCustomDataGrid).
    /// </summary>
    public class CustomDataGrid : Lorrerex.Web.Controls.BaseCustomDataGrid
    {
    }
}
