/*
 * Holds the options for a setup query: Field picks Default, Basic or EmpFields columns, OrderBy
 * picks a sort by number, company or name, and Querys holds the filters.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
    public class SetupParam : BaseParam
    {
        #region "Constructors"

        public SetupParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            Basic,
            EmpFields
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
            EmpNo,
            EmpCom,
            EmpName
        }
        #endregion


        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            /// <summary>
            /// Every text filter here starts null rather than empty, and NonCaseSensitive starts
            /// false.
            /// </summary>
            public bool NonCaseSensitive = false;
            public int? Id = null;
            public string EmpNo = null;
            public string EmpCompany = null;
            /// <summary>
            /// EmpCompany and NotEmpCompany are separate fields, and both are null at the start.
            /// </summary>
            public string NotEmpCompany = null;
            public string LoginId = null;
            public string Role = null;
            public string LikeEmpName = null;            
            public string LikeEmpNo = null;
            public string Module = null;
            public string Flow = null;
            public List<string> InEmpNo = null;
            public string EmpEmail = null;
        }
        #endregion


    }
}
