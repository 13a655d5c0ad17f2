/*
 * Query carries Action, Id, Location, Module and UserId, an InAction list that starts null, the
 * nullable GreaterEqualDate and LesserEqualDate bounds, and LikeEmpNo and LikeUserId. Field has
 * only Default.
 */
using System;
using System.Collections.Generic;
using Lorrerex.Solution.Shared.Items;

namespace Lorrerex.Solution.Shared.Params
{
    public class SmsLogParam : BaseParam
    {
        public enum Fields { Default }
        /// <summary>
        /// ByDateDesc shares DateTimeDesc's value, so both names select the same ordering, and a
        /// switch cannot list them as separate cases.
        /// </summary>
        public enum OrderBys { Default, DateTime, DateTimeDesc, LinkId_DateTimeDesc, ByEmpNoUserID, ByDateDesc = DateTimeDesc }

        public Fields Field;
        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public string Action;
            public DateTime? GreaterEqualDate;
            public int? Id;
            public List<string> InAction;
            public DateTime? LesserEqualDate;
            public string LikeEmpNo;
            public string LikeUserId;
            public string Location;
            public string Module;
            public string UserId;
        }
    }
}
