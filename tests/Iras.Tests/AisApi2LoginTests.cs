/*
 * Starts the API in memory through a WebApplicationFactory and posts JSON credentials to the
 * loginX endpoint, checking the status code and, on success, the token's issuer and claims. The
 * factory is shared by all tests of the class through IClassFixture, so the default client sees
 * the shipped configuration. The settings test builds a derived host with its own password and
 * leaves the shared client untouched.
 */
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http.Json;
using Microsoft.AspNetCore.Mvc.Testing;
using Xunit;

namespace Lorrerex.Tests.Iras
{
    /// <summary>
    /// AisApi2 started in-process from its Program and appsettings.json; AuthController.Login issues
    /// the local JWT for the one user it knows and refuses any other.
    /// </summary>
    public class AisApi2LoginTests : IClassFixture<WebApplicationFactory<Program>>
    {
        readonly WebApplicationFactory<Program> _factory;
        readonly HttpClient _client;
        /// <summary>
        /// The factory is kept as well as the client because the last test derives a host with
        /// changed settings from it.
        /// </summary>
        public AisApi2LoginTests(WebApplicationFactory<Program> factory) => _client = (_factory = factory).CreateClient();

        [Fact]
        public async Task Login_GivesTokenForAdmin()
        {
            var response = await _client.PostAsJsonAsync("/api/Auth/loginX", new { username = "admin", password = "password" });
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            // The body is read as a string dictionary and its "token" entry is parsed without
            // checking the signature, so only the issuer and claim values are tested.
            var token = new JwtSecurityTokenHandler().ReadJwtToken((await response.Content.ReadFromJsonAsync<Dictionary<string, string>>())["token"]);
            Assert.Equal("AisApi2", token.Issuer);
            Assert.Contains(token.Claims, c => c.Value == "admin");
        }

        [Fact]
        public async Task Login_RefusesWrongPassword()
        {
            var response = await _client.PostAsJsonAsync("/api/Auth/loginX", new { username = "admin", password = "wrong" });
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Fact]
        public async Task Login_TakesTheUserFromTheSettings()
        {
            // UseSetting overrides LoginX:Password for this derived host only. The shipped
            // password must then fail and the overridden one succeed, which shows the password is
            // read from configuration.
            var client = _factory.WithWebHostBuilder(b => b.UseSetting("LoginX:Password", "s3cret-2")).CreateClient();
            var shipped = await client.PostAsJsonAsync("/api/Auth/loginX", new { username = "admin", password = "password" });
            Assert.Equal(HttpStatusCode.Unauthorized, shipped.StatusCode);
            var set = await client.PostAsJsonAsync("/api/Auth/loginX", new { username = "admin", password = "s3cret-2" });
            Assert.Equal(HttpStatusCode.OK, set.StatusCode);
        }
    }
}
