/*
 * Holds filter values for leave records: ids, employee numbers, codes and statuses, plus start and
 * end dates, each given as an exact date, a lower bound or an upper bound.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params.Querys
{
    public class LeaveQuerys
    {
        public int? Id = null;
        /// <summary>
        /// InId holds plain ints, while the other In lists here hold strings.
        /// </summary>
        public List<int> InId = null;
        public List<string> InEmpNo = null;
        public string EmpNo = string.Empty;
        public string Leave = string.Empty;
        public List<string> InLeaveCode = null;
        public List<string> InStatus = null;
        public List<string> NotInStatus = null;
        public string Status = string.Empty;
        public string EtcLink = string.Empty;
        public DateTime? StartDate = null;
        public DateTime? GreaterEqualStartDate = null;
        public DateTime? LesserEqualStartDate = null;
        public DateTime? EndDate = null;
        public DateTime? GreaterEqualEndDate = null;
        public DateTime? LesserEqualEndDate = null;
        /// <summary>
        /// BetweenStartEndDate is a single nullable date, not a pair of bounds.
        /// </summary>
        public DateTime? BetweenStartEndDate = null;
        public DateTime? OverlapStartDate = null;
        public DateTime? OverlapEndDate = null;
        public int? TrnId = null;
    }
}
