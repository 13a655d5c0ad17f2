/*
 * Describes approval group lookups and adds a GroupBy choice to Field and OrderBy; Query pairs
 * single values with In lists such as InCode and InSupNo, which start null.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class ApprovalGroupParam : BaseParam
    {
        /// <summary>
        /// TransNo aliases Custom (both 2), so the two are one value and cannot appear as separate
        /// case labels in one switch.
        /// </summary>
        public enum Fields { Default, ApprovalSet, Custom, DistinctCode, DistinctCodeFlow, Id, TransNo = Custom }
        /// <summary>
        /// EmployeeNumber_LevelAsc aliases Custom, value 1 in this enum.
        /// </summary>
        public enum OrderBys { Default, Custom, Level, ModuleFlow, SortNo, EmployeeNumber_LevelAsc = Custom }
        public enum GroupBys { Default, Custom }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Category;
            public string Code;
            public string Flow;
            public int? GreaterEqualStandIn;
            public int? Id;
            public List<string> InCode;
            public List<string> InSupNo;
            public int? Level;
            public string Module;
            public int? NotId;
            public int? StandIn;
            public string SupNo;
        }
    }
}
