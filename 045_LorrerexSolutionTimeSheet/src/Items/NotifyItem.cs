/*
 * Timesheet-namespace subclass of the shared notify item that adds no members.
 */
using Lorrerex.Solution.Shared.Tokens;

namespace Lorrerex.Solution.TimeSheet.Items
{
    public class NotifyItem : Lorrerex.Solution.Shared.Items.NotifyItem
    {
    }
}
