namespace Lorrerex.WebUtil
{
    /// <summary>
    /// Indexes for user32 GetSystemMetrics.
    /// </summary>
    public enum SystemMetric
    {
        SM_CXSCREEN = 0,
        SM_CYSCREEN = 1
    }
}
