/*
 * Holds the options for a record detail query: Field picks Default or a distinct operation or
 * module list, GroupBys is empty, and Querys holds the filters.
 */
using System;

namespace Lorrerex.Solution.Shared.Params
{
    public class RecordDetailParam : BaseParam
    {
        #region "Constructors"

        public RecordDetailParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            DistinctOperation,
            DistinctModule,            
        }

        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            /// <summary>
            /// LinkId is a plain int, so it starts at 0 and cannot be null; Module, Action, UserId
            /// and Location have no initializer and start null.
            /// </summary>
            public int LinkId;
            public string Module;
            public string Action;
            public DateTime? GreaterEqualDate = null;
            public DateTime? LesserEqualDate = null;
            public string UserId;
            public string Location;
        }

        #endregion


    }
}
