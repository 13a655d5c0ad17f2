/*
 * Holds the options for a code query: Field picks Default, Basic or one of two distinct-code
 * column sets, OrderBy picks between Default and Code, and Querys filters by one Code or by a list
 * of codes.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
    public class QueryParam : BaseParam
    {
        #region "Constructors"

        public QueryParam() { }
        #endregion

        #region "Fields"    
        public Fields Field;

        public enum Fields
        {
            Default,          
            Basic,
            DistinctCode,
            DistinctCodeDesc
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
            Code
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public string Code = string.Empty;
            /// <summary>
            /// InCode starts null rather than as an empty list.
            /// </summary>
            public List<string> InCode = null;
           
        }

        #endregion


    }
}
