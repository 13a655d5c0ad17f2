/*
 * Holds the options for an XML table query; unlike the other param classes here, it does not
 * derive from BaseParam. All three enums have only Default, and Querys carries flags and text
 * filters.
 */
using System;

namespace Lorrerex.Solution.Shared.Params
{
    public class XmlTableParam
    {
        #region "Constructors"

        public XmlTableParam() { }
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
            Default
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
            public bool TerminatedEmp = false;
            public bool NotTerminatedEmp = false;
            public string HiredYear = "";
            public string LikeCode = "";
            public string LikeDesc = "";
            public string FinPeriod = "";
            public string EmpCode = "";
            public string EmpNo = "";
            /// <summary>
            /// FromDate and ToDate are not nullable, so they start at DateTime.MinValue, and the
            /// text fields here start as "" rather than null.
            /// </summary>
            public DateTime FromDate = DateTime.MinValue;
            public DateTime ToDate = DateTime.MinValue;            
        }
        #endregion
    }
}
