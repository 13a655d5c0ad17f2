namespace Lorrerex.eSolution.eClaim.Data
{
    using System;
    using System.Collections.Generic;
    using Lorrerex.eSolution.Adapter;
    using Lorrerex.DbUtil;
    public class ClaimFlowAdapter : BaseAdapter
    {
        /// <summary>
        /// Gets the flow group of the given medical claim code
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sClaimCode"></param>
        /// <returns></returns>
        public string GetClaimFlowGroup(ref DbConnect dbConn, string sClaimCode)
        {
            // sClaimCode must not be null, since Trim is called on it before the query runs;
            // surrounding spaces are removed so a padded code still matches.
            var parameters = new Dictionary<string, object>() { { "CODE", sClaimCode.Trim() } };
            var apsql = "SELECT FLOW_GROUP FROM CODE WHERE CATEGORY ='MED' AND CODE= " + dbConn.ParamSyntax + "CODE";

            string sFlowGroup = string.Empty;

            // The result starts as an empty string, so a code with no matching 'MED' row gives
            // back an empty flow group rather than null.
            dbConn.ExecuteScalar(apsql,
                                false,
                                ref sFlowGroup,
                                parameters);

            return sFlowGroup;
        }

        /// <summary>
        /// Gets the claim flow group based on the transaction #
        /// </summary>
        /// <param name="dbConn"></param>
        /// <param name="sTransNo"></param>
        /// <returns></returns>
        public string GetClaimFlowGroupBasedOnTransNo(ref DbConnect dbConn, string sTransNo)
        {
            // sTransNo must not be null; it is trimmed so padded transaction numbers still match.
            var parameters = new Dictionary<string, object>() { { "TRANS_NO", sTransNo.Trim() } };

            // fetch the group based on transaction no as the claim code may not be the same
            var apsql = "SELECT FLOW_GROUP FROM CODE WHERE CATEGORY ='MED' AND CODE = (SELECT MEDICAL_CODE FROM MEDICAL WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO)";

            string sFlowGroup = string.Empty;

            // When the transaction has no medical record, or its code has no 'MED' row, the empty
            // string set above is returned.
            dbConn.ExecuteScalar(apsql,
                                false,
                                ref sFlowGroup,
                                parameters);

            return sFlowGroup;
        }

        public class Query
        {
        }

        public class Parameter
        {
            public ClaimFlowAdapter.Query Query = new ClaimFlowAdapter.Query();
            /// <summary>
            /// The new modifier hides members of the same name inherited from BaseAdapter.
            /// </summary>
            public new ClaimFlowAdapter.Field Field;
            public new ClaimFlowAdapter.GroupBy GroupBy;
            public ClaimFlowAdapter.OrderBy OrderBy;
        }

        public enum OrderBy
        {
            CategoryCode,
        }
    }
}
