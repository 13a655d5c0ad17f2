namespace Lorrerex.DbUtil
{
    /// <summary>
    /// DbToken.DbSource values by the names the eSolution pages use (see DBSource): SQL Server 1,
    /// Advantage through OLE DB 2, Advantage 3.
    /// </summary>
    public static class DbSource
    {
        public const int SQLServer = DBSource.MSSQL;
        public const int ADSOLEDB = 2;
        public const int ADS = DBSource.Advantage;
        // The same three by the other names the eLeave pages use.
        public const int SqlServer = SQLServer, SQL = SQLServer, SqlNative = SQLServer;
        public const int AdsOleDB = ADSOLEDB, Oledb = ADSOLEDB, AdvantageOleDb = ADSOLEDB, Remote = ADSOLEDB;
        public const int Ads = ADS, Advantage = ADS, Local = ADS, eSoltuionAdv = ADS;
    }

    /// <summary>
    /// The same values by the names the services and the leave engine use.
    /// </summary>
    public static class DbSourceType
    {
        public const int ADS = DBSource.Advantage;
        public const int ADS_Local = DBSource.Advantage;
        public const int ADSOLEDB = 2;
        public const int ADS_OLEDB = 2;
    }

    /// <summary>The SQL Server source by the name the access setup page uses.</summary>
    public static class DatabaseType
    {
        public const int SQLServer = DBSource.MSSQL;
        /// <summary>Targets of the claim-setting export script: 1-SQLSERVER, 3-MYSQL, 4-AZURE.</summary>
        public const int SQLSERVER = 1, MYSQL = 3, AZURE = 4;
    }

    /// <summary>
    /// The same values by the names the grid helpers use.
    /// </summary>
    public static class DbConstant
    {
        public const int DB_SQL = DBSource.MSSQL;
    }

    /// <summary>The Oracle source by the name the role setup uses.</summary>
    public static class DbConnection
    {
        public static class DbKind { public const int Oracle = DBSource.Oracle; }
    }

    /// <summary>
    /// The same values by the names the payslip pages use.
    /// </summary>
    public static class DataSourceDBList
    {
        public const int MSSQL = DBSource.MSSQL;
        public const int ORACLE = DBSource.Oracle;
    }
}
