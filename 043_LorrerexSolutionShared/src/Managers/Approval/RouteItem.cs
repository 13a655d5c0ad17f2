/*
 * Serializable parameter bag describing one routing request or entry, with no logic. Its Approvers
 * list reuses the Approver type, so one instance can carry its approver tree. Most members are
 * auto-properties, but RangeValue and the three Custom strings are public fields, so code that
 * reflects over properties alone will not see them.
 */
#region Using

using System;
using System.Collections.Generic;

#endregion
#region Approval
namespace Lorrerex.Solution.Shared.Managers.Approval
{
    [Serializable]
    public class RouteItem
    {
        public string TableName { get; set; }
        public string Module { get; set; }
        public string FlowType { get; set; }
        public string Category { get; set; }
        public string SubmitType { get; set; }
        public int? Stage { get; set; }
        public int? TransId { get; set; }
        /// <summary>
        /// TransIds is a separate list from the single TransId and starts null.
        /// </summary>
        public List<int> TransIds { get; set; }
        public string EmpId { get; set; }
        public string EmpNo { get; set; }
        public string GroupCode { get; set; }
        public string GroupCategory { get; set; }
        public string Role { get; set; }
        public int? Level { get; set; }
        public int? StandInLevel { get; set; }
        public string Status { get; set; }
        public List<Approver> Approvers { get; set; }
        public bool CategoryOnly { get; set; }
        public bool IsSupInbox { get; set; }
        public bool IsStandInSupInbox { get; set; }
        public bool Default { get; set; }
        public bool Global { get; set; }
        public bool Parallel { get; set; }
        /// <summary>
        /// The explicit null matches the default value that a double? field would have anyway.
        /// </summary>
        public double? RangeValue = null;
        public string Key1 { get; set; }
        public string Key2 { get; set; }
        public string Key3 { get; set; }
        public string AutoUpdateStatus { get; set; }

        /// <summary>
        /// These fields start as empty strings rather than null, unlike the string properties
        /// above, which stay null until set.
        /// </summary>
        public string CustomField = string.Empty;
        public string CustomGroupBy = string.Empty;
        public string CustomOrderBy = string.Empty;
    }
}
#endregion
