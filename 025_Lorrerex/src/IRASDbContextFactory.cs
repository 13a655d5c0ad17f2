/*
 * Builds a per-tenant IRASDbcontext by asking the tenant provider for a connection string and
 * choosing the database provider from it. A string starting with "Data Source=" takes the SQLite
 * path: the connection is opened here, the file is attached to itself as dbo, and the open
 * connection is handed to the context. Any other string takes the SQL Server path, using a
 * connection from the tenant provider with retry on transient failure and, when one was injected,
 * the symmetric-key interceptor.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Lorrerex.Enterprise.Epayroll.IRAS;
using Lorrerex.Enterprise.Epayroll.IRAS.Dbcontext.Interface;

public class IRASDbContextFactory
{
    private readonly ITenantProvider _tenantProvider;
    private readonly SymmetricKeyInterceptor? _symmetricKeyInterceptor;

    public IRASDbContextFactory(ITenantProvider tenantProvider, SymmetricKeyInterceptor? symmetricKeyInterceptor = null)
    {
        _tenantProvider = tenantProvider;
        _symmetricKeyInterceptor = symmetricKeyInterceptor;
    }

    public async Task<IRASDbcontext> CreateAsync(string TenantId, string Dbinstance)
    {
        var connectionString = await GetConnectionString(TenantId, Dbinstance);
        if (connectionString.StartsWith("Data Source="))
        {
            var sqlite = new SqliteConnection(connectionString);
            // Opened before ATTACH because the command needs a live connection; UseSqlite with
            // true then gives the context ownership, so disposing the context closes it.
            sqlite.Open();
            using (var attach = sqlite.CreateCommand())
            {
                // SQL that names [dbo].[TABLE] reads the same file under the schema name dbo.
                attach.CommandText = "ATTACH DATABASE $file AS dbo";
                attach.Parameters.AddWithValue("$file", sqlite.DataSource);
                attach.ExecuteNonQuery();
            }
            // This path passes a null access token and does not add the symmetric-key interceptor.
            return new IRASDbcontext(new DbContextOptionsBuilder<IRASDbcontext>().UseSqlite(sqlite, true).Options, connectionString, null);
        }
        var connection = await _tenantProvider.GetSqlConnection(TenantId, Dbinstance);

        var optionsBuilder = new DbContextOptionsBuilder<IRASDbcontext>();
        // Allows up to 3 retries with a delay of at most 10 seconds; null adds no extra SQL error
        // numbers to the transient set.
        optionsBuilder.UseSqlServer(connection, sql => { sql.EnableRetryOnFailure(3, TimeSpan.FromSeconds(10), null); });

        if (_symmetricKeyInterceptor != null)
        {
            optionsBuilder.AddInterceptors(_symmetricKeyInterceptor);
        }

        // The context gets the connection's own string and access token along with the options.
        return new IRASDbcontext(optionsBuilder.Options, connection.ConnectionString, connection.AccessToken);
    }

    public async Task<string> GetConnectionString(string tenantId, string dbInstance)
    {
        return await _tenantProvider.GetConnectionStringAsync(tenantId, dbInstance);
    }
}
