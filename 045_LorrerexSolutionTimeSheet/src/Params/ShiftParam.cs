/*
 * Carries the choices and filters for shift queries. It offers many column sets, such as timing,
 * summary, hours, a custom list and dynamic fields, plus groupings by shift and orders by work
 * group, shift and day. Shifts and work groups can be filtered singly or by list.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class ShiftParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        /// <summary>
        /// Custom and DynamicFields sit among fixed column sets, and each one is an enum value
        /// chosen by the caller.
        /// </summary>
        public enum Fields { Default, ShiftTiming, Shift, Id, ShiftImportInfo, ShiftSummary, WorkGroup, DistinctShift, ShiftHrs, Custom, WorkCode, HASH, ShiftDesc, Otreq, All, LgtCode, DynamicFields }
        public enum GroupBys { Default, Shift_Description, Shift }
        public enum OrderBys { Default, WorkGroup_Shift_Weekday, Shift, WorkGroup, WorkGroupAsc, WorkGroup_Shift_WorkCode, Shiftday, Shift_Asc, workgroup }

        public class Querys
        {
            public int? Id;
            public List<string> InShift;
            public List<string> InWorkGroup;
            /// <summary>
            /// IsActive and IsOtReq are plain bools, so they start false and cannot be left unset.
            /// </summary>
            public bool IsActive;
            public bool IsOtReq;
            public string Shift;
            public string ShiftType;
            public string WeekDay;
            public string WorkGroup;
        }
    }
}
