/*
 * Web-layer subclass of Base.CodeSelection.SelectionView with no members of its own.
 */
namespace Lorrerex.Solution.Claim.Web.CodeSelection
{
    public class SelectionView : Base.CodeSelection.SelectionView
    {
    }
}
