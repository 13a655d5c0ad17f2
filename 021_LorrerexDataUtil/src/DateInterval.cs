namespace Lorrerex.DataUtil
{
    /// <summary>The units DateUtil.DateDiff counts in.</summary>
    public enum DateInterval
    {
        Day,
        Hour,
        Minute,
        Month,
        Quarter,
        Second,
        Week,
        Year
    }
}
