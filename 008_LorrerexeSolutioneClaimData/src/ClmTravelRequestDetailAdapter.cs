/*
 * Reads the detail lines of a travel request from CLM_TRAVEL_REQ_DETAIL and checks whether a
 * claim's data was copied from a request. Open filters by TRANS_NO and REC_ID and sorts the lines
 * by the ORDERING that CLM_TRAVEL_EXP_SETTING gives each line's SUBCODE within the chosen expense
 * category, then by SUBCODE and REC_ID.
 */
using System.Collections.Generic;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmTravelRequestDetailAdapter : BaseAdapter
    {
        public enum Field
        {
            Default,
        }
        /// <summary>
        /// QueryField, when set, replaces the CLM.* column list; ExpensesCategory picks which
        /// setting rows supply the sort order.
        /// </summary>
        public class Query
        {
            public string[] QueryField;
            public string TransNo;
            public string RecId;
            public string ExpensesCategory;
        }
        public class Parameter
        {
            public Field Field;
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        private readonly string TableName = "CLM_TRAVEL_REQ_DETAIL";

        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmTrvReq)
        {
            var htbParam = new Dictionary<string, object>();
            var sWhere = string.Empty;

            //Trans No
            if (!string.IsNullOrEmpty(prmTrvReq.Query.TransNo))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "TRANS_NO=" + dbConn.ParamSyntax + "TRANS_NO";
                htbParam.Add("TRANS_NO", prmTrvReq.Query.TransNo);
            }

            //Rec ID
            if (!string.IsNullOrEmpty(prmTrvReq.Query.RecId))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "REC_ID=" + dbConn.ParamSyntax + "REC_ID";
                htbParam.Add("REC_ID", prmTrvReq.Query.RecId);
            }

            // Custom columns are joined with commas and the ORDERING1 subquery follows them, so
            // column names should resolve against the alias CLM.
            var sqlColumn = prmTrvReq.Query.QueryField == null ? "CLM.*" : string.Join(",", prmTrvReq.Query.QueryField);
            var sqlOrder = "ORDER BY ORDERING1,SUBCODE,REC_ID";
            var sqlOrdering = ",(SELECT ORDERING FROM CLM_TRAVEL_EXP_SETTING CLMSET WHERE CLM.SUBCODE = EXPENSES_CODE AND CATEGORY =" + dbConn.ParamSyntax + "EXPENSES_CATEGORY) \r\n                                    AS ORDERING1";
            // The category parameter is always added, with null turned into an empty string,
            // because the subquery placeholder is always in the SQL; a line with no matching
            // setting gets a NULL ORDERING1.
            htbParam.Add("EXPENSES_CATEGORY", prmTrvReq.Query.ExpensesCategory ?? string.Empty);
            var sqlSelect = "select " + sqlColumn + "{0} from {1} {2} {3}";
            sqlSelect = string.Format(sqlSelect, sqlOrdering, TableName + " CLM ", sWhere, sqlOrder);

            var bRetVal = dbConn.OpenTable(sqlSelect, sTableName, htbParam);

            if (!bRetVal)
            {
                ErrMsg = dbConn.ErrMsg;
            }

            return bRetVal;
        }

        #region Misc Helper Function

        /// <summary>
        /// Returns true only when the MEDICAL row for sTransNo is linked to sRequestTransNo and has
        /// IS_COPIED = 1. An empty request number gives false without querying, and a failed query
        /// gives false with ErrMsg set.
        /// </summary>
        public bool IsDataCopied(ref DbConnect dbConn, string sTransNo, string sRequestTransNo)
        {
            if (!string.IsNullOrEmpty(sRequestTransNo))
            {
                var htbParam = new Dictionary<string, object>
                                   {
                                       {"TRAVEL_REQ_TRANS_NO", sRequestTransNo},
                                       {"TRANS_NO", sTransNo}
                                   };

                var sqlSelect = "SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END\r\n                                FROM MEDICAL\r\n                                WHERE TRANS_NO = "
                                + dbConn.ParamSyntax + "TRANS_NO\r\n                                AND TRAVEL_REQ_TRANS_NO = "
                                + dbConn.ParamSyntax + "TRAVEL_REQ_TRANS_NO\r\n                                AND IS_COPIED = 1";

                int iCopied = 0;
                if (!dbConn.ExecuteScalar(sqlSelect, false, ref iCopied, htbParam))
                {
                    ErrMsg = dbConn.ErrMsg;

                    return false;
                }

                if (iCopied > 0)
                    return true;
            }

            return false;
        }
        #endregion
    }
}
