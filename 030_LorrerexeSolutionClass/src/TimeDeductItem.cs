/*
 * Pairs a working-hours figure with the hours to deduct for it. Both default to 0, and the setters
 * store any value unchanged, negatives included. TimingSetupItem holds an array of these as its
 * deduction table.
 */
namespace Lorrerex.eSolution.Class
{
    /// <summary>
    /// Apply deduct rules.
    /// </summary>
    public class TimeDeductItem
    {
        private double dWorkHours = 0.0D;
        private double dDeductHours = 0.0D;

        /// <summary>
        /// Working hours that requires rules that declared in deduction setup (deduction rules only apply to total working hours - not applicable to overtime).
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
        /// Deduct hours where there is late, undertime or unpaid absent.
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
