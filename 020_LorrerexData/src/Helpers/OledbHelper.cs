/*
 * Declares an empty public class with no fields, properties or methods.
 */
namespace Lorrerex.Data.Helpers
{
    public class OledbHelper
    {
    }
}
