/*
 * Holds the options for a user query: Field picks Default or Custom, OrderBy can sort on the last
 * password change ascending or descending, and Querys filters by UserId and EmpNo, both starting
 * null.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class UserParam : BaseParam
    {
        #region "Constructors"

        public UserParam() { }
        #endregion

        #region "Fields"
        public Fields Field;

        public enum Fields
        {
            Default,
            Custom
        }
        #endregion


        #region "GroupBy"
        public GroupBys GroupBy;

        /// <summary>
        /// Because this enum is empty, GroupBy starts as 0 with no name.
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
            PasswordLastChangeAsc,
            PasswordLastChangeDesc
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public string UserId = null;
            public string EmpNo = null;
        }
        #endregion


    }
}
