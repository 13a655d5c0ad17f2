/*
 * Holds filter values for leave detail rows: link ids, statuses, dates, employee numbers and leave
 * codes, each with a single form, an In form and sometimes a Not form, plus flags.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params.Querys
{
   public class LeaveDetailsQuerys
    {
        public int? LinkId = null;
        public int? NotLinkId = null;
        public string Status = string.Empty;
        public DateTime? Date = null;
        public List<int?> InLinkId = null;
        public List<int?> InAutoInc = null;
        public int? GreaterId = null;
        public DateTime? GreaterEqualDate = null;
        public DateTime? LesserEqualDate = null;
        public List<string> InStatus = null;
        public List<string> NotInStatus = null;
        public List<DateTime> InDates = null;
        public string EmpNo = string.Empty;
        public List<string> InEmpNo = null;
        public List<string> InLeaveCode = null;
        public List<string> NotInLeaveCode = null;
        public string AmPm = string.Empty;
        public string LeaveCode = string.Empty;    
        public int? Year = null;
        public string Period = string.Empty;
        public string Child = string.Empty;
        /// <summary>
        /// Type is the only field here with a non-empty text default, "leave", so a fresh instance
        /// already carries that value.
        /// </summary>
        public string Type = "leave";
        /// <summary>
        /// IsApproved is a string, not a bool, and it starts null.
        /// </summary>
        public string IsApproved = null;
        public bool IsUrgent = false;
        public bool IsBlock = false;
    }
}
