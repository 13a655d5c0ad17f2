/*
 * Describes family member lookups, with dates such as BirthDate and GeBirthDate held as strings
 * rather than DateTime.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class FamilyParam : BaseParam
    {
        public enum Fields { Default, Basic, Custom, Full, Distinct }
        public enum OrderBys { Default, BirthDate }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Adopted;
            public string BirthDate;
            public string EmpNo;
            public string GeBirthDate;
            public string IcPassportNum;
            /// <summary>
            /// Id is a plain int, so a new Query holds 0 here rather than null, unlike SharedPl.
            /// </summary>
            public int Id;
            public string Relationship;
            public int? SharedPl;
        }
    }
}
