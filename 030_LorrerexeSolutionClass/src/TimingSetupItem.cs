/*
 * Bundles the rules for one shift's time calculation: start and end times as strings, three
 * switches, and arrays of break periods and deduction rules. Strings start empty, flags start
 * false, and both arrays start null rather than empty, so readers must check TimeBreak and
 * TimeDeduct for null before iterating. The setters keep the arrays passed in, not copies, so
 * later changes to those arrays show up here.
 */
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 計算上下班時間的設定參數
    /// </summary>
    public class TimingSetupItem
    {
        private string sTimeIn = string.Empty;
        private string sTimeOut = string.Empty;
        private bool bFlexibleTiming = false;
        private bool bNeedDeduct = false;
        private bool bCumulateDeductHours = false;
        private TimeBreakItem[] aTimeBreak = null;
        private TimeDeductItem[] aTimeDeduct = null;

        /// <summary>
        /// Starting time for clocking, including lateness leeway and flexible timing.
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
        /// Ending time for clocking, including early leave leeway and flexible timing.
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

        /// <summary>
        /// Flexible timing (where there is individual timing).
        /// </summary>
        public bool FlexibleTiming
        {
            set
            {
                bFlexibleTiming = value;
            }
            get
            {
                return bFlexibleTiming;
            }
        }

        /// <summary>
        /// Indicated if attendance deduct is applicable.
        /// </summary>
        public bool NeedDeduct
        {
            set
            {
                bNeedDeduct = value;
            }
            get
            {
                return bNeedDeduct;
            }
        }

        /// <summary>
        /// Custom rules applied for deduction of attendance.
        /// </summary>
        public bool CumulateDeductHours
        {
            set
            {
                bCumulateDeductHours = value;
            }
            get
            {
                return bCumulateDeductHours;
            }
        }

        /// <summary>
        /// break timing.
        /// </summary>
        public TimeBreakItem[] TimeBreak
        {
            // Nothing here sorts the break periods or merges overlapping ones.
            set
            {
                aTimeBreak = value;
            }
            get
            {
                return aTimeBreak;
            }
        }


        /// <summary>
        /// deduct timing.
        /// </summary>
        public TimeDeductItem[] TimeDeduct
        {
            // Nothing checks that the WorkHours entries are unique or sorted.
            set
            {
                aTimeDeduct = value;
            }
            get
            {
                return aTimeDeduct;
            }
        }
    }
}
