/*
 * Defines LeavTrxItem, a row of LEAV_TRX whose properties carry Loggable flags as well as column
 * names, and LeavTrxItemList, an ArrayList that builds those rows from five values.
 */
using Lorrerex.eSolution.Class;

namespace Lorrerex.Engine.Leave.Class
{
    /// <summary>
    /// Uses the Table, FieldAttribute and Loggable attributes imported from
    /// Lorrerex.eSolution.Class rather than the Data ones used by the other records.
    /// </summary>
    [Table("LEAV_TRX")]
    public class LeavTrxItem
    {
        /// <summary>
        /// Id and Date are mapped but marked Loggable(false), while the other columns are marked
        /// true.
        /// </summary>
        [FieldAttribute("AUTOINC", true)]
        [Loggable(false)]
        public int Id { get; set; }

        [FieldAttribute("DATE", false)]
        [Loggable(false)]
        public string Date { get; set; }

        [FieldAttribute("AM_PM", false)]
        [Loggable(true)]
        public string AmPm { get; set; }

        [FieldAttribute("DAY", false)]
        [Loggable(true)]
        public double Day { get; set; }

        [FieldAttribute("HOUR", false)]
        [Loggable(true)]
        public double Hour { get; set; }

        [FieldAttribute("PERIOD", false)]
        [Loggable(true)]
        public string Period { get; set; }

        [FieldAttribute("PAY_PERIOD", false)]
        [Loggable(true)]
        public string PayPeriod { get; set; }

        [FieldAttribute("PAY_CYCLE", false)]
        [Loggable(true)]
        public string PayCycle { get; set; }

        [FieldAttribute("CYCLE", false)]
        [Loggable(true)]
        public string Cycle { get; set; }

        [FieldAttribute("C_L_TYPE", false)]
        [Loggable(true)]
        public string CLType { get; set; }

        /// <summary>
        /// Checked has a Loggable flag but no FieldAttribute, so it is tied to no LEAV_TRX column.
        /// </summary>
        [Loggable(false)]
        public bool Checked { get; set; }

        /// <summary>
        /// The constructor sets only Id, Date, AmPm, Day and Checked. Hour, the period fields, the
        /// cycle fields and CLType keep their defaults, null or 0. Because this constructor is
        /// declared, the class has no parameterless constructor.
        /// </summary>
        public LeavTrxItem(int Id, string Date, string AmPm, double Day, bool Check = false)
        {
            this.Id = Id;
            this.Date = Date;
            this.AmPm = AmPm;
            this.Day = Day;
            this.Checked = Check;
        }
    }

    public class LeavTrxItemList : System.Collections.ArrayList
    {
        /// <summary>
        /// Unlike the constructor, AddItem requires Check. Items come back as object, so readers
        /// must cast them to LeavTrxItem.
        /// </summary>
        public void AddItem(int Id, string Date, string AmPm, double Day, bool Check)
        {
            LeavTrxItem Item = new LeavTrxItem(Id, Date, AmPm, Day, Check);
            this.Add(Item);
        }
    }
}
