/*
 * Holds filter values for an approval lookup: single values and In lists for employee, supervisor
 * and module, numeric range bounds, and three properties, two of which the constructor sets.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params.Querys
{
    public class ApprovalQuerys
    {
        public int? Id = null;
        public string EmpNo = string.Empty;
        public string SupNo = string.Empty;
        public string Module = string.Empty;
        public string Code = string.Empty;
        public string Category = string.Empty;
        public List<string> InEmpNo = null;
        public List<string> InSupNo = null;
        public List<string> InModule = null;
        public string Flow = string.Empty;
        /// <summary>
        /// Level starts at 0, not null, unlike the other nullable ints here.
        /// </summary>
        public int? Level = 0;
        public int? StandIn = null;
        public int? GreaterEqualStandIn = null;
        public double? RangeValue = null;
        public double? RangeFrom = null;
        public double? RangeTo = null;

        /// <summary>
        /// Field initializers run first; this body then sets IsNormal to true and LinkBySup to
        /// false, while LikeSup stays null.
        /// </summary>
        public ApprovalQuerys()
        {
            IsNormal = true;
            LinkBySup = false;
        }
        public bool IsNormal { get;set; }
        public bool LinkBySup { get; set; }
        public string LikeSup { get; set; }
    }
}
