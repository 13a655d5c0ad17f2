/*
 * Plain record for one board entry with module, role, category, text, link and icon. Date and
 * Counter are nullable, so a missing value is null rather than DateTime.MinValue or 0.
 */
using System;

namespace Lorrerex.Solution.Shared.Items
{
    public class BoardItem
    {
        public string Module { get; set; }
        public string Role { get; set; }
        public string RoleText { get; set; }
        public string Category { get; set; }
        public DateTime? Date { get; set; }
        public string Text { get; set; }
        public string Url { get; set; }
        public string Icon { get; set; }
        public Nullable<int> Counter { get; set; }
    }
}
