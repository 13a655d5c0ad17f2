/*
 * Sets up mail CC lookups. Field offers Basic, Mail, IdCodeDesc and CodeDescCc, plus aliases.
 * Query filters by Id, excluded Id, event number, name, or a list of claim codes.
 */
using Lorrerex.Misc;
using System.Collections.Generic;

namespace Lorrerex.Solution.Claim.Core.Params
{
    public class MailCcParam : BaseParam
    {
        #region Field
        public enum Fields
        {
            Default = 0,
            Basic = 1,
            Mail = 2,
            IdCodeDesc = 3,
            CodeDescCc = 4,
            /// <summary>
            /// Min and Id_Cd_Desc both equal IdCodeDesc (3). All equals Default (0), so choosing
            /// All is the same as leaving Field unset.
            /// </summary>
            Min = IdCodeDesc,
            All = Default, Id_Cd_Desc = IdCodeDesc,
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
            public int? NotId = null;
            public int? Event = null;
            public string Name = string.Empty;
            /// <summary>
            /// InClaimCode starts null rather than as an empty list.
            /// </summary>
            public List<string> InClaimCode = null;
        }
        public Querys Query = new Querys();
        #endregion
    }
}
