/*
 * Produces identifiers for claim transactions and records, and copies claim rows into the
 * refund/offset table layout. A trans number comes from one of three sources: a timestamp, a GUID
 * prefix, or today's count in the database followed by a search for a free number. Record ids come
 * from a millisecond timestamp. The methods keep no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Data;

namespace Lorrerex.eSolution.eClaim.Business
{
    public class ClaimCardDataManager
    {
        /// <summary>
        /// When the flag is set the result is a 14-character GUID prefix. Otherwise it is a
        /// 14-digit timestamp to hundredths of a second, so two calls within the same hundredth
        /// return the same value.
        /// </summary>
        public string CreateNewTransNo(bool bPostGenerateTransNo = false)
        {
            if (bPostGenerateTransNo) // Generate Postdate Trans_No
            {
                return GenerateTempTransNo();
            }
            else
            {
                return DateTime.Now.ToString("yyMMddHHmmssff"); //when multiselect uploa, need to change trans_NO most diff
            }
        }

        public string CreatePostTransNo(ref DbConnect dbConn, string sOldTransNo)
        {
            Dictionary<string, object> param = new Dictionary<string, object>
            {
                {"DATE_FROM", DateTime.Now.ToString("yyyy-MM-dd")},
                {"DATE_TO", DateTime.Now.ToString("yyyy-MM-dd")},
                {"TRANS_NO", sOldTransNo}
            };

            // Counts today's distinct trans numbers whose STATUS casts to a positive integer,
            // leaving out the old number. DATE_FROM and DATE_TO are both today's date.
            string strQuery = @"SELECT COUNT(DISTINCT TRANS_NO) 
                            FROM MEDICAL 
                            WHERE MEDICAL_DATE >= " + dbConn.ParamSyntax + @"DATE_FROM
                            AND MEDICAL_DATE <= " + dbConn.ParamSyntax + @"DATE_TO
                            AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO
                            AND (COALESCE(CAST(STATUS as " + Helper.SqlCast(@"SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)";

            double nCount = 0;
            dbConn.ExecuteScalar(strQuery, false, ref nCount, param);


            String strYear = DateTime.Now.ToString("yyMMdd");


            ClmMiscHelperAdapter clmMiscHelperAdapter = new ClmMiscHelperAdapter();

            // The sequence passed to Helper.GenerateId is the count plus one, or 1 when the count
            // is 0. For example, 5 earlier transactions give sequence 6 after the yyMMdd prefix.
            String sTransNo = strYear + Helper.GenerateId(4, nCount < 1 ? 1 : nCount.ToInt() + 1);

            // Tries up to 100 consecutive numbers, adding one to the whole numeric value each
            // time. If all 100 are taken, the method returns an empty string.
            for (int i = 1; i <= 100; i++)
            {
                if (!clmMiscHelperAdapter.IsTransNoExists(ref dbConn, sTransNo))
                {
                    return sTransNo;
                }

                sTransNo = (sTransNo.ToInt64() + 1).ToString();

            }

            return string.Empty;
        }

        /// <summary>
        /// The result is 15 digits because it includes milliseconds, one digit longer than the
        /// timestamp form of a trans number.
        /// </summary>
        public string CreateNewRecId()
        {
            return DateTime.Now.ToString("yyMMddHHmmssfff");
        }

        public string GenerateTempTransNo()
        {
            // The first 14 characters of the default hyphenated GUID text, the same length as the
            // timestamp form.
            return Guid.NewGuid().ToString().Substring(0, 14);
        }

        public DataTable GenerateRgsOffsetDataTable(DataTable dtInput)
        {
            // Rows are added to the table this property returns. An empty input yields that table
            // with no new rows.
            DataTable dtOutput = eClaimResources.GetRgsOffsetDataTable;

            // insert refund/offset record

            foreach (DataRow dr in dtInput.Rows)
            {
                DataRow drInsert = dtOutput.NewRow();

                string sMedicalCode = dr["MEDICAL_CODE"].ToString().Trim();

                drInsert["TRANS_NO"] = dr["TRANS_NO"].ToString();
                drInsert["MEDICAL_CODE"] = sMedicalCode;
                drInsert["MEDICAL_DESC"] = dr["MEDICAL_DESC"];
                // Amounts are passed as their string form into DataFormat.GetDoubleFormat.
                // MEDICAL_CODE is trimmed and MEDICAL_DESC is copied unchanged.
                drInsert["RECEIPT_AMOUNT"] = DataFormat.GetDoubleFormat(dr["RECEIPT_AMOUNT"].ToString());
                drInsert["EMPLOYER_AMOUNT"] = DataFormat.GetDoubleFormat(dr["EMPLOYER_AMOUNT"].ToString());

                dtOutput.Rows.Add(drInsert);
            }

            return dtOutput;
        }
    }
}
