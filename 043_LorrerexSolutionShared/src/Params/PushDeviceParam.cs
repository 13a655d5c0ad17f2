/*
 * Query filters by EmpNo, Id and IsRead. Id and IsRead are nullable ints, so both start null
 * rather than zero, and Field and OrderBy offer only Default.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class PushDeviceParam : BaseParam
    {
        public enum Fields { Default }
        public enum OrderBys { Default }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string EmpNo;
            public int? Id;
            public int? IsRead;
        }
    }
}
