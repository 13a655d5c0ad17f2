namespace Lorrerex.eSolution.eClaim.Core
{
    /// <summary>
    /// to allow allocate claim funding from different period ( Calendar Year / Financial Year )
    /// </summary>
    public enum ClaimMethod
    {
        /// <summary>
        /// (eg: 1 Jan - 31 Dec)
        /// </summary>
        CalendarYear,
        /// <summary>
        /// (eg: 1 July - 30 June)
        /// </summary>
        FinancialYear
    }
}
