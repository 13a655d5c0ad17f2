/*
 * Query filters by Id, ComId, Code and Year, a Date, and the GreaterDate and LesserDate bounds.
 * All three dates are nullable, so each can stay unset, and OrderBy adds Date.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared2.Params
{
    public class PayGroupCalendarParam : BaseParam
    {
        public enum Fields { Default, Basic }
        public enum OrderBys { Default, Date }

        public Fields Field;
        public OrderBys OrderBy;
        public GroupBys GroupBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string ComId;
            public string Code;
            public string Year;
            public DateTime? Date;
            public DateTime? GreaterDate;
            public DateTime? LesserDate;
        }
    }
}
