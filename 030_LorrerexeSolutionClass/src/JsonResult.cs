/*
 * Holds one Message string, null until assigned, and nothing else.
 */
namespace Lorrerex.eSolution.Class
{
    using System.Runtime.CompilerServices;

    public class JsonResult
    {
        public string Message { get; set; }
    }
}
