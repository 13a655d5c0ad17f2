/*
 * Holds a per-employee record that shows guard-house times, workstation times and the paid times
 * side by side, plus hours and a note. DisplayName attributes give each column its caption, and Id
 * is nullable with no caption.
 */
using System;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class CasualLabourHrView
    {
        public int? Id { get; set; }
        [System.ComponentModel.DisplayName("Emp No")]
        public string EmpNo { get; set; }
        [System.ComponentModel.DisplayName("Emp Name")]
        public string EmpName { get; set; }
        [System.ComponentModel.DisplayName("Nric")]
        public string Nric { get; set; }
        [System.ComponentModel.DisplayName("P Card No")]
        public string PCardNo { get; set; }
        [System.ComponentModel.DisplayName("Event")]
        public string Event { get; set; }
        /// <summary>
        /// The GH pair, the WS pair and the paid pair are independent nullable TimeSpans. Nothing
        /// here derives one from another, or Hrs from any of them.
        /// </summary>
        [System.ComponentModel.DisplayName("Time In  (GH)")]
        public TimeSpan? TimeInByGuardHouse { get; set; }
        [System.ComponentModel.DisplayName("Time Out  (GH)")]
        public TimeSpan? TimeOutByGuardHouse { get; set; }
        [System.ComponentModel.DisplayName("Time In  (WS)")]
        public TimeSpan? TimeInByWorkStation { get; set; }
        [System.ComponentModel.DisplayName("Time Out  (WS)")]
        public TimeSpan? TimeOutByWorkStation { get; set; }
        [System.ComponentModel.DisplayName("Paid  Time In")]
        public TimeSpan? TimeIn { get; set; }
        [System.ComponentModel.DisplayName("Paid  Time Out")]
        public TimeSpan? TimeOut { get; set; }
        [System.ComponentModel.DisplayName("Hours")]
        public Double? Hrs { get; set; }
        [System.ComponentModel.DisplayName("Note")]
        public string Note { get; set; }
    }
}
