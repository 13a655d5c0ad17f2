/*
 * Holds a requisition record with employee number, name, identity, card, event, nullable start and
 * end times, and the creation timestamp. DisplayName attributes supply the column captions.
 */
using System;

namespace Lorrerex.Solution.CasualLabour.Items
{
    public class RequisitionView
    {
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
        [System.ComponentModel.DisplayName("Start Time")]
        public TimeSpan? StartTime { get; set; }
        [System.ComponentModel.DisplayName("End Time")]
        public TimeSpan? EndTime { get; set; }
        [System.ComponentModel.DisplayName("Created Date Time")]
        public DateTime? CreatedDateTime { get; set; }
    }
}
