/*
 * Holds the options for a query over timed entries: Fields has only Default, GroupBys has no
 * members, OrderBys offers several sorts, and Querys carries the filters. A date range is given by
 * two separate nullable bounds, and either of them may be left null.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
    public class LocationParam : BaseParam
    {
        #region "Constructors"

        public LocationParam() { }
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

        /// <summary>
        /// Because this enum has no members, GroupBy starts as 0, a value that has no name.
        /// </summary>
        public enum GroupBys
        {
            
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            EmpNoDateTime,
            iD,
            DateTimeIn
        }
        #endregion


        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public string UserId = string.Empty;
            public string EmpNo = string.Empty;
            public string Module = string.Empty;
            public string SessionId = string.Empty;
            public int? Id = null;
            public List<string> InEmpNo = null;
            public DateTime? GreaterEqualDate = null;
            public DateTime? LesserEqualDate = null;
        }
       #endregion


    }
}
