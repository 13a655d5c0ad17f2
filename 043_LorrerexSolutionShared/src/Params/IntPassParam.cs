/*
 * Holds the options for a query: column set, grouping and sort as enums, and a Querys of flags and
 * text filters. All booleans in Querys start false and all strings start empty, so a new instance
 * has no flag set.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class IntPassParam : BaseParam
    {
        #region "Constructors"

        public IntPassParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            Basic,
            IntPassEmpName
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        public enum GroupBys
        {
            Default,
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            EmpNo,
            /// <summary>
            /// EMP_NO equals EmpNo (1), and IntPassEmpNameAsc follows the alias, so its value is 2.
            /// </summary>
            EMP_NO = EmpNo,
            IntPassEmpNameAsc
        }
        #endregion


        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public bool NonCaseSensitive = false;
            public bool IsLocked = false;
            public bool IsLocked2 = false;
            public bool GetEmptyGKey = false;
            public bool GetGotGKey = false;
            public bool IsMFA = false;
            public string EmpNo = string.Empty;
            public string LikeEmpNo = string.Empty;
            public string Role = string.Empty;
            public string Company = string.Empty;
            /// <summary>
            /// Query.Field is a string that is separate from the Field enum selector above.
            /// </summary>
            public string Field = string.Empty;
            public string FieldValue = string.Empty;
        }

        #endregion


    }
}
