/*
 * Builds and runs the AisApi2 web host: settings are bound from the JwtSettings and ApiSettings
 * sections, services for tokens, tenants, key-vault connections and IRAS tax lines are registered,
 * and requests pass authentication and authorization before reaching the controllers.
 */
using AisApi2.Extensions;
using Azure.Core;
using Azure.Identity;
using Enterprise.PayrollApp.Common.Settings;
using Lorrerex.Enterprise.Epayroll.IRAS.Dbcontext.Interface;
using Lorrerex.Enterprise.Epayroll.IRAS.Tax;
using Lorrerex.Enterprise.Security.JWT;

var builder = WebApplication.CreateBuilder(args);

builder.Services.Configure<JwtSettings>(builder.Configuration.GetSection("JwtSettings"));
builder.Services.Configure<ApiSettings>(builder.Configuration.GetSection("ApiSettings"));
builder.Services.AddSingleton<JwtTokenGenerator>();
builder.Services.AddHttpContextAccessor();
builder.Services.AddMemoryCache();
builder.Services.AddSingleton<TokenCredential>(new DefaultAzureCredential());
builder.Services.AddSingleton<IKeyVaultConnectionResolver, KeyVaultConnectionResolver>();
builder.Services.AddScoped<ITenantProvider, HeaderTenantProvider>();
builder.Services.AddScoped<AisApi2.IRASDbContextFactory>();
builder.Services.AddSingleton<ITaxLineTypeProvider, SingaporeTaxLineTypeProvider>();
builder.Services.AddSmartAuth(builder.Configuration);
builder.Services.AddControllers();

var app = builder.Build();
// The static logger is set after Build and before Run, so it is in place before any request is
// handled.
AisApi2.Infrastructure.Logging.AppLogger.Logger = app.Logger;

// Authentication runs before authorization so the user is known when access is checked.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

app.Run();
