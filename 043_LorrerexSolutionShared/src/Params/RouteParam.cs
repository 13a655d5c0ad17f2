/*
 * Holds the options for a route query: TableName sits beside the enums as its own text, OrderBy
 * sorts by Default or Level, and Querys holds the filters.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
    public class RouteParam : BaseParam
    {
        public string TableName;
        #region "Constructors"

        public RouteParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
            Default
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            Level
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id = null;
            public int? TransId = null;
            public string Flow = string.Empty; 
            public string Type = string.Empty;
            public string EmpNo = string.Empty;
            public List<string> InEmpNo = null;
            public int? Stage = null;
            public int? StandIn = null;
            /// <summary>
            /// Level is a plain int that starts at 0, while Stage and StandIn are nullable and
            /// start null.
            /// </summary>
            public int Level = 0;
            public string Role = string.Empty;
            public string Status = string.Empty;
            public string Category = string.Empty;
            public string UserId = string.Empty;
            public List<string> InUserId = null;
            /// <summary>
            /// GreaterEqualLinkId and LessEqualLinkId are two separate bounds, and both stay null
            /// until set.
            /// </summary>
            public int? GreaterEqualLinkId;
            public int? LessEqualLinkId;
            /// <summary>
            /// InTransId has no initializer, so it starts null, and it holds plain ints, unlike the
            /// string lists above.
            /// </summary>
            public List<int> InTransId;
        }

        #endregion

    }
}
