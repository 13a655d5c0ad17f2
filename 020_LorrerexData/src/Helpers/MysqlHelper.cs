/*
 * Declares an empty internal class with no fields, properties or methods.
 */
namespace Lorrerex.Data.Helpers
{
    class MysqlHelper
    {
    }
}
