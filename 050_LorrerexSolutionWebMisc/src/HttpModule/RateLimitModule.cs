/*
 * Counts requests per client IP and URL path in the ASP.NET runtime cache, and answers with status
 * 429 once a key reaches its limit within a fixed one-second window. The handler runs on every
 * BeginRequest, so it sees each request before any page code.
 */
using System;
using System.Web;

namespace Lorrerex.Solution.Web.Misc.HttpModule
{
    public class RateLimitModule : IHttpModule
    {
        private static readonly TimeSpan TIME_WINDOW = TimeSpan.FromSeconds(1);
        private const int MAX_REQUESTS = 10;

        public void Init(HttpApplication context)
        {
            context.BeginRequest += (sender, e) =>
            {
                var requestPath = HttpContext.Current.Request.Url.AbsolutePath; // 请求的URI路径
                var clientIp = HttpContext.Current.Request.UserHostAddress;    // 客户端IP地址
                var cacheKey = "RateLimit_" + clientIp + "_" + requestPath;   // 缓存键：IP地址+URI路径
                var cache = HttpRuntime.Cache;
                var entry = cache[cacheKey] as Tuple<int, DateTime>;            // 计数与窗口到期时间
                var currentRequests = entry != null ? entry.Item1 : 0;
                
                if (currentRequests >= MAX_REQUESTS)
                {
                    // 返回429状态码和自定义消息
                    HttpContext.Current.Response.StatusCode = 429;
                    HttpContext.Current.Response.StatusDescription = "Too Many Requests";
                    HttpContext.Current.Response.Write("Request overload, please retry later.");
                    // Response.End stops the request here, so no later pipeline stage or page
                    // handles a refused request.
                    HttpContext.Current.Response.End();
                }
                else
                {
                    // Reusing the stored expiry keeps the window fixed instead of sliding. For
                    // example, the eleventh request within a second of the first sees a count of
                    // 10 and is refused. The entry drops when its absolute expiry passes.
                    var expiry = entry != null ? entry.Item2 : DateTime.Now.Add(TIME_WINDOW);
                    cache.Insert(cacheKey, Tuple.Create(currentRequests + 1, expiry), null, expiry, System.Web.Caching.Cache.NoSlidingExpiration);
                }
            };
        }

        public void Dispose()
        {
        }
    }
}
