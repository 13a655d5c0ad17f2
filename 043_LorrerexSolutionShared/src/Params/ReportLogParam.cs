/*
 * Query holds a nullable Id plus the LoginId, Module, Role, Status, UserId and Value strings.
 * OrderBy may be Default or Id.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class ReportLogParam : BaseParam
    {
        /// <summary>
        /// Join is given Basic's value, so the two names are one number: a switch can carry only
        /// one case label for them, and any test for Join also matches Basic.
        /// </summary>
        public enum Fields { Default, Basic, Join = Basic }
        public enum OrderBys { Default, Id }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string LoginId;
            public string Module;
            public string Role;
            public string Status;
            public string UserId;
            public string Value;
        }
    }
}
