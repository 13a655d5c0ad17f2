/*
 * Carries time sheet query criteria as plain public fields with no logic of its own; most string
 * criteria start as empty strings, while nullable values and lists start as null and flags start
 * as false.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.TimeSheet.Params.Querys
{
    public class TimeSheetQuerys
    {
        public int? Id;
        public List<int?> InId;
        public string EmpNo = string.Empty;
        public List<string> InEmpNo;
        public string FromEmpNo = string.Empty;
        public string ToEmpNo = string.Empty;
        public string Period = string.Empty;
        public string Status = string.Empty;
        /// <summary>
        /// Date and the two pairs of date bounds are separate nullable fields, and each stays null
        /// until assigned.
        /// </summary>
        public System.DateTime? Date;
        public System.DateTime? GreaterEqualDate;
        public System.DateTime? LesserEqualDate;
        public System.DateTime? GreaterDate;
        public System.DateTime? LesserDate;
        public double? GreaterLate;
        public double? GreaterAllLate;
        public double? GreaterUnderTime;
        public bool IsLate;
        public bool IsUndertime;
        public string QueryCode = string.Empty;
        public string Filter = string.Empty;
        public string Type = string.Empty;
        /// <summary>
        /// Odd has no initializer, so unlike the other strings it starts as null.
        /// </summary>
        public string Odd;
        public bool IsOdd;
        public bool IsLeave;
        public bool IsOff;
        public bool IsSupInbox;
        public List<string> InWorkGroup;
        public List<string> InPayPeriod;
        public List<string> InPayCycle;
    }
}
