/*
 * Describes menu lookups filtered by Id, module, profile, role, tag or inProfile.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class MenuParam : BaseParam
    {
        /// <summary>
        /// Profile aliases Distinct, value 1, so both names give the same setting.
        /// </summary>
        public enum Fields { Default, Distinct, Profile = Distinct }
        public enum OrderBys { Default }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id;
            public string Module;
            public string Profile;
            public string Role;
            public string Tag;
            public string inProfile;
        }
    }
}
