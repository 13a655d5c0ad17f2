/*
 * Sets up lookups of employee claim entitlement records. Field chooses the Basic, Entitlement,
 * WithoutEmp or Full column set. OrderBy sorts by Id, by employee name then claim code, or by
 * EmpMedical. Query holds single-value and list filters on Id, year, employee number and claim
 * code.
 */
using System.Collections.Generic;
using Lorrerex.Misc;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class EmpClaimParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            Entitlement = 2,
            WithoutEmp = 3,
            Full = 4,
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
            EmpName_ClaimCode = 2,
            EmpMedical = 3,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// NotId sits beside Id as a separate nullable filter. Both start null, so a caller
            /// sets only the one it needs.
            /// </summary>
            public int? NotId = null;
            public int? Year = null;
            /// <summary>
            /// InYear is a list of nullable ints, so its entries may themselves be null. Like the
            /// other In lists, it starts null rather than empty.
            /// </summary>
            public List<int?> InYear = null;
            public string EmpNo = string.Empty;
            public List<string> InEmpNo = null;
            public string ClaimCode = string.Empty;
            public List<string> InClaimCode = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
