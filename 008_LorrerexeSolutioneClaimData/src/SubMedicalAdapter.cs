/*
 * Reads and writes SUBMEDICAL rows, each linking a TRANS_NO to a TRANS_NO_FK, and reads the
 * MEDICAL claims reached through that link. Open and GetClaimData load their results into the
 * connection's dataset under a table name the caller chooses and return only a success flag, so
 * the caller reads the rows from dbConn afterwards. Insert and Delete write through
 * ExecuteNonQuery. Each failing method copies dbConn.ErrMsg into the adapter's ErrMsg, except
 * IsSubMedicalRecord, which returns only a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public class SubMedicalAdapter : eSolution.Adapter.BaseAdapter
    {
        #region Types
        /// <summary>
        /// A class here, not a struct, so Parameter's initializer is what keeps Query non-null. A
        /// null or empty field means that filter is skipped.
        /// </summary>
        public class Query
        {
            public string TransNo;
            public string TransNoFk;
        }
        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            public Query Query = new Query();
        }
        #endregion

        public bool Open(ref DbConnect dbConn, string sTableName, Parameter prmSubMed)
        {
            Dictionary<string, object> dctParams = new Dictionary<string, object>();

            // With neither TransNo nor TransNoFk set, no WHERE is added and the whole SUBMEDICAL
            // table is loaded.
            string sSql = @"SELECT ID,TRANS_NO,TRANS_NO_FK FROM SUBMEDICAL ";

            string sWhere = string.Empty;

            if (!string.IsNullOrEmpty(prmSubMed.Query.TransNo))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "TRANS_NO =" + dbConn.ParamSyntax + "TRANS_NO";
                dctParams.Add("TRANS_NO", prmSubMed.Query.TransNo);
            }

            if (!string.IsNullOrEmpty(prmSubMed.Query.TransNoFk))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                sWhere += "TRANS_NO_FK =" + dbConn.ParamSyntax + "TRANS_NO_FK";
                dctParams.Add("TRANS_NO_FK", prmSubMed.Query.TransNoFk);
            }

            sSql += sWhere;

            if (!dbConn.OpenTable(sSql, false, sTableName, dctParams))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public bool GetClaimData(ref DbConnect dbConn, string sTableName, Parameter prmSubMed)
        {
            Dictionary<string, object> dctParams = new Dictionary<string, object>();

            string sWhere = string.Empty;

            // RECEIPT_AMOUNT is a second copy of CLAIM_AMOUNT. MEDICAL_DESC joins code and
            // description, so code A1 with description Dental reads "A1 - Dental".
            string sSql = @"SELECT DISTINCT MED.TRANS_NO,MED.REC_ID,MED.STATUS,MED.CLAIM_APPROVED,MED.EMPCODE,MED.MEDICAL_CODE,
                                   MED.EMPLOYER_AMOUNT,MED.CLAIM_AMOUNT,MED.CURRENCY1,MED.CLAIM_AMOUNT AS RECEIPT_AMOUNT, 
                                   CCODE.CODE + ' - ' + CCODE.[DESC] AS MEDICAL_DESC ";

            // The inner joins drop any MEDICAL row that has no SUBMEDICAL link or no CODE row of
            // category MED. DISTINCT collapses the copies produced when several SUBMEDICAL rows
            // share one TRANS_NO.
            sSql += @"FROM MEDICAL MED INNER JOIN SUBMEDICAL SMED ON MED.TRANS_NO = SMED.TRANS_NO 
                      INNER JOIN CODE CCODE ON (MED.MEDICAL_CODE = CCODE.CODE AND CCODE.CATEGORY = 'MED') ";

            if (!string.IsNullOrEmpty(prmSubMed.Query.TransNoFk))
            {
                sWhere += sWhere.Length > 0 ? " and " : " where ";
                // With an empty TransNoFk there is no filter, and every MEDICAL row linked through
                // SUBMEDICAL is returned.
                sWhere += "TRANS_NO_FK =" + dbConn.ParamSyntax + "TRANS_NO_FK";
                dctParams.Add("TRANS_NO_FK", prmSubMed.Query.TransNoFk);
            }

            sSql += sWhere;

            if (!dbConn.OpenTable(sSql, false, sTableName, dctParams))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        public bool Insert(ref DbConnect dbConn, ClaimSubMedicalItem itmSubMed)
        {
            Dictionary<String, Object> dctParams = new Dictionary<String, Object> { { "TRANS_NO", itmSubMed.TransNo }
                                                                           , { "TRANS_NO_FK", itmSubMed.TransNoFk }
                                                                           };

            String sSql = "INSERT INTO SUBMEDICAL (TRANS_NO,TRANS_NO_FK) values (" + dbConn.ParamSyntax + "TRANS_NO," + dbConn.ParamSyntax + "TRANS_NO_FK)";

            var param = new object[] { true, itmSubMed, "Insert Sub Medical" };

            if (!dbConn.ExecuteNonQuery(sSql, false, dctParams, param))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }
        public bool Delete(ref DbConnect dbConn, ClaimSubMedicalItem itmSubMed)
        {
            //get the parameter to set
            Dictionary<String, Object> dctParams = new Dictionary<String, Object>();

            // Only TRANS_NO_FK can filter the delete, so every SUBMEDICAL row with that value is
            // removed. With an empty TransNoFk the dictionary stays empty.
            if (!String.IsNullOrEmpty(itmSubMed.TransNoFk)) dctParams.Add("TRANS_NO_FK", itmSubMed.TransNoFk);

            // The WHERE text is built from the same dictionary whose values are then bound, so its
            // keys double as placeholder names.
            String sCombinedWhere = base.GetCombinedSqlString(dbConn, Operation.Delete, dctParams);

            string sSql = "delete from SUBMEDICAL where {0}";
            sSql = String.Format(sSql, sCombinedWhere);
            bool Result = dbConn.ExecuteNonQuery(sSql, false, dctParams);
            if (!Result)
            {
                ErrMsg = dbConn.ErrMsg;
            }
            return Result;
        }

        public bool IsSubMedicalRecord(ref DbConnect dbConn, string sTransNo)
        {
            if (!string.IsNullOrEmpty(sTransNo))
            {
                Dictionary<string, object> dctParams = new Dictionary<string, object>
                {
                    {"TRANS_NO", sTransNo}
                };

                // The CASE turns any count into 1 or 0, so result is 1 when at least one
                // SUBMEDICAL row has this TRANS_NO.
                string sQry = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END FROM SUBMEDICAL WHERE TRANS_NO =" + dbConn.ParamSyntax + "TRANS_NO";

                int result = 0;
                dbConn.ExecuteScalar(sQry, false, ref result, dctParams);
                return result > 0;
            }
            // A null or empty transaction number returns false without querying.
            return false;
        }
    }
}
