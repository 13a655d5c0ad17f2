/*
 * Builds the SQL Server or SQLite connection string for a tenant's database and, in
 * DefaultAzureCredential mode, the access token that goes with it. GetConnectionStringAsync picks
 * a source in this order: a SQLite folder setting, then SqlCredientialMode, then the MODULE value.
 * Server details come from a key-vault secret, from encrypted configuration or from fixed values.
 * The key-vault branches store the parsed ServerConfig in a field that
 * GetAccessTokenWithCertsAsync needs, so the connection string must be resolved before that token;
 * GetSqlConnection keeps this order. The connection string and the token are each cached for the
 * life of the instance.
 */
using Azure.Core;
using Azure.Identity;
using Enterprise.PayrollApp.Common.Helpers;
using Enterprise.Security;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using System;
using System.Linq;
using System.Text.Json;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Enterprise.PayrollApp.Common.Settings;
using Lorrerex.Enterprise.Epayroll.IRAS.Data;
using Enterprise.PayrollApp.Common.Extensions;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Dbcontext.Interface;

public class HeaderTenantProvider : ITenantProvider
{
    private readonly ClientCertificateCredential _credentialCerts;
    private readonly IConfiguration _configuration;
    private readonly IKeyVaultConnectionResolver _keyVaultConnectionResolver;
    private readonly IHttpContextAccessor _accessor;
    private readonly IOptions<ApiSettings> _appsettings;
    private readonly TokenCredential _credential;
    /// <summary>
    /// Set by the key-vault branches of GetConnectionStringAsync and read by
    /// GetAccessTokenWithCertsAsync; it stays null after the SQLite and fixed-value branches.
    /// </summary>
    private ServerConfig serverConfig;
    /// <summary>
    /// Holds the first connection string built; later calls return it whatever tenant or database
    /// they pass.
    /// </summary>
    private string _cachedConnectionString;
    /// <summary>
    /// Filled by GetAppSettingByKey and used only as the decryption input and key in the
    /// TIMES-SOLUTION branch.
    /// </summary>
    private string Key, Value;
    /// <summary>
    /// Shared by both token methods, so whichever runs first decides the token the other one
    /// returns.
    /// </summary>
    private string _cachedAccessToken;

    /// <summary>
    /// Expects the appSettings:add section to hold one entry whose key and value are direct
    /// children. Both fields are reset to empty first, so with no match they stay empty; with
    /// repeated matches the last one wins.
    /// </summary>
    private void GetAppSettingByKey()
    {
        var nodes = _configuration.GetSection("appSettings").GetSection("add").GetChildren();

        Key = "";
        Value = "";
        foreach (var node in nodes)
        {
            if (node.Path == "appSettings:add:key")
            {
                // Drops the first three characters, e.g. "xyzK1" becomes "K1"; a value shorter
                // than three characters makes Substring throw, and a null value leaves Key null.
                Key = node.Value?.Substring(3, node.Value.Length - 3);
            }
            if (node.Path == "appSettings:add:value")
            {
                    Value = node.Value;
            }
        }

    }
    /// <summary>
    /// Every dependency is required and checked for null; the configuration is read later for the
    /// SQLite folder, the content root and the appSettings entry.
    /// </summary>
    public HeaderTenantProvider(
        IHttpContextAccessor accessor,
        IOptions<ApiSettings> apiSettings, IKeyVaultConnectionResolver keyVaultConnectionResolver, TokenCredential credential, IConfiguration configuration)
    {
        _configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));

        _keyVaultConnectionResolver = keyVaultConnectionResolver ?? throw new ArgumentNullException(nameof(keyVaultConnectionResolver));
        _accessor = accessor ?? throw new ArgumentNullException(nameof(accessor));
        _appsettings = apiSettings ?? throw new ArgumentNullException(nameof(apiSettings));
        _credential = credential ?? throw new ArgumentNullException(nameof(credential));

    }

    /// <summary>
    /// Blank arguments fall back to the DatabaseID and TenantID items of the current HttpContext;
    /// if either is still blank, or there is no HttpContext, it throws InvalidOperationException.
    /// </summary>
    public async Task<string> GetConnectionStringAsync(string tenantId, string dbName)
    {
        // The cache is checked before the arguments, so once a string exists even blank arguments
        // succeed and different ones are ignored.
        if (_cachedConnectionString != null) { return _cachedConnectionString; }

        if (string.IsNullOrEmpty(dbName))
            dbName = _accessor.HttpContext?.Items["DatabaseID"]?.ToString();

        if (string.IsNullOrEmpty(tenantId))
            tenantId = _accessor.HttpContext?.Items["TenantID"]?.ToString();


        if (string.IsNullOrWhiteSpace(dbName) || string.IsNullOrWhiteSpace(tenantId))
            throw new InvalidOperationException("TenantID or DatabaseID is missing from HttpContext.Items.");

        // A replacement database on this machine: one SQLite file per database in the folder this setting names
        // (unpooled, as the context factory attaches it again under dbo; an existing file only, as a missing database fails).
        var sqliteFolder = _configuration["ApiSettings:SqliteFolder"];
        // Example: contentRoot "/app", folder "data" and dbName " PAY01 " give "Data
        // Source=/app/data/PAY01.db;Mode=ReadWrite;Pooling=False"; with no contentRoot the folder
        // path is used as given. This path skips every other branch and leaves serverConfig unset.
        if (!string.IsNullOrEmpty(sqliteFolder))
            return _cachedConnectionString = $"Data Source={System.IO.Path.Combine(_configuration["contentRoot"] ?? "", sqliteFolder, dbName.Trim())}.db;Mode=ReadWrite;Pooling=False";



        // The secret name is "Azure-" plus the trimmed tenant id. The resulting string carries no
        // credentials, because GetSqlConnection attaches an access token in this mode.
        if (_appsettings.Value.SqlCredientialMode == "DefaultAzureCredential")
        {

            var json = await _keyVaultConnectionResolver.GetConnectionStringAsync("Azure-" + tenantId.Trim());
            serverConfig = GetConfig(json);

            var serverName = serverConfig?.ServerName;

            // A blank server name fails here instead of producing a connection string with no
            // server.
            if (string.IsNullOrWhiteSpace(serverName))
                throw new InvalidOperationException($"No server name found for tenant '{tenantId}'.");

            // Only return server name, not full connection string
            _cachedConnectionString = $"Server=tcp:{serverName},1433;Database={dbName};MultipleActiveResultSets=true;Encrypt=false;";
        }
        else if (_appsettings.Value.MODULE.Alltrim() == "TIMES-SOLUTION")
        {
            // Decrypts the appSettings value with the trimmed key, then splits it on ';' if one is
            // present, otherwise on ','. Fields 0, 2 and 3 become server, user and password, and
            // field 1 is not read; e.g. "srv;x;u;p" gives Server=srv, User Id=u, Password=p. With
            // fewer than four fields all three stay empty, and the string is still built.
            GetAppSettingByKey();
            string salt = Utility.WebPayrollDecrypt(Value, Key);
            string[] password = salt.Contains(";") ? salt.Split(";") : salt.Split(",");
            string user = string.Empty;
            string pass = string.Empty;
            string server = string.Empty;

            if (password.Length > 3)
            {
                server = password[0];
                user = password[2];
                pass = password[3];
            }
            _cachedConnectionString = $"Server={server};Database={dbName};MultipleActiveResultSets=true;Encrypt=true;Trust Server Certificate=False;";

            _cachedConnectionString = _cachedConnectionString + " User Id =" + user;
            _cachedConnectionString = _cachedConnectionString + "; Password=" + pass;
        }
        else if (_appsettings.Value.MODULE.Alltrim() == "TIMES-SOLUTION-ENCRYPTION")
        {
            // Uses fixed server and login values and turns on column encryption, so no tenant
            // lookup happens and serverConfig stays unset.
            string server = "sqlserver.example";
            string user = "app_user";
            string pass = "<DB_PASSWORD>";
            _cachedConnectionString = $"Server={server};Database={dbName};MultipleActiveResultSets=true;Encrypt=false;Column Encryption Setting=enabled ;";
            _cachedConnectionString = _cachedConnectionString + " User Id =" + user;
            _cachedConnectionString = _cachedConnectionString + "; Password=" + pass;
        }
        else
        {
            // Performs the same key-vault lookup as the first branch, but the server name is not
            // checked here, so a missing one yields "Server=;". The final string is the result of
            // DbServerHelper.GetConnectionstrings, given the base string and the KEY1 and KEY2
            // settings.
            var json = await _keyVaultConnectionResolver.GetConnectionStringAsync("Azure-" + tenantId.Trim());
            serverConfig = GetConfig(json);


            var conn = $"Server={serverConfig?.ServerName};Database={dbName};MultipleActiveResultSets=true;Encrypt=false;";
            _cachedConnectionString = DbServerHelper.GetConnectionstrings(conn, _appsettings.Value.KEY1, _appsettings.Value.KEY2);
        }

        return _cachedConnectionString;
    }

    /// <summary>
    /// Accepts the secret as plain JSON or as a JSON string literal that wraps it. A value that
    /// starts and ends with a quote is first decoded to its inner text, and that text is read into
    /// ServerConfig with case-insensitive property names. A null input throws at StartsWith.
    /// </summary>
    public ServerConfig GetConfig(string Values)
    {
        string json = Values;

        if (json.StartsWith("\"") && json.EndsWith("\""))
        {
            // It looks like a JSON string that needs deserialization
            json = JsonSerializer.Deserialize<string>(json);
        }

        return JsonSerializer.Deserialize<ServerConfig>(json, new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
    }

    /// <summary>
    /// Depends on serverConfig from a key-vault branch of GetConnectionStringAsync; without it the
    /// tenant, client and certificate name are all null. On every call the certificate secret is
    /// fetched, base64-decoded and loaded as a PFX with an empty password and an ephemeral key,
    /// before the cached token is checked. The token is then requested from a certificate
    /// credential for the Azure SQL scope and stored in the shared cache.
    /// </summary>
    public async Task<string> GetAccessTokenWithCertsAsync()
    {
        string tenantId = serverConfig?.TenantId;
        string clientId = serverConfig?.ClientId;
        string certificateName = serverConfig?.CertificateName;

        string pfxPassword = "";
        var json = await _keyVaultConnectionResolver.GetConnectionStringAsync(certificateName);

        X509Certificate2 cert = new X509Certificate2(
    Convert.FromBase64String(json),
    pfxPassword,
    X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.EphemeralKeySet);

        var credential = new ClientCertificateCredential(tenantId, clientId, cert);


        if (_cachedAccessToken != null) return _cachedAccessToken;

        // This check comes after the certificate load, so outside DefaultAzureCredential mode the
        // secret is still fetched before the exception is thrown.
        if (_appsettings.Value.SqlCredientialMode != "DefaultAzureCredential")
            throw new InvalidOperationException("Access token is only available in DefaultAzureCredential mode.");

        var ctx = new TokenRequestContext(new[] { "https://database.windows.net/.default" });

        var token = await credential.GetTokenAsync(ctx, CancellationToken.None);

        _cachedAccessToken = token.Token;

        return _cachedAccessToken;
    }

    /// <summary>
    /// Follows the same cache and mode rules as GetAccessTokenWithCertsAsync, but asks the injected
    /// credential instead of building one from a certificate.
    /// </summary>
    public async Task<string> GetAccessTokenAsync()
    {
        if (_cachedAccessToken != null) return _cachedAccessToken;

        if (_appsettings.Value.SqlCredientialMode != "DefaultAzureCredential")
            throw new InvalidOperationException("Access token is only available in DefaultAzureCredential mode.");

        var ctx = new TokenRequestContext(new[] { "https://database.windows.net/.default" });

        var token = await _credential.GetTokenAsync(ctx, CancellationToken.None);

        _cachedAccessToken = token.Token;

        return _cachedAccessToken;
    }

    /// <summary>
    /// Matches the tenant id case-insensitively, e.g. "t01" finds "T01"; an unknown id returns a
    /// new, empty TenantConfig, never null.
    /// </summary>
    public TenantConfig GetTenant(string tenantId)
    {
        var result = _appsettings.Value.TenantConfig.FirstOrDefault(t =>
            t.Id.Equals(tenantId, StringComparison.OrdinalIgnoreCase));
        if (result == null)
        {
            return new TenantConfig();
        }
        return result;
    }

    /// <summary>
    /// Resolves the connection string first, so serverConfig is set before the certificate token is
    /// requested. The connection is returned unopened, and the caller owns it.
    /// </summary>
    public async Task<SqlConnection> GetSqlConnection(string TenantId, string DbInstance)
    {
        var connString = await GetConnectionStringAsync(TenantId, DbInstance);
        var connection = new SqlConnection(connString);

        if (_appsettings.Value.SqlCredientialMode == "DefaultAzureCredential")
        {
            connection.AccessToken = await GetAccessTokenWithCertsAsync();
        }

        return connection;
    }

}
