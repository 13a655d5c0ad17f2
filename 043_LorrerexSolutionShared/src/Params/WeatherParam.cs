/*
 * Holds the options for a query filtered by Id, Date and Api text and sorted by Default, Operation
 * or Module.
 */
using System;

namespace Lorrerex.Solution.Shared.Params
{
    public class WeatherParam : BaseParam
    {
        #region "Constructors"

        public WeatherParam() { }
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
        }
        #endregion

        #region "OrderBy"
        public OrderBys OrderBy;

        public enum OrderBys
        {
            Default,
            Operation,
            Module
        }
        #endregion


        #region "Query"
        public Querys Query = new Querys();

        public class Querys
        {
          
            public int? Id = null;
            /// <summary>
            /// Date is a single nullable DateTime, not a range; Api starts empty, while Id and Date
            /// start null.
            /// </summary>
            public DateTime? Date = null;
            public string Api = string.Empty;
        
        }
        #endregion


    }
}
