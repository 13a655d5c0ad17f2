/*
 * Gives the casual-labour module its own NotifyItem type with nothing added to the shared one.
 */
namespace Lorrerex.Solution.CasualLabour.Items
{
    public class NotifyItem : Shared.Items.NotifyItem
    {
    }
}
