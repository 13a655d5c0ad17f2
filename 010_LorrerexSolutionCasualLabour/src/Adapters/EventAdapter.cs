/*
 * Turns an event query param into SQL pieces for the CL_EVENT table. When the param names a
 * CL_EVENT_DTL child, it also supplies the extra shift columns and a shift filter for a join.
 * GetQuery is the main path: each filter set on param.Query appends one fragment to queries and
 * binds its values in conditions under a key that follows the {0} placeholder. List filters number
 * their keys by position, and the grouped map filter numbers them with one counter across all
 * groups, so no two keys collide. GetField and GetOrderBy map enum choices to a column list or a
 * sort clause, falling back to a star or empty text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Lorrerex.Shared;
using Lorrerex.Shared.Interfaces;
using Lorrerex.Shared.Items;
using Lorrerex.Solution.CasualLabour.Params;
using Lorrerex.Solution.Shared.Interfaces;
using Lorrerex.Solution.Shared.Items;
using Lorrerex.Solution.Shared.Params;

namespace Lorrerex.Solution.CasualLabour.Adapters
{
    public class EventAdapter : BaseAdapter, IAdapter
    {
        #region Properties
        public override string TableName { get; set; } = "CL_EVENT";
        #endregion

        #region Constructors
        public EventAdapter(DbPointer dbPointer) : base(dbPointer) { }
        #endregion

        #region Abstract Methods
        public override string GetField(IParam iparam)
        {
            var param = (EventParam)iparam;

            // Any Fields value other than Basic selects every column.
            var sql = "*";

            switch (param.Field)
            {
                case EventParam.Fields.Basic:
                    sql = "ID \n";
                    break;
            }

            return sql;
        }

        public override void GetQuery(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (EventParam)iparam;
            // Plain ID and the other single-value filters each bind a fixed key, so Dictionary.Add
            // throws if conditions already holds that key on entry.
            if (param.Query.Id.HasValue)
            {
                conditions.Add("ID", param.Query.Id);
                queries.Add("ID={0}ID \n");
            }
            // Keys are ID_0, ID_1 and so on, distinct from the plain ID key above, so both filters
            // can be set at once; with InId [4, 9] the fragment is ID in ({0}ID_0,{0}ID_1).
            if (param.Query.InId != null && param.Query.InId.Count > 0)
            {
                var c = "";
                for (int i = 0; i < param.Query.InId.Count; i++)
                {
                    if (c == "") c = "{0}" + "ID_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    else c += "," + "{0}" + "ID_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    conditions.Add("ID_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture), param.Query.InId[i]);
                }
                if (!string.IsNullOrEmpty(c)) queries.Add("ID in (" + c + ")  \n");
            }

            if (param.Query.InCompany != null && param.Query.InCompany.Count > 0)
            {
                var c = "";
                for (int i = 0; i < param.Query.InCompany.Count; i++)
                {
                    // Empty codes are skipped but the index still advances, so keys can have gaps:
                    // [A, empty, B] binds COMPANY_CODE_0 and COMPANY_CODE_2, and a list of only
                    // empty codes adds no fragment at all.
                    if (String.IsNullOrEmpty(param.Query.InCompany[i])) continue;

                    if (c == "") c = "{0}" + "COMPANY_CODE_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    else c += "," + "{0}" + "COMPANY_CODE_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    conditions.Add("COMPANY_CODE_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture), param.Query.InCompany[i]);
                }
                if (!string.IsNullOrEmpty(c)) queries.Add("COMPANY_CODE in (" + c + ")  \n");
            }

            if (!string.IsNullOrEmpty(param.Query.CostCentre))
            {
                conditions.Add("COST_CENTRE_CODE", param.Query.CostCentre);
                queries.Add("COST_CENTRE_CODE={0}COST_CENTRE_CODE \n");
            }
            if (param.Query.InCostCentre != null && param.Query.InCostCentre.Count > 0)
            {
                var c = "";
                for (int i = 0; i < param.Query.InCostCentre.Count; i++)
                {
                    // Same skipping and numbering as the company list; this filter and the single
                    // CostCentre filter above can both apply, as they bind different keys.
                    if (String.IsNullOrEmpty(param.Query.InCostCentre[i])) continue;
                    if (c == "") c = "{0}" + "COST_CENTRE_CODE_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    else c += "," + "{0}" + "COST_CENTRE_CODE_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                    conditions.Add("COST_CENTRE_CODE_" + i.ToString(global::System.Globalization.CultureInfo.InvariantCulture), param.Query.InCostCentre[i]);
                }
                if (!string.IsNullOrEmpty(c)) queries.Add("COST_CENTRE_CODE in (" + c + ")  \n");
            }

            if (!string.IsNullOrEmpty(param.Query.EventCode))
            {
                conditions.Add("EVENT_CODE", param.Query.EventCode);
                queries.Add("EVENT_CODE={0}EVENT_CODE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.LikeEventCode))
            {
                // The value is upper-cased here and the column through UPPER in SQL, so the match
                // ignores case; the % on each side makes it a substring match, so ab finds XABY.
                conditions.Add("LIKE_EVENT_CODE", param.Query.LikeEventCode.ToUpper());
                queries.Add("UPPER([EVENT_CODE]) LIKE '%' + {0}LIKE_EVENT_CODE +'%' \n");
            }
            if (param.Query.StartDate.HasValue)
            {
                conditions.Add("START_DATE", param.Query.StartDate.Value);
                queries.Add("START_DATE={0}START_DATE \n");
            }
            // Both bounds are inclusive; setting both gives a closed range on START_DATE.
            if (param.Query.GreaterEqualStartDate.HasValue)
            {
                conditions.Add("GE_START_DATE", param.Query.GreaterEqualStartDate.Value);
                queries.Add("START_DATE>={0}GE_START_DATE \n");
            }
            if (param.Query.LesserEqualStartDate.HasValue)
            {
                conditions.Add("LE_START_DATE", param.Query.LesserEqualStartDate.Value);
                queries.Add("START_DATE<={0}LE_START_DATE \n");
            }
            if (param.Query.EndDate.HasValue)
            {
                conditions.Add("END_DATE", param.Query.EndDate.Value);
                queries.Add("END_DATE={0}END_DATE \n");
            }
            if (param.Query.GreaterEqualEndDate.HasValue)
            {
                conditions.Add("GE_END_DATE", param.Query.GreaterEqualEndDate.Value);
                queries.Add("END_DATE>={0}GE_END_DATE \n");
            }
            if (param.Query.LesserEqualEndDate.HasValue)
            {
                conditions.Add("LE_END_DATE", param.Query.LesserEqualEndDate.Value);
                queries.Add("END_DATE<={0}LE_END_DATE \n");
            }
            // One bound date is compared with both columns, START_DATE on or before it and
            // END_DATE on or after it, which keeps events whose span contains that day.
            if(param.Query.BetweenStartEndDate.HasValue)
            {
                conditions.Add("DATE", param.Query.BetweenStartEndDate.Value);
                queries.Add("START_DATE<={0}DATE \n");
                queries.Add("END_DATE>={0}DATE \n");
            }
            // Overlap test against a window with Item1 as its start and Item2 as its end: with a
            // window of 1 to 10, an event from 5 to 15 passes both checks, while one from 11 to 12
            // fails START_DATE<=ENDW.
            if (param.Query.WithinStartEndDate != null)
            {
                conditions.Add("STARTW", param.Query.WithinStartEndDate.Item1);
                conditions.Add("ENDW", param.Query.WithinStartEndDate.Item2);
                queries.Add("START_DATE<={0}ENDW \n");
                queries.Add("END_DATE>={0}STARTW \n");
            }
            if (param.Query.Stage.HasValue)
            {
                conditions.Add("STAGE", param.Query.Stage);
                queries.Add("STAGE={0}STAGE \n");
            }
            if (!string.IsNullOrEmpty(param.Query.Status))
            {
                // _Blank and B both select rows with an empty or null status, and _NotBlank
                // selects the rest; neither case binds a value. Any other text is an exact match.
                if (param.Query.Status == "_Blank" || param.Query.Status == "B")
                {
                    queries.Add("(STATUS='' or STATUS is null) \n");
                }
                else if (param.Query.Status == "_NotBlank")
                {
                    queries.Add("([STATUS] IS NOT NULL AND [STATUS] <>'') \n");
                }
                else
                {
                    conditions.Add("STATUS", param.Query.Status);
                    queries.Add("STATUS={0}STATUS \n");
                }
            }
            // Independent of Status: if both are set, both fragments are added.
            if (param.Query.IsHrInbox )
            {
                queries.Add("(STATUS='P') \n");
            }
            if (!string.IsNullOrEmpty(param.Query.SubmittedBy))
            {
                conditions.Add("SUBMITTED_BY", param.Query.SubmittedBy);
                queries.Add("SUBMITTED_BY={0}SUBMITTED_BY \n");
            }
            if(param.Query.MapFieldGrouping != null)
            {
                // Shared across all groups so each MAP_ key is unique even when two groups name
                // the same field; groups COMPANY_CODE [X, Y] then COST_CENTRE_CODE [Z] bind
                // MAP_COMPANY_CODE_0, MAP_COMPANY_CODE_1 and MAP_COST_CENTRE_CODE_2.
                int mapIndex = 0;
                foreach ( var item in param.Query.MapFieldGrouping)
                {
                    if (item.Values == null) continue;

                    // The field name is written into the SQL text only after it matches one of
                    // these three column names; any other field is ignored.
                    switch (item.Field)
                    {
                        case "COMPANY_CODE":
                        case "DEPARTMENT_CODE":
                        case "COST_CENTRE_CODE":
                            string formattedValue = "";
                            foreach (var value in item.Values)
                            {
                                // Empty values are skipped without using up a counter value, and a
                                // group whose values are all empty adds nothing.
                                if (String.IsNullOrEmpty(value)) continue;

                                var key = "MAP_" + item.Field + "_" + mapIndex.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
                                mapIndex++;
                                if (formattedValue != "") formattedValue += ",";
                                formattedValue += "{0}" + key;
                                conditions.Add(key, value);
                            }
                            if (!string.IsNullOrEmpty(formattedValue)) queries.Add("" + item.Field + " in (" + formattedValue + ") \n");
                            break;
                    }
                    
                }
            }
        }

        public override string GetOrderBy(IParam iparam)
        {
            var param = (EventParam)iparam;
            var sql = string.Empty;

            // sTARTdATE is the descending form of StartDate; any value without a case returns
            // empty text.
            switch (param.OrderBy)
            {
                case EventParam.OrderBys.StartDate:
                    sql = "START_DATE \n";
                    break;
                case EventParam.OrderBys.sTARTdATE:
                    sql = "START_DATE desc \n";
                    break;
                case EventParam.OrderBys.EventCode:
                    sql = "EVENT_CODE \n";
                    break;
                case EventParam.OrderBys.sTARTdATE_EventCode_Id:
                    sql = "START_DATE desc, EVENT_CODE, ID \n";
                    break;
                    
            }

            return sql;
        }

        public override string JoinFieldWithChild(IParam iparam)
        {
            var param = (EventParam)iparam;

            // Only CL_EVENT_DTL adds columns. The text starts with a comma so it can follow the
            // parent's column list, C is the child table's alias, and isnull turns missing
            // required hours, pax and cost into 0.
            switch (param.Child.TableName)
            {
                case "CL_EVENT_DTL":
                    return ", C.ID AS SHIFT_ID, C.START_TIME AS SHIFT_START_TIME, C.END_TIME AS SHIFT_END_TIME, C.HOUR AS SHIFT_HRS, C.PAX AS SHIFT_PAX, C.TOTAL_HRS AS SHIFT_TOTAL_HRS, isnull(C.REQ_HRS, 0) AS SHIFT_REQ_HRS, isnull(C.REQ_PAX, 0) AS SHIFT_REQ_PAX, isnull(C.REQ_COST, 0) AS SHIFT_REQ_COST, C.REMARK AS SHIFT_REMARK, C.RATE_TYPE, C.RATE_CODE, C.RATE_DTL_CODE";
                    
                default:
                    return "";
            }
        }
        public override void JoinQueryWithChild(IParam iparam, ref List<string> queries, ref Dictionary<string, object> conditions)
        {
            var param = (EventParam)iparam;

            // Other child tables add no join filter.
            if (param.Child.TableName == "CL_EVENT_DTL")
            {
                // This filters on the shift's Id, bound under its own key so it cannot clash with
                // the "ID" key from GetQuery.
                if (param.Shift.Query.Id.HasValue)
                {
                    conditions.Add("SHIFT_ID", param.Shift.Query.Id);
                    queries.Add("C.ID={0}SHIFT_ID \n");
                }
            }
        }
        #endregion
    }
}
