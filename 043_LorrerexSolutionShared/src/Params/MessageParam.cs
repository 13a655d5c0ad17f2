/*
 * Describes message lookups, orderable by TimeDesc; Query filters by sender, recipient, body, a
 * LesserId bound, a NotEqualFromEmpNo exclusion and a nullable Read flag that starts null.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class MessageParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default, TimeDesc }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Body;
            public string EmpNo;
            public string From;
            public int? LesserId;
            public string NotEqualFromEmpNo;
            public bool? Read;
            public string To;
        }
    }
}
