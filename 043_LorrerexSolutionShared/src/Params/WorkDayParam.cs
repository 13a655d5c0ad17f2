/*
 * Holds the options for a work day query: Field picks Default or Basic, OrderBy picks a sort by
 * date and state code or by date, and Querys holds the filters.
 */
using System;

namespace Lorrerex.Solution.Shared.Params
{
    public class WorkDayParam : BaseParam
    {
        #region "Constructors"

        public WorkDayParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            Basic
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
            Default,
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            Date_StateCode,
            Date_Asc
        }
        #endregion


        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// Date is one exact value, while GreaterEqualDate and LesserEqualDate form a range
            /// whose bounds can be set one at a time.
            /// </summary>
            public DateTime? Date = null;
            public DateTime? GreaterEqualDate = null;
            public DateTime? LesserEqualDate = null;
            public string State = null;
        }
        #endregion


    }
}
