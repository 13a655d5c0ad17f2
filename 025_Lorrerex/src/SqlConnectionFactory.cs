/*
 * Creates a SqlConnection to the given server on TCP port 1433 with encryption and certificate
 * validation switched on. In DefaultAzureCredential mode it requests a token for Azure SQL and
 * attaches it to the connection. Every other mode requires both keys and passes the base string to
 * DbServerHelper.GetConnectionstrings, whose result becomes the connection string.
 */
using Azure.Core;
using Enterprise.PayrollApp.Common.Helpers;
using Microsoft.Data.SqlClient;

public static class SqlConnectionFactory
{
    public static async Task<SqlConnection> CreateSqlConnectionAsync(string serverName,string databaseName,string credentialMode,TokenCredential azureCredential,string? key1=null, string? key2=null,CancellationToken cancellationToken = default)
    {
    if (string.IsNullOrWhiteSpace(serverName)) throw new ArgumentException("Server name is required.");
    if (string.IsNullOrWhiteSpace(databaseName)) throw new ArgumentException("Database name is required.");

        // MARS is enabled and this base string carries no credentials.
        string baseConnection = $"Server=tcp:{serverName},1433;Database={databaseName};MultipleActiveResultSets=true;Encrypt=true;" + $"TrustServerCertificate=false;";

    // The comparison is exact and case-sensitive; any other value, including null, takes the key
    // path below.
    if (credentialMode == "DefaultAzureCredential")
    {
        if (azureCredential == null) throw new ArgumentNullException(nameof(azureCredential), "Azure credential is required for DefaultAzureCredential mode.");

        // The .default scope for database.windows.net requests a token for Azure SQL Database.
        var token = await azureCredential.GetTokenAsync(new TokenRequestContext(new[] { "https://database.windows.net/.default" }), cancellationToken);
        var accessToken = token.Token;
        // The connection is returned unopened, and its token is set once and never renewed by this
        // method.
        return new SqlConnection(baseConnection) { AccessToken = accessToken };
    }

        if (key1 == null || key2 == null)
            throw new ArgumentException("KEY1 and KEY2 are required for non-Azure auth.");

        var decrypted = DbServerHelper.GetConnectionstrings(baseConnection, key1, key2);
        return new SqlConnection(decrypted);
    }
}
