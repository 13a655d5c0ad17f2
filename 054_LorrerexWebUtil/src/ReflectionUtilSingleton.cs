using Lorrerex.WebUtil;
namespace Lorrerex.WebUtil
{
    public class ReflectionUtilSingleton
    {
        public static ReflectionUtil Instance
        {
            get
            {
                return Nested.instance;
            }
        }
        /// <summary>
        /// Creates the shared instance on first access to Instance. CLR type initialization makes
        /// this thread-safe.
        /// </summary>
        private class Nested
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static Nested()
            {
            }
            internal static readonly ReflectionUtil instance =
                new ReflectionUtil();
        }
    }
}
