/*
 * Holds the options for a record query: Field picks the columns or a count or distinct list,
 * GroupBy and OrderBy can use Action or Location, and Querys holds the filters. Table sits beside
 * Query as a separate text and starts null.
 */
using System;

namespace Lorrerex.Solution.Shared.Params
{
    public class RecordParam : BaseParam
    {
        #region "Constructors"

        public RecordParam() { }
        #endregion
       
        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            Action,
            Location,
            Count,
            Custom,
            DistinctLocation,
            DistinctAction,
            DistinctYear,
            /// <summary>
            /// ACTION and LOCATION equal Action (1) and Location (2), the same numbers that the
            /// GroupBys and OrderBys members of those names have.
            /// </summary>
            ACTION = Action, LOCATION = Location
        }


        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
            Default,
            Action,
            Location,
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,                    
            Action,
            Location,
            ACTION = Action, LOCATION = Location
        }
        #endregion

        #region "Query"
        public string Table;
        public Querys Query = new Querys();

        public class Querys
        {
            public DateTime? GreaterEqualDate = null;
            public DateTime? LesserEqualDate = null;
            public string UserId = string.Empty;
            public string EmpNo = string.Empty;
            public string Module = string.Empty;
            public string Action = string.Empty;
            public string Location = string.Empty;
            public int? RecordId = null;
            /// <summary>
            /// Key1 to Key3 are three separate text keys, and each starts empty.
            /// </summary>
            public string Key1 = string.Empty;
            public string Key2 = string.Empty;
            public string Key3 = string.Empty;
        }

        #endregion
    }
}
