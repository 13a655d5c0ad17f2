/*
 * Puts an access token from IAzureSQLTokenProvider on each SQL Server connection just before EF
 * Core opens it, on both the sync and async paths.
 */
using Microsoft.Data.SqlClient;

using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using System.Data.Common;

public sealed class SqlAccessTokenInterceptor : DbConnectionInterceptor
{
    private readonly IAzureSQLTokenProvider _tokens;
    public SqlAccessTokenInterceptor(IAzureSQLTokenProvider tokens) => _tokens = tokens;

    public override InterceptionResult ConnectionOpening(
        DbConnection connection, ConnectionEventData eventData, InterceptionResult result)
    {
        // Other connection types pass through untouched; the token is fetched on every open
        // instead of being stored.
        if (connection is SqlConnection sql)
            sql.AccessToken = _tokens.GetAccessToken();
        return result;
    }

    public override ValueTask<InterceptionResult> ConnectionOpeningAsync(
        DbConnection connection, ConnectionEventData eventData, InterceptionResult result, CancellationToken ct = default)
    {
        if (connection is SqlConnection sql)
            sql.AccessToken = _tokens.GetAccessToken();
        // The result is returned unchanged, so EF goes on to open the connection normally.
        return ValueTask.FromResult(result);
    }
}
