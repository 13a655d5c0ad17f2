/*
 * Generic result wrapper with an untyped Result, a Success flag that starts false, and a Message.
 */
namespace Lorrerex.Solution.Shared.Items
{
    public class ReturnItem
    {
        public object Result { get; set; }

        public bool Success { get; set; }

        public string Message { get; set; }
    }
}
