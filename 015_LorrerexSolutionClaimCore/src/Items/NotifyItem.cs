/*
 * Extends the shared notification item of the same name with a transaction number.
 */
namespace Lorrerex.Solution.Claim.Core.Items
{
    public class NotifyItem : Lorrerex.Solution.Shared.Items.NotifyItem
    {
        public string TransNo { get; set; }
    }
}
