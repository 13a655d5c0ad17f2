using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// DbConnect.DbSource values as the adapters name them: sDbAccess goes with SQL Server's SYS.COLUMNS,
    /// sDbOracle with Advantage's SYSTEM.COLUMNS (the SQL each branch sends).
    /// </summary>
    public static class enumDbSource
    {
        public const int sDbAccess = DBSource.MSSQL;
        public const int sDbOracle = DBSource.Advantage;
    }

    /// <summary>DbConnect.DbSource of SQL Server, as the drop-down lists name it.</summary>
    public static class DataSourceType
    {
        public const int SQL = DBSource.MSSQL;
    }
}
