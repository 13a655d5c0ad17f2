/*
 * Sets up setting lookups. Field offers Basic, SettingValue and KEYVALUE, plus aliases of Default.
 * Query filters by Id, setting key, claim code, category, benefit scheme, BenefitSchemeOrAll, or a
 * list of LikeSettingValues.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class SettingParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            SettingValue = 2,
            /// <summary>
            /// DEFAULT, All and Config all equal Default (0). KEYVALUE is a separate value (3).
            /// </summary>
            DEFAULT = Default,
            KEYVALUE = 3,
            All = Default,
            Config = Default,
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
            /// <summary>
            /// DEFAULT aliases Default (0).
            /// </summary>
            DEFAULT = Default,
        }
        public OrderBys OrderBy = OrderBys.Default;
        #endregion

        #region Querys
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// SettingKey is a nullable int that starts null.
            /// </summary>
            public int? SettingKey = null;
            public string ClaimCode = string.Empty;
            public string Category = string.Empty;
            public string BenefitScheme = string.Empty;
            public string BenefitSchemeOrAll = string.Empty;
            /// <summary>
            /// LikeSettingValues starts null rather than as an empty list.
            /// </summary>
            public List<string> LikeSettingValues = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
