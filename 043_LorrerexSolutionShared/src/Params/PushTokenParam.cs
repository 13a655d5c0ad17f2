/*
 * Query filters by Device, EmpNo, Id, Module and Token. IsActive and IsSubscribe are nullable, so
 * an unset filter differs from false, and Field adds DistinctEmpNoDepartment beside Default.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class PushTokenParam : BaseParam
    {
        public enum Fields { Default, DistinctEmpNoDepartment }
        public enum OrderBys { Default }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Device;
            public string EmpNo;
            public int? Id;
            public bool? IsActive;
            public bool? IsSubscribe;
            public string Module;
            /// <summary>
            /// NotInFailMessage starts null, so a caller must create the list before adding values
            /// to it.
            /// </summary>
            public List<string> NotInFailMessage;
            public string Token;
        }
    }
}
