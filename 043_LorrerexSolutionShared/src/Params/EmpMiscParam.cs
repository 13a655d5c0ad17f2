/*
 * Holds the options for an employee-related query for the caller to fill in: three enum selectors
 * (Field, GroupBy, OrderBy) and a Querys object of filter values. A new instance has each selector
 * at its zero member, Default, and gets its own Querys.
 */
using System.Collections.Generic;

namespace Lorrerex.Solution.Shared.Params
{
    public class EmpMiscParam : BaseParam
    {
        #region "Constructors"

        public EmpMiscParam() { }
        #endregion

        #region "Fields"    
        public Fields Field;

        public enum Fields
        {
            Default,
            Custom,
            /// <summary>
            /// CustomField is an alias that equals Custom (1), so once stored in Field the two
            /// cannot be told apart.
            /// </summary>
            CustomField = Custom,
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
            Custom,
        }
        #endregion

        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
            public string EmpNo = string.Empty;
            public List<string> InEmpNo = null;
        }

        #endregion


    }
}
