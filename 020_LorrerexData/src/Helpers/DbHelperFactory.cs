/*
 * Chooses the IDbHelper implementation for a connection token by casting its integer DbSource to
 * DbSourceType: Advantage yields AdsHelper, Mssql yields SqlHelper and Azure yields SqlHelper2.
 */
namespace Lorrerex.Data.Helpers
{
    public sealed class DbHelperFactory
    {
        public static IDbHelper Instance(DbConnToken dbConnToken)
        {
            IDbHelper instance = null;
            switch ((DbSourceType)dbConnToken.DbSource)
            {
                case DbSourceType.Advantage:
                    instance = new AdsHelper(dbConnToken);
                    break;

                case DbSourceType.Mssql:
                    instance = new SqlHelper(dbConnToken);
                    break;

                case DbSourceType.Azure:
                    instance = new SqlHelper2(dbConnToken);
                    break;
            }

            // A DbSource value that matches no case leaves instance null, and null is returned.
            return instance;
        }
    }
}
