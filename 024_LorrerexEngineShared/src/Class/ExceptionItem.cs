namespace Lorrerex.Engine.Shared.Class
{
    /// <summary>
    /// The failure a handler reports (see ExceptionType).
    /// </summary>
    public class ExceptionItem
    {
    }
}
