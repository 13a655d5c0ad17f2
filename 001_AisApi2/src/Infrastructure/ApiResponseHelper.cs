using Microsoft.AspNetCore.Http;

namespace AisApi2.Infrastructure.Response
{
    public static class ApiResponseHelper
    {
        /// <summary>
        /// The body of a failed call: code, message and the request's trace id; the message is
        /// only shown in development, elsewhere a generic one stands in.
        /// </summary>
        public static object Fail(string message, HttpContext context, bool isDevelopment, string code) => new
        {
            success = false,
            code,
            message = isDevelopment ? message : "The request could not be processed.",
            traceId = context?.TraceIdentifier
        };
    }
}
