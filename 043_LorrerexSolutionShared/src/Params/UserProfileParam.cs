/*
 * Holds the options for a user profile query: all three enums offer at most Default, and Querys
 * filters by UserId, EmpNo and IsLock.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class UserProfileParam : BaseParam
    {
        #region "Constructors"

        public UserProfileParam() { }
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
            Default
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public string UserId = null;
            public string EmpNo = null;
            /// <summary>
            /// IsLock is text, not a bool, and it starts null like the other two fields.
            /// </summary>
            public string IsLock = null;
        }
        #endregion


    }
}
