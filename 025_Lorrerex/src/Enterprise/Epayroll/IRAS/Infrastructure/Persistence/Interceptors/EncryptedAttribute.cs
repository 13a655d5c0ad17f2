/*
 * Marker attribute with no members, placed only on properties.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Infrastructure.Persistence.Interceptors
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class EncryptedAttribute : Attribute;
}
