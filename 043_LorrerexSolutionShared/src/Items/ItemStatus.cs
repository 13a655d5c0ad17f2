namespace Lorrerex.Solution.Shared.Items
{
    /// <summary>
    /// ResultItem.Status codes: above zero a save went through (Success), below zero it did not
    /// (ResultItem.Ok is false).
    /// </summary>
    public enum ItemStatus
    {
        NotAllowed = -3,
        Error = -2,
        Failed = -1,
        Success = 1
    }
}
