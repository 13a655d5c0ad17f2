/*
 * Declares a synchronous method that returns an access token as a string.
 */
using Microsoft.EntityFrameworkCore;
using System.Collections.Concurrent;
using Azure.Security.KeyVault.Secrets;
using Lorrerex.Enterprise.Epayroll.IRAS.Model;
using Azure;
using Azure.Core;
using Azure.Identity;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;

public interface IAzureSQLTokenProvider
{
    string GetAccessToken();
}
