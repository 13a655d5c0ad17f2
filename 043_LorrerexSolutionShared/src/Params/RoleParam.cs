/*
 * Holds the options for a role query: Fields has only Default, GroupBys is empty, OrderBy picks
 * one of four sorts, and Querys holds the filters and the Has flags.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
    public class RoleParam : BaseParam
    {
        #region "Constructors"

        public RoleParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            Module_EmpNo,
            EmpNo,
            /// <summary>
            /// fLOW is 3, the next value after EmpNo (2).
            /// </summary>
            fLOW,
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public int? Id = null;
            public string EmpNo = null;
            public string Module = null;
            public string Category = null;
            public string Flow = null;
            public string Profile = null;
            public string Role = null;
            public bool HasRole = false;
            public bool HasCompany = false;
            public bool HasMenu = false;
            public bool HasCategory = false;            
            /// <summary>
            /// NotInCompany starts as an empty list, not null, so callers can add to it straight
            /// away; every new Querys gets its own list.
            /// </summary>
            public List<string> NotInCompany = new List<string>();
        }


        #endregion


    }
}
