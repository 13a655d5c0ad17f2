/*
 * Describes lieu lookups; Field can ask for sums such as SumBalance, SumDayHour or SumTaken
 * instead of plain rows.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class LieuParam : BaseParam
    {
        public enum Fields { Default, Custom, SumBalance, SumDayHour, SumTaken }
        public enum OrderBys { Default, Custom, LeaveDate }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        /// <summary>
        /// Filters come in groups: single values, In and NotIn lists, greater and lesser bounds on
        /// date, expiry and balance, and FromEmpNo to ToEmpNo spans; the lists and nullable fields
        /// start null.
        /// </summary>
        public class Querys
        {
            public string AdjuType;
            public string AmPm;
            public DateTime? Date;
            public string EmpNo;
            public string EtcLink;
            public string FromEmpNo;
            /// <summary>
            /// GeYearDate and YearDate are nullable ints, kept apart from the DateTime bounds.
            /// </summary>
            public int? GeYearDate;
            public double? GreaterBalance;
            public DateTime? GreaterEqualDate;
            public DateTime? GreaterEqualExpiredNull;
            public int? Id;
            public List<string> InEmpNo;
            public List<int> InId;
            public List<string> InLeaveCode;
            public List<string> InStatus;
            public List<string> InType;
            /// <summary>
            /// These three are plain bools, so a new Query always holds false for them rather than
            /// an unset value.
            /// </summary>
            public bool IsApplyLieu;
            public bool IsStandInSupInbox;
            public bool IsSupInbox;
            public string LeaveCode;
            public DateTime? LesserEqualDate;
            public DateTime? LesserEqualExpired;
            public int? LinkId;
            public List<int> NotInLinkId;
            public List<string> NotInType;
            public string Reference;
            public string Remarks;
            public string Remarks2;
            public int? Stage;
            public string Status;
            public string ToEmpNo;
            public string Type;
            public int? YearDate;
        }
    }
}
