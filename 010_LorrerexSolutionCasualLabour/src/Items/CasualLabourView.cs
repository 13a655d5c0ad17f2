/*
 * Holds a casual-labour attendance record with employee, card, date and event. It carries three
 * pairs of nullable times: paid, security (S) and workstation (WS). DisplayName attributes supply
 * the captions.
 */
using System;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class CasualLabourView
    {
        [System.ComponentModel.DisplayName("Emp No")]
        public string EmpNo { get; set; }
        [System.ComponentModel.DisplayName("Emp Name")]
        public string EmpName { get; set; }
        [System.ComponentModel.DisplayName("P Card No")]
        public string CardNo { get; set; }
        [System.ComponentModel.DisplayName("Date")]
        public DateTime? Date { get; set; }
        [System.ComponentModel.DisplayName("Event")]
        public string Event { get; set; }
        [System.ComponentModel.DisplayName("Paid Time In")]
        public TimeSpan? TimeIn { get; set; }
        [System.ComponentModel.DisplayName("Paid Time Out")]
        public TimeSpan? TimeOut { get; set; }
        /// <summary>
        /// The caption says S while the properties say Security, and CardNo appears as P Card No.
        /// Anything matching columns by caption must use the DisplayName text rather than the
        /// property name.
        /// </summary>
        [System.ComponentModel.DisplayName("Time In (S)")]
        public TimeSpan? SecurityTimeIn { get; set; }
        [System.ComponentModel.DisplayName("Time Out (S)")]
        public TimeSpan? SecurityTimeOut { get; set; }
        [System.ComponentModel.DisplayName("Time In (WS)")]
        public TimeSpan? WorkStationTimeIn { get; set; }
        [System.ComponentModel.DisplayName("Time Out (WS)")]
        public TimeSpan? WorkStationTimeOut { get; set; }
    }
}
