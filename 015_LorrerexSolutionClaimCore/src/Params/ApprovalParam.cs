/*
 * Carries approval lookup parameters: a field set, grouping, ordering, and a query holding an
 * optional id, employee number, flow and role strings, and paired nullable date and link-id
 * bounds.
 */
using System;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class ApprovalParam : BaseParam
    {
        public Fields Field;
        public GroupBys GroupBy;

        public OrderBys OrderBy;
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id = null;
            public string EmpNo = string.Empty;
            public string Flow = string.Empty;
            public string Role = string.Empty;
            public DateTime? GreaterEqualDate = null;
            public DateTime? LessEqualDate = null;
            public int? GreaterEqualLinkId = null;
            public int? LessEqualLinkId = null;
        }

        public enum Fields
        {
            Default,
            Basic,
        }

        /// <summary>
        /// Because this enum is nested, the OrderBy field above resolves to it rather than to any
        /// OrderBys type outside the class; its values are Default (0) and Id (1).
        /// </summary>
        public enum OrderBys
        {
            Default,
            Id,
        }
    }
}
