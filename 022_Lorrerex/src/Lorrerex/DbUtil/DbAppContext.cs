/*
 * Builds a connection token from the application settings and opens a DbConnect with it at
 * construction, exposing that connection through a read-only field.
 */
using cysarex.DbUtil;
using Lorrerex.DataUtil;

namespace Lorrerex.DbUtil
{
    public class DbAppContext
    {
        public readonly DbConnect dbConn;

        public DbAppContext(DbAppSettings DbAppSettings)
        {
            var dbToken = new DbToken()
                                .GetDbToken(DbAppSettings.dbPath, DbAppSettings.company, DbAppSettings.ServerTypeId, DbAppSettings.CommType);

            this.dbConn = new DbConnect();
            this.dbConn.OpenConnection(dbToken);
        }
    }
}
