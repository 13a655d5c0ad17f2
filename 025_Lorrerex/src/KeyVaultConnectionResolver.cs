/*
 * Reads secrets from Azure Key Vault by name and caches each value in memory for 30 minutes. On a
 * cache miss, both methods read the vault URL from the KeyVault:Url setting, build a SecretClient
 * and turn request failures into InvalidOperationException naming the secret. They differ only in
 * the credential type and in how the value is trimmed. Both use the same cache key format, so
 * whichever method runs first for a name supplies the cached value the other returns.
 */
using Azure.Identity;
using Azure.Security.KeyVault.Secrets;
using Enterprise.PayrollApp.Common.Extensions;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;

public class KeyVaultConnectionResolver : IKeyVaultConnectionResolver
{
    private readonly SecretClient _secretClient;
    private readonly IMemoryCache _cache;
    private readonly IConfiguration _config;

    public KeyVaultConnectionResolver(IConfiguration config, IMemoryCache cache)
    {
        _cache = cache ?? throw new ArgumentNullException(nameof(cache), "Memory cache cannot be null.");
        _config = config ?? throw new ArgumentNullException(nameof(config), "Configuration cannot be null.");
    }
    public async Task<string> GetConnectionStringAsync(string KeyVaultName)
    {
        // The secret name is used both as the lookup name and in the cache key, e.g. "abc" is
        // cached as "kv:conn:abc".
        var cacheKey = $"kv:conn:{KeyVaultName}";
        var secretName = KeyVaultName;

        var secret = await _cache.GetOrCreateAsync(cacheKey, async entry =>
        {
            // Absolute expiry, so a rotated secret is seen at most 30 minutes after rotation,
            // however often it is read.
            entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(30);

            try
            {
                var vaultUrl = _config["KeyVault:Url"];
                if (string.IsNullOrWhiteSpace(vaultUrl))
                    throw new InvalidOperationException("Vault URI is not configured.");
                // The vault URL is read and a new client is built on every miss;
                // AzureCliCredential depends on a signed-in Azure CLI on the host.
                var client = new SecretClient(new Uri(vaultUrl), new AzureCliCredential());

                var result = await client.GetSecretAsync(secretName);
                return result.Value.Value;
            }
            catch (Azure.RequestFailedException rfe)
            {
                // An exception thrown in the factory leaves nothing cached, so the next call tries
                // the vault again.
                throw new InvalidOperationException("Failed to retrieve secret '" + secretName + "' from Key Vault: " + rfe.Message, rfe);
            }
        });

        // Null-conditional Trim strips surrounding whitespace, such as a trailing newline stored
        // with the secret.
        return secret?.Trim();
    }

    public async Task<string> GetCertAsync(string KeyVaultName)
    {
        var cacheKey = $"kv:conn:{KeyVaultName}";
        var secretName = KeyVaultName;

        var secret = await _cache.GetOrCreateAsync(cacheKey, async entry =>
        {
            entry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(30);

            try
            {
                var vaultUrl = _config["KeyVault:Url"];
                if (string.IsNullOrWhiteSpace(vaultUrl))
                    throw new InvalidOperationException("Vault URI is not configured.");
                var client = new SecretClient(new Uri(vaultUrl), new DefaultAzureCredential());

                var result = await client.GetSecretAsync(secretName);
                return result.Value.Value;
            }
            catch (Azure.RequestFailedException rfe)
            {
                throw new InvalidOperationException("Failed to retrieve secret '" + secretName + "' from Key Vault: " + rfe.Message, rfe);
            }
        });

        // Trimming here goes through the Alltrim extension instead of the null-conditional Trim
        // used above.
        return secret.Alltrim();
    }
}
