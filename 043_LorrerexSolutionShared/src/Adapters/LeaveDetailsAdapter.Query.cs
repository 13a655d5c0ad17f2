/*
 * Turns a LeaveDetailsParam query into SQL filter fragments for LEAV_TRX. Each filter that is set
 * adds one named value to conditions and one fragment to queries, whose {0} sits before that same
 * name. Filters that are null, empty or empty lists add nothing. The base class then uses
 * TableName, EmpNoField and the two collections.
 */
using System.Collections.Generic;
using System.Linq;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.Shared.Adapters
{
    /// <summary>
    /// The days of leave (LEAV_TRX): one row per employee (EMPCODE) and date, with the day and
    /// hour taken; ID links the row to its application.
    /// </summary>
    public partial class LeaveDetailsAdapter
    {
        public LeaveDetailsAdapter(DbPointer dbPointer) : base(dbPointer) { }

        public override string TableName { get; set; } = "LEAV_TRX";

        /// <summary>
        /// The setter discards any assigned value, so the employee column read through this
        /// property is always EMPCODE, not the name other tables use.
        /// </summary>
        public override string EmpNoField
        {
            get { return "EMPCODE"; }
            set { }
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            // The cast throws InvalidCastException unless iparam is a LeaveDetailsParam.
            // conditions is a Dictionary, and Add throws on a repeated key, so every filter here
            // uses its own key. The list filters use prefixes such as LINK_ID_ and NOT_STATUS_,
            // which differ from the single-value keys.
            var query = ((LeaveDetailsParam)iparam).Query;
            if (query.LinkId.HasValue) { conditions.Add("LINK_ID", query.LinkId); queries.Add("[ID] = {0}LINK_ID \n"); }
            if (query.InLinkId != null && query.InLinkId.Count > 0)
                ConCatStringListCondition("[ID] in", "LINK_ID_", query.InLinkId.Select(i => i.ToString()).ToList(), ref queries, ref conditions);
            if (!string.IsNullOrEmpty(query.EmpNo)) { conditions.Add("EMPCODE", query.EmpNo); queries.Add("[EMPCODE] = {0}EMPCODE \n"); }
            if (query.InEmpNo != null && query.InEmpNo.Count > 0) ConCatStringListCondition("[EMPCODE] in", "EMPCODE_", query.InEmpNo, ref queries, ref conditions);
            if (!string.IsNullOrEmpty(query.Status)) { conditions.Add("STATUS", query.Status); queries.Add("[STATUS] = {0}STATUS \n"); }
            if (query.InStatus != null && query.InStatus.Count > 0) ConCatStringListCondition("[STATUS] in", "STATUS_", query.InStatus, ref queries, ref conditions);
            if (query.NotInStatus != null && query.NotInStatus.Count > 0) ConCatStringListCondition("[STATUS] not in", "NOT_STATUS_", query.NotInStatus, ref queries, ref conditions);
            // .Date drops the time of day, so a value of 15:30 is compared as midnight of the same
            // day against the [DATE] column.
            if (query.Date.HasValue) { conditions.Add("DATE", query.Date.Value.Date); queries.Add("[DATE] = {0}DATE \n"); }
            // START_DATE and END_DATE are separate keys from DATE, so an exact date and both range
            // bounds can be given together without a duplicate-key exception.
            if (query.GreaterEqualDate.HasValue) { conditions.Add("START_DATE", query.GreaterEqualDate.Value.Date); queries.Add("[DATE] >= {0}START_DATE \n"); }
            if (query.LesserEqualDate.HasValue) { conditions.Add("END_DATE", query.LesserEqualDate.Value.Date); queries.Add("[DATE] <= {0}END_DATE \n"); }
            if (!string.IsNullOrEmpty(query.AmPm)) { conditions.Add("AM_PM", query.AmPm); queries.Add("[AM_PM] = {0}AM_PM \n"); }
            if (!string.IsNullOrEmpty(query.LeaveCode)) { conditions.Add("LEAVE_CODE", query.LeaveCode); queries.Add("[LEAVE_CODE] = {0}LEAVE_CODE \n"); }
            if (query.InLeaveCode != null && query.InLeaveCode.Count > 0) ConCatStringListCondition("[LEAVE_CODE] in", "LEAVE_CODE_", query.InLeaveCode, ref queries, ref conditions);
        }
    }
}
