/*
 * Holds one record with an identity number, name, card, date, time in, time out and remark.
 * DisplayName attributes supply the column captions. The date and both times are nullable and
 * stored separately.
 */
using System;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class CacheView
    {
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
    }
}
