/*
 * Carries the clock-in and clock-out times to evaluate, as strings that start empty. Nothing here
 * parses or validates them, so their format must match what the calculating code reads.
 */
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 計算上下班時間傳入參數
    /// </summary>
    public class TimingInputItem
    {
        private string sTimeIn = string.Empty;
        private string sTimeOut = string.Empty;

        /// <summary>
        /// 上班時間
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
        /// 下班時間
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
