/*
 * One timeline entry with header, name, text, status and icon. Date is non-nullable, so when it is
 * unset it is DateTime.MinValue.
 */
using System;

namespace Lorrerex.Solution.Shared.Items
{
    public class TimelineItem
    {
        public string Header { get; set; }
        public DateTime Date { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
        public string Status { get; set; }
        public string Icon { get; set; }
    }
}
