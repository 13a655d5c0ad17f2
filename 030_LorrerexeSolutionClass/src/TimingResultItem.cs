/*
 * Holds the outcome of a work-time calculation as eight independent hour figures, each starting at
 * 0. The setters store values unchanged, so the class enforces no relationship between them.
 * StayOverHours is not recomputed from OverTimeIn and OverTimeOut, and WorkHours is not reduced by
 * BreakHours or DeductHours. Whatever fills the object must keep these figures consistent with one
 * another. Values are doubles, so a part-hour is a fraction; for example, thirty minutes late is
 * 0.5 in Lateness.
 */
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// 計算上下班時間的結果
    /// </summary>
    public class TimingResultItem
    {
        private double dWorkHours = 0.0D;
        private double dLateness = 0.0D;
        private double dUndertime = 0.0D;
        private double dOverTimeIn = 0.0D;
        private double dOverTimeOut = 0.0D;
        private double dStayOverHours = 0.0D;
        private double dBreakHours = 0.0D;
        private double dDeductHours = 0.0D;

        /// <summary>
        /// Working hours where there is break.
        /// </summary>
        public double WorkHours
        {
            set
            {
                dWorkHours = value;
            }
            get
            {
                return dWorkHours;
            }
        }

        /// <summary>
        /// Lateness hours.
        /// </summary>
        public double Lateness
        {
            set
            {
                dLateness = value;
            }
            get
            {
                return dLateness;
            }
        }

        /// <summary>
        /// Early leave hours.
        /// </summary>
        public double Undertime
        {
            set
            {
                dUndertime = value;
            }
            get
            {
                return dUndertime;
            }
        }

        /// <summary>
        /// Over-time-in hours.
        /// </summary>
        public double OverTimeIn
        {
            set
            {
                dOverTimeIn = value;
            }
            get
            {
                return dOverTimeIn;
            }
        }

        /// <summary>
        /// Over-time-out hours.
        /// </summary>
        public double OverTimeOut
        {
            set
            {
                dOverTimeOut = value;
            }
            get
            {
                return dOverTimeOut;
            }
        }

        /// <summary>
        /// Total stay-over hours, to be divided into OverTimeIn and OverTimeOut hours.
        /// </summary>
        public double StayOverHours
        {
            set
            {
                dStayOverHours = value;
            }
            get
            {
                return dStayOverHours;
            }
        }

        /// <summary>
        /// Break hours.
        /// </summary>
        public double BreakHours
        {
            set
            {
                dBreakHours = value;
            }
            get
            {
                return dBreakHours;
            }
        }

        /// <summary>
        /// Deduct hours.
        /// </summary>
        public double DeductHours
        {
            set
            {
                dDeductHours = value;
            }
            get
            {
                return dDeductHours;
            }
        }


    }
}
