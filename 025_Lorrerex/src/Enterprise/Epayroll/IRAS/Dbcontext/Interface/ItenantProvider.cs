/*
 * Declares how callers get database access for a tenant: a connection string or a SqlConnection
 * for a tenant and database name, plus an access token, all returned asynchronously.
 */
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Azure.Security.KeyVault.Secrets;
using Azure;
using Azure.Core;
using Azure.Identity;
using Microsoft.AspNetCore.Http;
using Lorrerex.Enterprise.Epayroll.IRAS.Model;

namespace Lorrerex.Enterprise.Epayroll.IRAS.Dbcontext.Interface
{
    public interface ITenantProvider
    {
        Task<string> GetConnectionStringAsync(string tenantId, string dbName);
       Task<string> GetAccessTokenAsync();
        Task<SqlConnection> GetSqlConnection(string tenantId, string dbName);
    }
}
