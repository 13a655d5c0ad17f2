/*
 * Single static string shared by all callers in the process; null until assigned.
 */
namespace Lorrerex.eSolution.eClaim.Core
{
    public static class TransportModeField
    {
        public static string ModeField { get; set; }
    }
}
