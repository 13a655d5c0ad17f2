/*
 * Holds the options for a history query: Field chooses Default or Basic columns, OrderBy sorts by
 * employee number or change date, and Querys carries the filters. Every string filter starts empty
 * and NonCaseSensitive starts false.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class IntPassHisParam : BaseParam
    {
        #region "Constructors"

        public IntPassHisParam() { }
        #endregion

        #region "Fields"
        /// <summary>
        /// This Field is the enum selector, and Query.Field below is a separate string, so the two
        /// names refer to different things.
        /// </summary>
        public Fields Field;

        public enum Fields
        {
            Default,
            Basic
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
            ChangeDate
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public bool NonCaseSensitive = false;
            public string EmpNo = string.Empty;
            public string Company = string.Empty;
            public string Field = string.Empty;
            public string FieldValue = string.Empty;
        }

        #endregion


    }
}
