namespace Lorrerex.Data.Misc
{
    /// <summary>
    /// Result codes for ResultItem.Status: below 0 fails (not Ok), above 0 succeeds.
    /// </summary>
    public static class Status
    {
        public const int InvalidData = -1;
        public const int Successful = 1;
    }
}
