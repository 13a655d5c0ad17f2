/*
 * Carries the choices and filters for PhEve queries. Basic is the only column choice besides
 * Default, Date is the only order, and the filters are Date, Id, State and Year.
 */
using System;

namespace Lorrerex.Solution.TimeSheet.Params
{
    public class PhEveParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public enum Fields { Default, Basic }
        public enum GroupBys { Default }
        public enum OrderBys { Default, Date }

        public class Querys
        {
            /// <summary>
            /// A nullable date, left null when no date filter is wanted.
            /// </summary>
            public DateTime? Date;
            public int? Id;
            public string State;
            public string Year;
        }
    }
}
