/*
 * Writes diagnostic messages to the console through a static method.
 */
namespace Lorrerex.Enterprise.Epayroll.IRAS.Utils
{
    public class ErrorLog
    {
        public ErrorLog() { }

        public static void Log(string message)
        {
            Console.WriteLine(message);
        }
    }
}
