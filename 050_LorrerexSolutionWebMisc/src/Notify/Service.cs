/*
 * Lazily builds one shared MailUtil on the first read of Instance and returns that same stored
 * object on every later read.
 */
using Lorrerex.Misc.Utils;

namespace Lorrerex.Solution.Web.Misc.Notify
{
    /// <summary>
    /// 郵件服務類
    /// </summary>
    public class Service
    {
        static MailUtil _instance = null;
        private Service() { }

        /// <summary>
        /// 取得郵件服務單例
        /// </summary>
        public static MailUtil Instance
        {
            get
            {
                // The assignment inside ?? stores the new object.
                return _instance ?? (_instance = new MailUtil());
            }
        }
    }
}
