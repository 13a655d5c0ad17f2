/*
 * Declares one class with no members inside this namespace.
 */
namespace Lorrerex.DbUtil.DbHelpers
{
    /// <summary>
    /// With no access modifier, this class is internal to its assembly.
    /// </summary>
    class MysqlHelper
    {
    }
}
