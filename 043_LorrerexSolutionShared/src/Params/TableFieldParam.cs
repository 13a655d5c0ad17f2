/*
 * Holds the options for a table field query: each of the three enums has only Default, so a new
 * instance already has every selector set, and Querys carries one Database text that starts empty.
 */
namespace Lorrerex.Solution.Shared.Params
{
    public class TableFieldParam : BaseParam
    {
        #region "Constructors"

        public TableFieldParam() { }
        #endregion

        #region "Fields"    
        public Fields Field;

        public enum Fields
        {
            Default,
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
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public string Database = string.Empty;
        }

        #endregion


    }
}
