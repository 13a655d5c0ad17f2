/*
 * One break period as a pair of time strings. Both start as empty strings rather than null, and
 * nothing here checks their format or that TimeIn comes before TimeOut.
 */
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Declare the time breaks
    /// </summary>
    public class TimeBreakItem
    {
        private string sTimeIn = string.Empty;
        private string sTimeOut = string.Empty;
        /// <summary>
        /// Break timing in.
        /// </summary>
        public string TimeIn
        {
            set
            {
                sTimeIn = value;
            }
            get
            {
                return sTimeIn;
            }
        }

        /// <summary>
        /// Break timing out.
        /// </summary>
        public string TimeOut
        {
            set
            {
                sTimeOut = value;
            }
            get
            {
                return sTimeOut;
            }
        }
    }
}
