/*
 * Declares an asynchronous resolver that takes a Key Vault name and returns a connection string.
 */
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Azure.Security.KeyVault.Secrets;
using Azure;
using Azure.Core;
using Azure.Identity;
using Microsoft.AspNetCore.Http;
using Lorrerex.Enterprise.Epayroll.IRAS.Model;

public interface IKeyVaultConnectionResolver
{
    Task<string> GetConnectionStringAsync(string KeyVaultName);
}
