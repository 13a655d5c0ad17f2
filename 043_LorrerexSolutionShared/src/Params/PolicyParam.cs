using Lorrerex.Shared;

namespace Lorrerex.Solution.Shared.Params
{
    public partial class PolicyParam : BaseParam
    {
        /// <summary>
        /// Left unset, this is Fields.Default, because an enum field starts at zero and Default is
        /// the first member.
        /// </summary>
        public Fields Field;

        public GroupBys GroupBy;

        public OrderBys OrderBy;

        /// <summary>
        /// Created with the param so callers can set criteria directly; it is null only if
        /// reassigned.
        /// </summary>
        public Querys Query = new Querys();


        /// <summary>
        /// Id starts null and the text criteria start empty rather than null.
        /// </summary>
        public class Querys
        {
            /// <summary>
            /// 資料編號
            /// </summary>
            public int? Id = null;

            /// <summary>
            /// 系統服務代碼
            /// </summary>
            public string Code = string.Empty;

            /// <summary>
            /// 系統模組代碼
            /// </summary>
            public string Module = string.Empty;

            /// <summary>
            /// ROLE代碼
            /// </summary>
            public string MapCode = string.Empty;

            /// <summary>
            /// 平台語系
            /// </summary>
            public string Language = string.Empty;
        }

        public enum Fields
        {
            /// <summary>
            /// 全部
            /// </summary>
            Default,

            /// <summary>
            /// 基本資料
            /// </summary>
            Basic,

            /// <summary>
            /// 呈現資料
            /// </summary>
            View,
            Policy = Basic
        }

        /// <summary>
        /// Default is the zero member, so an unset OrderBy selects it.
        /// </summary>
        public enum OrderBys
        {
            /// <summary>
            /// 全部
            /// </summary>
            Default,

            /// <summary>
            /// 資料編號
            /// </summary>
            Id
        }
    }
}
