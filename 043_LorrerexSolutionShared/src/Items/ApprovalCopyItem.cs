/*
 * Carries paired From and To values for module, flow, category and two nullable numeric ranges. It
 * also holds flags and code, employee and field filters, all as input for an approval copy
 * performed elsewhere.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Items
{
    public class ApprovalCopyItem
    {
        /// <summary>
        /// InCodes is set to null explicitly and InEmps is left at its default, so both lists are
        /// null until a caller assigns them.
        /// </summary>
        public ApprovalCopyItem()
        {
            this.InCodes = null;
        }

        public string FromModule { get; set; }
        public string ToModule { get; set; }
        public string FromFlow { get; set; }
        public string ToFlow { get; set; }
        public string FromCategory { get; set; }
        public string ToCategory { get; set; }

        /// <summary>
        /// The range bounds are nullable, so an absent bound is null rather than 0.
        /// </summary>
        public double? FromRange1 { get; set; }
        public double? ToRange1 { get; set; }
        public double? FromRange2 { get; set; }
        public double? ToRange2 { get; set; }

        public bool IncludeStandIn { get; set; }
        public bool OverrideFlow { get; set; }
        public List<string> InCodes { get; set; }
        public List<string> InEmps { get; set; }
        public string FilterVal { get; set; }
        public string FilterField { get; set; }
        public bool IgnoreQueryFilter { get; set; }
    }
}
