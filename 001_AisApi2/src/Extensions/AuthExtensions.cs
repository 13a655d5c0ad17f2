/*
 * Registers authentication and authorization on an IServiceCollection in one of two ways.
 * AddSmartAuth installs a policy scheme named Smart that reads each bearer token's issuer. It
 * forwards the token either to the Microsoft identity platform handler (AzureAd) or to a
 * symmetric-key JWT handler (LocalJwt), and then builds policies over those two schemes.
 * AddLocalJwtAuth registers only the symmetric-key handler, under the standard Bearer scheme. Both
 * read JwtSettings, require a non-blank SecretKey and pass it through Utility.Decrypt, then use
 * the UTF-8 bytes of the result as the signing key.
 */
using System.Text;
using Enterprise.Security;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Identity.Web;
using Microsoft.IdentityModel.Tokens;
using Lorrerex.Enterprise.Security.JWT;
using System.IdentityModel.Tokens.Jwt;

namespace AisApi2.Extensions
{
    public static class AuthExtensions
    {
        /// <summary>
        /// The section-name parameters let callers point at other configuration sections; a missing
        /// JWT section binds to a fresh JwtSettings, which then fails the SecretKey check and
        /// throws.
        /// </summary>
        public static IServiceCollection AddSmartAuth(
            this IServiceCollection services,
            IConfiguration configuration,
            string jwtSectionName = "JwtSettings",
            string azureAdSectionName = "AzureAd")
        {
            var jwt = configuration.GetSection(jwtSectionName).Get<JwtSettings>() ?? new JwtSettings();
            if (string.IsNullOrWhiteSpace(jwt.SecretKey))
            {
                throw new InvalidOperationException($"{jwtSectionName}:Secret is not configured.");
            }
            // SecretKey is overwritten in place with the Utility.Decrypt result, while Issuer and
            // Audience are used exactly as bound.
            jwt.SecretKey = Utility.Decrypt(jwt.SecretKey, true);
            var signingKey = new SymmetricSecurityKey(Encoding.UTF8.GetBytes(jwt.SecretKey));

            // The section is handed unchecked to AddMicrosoftIdentityWebApi below, which registers
            // the AzureAd bearer scheme.
            var azureSection = configuration.GetSection(azureAdSectionName);

            services
                .AddAuthentication(options =>
                {
                    // Both defaults point at the Smart policy scheme, so authenticate and
                    // challenge calls without an explicit scheme go through the selector below.
                    options.DefaultScheme = "Smart";
                    options.DefaultChallengeScheme = "Smart";
                })
                .AddPolicyScheme("Smart", "JWT or Azure AD", options =>
                {
                    // Runs on every request. No header or a Basic header goes to LocalJwt, and so
                    // does a Bearer value that cannot be parsed as a JWT, which LocalJwt then
                    // fails to validate. A Bearer token whose iss contains
                    // login.microsoftonline.com goes to AzureAd.
                    options.ForwardDefaultSelector = context =>
                    {
                        var authHeader = context.Request.Headers["Authorization"].ToString();
                        if (string.IsNullOrWhiteSpace(authHeader) ||
                            !authHeader.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
                        {
                            return "LocalJwt";
                        }
                        // Stripping the seven-character prefix and trimming leaves the raw token;
                        // ReadJwtToken only decodes it without checking the signature, so the
                        // issuer here merely picks a handler and that handler does the validation.
                        var tokenRaw = authHeader.Substring("Bearer ".Length).Trim();
                        var handler = new JwtSecurityTokenHandler();
                        if (handler.CanReadToken(tokenRaw))
                        {
                            var jwtToken = handler.ReadJwtToken(tokenRaw);
                            var issuer = jwtToken.Issuer ?? string.Empty;
                            // The issuer is matched on substrings and case-insensitively, so both
                            // the login.microsoftonline.com and sts.windows.net issuer forms route
                            // to AzureAd.
                            if (issuer.Contains("login.microsoftonline.com", StringComparison.OrdinalIgnoreCase)
                                || issuer.Contains("sts.windows.net", StringComparison.OrdinalIgnoreCase))
                            {
                                return "AzureAd";
                            }
                        }
                        return "LocalJwt";
                    };
                })
                .AddJwtBearer("LocalJwt", options =>
                {
                    // A zero ClockSkew makes tokens invalid the moment exp passes, with no grace
                    // period; issuer, audience, lifetime and signature must all pass.
                    options.RequireHttpsMetadata = true;
                    options.SaveToken = true;
                    options.TokenValidationParameters = new TokenValidationParameters
                    {
                        ValidateIssuer = true,
                        ValidIssuer = jwt.Issuer,
                        ValidateAudience = true,
                        ValidAudience = jwt.Audience,
                        ValidateLifetime = true,
                        ClockSkew = TimeSpan.Zero,
                        ValidateIssuerSigningKey = true,
                        IssuerSigningKey = signingKey
                    };
                })
                .AddMicrosoftIdentityWebApi(azureSection, jwtBearerScheme: "AzureAd");

            // Default policy used by [Authorize] endpoints.
            // Use [AllowAnonymous] for login/public endpoints.
            services.AddAuthorization(options =>
            {
                // The default policy authenticates against both schemes, so an Authorize endpoint
                // accepts a valid token from either handler.
                options.DefaultPolicy = new AuthorizationPolicyBuilder()
                    .AddAuthenticationSchemes("LocalJwt", "AzureAd")
                    .RequireAuthenticatedUser()
                    .Build();

                // LocalOnly and AzureOnly restrict an endpoint to one handler; a token meant for
                // the other handler leaves the user unauthenticated under that policy.
                options.AddPolicy("LocalOnly", p =>
                    p.AddAuthenticationSchemes("LocalJwt")
                     .RequireAuthenticatedUser());

                options.AddPolicy("AzureOnly", p =>
                    p.AddAuthenticationSchemes("AzureAd")
                     .RequireAuthenticatedUser());
            });

            return services;
        }

        /// <summary>
        /// Variant without Azure AD that always reads the fixed JwtSettings section.
        /// </summary>
        public static IServiceCollection AddLocalJwtAuth(
            this IServiceCollection services,
            IConfiguration configuration)
        {
            var settings = configuration.GetSection("JwtSettings").Get<JwtSettings>()
                           ?? new JwtSettings();
            if (string.IsNullOrWhiteSpace(settings.SecretKey))
            {
                throw new InvalidOperationException("JWT secret is not configured (Jwt:Secret).");
            }
            settings.SecretKey = Utility.Decrypt(settings.SecretKey, true);
            var signingKey = new SymmetricSecurityKey(
                Encoding.UTF8.GetBytes(settings.SecretKey));

            services
                .AddAuthentication(options =>
                {
                    // The standard Bearer scheme is the default, so every request goes to this
                    // single handler with no issuer-based selection.
                    options.DefaultScheme = JwtBearerDefaults.AuthenticationScheme;
                    options.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
                })
                .AddJwtBearer(JwtBearerDefaults.AuthenticationScheme, options =>
                {
                    options.RequireHttpsMetadata = true;
                    options.SaveToken = true;
                    options.TokenValidationParameters = new TokenValidationParameters
                    {
                        ValidateIssuer = true,
                        ValidIssuer = settings.Issuer,
                        ValidateAudience = true,
                        ValidAudience = settings.Audience,
                        ValidateLifetime = true,
                        ClockSkew = TimeSpan.Zero,
                        ValidateIssuerSigningKey = true,
                        IssuerSigningKey = signingKey
                    };
                });

            // Policies come from ConfigureLocalPolicies, which keeps the LocalOnly name, so
            // endpoints using that policy work under either registration method.
            services.AddAuthorization(ConfigureLocalPolicies);
            return services;
        }
        private static void ConfigureLocalPolicies(AuthorizationOptions options)
        {
            // In this variant the default policy and LocalOnly are equivalent, and no AzureOnly
            // policy is registered.
            options.DefaultPolicy = new AuthorizationPolicyBuilder()
                .AddAuthenticationSchemes(JwtBearerDefaults.AuthenticationScheme)
                .RequireAuthenticatedUser()
                .Build();
            options.AddPolicy("LocalOnly", p =>
                p.AddAuthenticationSchemes(JwtBearerDefaults.AuthenticationScheme)
                    .RequireAuthenticatedUser());
        }
    }
}
