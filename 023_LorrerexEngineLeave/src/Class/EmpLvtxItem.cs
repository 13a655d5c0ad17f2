/*
 * Maps one row of the EMP_LVTX table onto a plain object. Data.TableAttribute names the table, and
 * each property's Data.FieldAttribute names the column it is read from and written to.
 */
namespace Lorrerex.Engine.Leave.Class
{
    [Data.TableAttribute("EMP_LVTX")]
    public class EmpLvtxItem
    {
        /// <summary>
        /// ID is the only field of this record whose second FieldAttribute argument is true.
        /// </summary>
        [Data.FieldAttribute("ID", true)]
        public int ID
        {
            get;
            set;
        }

        /// <summary>
        /// The column name in the attribute, EMPCODE, is what must match the table, not the
        /// property name EmpNo.
        /// </summary>
        [Data.FieldAttribute("EMPCODE", false)]
        public string EmpNo { get; set; }

        [Data.FieldAttribute("FIN_PERIOD", false)]
        public string FinPeriod { get; set; }

        [Data.FieldAttribute("LEAVE_CODE", false)]
        public string LeaveCode { get; set; }

        /// <summary>
        /// Year and Month are held as strings, so any arithmetic on them needs a parse first.
        /// </summary>
        [Data.FieldAttribute("YEAR", false)]
        public string Year { get; set; }

        [Data.FieldAttribute("MONTH", false)]
        public string Month { get; set; }

        [Data.FieldAttribute("DESC", false)]
        public string Desc { get; set; }

        /// <summary>
        /// Every amount from here to the end is a double, so fractional values such as 0.5 fit.
        /// </summary>
        [Data.FieldAttribute("ENTITLE_DAY", false)]
        public double EntitleDay { get; set; }

        [Data.FieldAttribute("TXTOTAL", false)]
        public double TxTotal { get; set; }

        [Data.FieldAttribute("TXBF", false)]
        public double TxBf { get; set; }

        [Data.FieldAttribute("TXBF2", false)]
        public double TxBf2 { get; set; }

        [Data.FieldAttribute("TXENTITLE", false)]
        public double TxEntitle { get; set; }

        [Data.FieldAttribute("TXTAKE", false)]
        public double TxTake { get; set; }

        [Data.FieldAttribute("TXBALANCE", false)]
        public double TxBalance { get; set; }

        [Data.FieldAttribute("TXADJU", false)]
        public double TxAdju { get; set; }

        [Data.FieldAttribute("TXENTITLE_1", false)]
        public double TxEntitle_1 { get; set; }

        [Data.FieldAttribute("TXFORFEIT", false)]
        public double TxForfeit { get; set; }
    }
}
