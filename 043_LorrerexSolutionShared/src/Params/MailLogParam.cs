/*
 * Holds the options for a mail log query: Field picks General or Content columns beyond Default,
 * OrderBy picks the sort, and Querys holds the filters. Exact filters such as EmpNo and UserId sit
 * beside Like variants of the same fields, and dates use two nullable bounds.
 */
using System;
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
    public class MailLogParam : BaseParam
    {
        #region "Constructors"

        public MailLogParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            General,
            Content
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        /// <summary>
        /// Because this enum is empty, GroupBy stays 0, which names no member.
        /// </summary>
        public enum GroupBys
        {
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            LinkId_dATE_tIME,
            dATE_tIME,
            /// <summary>
            /// Date_Ascending equals dATE_tIME (2), so choosing either one stores the same value.
            /// </summary>
            Date_Ascending = dATE_tIME
        }
        #endregion


        #region "Query"
        public Querys Query = new Querys();
        
        public class Querys
        {
            public int? Id = null;
            /// <summary>
            /// InId is a list of nullable ints, so the list can hold null entries as well as be
            /// null itself.
            /// </summary>
            public List<int?> InId = null;
            public DateTime? GreaterEqualDate = null;
            public DateTime? LesserEqualDate = null;
            public string EmpNo = string.Empty;
            public string UserId = string.Empty;
            public string LikeKeys = string.Empty;
            public string LikeEmpNo = string.Empty;
            public string LikeUserId = string.Empty;
            public string Module = string.Empty;
            public string Category = string.Empty;
            public string LinkId = string.Empty;
            public string LikeTo = string.Empty;
        }

        #endregion


    }
}
