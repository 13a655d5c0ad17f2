using System.Runtime.CompilerServices;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace AisApi2.Infrastructure.Logging
{
    /// <summary>
    /// Static log used by the services; the host sets Logger at start, until then nothing is written.
    /// </summary>
    public static class AppLogger
    {
        public static ILogger Logger { get; set; } = NullLogger.Instance;

        public static void LogInfo(string message) => Logger.LogInformation(message);
        public static void LogWarning(string message) => Logger.LogWarning(message);
        /// <summary>
        /// objClass, when given, names the class the method belongs to.
        /// </summary>
        public static void LogMethodEntry(object objClass = null, [CallerMemberName] string methodName = "") => Logger.LogDebug("Enter {Class}.{Method}", objClass?.GetType().Name, methodName);
        public static void LogMethodExit(object objClass = null, [CallerMemberName] string methodName = "") => Logger.LogDebug("Exit {Class}.{Method}", objClass?.GetType().Name, methodName);
    }
}
