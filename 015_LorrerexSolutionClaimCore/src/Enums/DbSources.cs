namespace Lorrerex.Solution.Claim.Core.Enums
{
    /// <summary>
    /// The database kinds, numbered as DbConnToken.DbSource holds them.
    /// </summary>
    public enum DbSources
    {
        Mssql = 1,
        Oledb,
        Advantage
    }
}
