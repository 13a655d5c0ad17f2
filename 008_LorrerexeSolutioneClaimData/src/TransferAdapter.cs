/*
 * Handles approved claims for transfer. GetApprovedClaim reads approved MEDICAL rows that have not
 * yet been given a transfer period. Insert writes one value per call into TABLE_REF, tagged with
 * module eClaim. Delete clears every eClaim row from TABLE_REF, including any that earlier Insert
 * calls wrote. All three go through the shared DbConnect, and the adapter keeps no state of its
 * own.
 */
using System;
using System.Collections.Generic;
using Lorrerex.eSolution.Adapter;
using Lorrerex.DbUtil;
using System.Data;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class TransferAdapter : BaseAdapter
    {
        #region SELECT

        /// <summary>
        /// Selects approved claims of one code whose approval date is within the start and end
        /// dates, both inclusive, and whose PERIOD_TO_TRANSFER is null or empty. On failure it
        /// copies dbConn.ErrMsg to ErrMsg and returns null; an empty result comes back as an empty
        /// table.
        /// </summary>
        public DataTable GetApprovedClaim(ref DbConnect dbConn, string sClaimCode, DateTime dtStartDate, DateTime dtEndDate)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>()
            {
                {"MEDICAL_CODE", sClaimCode},
                {"START_DATE", dtStartDate},
                {"END_DATE", dtEndDate}
            };

            string sSql = @"SELECT * 
                            FROM MEDICAL 
                            WHERE CLAIM_APPROVED=1 AND (PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER='')
                            AND MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND APPROVED_DATE>=" + dbConn.ParamSyntax + @"START_DATE
                            AND APPROVED_DATE<=" + dbConn.ParamSyntax + "END_DATE";

            if (!dbConn.OpenTable(sSql, false, "dtClaim", odbParams))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return null;
            }
            return dbConn.dbDataSet.Tables["dtClaim"];
        }

        #endregion

        #region INSERT

        /// <summary>
        /// Writes one TABLE_REF row, with USERID and MODULE fixed in the SQL and the rest taken
        /// from the arguments; VALUE is sent as a double. No history array is passed and ErrMsg is
        /// not set on failure.
        /// </summary>
        public bool Insert(ref DbConnect dbConn, string sTableName, string sField, string sEmpNo, string sPeriod, string sCycle, double dValue)
        {
            Dictionary<string, object> odbParams = new Dictionary<string, object>()
            {
                {"TABLE_NAME", sTableName},
                {"FIELD", sField},
                {"EMP_NO", sEmpNo},
                {"PERIOD", sPeriod},
                {"CYCLE", sCycle},
                {"VALUE", dValue}
            };

            string sSql = @"INSERT INTO TABLE_REF (USERID,MODULE,TABLE_NAME,FIELD,VALUE,EMP_NO,PERIOD,CYCLE) VALUES(
                            'TIMES','eClaim'," +
                            dbConn.ParamSyntax + "TABLE_NAME," +
                            dbConn.ParamSyntax + "FIELD," +
                            dbConn.ParamSyntax + "VALUE," +
                            dbConn.ParamSyntax + "EMP_NO," +
                            dbConn.ParamSyntax + "PERIOD," +
                            dbConn.ParamSyntax + "CYCLE" + ")";

            return dbConn.ExecuteNonQuery(sSql, false, odbParams);
        }

        #endregion

        #region DELETE

        /// <summary>
        /// Removes every TABLE_REF row of module eClaim, regardless of employee, period or cycle.
        /// </summary>
        public bool Delete(ref DbConnect dbConn)
        {
            string sSql = @"DELETE FROM TABLE_REF WHERE MODULE='eClaim'";

            return dbConn.ExecuteNonQuery(sSql, false);
        }

        #endregion

        #region Parameter Class

        public class Parameter
        {
            public Query Query = new Query();
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        public class Query
        {
        }
        #endregion
    }
}
