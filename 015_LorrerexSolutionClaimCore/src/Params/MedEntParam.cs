/*
 * Sets up lookups of medical entitlement records. Field offers Basic, MaxClaim, Current,
 * Entitlement, Full and Limit. Query filters by Id, year, employee number and claim code, either
 * singly or as lists.
 */
using System.Collections.Generic;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MedEntParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            MaxClaim = 2,
            Current = 3,
            Entitlement = 4,
            Full = 5,
            Limit = 6,
        }
        public Fields Field = Fields.Default;
        #endregion

        #region GroupBy
        public enum GroupBys
        {
            Default = 0,
        }
        public GroupBys GroupBy = GroupBys.Default;
        #endregion

        #region OrderBy
        public enum OrderBys
        {
            Default = 0,
            Id = 1,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            public int? Year = null;
            public string EmpNo = string.Empty;
            /// <summary>
            /// The In lists start null, while the single-value strings start empty.
            /// </summary>
            public List<string> InEmpNo = null;
            public string ClaimCode = string.Empty;
            public List<string> InClaimCode = null;
            /// <summary>
            /// IsNullSubClaim is a plain bool that starts false. It has no unset state apart from
            /// false.
            /// </summary>
            public bool IsNullSubClaim = false;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
