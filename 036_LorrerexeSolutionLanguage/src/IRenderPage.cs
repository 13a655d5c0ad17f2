namespace Lorrerex.eSolution.Language
{
    /// <summary>
    /// Marks a class that renders language resources on a page.
    /// </summary>
    public interface IRenderPage
    {
    }
}
