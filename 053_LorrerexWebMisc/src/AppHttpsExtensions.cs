/*
 * Declares TLS 1.1 and TLS 1.2 as constants of both SslProtocols and SecurityProtocolType, cast
 * from plain numbers instead of named enum members. The SecurityProtocolType constants are cast
 * from the SslProtocols ones, so each version has the same numeric value in both enums.
 */
using System.Net;
using System.Security.Authentication;

namespace Lorrerex.Web.Misc
{
    /// <summary>
    /// The Tls11 and Tls12 members of the SecurityProtocolType enumeration
    /// are only available since .NET Framework 4.5 or greater.
    /// This class provides casts to enable their use
    /// with earlier .NET Framework versions
    /// </summary>
    public static class SecurityProtocolTypeExtensions
    {
        public const SecurityProtocolType Tls12 =
            (SecurityProtocolType)SslProtocolsExtensions.Tls12;

        public const SecurityProtocolType Tls11 =
            (SecurityProtocolType)SslProtocolsExtensions.Tls11;

        /// <summary>
        /// SystemDefault is zero cast to the enum, with no named member behind it.
        /// </summary>
        public const SecurityProtocolType SystemDefault =
            (SecurityProtocolType)0;
    }

    /// <summary>
    /// The SslProtocols enumeration
    /// offers Tls11 and Tls12, but not on .NET versions before 4.5
    /// This class provides them with the correct values
    /// </summary>
    public static class SslProtocolsExtensions
    {
        public const SslProtocols Tls12 = (SslProtocols)0xc00;
        public const SslProtocols Tls11 = (SslProtocols)0x300;
    }
}
