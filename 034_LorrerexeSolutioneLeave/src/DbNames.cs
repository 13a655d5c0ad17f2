using Lorrerex.DbUtil;

namespace Lorrerex.eSolution.eLeave
{
    /// <summary>LeaveAdapter.OpenTableEmployee query numbers by the names the leave pages use.</summary>
    public static class SupEmpFields
    {
        public const int EmailAcNo = 22;
    }

    public static class EmployeeColumnSelection
    {
        public const int ALL = 26;
    }

    /// <summary>DbToken.DbSource values by the names the leave summary uses.</summary>
    public static class DataSource
    {
        public const int SQL = DbSource.SQLServer, ADSOLEDB = DbSource.ADSOLEDB, ADS = DbSource.ADS;
    }
}
