/*
 * Reuses the shared calendar param unchanged under this namespace.
 */
namespace Lorrerex.Solution.TimeSheet.Params
{
    public class CalendarParam : Shared.Params.CalendarParam
    {
    }
}
