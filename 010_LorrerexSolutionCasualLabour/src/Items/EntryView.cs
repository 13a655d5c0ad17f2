/*
 * Holds an entry record with identity, name, card, date, times and remark, plus status, transfer
 * date, link id and message. DisplayName attributes supply the captions, and every value type is
 * nullable.
 */
using System;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class EntryView
    {
        [System.ComponentModel.DisplayName("Id")]
        public int? Id { get; set; }
        [System.ComponentModel.DisplayName("Nric")]
        public string Nric { get; set; }
        [System.ComponentModel.DisplayName("Name")]
        public string Name { get; set; }
        [System.ComponentModel.DisplayName("P Card")]
        public string PCard { get; set; }
        [System.ComponentModel.DisplayName("Date")]
        public DateTime? Date { get; set; }
        [System.ComponentModel.DisplayName("Time In")]
        public TimeSpan? TimeIn { get; set; }
        [System.ComponentModel.DisplayName("Time Out")]
        public TimeSpan? TimeOut { get; set; }
        [System.ComponentModel.DisplayName("Remark")]
        public string Remark { get; set; }
        [System.ComponentModel.DisplayName("Status")]
        public string Status { get; set; }
        /// <summary>
        /// Caption and property name differ here: ModifiedDate is shown as Transfer Date, and
        /// LinkId below as Transaction.
        /// </summary>
        [System.ComponentModel.DisplayName("Transfer Date")]
        public DateTime? ModifiedDate { get; set; }
        [System.ComponentModel.DisplayName("Transaction")]

        public int? LinkId { get; set; }
        [System.ComponentModel.DisplayName("Message")]
        public string Message { get; set; }
    }
}
