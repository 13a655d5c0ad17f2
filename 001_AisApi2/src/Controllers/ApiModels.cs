/*
 * Exposes three API controllers and the login request body they bind. AuthController issues a JWT
 * with the fixed role "Admin" when the posted credentials match the "LoginX" configuration
 * section. IrasApi2Controller requires authorization except on CheckConnection. Both of its
 * actions open a tenant database context from the shared factory, keyed by tenant ID and database
 * instance, and turn validation exceptions into 400 responses. IRASApiPayLoad passes that context
 * through a repository service into a manager whose Build result is returned as 200, while
 * ReportServiceController only holds its dependencies and declares no actions.
 */
using System.Text.Json.Serialization;
using Enterprise.PayrollApp.Common.Exceptions;
using Microsoft.Extensions.Hosting;
using Lorrerex.Enterprise.Epayroll.IRAS.Dtos;
using Lorrerex.Enterprise.Epayroll.IRAS.Tax;
using System;

namespace AisApi2.Controllers
{
    // ==========================
    // AuthController
    // ==========================
    [Microsoft.AspNetCore.Mvc.ApiControllerAttribute]
    [Microsoft.AspNetCore.Mvc.RouteAttribute("api/[controller]")]
    public class AuthController : Microsoft.AspNetCore.Mvc.ControllerBase
    {
        private readonly Lorrerex.Enterprise.Security.JWT.JwtTokenGenerator _jwtTokenGenerator;
        private readonly Microsoft.Extensions.Configuration.IConfiguration _configuration;
        public AuthController(Lorrerex.Enterprise.Security.JWT.JwtTokenGenerator jwtTokenGenerator, Microsoft.Extensions.Configuration.IConfiguration configuration)
        {
            _jwtTokenGenerator = jwtTokenGenerator;
            _configuration = configuration;
        }

        /// The one user of the settings' "LoginX" section (appsettings.json) gets the token; without it, no one.
        [Microsoft.AspNetCore.Mvc.HttpPostAttribute("loginX")]
        public Microsoft.AspNetCore.Mvc.IActionResult Login([Microsoft.AspNetCore.Mvc.FromBodyAttribute] LoginRequest request)
        {
            var user = _configuration.GetSection("LoginX");
            // The emptiness check matters because LoginRequest defaults Password to "", so a
            // configured empty password would otherwise match any body that omits it. Both
            // comparisons use string ==, which is ordinal and case-sensitive.
            if (!string.IsNullOrEmpty(user["Password"]) && request.Username == user["Username"] && request.Password == user["Password"])
            {
                // The token carries the caller's username and the hard-coded role "Admin", and is
                // sent back as a JSON object with a single token property.
                var token = _jwtTokenGenerator.GenerateToken(request.Username, "Admin");
                return Ok(new
                {
                    token = token
                });
            }
            // Any mismatch, including a missing section, yields 401 with no body.
            return Unauthorized();
        }
    }

    // ==========================
    // IrasApiController
    // ==========================
    [Microsoft.AspNetCore.Authorization.AuthorizeAttribute]
    [Microsoft.AspNetCore.Mvc.RouteAttribute("api/[controller]")]
    [Microsoft.AspNetCore.Mvc.ApiControllerAttribute]
    public class IrasApi2Controller : Microsoft.AspNetCore.Mvc.ControllerBase
    {
        private readonly global::AisApi2.IRASDbContextFactory _contextFactory;
        private readonly Microsoft.AspNetCore.Hosting.IWebHostEnvironment _env;

        public IrasApi2Controller(IRASDbContextFactory contextFactory, Microsoft.AspNetCore.Hosting.IWebHostEnvironment env)
        {
            // A missing factory fails at construction, while env is stored unchecked and read only
            // in the generic error path to get the development flag.
            _contextFactory = contextFactory ?? throw new System.ArgumentNullException(nameof(contextFactory));
            _env = env;
        }

        /// Tests the DB connection for the supplied tenant/instance.
        [Microsoft.AspNetCore.Mvc.HttpGetAttribute]
        [Microsoft.AspNetCore.Authorization.AllowAnonymousAttribute]
        [Microsoft.AspNetCore.Mvc.RouteAttribute("CheckConnection")]
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> TestConnection(string tenantId, string dbInstance)
        {
            try
            {
                // The context is only created and then disposed at the end of the action, so a 200
                // means the factory produced a non-null context without throwing.
                using var context = await _contextFactory.CreateAsync(tenantId, dbInstance);
                if (context == null)
                {
                    // A null context is reported as 500 rather than 400, setting it apart from the
                    // exception paths.
                    return StatusCode(500, "Database context is null");
                }
                return Ok();
            }
            catch (Lorrerex.Enterprise.Epayroll.IRAS.Services.ValidationException exception)
            {
                var options = new System.Text.Json.JsonSerializerOptions { PropertyNamingPolicy = System.Text.Json.JsonNamingPolicy.CamelCase, WriteIndented = true };
                // Validation errors are serialized camelCase and indented and appended after a
                // CRLF, so this endpoint returns plain text.
                return BadRequest(exception.Message + "\r\n" + System.Text.Json.JsonSerializer.Serialize(exception.Errors, options));
            }
            catch (System.Exception ex)
            {
                // When an inner exception exists, its message replaces the outer one entirely.
                if (ex.InnerException != null)
                    return BadRequest("Inner Exception: " + ex.InnerException.Message);
                return BadRequest("Controller error : " + ex.Message);
            }
        }

        /// Builds the IRAS IR8A/IR21/IR8S/IR25 payload.
        [Microsoft.AspNetCore.Mvc.HttpPostAttribute]
        [Microsoft.AspNetCore.Mvc.RouteAttribute("[action]")]
        public async System.Threading.Tasks.Task<Microsoft.AspNetCore.Mvc.IActionResult> IRASApiPayLoad(Lorrerex.Enterprise.Epayroll.IRAS.Dtos.IrasSubmissionInfo IrasSubmissionInfo)
        {
            AisApi2.Infrastructure.Logging.AppLogger.LogInfo("Received create order request");

            try
            {
                // Build is awaited inside the using block, so the context stays open while the
                // manager reads through it.
                using (var epayrollDbContext = await _contextFactory.CreateAsync(IrasSubmissionInfo.tenantId, IrasSubmissionInfo.dbInstance))
                {
                    if (epayrollDbContext == null)
                    {
                        return StatusCode(500, "Database context is null");
                    }
                    // A new repository and manager are built per request, wrapping only this
                    // request's context.
                    var irasApiManager = new Lorrerex.Enterprise.Epayroll.IRAS.Services.IrasApiManager(new Lorrerex.Enterprise.Epayroll.IRAS.Services.IrasRepositoryService(epayrollDbContext));
                    var irasApiDtos = await irasApiManager.Build(IrasSubmissionInfo);
                    return Ok(irasApiDtos);
                }
            }
            catch (Lorrerex.Enterprise.Epayroll.IRAS.Services.ValidationException exception)
            {
                // Unlike CheckConnection, the validation errors here go out as a structured object
                // holding message and errors.
                return BadRequest(new { message = exception.Message, errors = exception.Errors });
            }
            catch (System.Exception ex)
            {
                // Other failures are logged as warnings and shaped by ApiResponseHelper.Fail,
                // which receives the HTTP context, the development flag and the code "ApiError".
                AisApi2.Infrastructure.Logging.AppLogger.LogWarning("Api error: " + ex.Message);
                return BadRequest(AisApi2.Infrastructure.Response.ApiResponseHelper.Fail(
                    ex.Message,
                    HttpContext,
                    _env.IsDevelopment(),
                    "ApiError"));
            }
        }
    }
    // ==========================
    // ReportServiceController
    // ==========================
    [Microsoft.AspNetCore.Mvc.ApiControllerAttribute]
    [Microsoft.AspNetCore.Mvc.RouteAttribute("api/[controller]")]
    public class ReportServiceController : Microsoft.AspNetCore.Mvc.ControllerBase
    {
        private readonly global::AisApi2.IRASDbContextFactory _contextFactory;
        private readonly Lorrerex.Enterprise.Epayroll.IRAS.Tax.ITaxLineTypeProvider _ITaxLineTypeProvider;
        public ReportServiceController(IRASDbContextFactory contextFactory, Lorrerex.Enterprise.Epayroll.IRAS.Tax.ITaxLineTypeProvider taxLineTypeProvider)
        {
            // The factory is required here too, while the tax line type provider is stored without
            // a null check.
            _contextFactory = contextFactory ?? throw new System.ArgumentNullException(nameof(contextFactory));
            _ITaxLineTypeProvider = taxLineTypeProvider;
        }
    }
    public class LoginRequest
    {
        /// <summary>
        /// Defaulting both properties to "" means properties missing from the JSON bind as empty
        /// strings rather than null.
        /// </summary>
        public string Username { get; set; } = "";
        public string Password { get; set; } = "";
    }

}
