using Lorrerex.DbUtil;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;


namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Reads and seeds the claim policy text in EMODULE_POLICY.
    /// </summary>
    public class PolicyAdapter : BaseAdapter
    {
        #region Data Structure

        public class Query
        {

        }

        public class Parameter
        {
            public Field Field;                      // A comma separated list of fields you wish returned, defaults to all fields in table 
            public GroupBy GroupBy;                  // A comma separated list of fields on which to group the results, defaults to the primary key 
            public OrderBy OrderBy;                  // A comma separated tlist of fields you wish to sort on 
            new public Query Query = new Query();
        }
        #endregion

        #region Members

        #endregion
        #region Methods

        /// <summary>
        /// Returns the CLM policy that has no sub-category. The result is an empty string if no row
        /// exists, and the result of ExecuteScalar is ignored.
        /// </summary>
        public string GetPolicyMsg(ref DbConnect dbConn)
        {
            string strSql = "SELECT POLICY FROM EMODULE_POLICY WHERE (CATEGORY='CLM')";

            // COALESCE treats a NULL sub-category and an empty one the same way.
            strSql += " AND (COALESCE(SUB_CATEGORY, '')='') ";

            string sPolicy = string.Empty;
            dbConn.ExecuteScalar(strSql, false, ref sPolicy);
            return sPolicy;
        }

        public bool Insert(ref DbConnect dbConn)
        {
            // Seeds a placeholder policy row. Repeated calls add more rows, and then GetPolicyMsg
            // returns the first row found.
            return dbConn.ExecuteNonQuery("INSERT INTO EMODULE_POLICY (GROUP_ID,CATEGORY,POLICY) VALUES('MAIN','CLM','POLICY')", false);
        }

        /// <summary>
        /// This must stay in step with the filter in GetPolicyMsg.
        /// </summary>
        public string GetQueryString()
        {
            return "SELECT * FROM EMODULE_POLICY WHERE (CATEGORY='CLM') AND (COALESCE(SUB_CATEGORY, '')='')";
        }
        #endregion
    }
}
