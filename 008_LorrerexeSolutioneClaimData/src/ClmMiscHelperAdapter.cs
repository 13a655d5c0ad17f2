/*
 * Reads and updates claim rows in MEDICAL and its lookup tables through a shared DbConnect, and
 * builds SQL scripts that empty and refill the claim setup tables. Each query method fills a
 * parameter dictionary whose keys match the names written after dbConn.ParamSyntax. Tables from
 * OpenTable are read back from dbConn.dbDataSet under the name passed in. UpdateBatchAfterApproved
 * chains GetDocumentType, GetStartAndEndNum and GetApprovedRecord to pick a batch number, then
 * UpdateRecordAfterApproved writes it. The script builders only return text, and several share the
 * SQL variables declared by GetSqlDeclarationVariable, so their output must be joined in order
 * into one batch.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Lorrerex.DbUtil;
using Lorrerex.Misc;
using Lorrerex.WebUtil;
using Lorrerex.eSolution.Adapter;
using Lorrerex.eSolution.Class;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    public partial class ClmMiscHelperAdapter : BaseAdapter
    {
        /// <summary>
        /// CategoryCode is the only member and has the value 0, which is also the default of any
        /// OrderBy field, so a new Parameter starts out ordered by CategoryCode.
        /// </summary>
        public enum OrderBy
        {
            CategoryCode = 0
        }

        /// <summary>
        /// Get RELATIONSHIP (GRP/MED) value based on SUBCODE
        /// </summary>
        /// <param name="dbConn">Connection to DB</param>
        /// <param name="sSubCode">SUBCODE value</param>
        /// <returns>RELATIONSHIP value</returns>
        public string GetReferenceMapCode(ref DbConnect dbConn, string sSubCode)
        {
            // The sub code is trimmed before it is bound, so a padded value still matches. A null
            // sSubCode throws here, before any query runs.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>() { { "SUBCODE", sSubCode.Trim() }
                                                                                       };
            string sReferenceMapCode = string.Empty;

            // The result is the MEDICAL_CODE column of ALLOW_JOBLEVEL, whatever the summary above
            // calls it.
            string sqlStmt = "SELECT MEDICAL_CODE FROM ALLOW_JOBLEVEL ";
            sqlStmt += "WHERE SUBCODE = " + dbConn.ParamSyntax + "SUBCODE";

            // A failed query gives the same empty result as a sub code with no row, so callers
            // cannot tell the two apart.
            if (!dbConn.OpenTable(sqlStmt, false, "dtReferenceMapCode", dicParameter))
                return string.Empty;

            // OpenTable stores its result in the connection's shared DataSet under the name passed
            // to it, so the same name is used to read it back.
            DataTable dtAllow = dbConn.dbDataSet.Tables["dtReferenceMapCode"];

            // Only the first matching row is used. If several job-level rows share the sub code,
            // the rest are ignored, and the value is trimmed before it is returned.
            if (dtAllow.Rows.Count > 0)
                sReferenceMapCode = dtAllow.Rows[0]["MEDICAL_CODE"].ToString().Trim();

            return sReferenceMapCode;
        }

        /// <summary>
        /// Get the existing claim that within the applied date that staff want to apply.
        /// </summary>
        public bool IsOverlapRecord(ref DbConnect dbConn, string sEmpNo, string sClaimCode, string sRecId, string sSubCode, DateTime dtFrom, DateTime dtTo, DateTime dtLogin)
        {
            // Binds the claim code, the requested period, the login year, the employee and the
            // record to leave out. The sub code parameters are added later, one per
            // comma-separated entry.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              {"MEDICAL_CODE", sClaimCode},
                                                              { "DATE_FROM", dtFrom },
                                                              { "DATE_TO", dtTo },
                                                              { "MEDICAL_YEAR", dtLogin.Year },
                                                              { "EMPNO", sEmpNo },
                                                              { "REC_ID", sRecId }
                                                          };
            // CASE turns the count into 1 or 0, so the scalar read into iNoOfExistRecord is 1 when
            // any clashing claim exists and 0 when none does.
            string sqlStmt = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END 
                            FROM MEDICAL WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + "MEDICAL_CODE ";

            // The period filter is added only when both dates are set. If either is
            // DateTime.MinValue, every claim of that code, year, employee and sub code counts as
            // an overlap.
            if (dtFrom != DateTime.MinValue && dtTo != DateTime.MinValue)
            {
                // The four OR branches together catch every way an existing TIMESTAMP1..TIMESTAMP2
                // range can touch the requested range. For a request from 7 to 10 March, an
                // existing claim from 5 to 8 March matches the third branch, because its
                // TIMESTAMP2 falls between the two dates.
                sqlStmt += " AND ((TIMESTAMP1 >= " + dbConn.ParamSyntax + "DATE_FROM and TIMESTAMP2 <= " + dbConn.ParamSyntax + "DATE_TO)";
                sqlStmt += " or (TIMESTAMP1 between " + dbConn.ParamSyntax + "DATE_FROM and " + dbConn.ParamSyntax + "DATE_TO)";
                sqlStmt += " or (TIMESTAMP2 between " + dbConn.ParamSyntax + "DATE_FROM and " + dbConn.ParamSyntax + "DATE_TO)";
                // This last branch covers an existing claim that fully encloses the request, such
                // as one from 1 to 31 March against a request from 7 to 10 March. In that case
                // neither end of the existing claim falls inside the request.
                sqlStmt += " or (TIMESTAMP1 <= " + dbConn.ParamSyntax + "DATE_FROM and TIMESTAMP2 >= " + dbConn.ParamSyntax + "DATE_TO))";
            }

            // The year comes from dtLogin, not from dtFrom, so only claims dated in the login year
            // are checked.
            sqlStmt += " AND YEAR(MEDICAL_DATE)=" + dbConn.ParamSyntax + "MEDICAL_YEAR ";
            sqlStmt += " AND EMPCODE=" + dbConn.ParamSyntax + "EMPNO ";

            // The sub code list is upper-cased and split on commas, and the column side is wrapped
            // in UPPER, so the comparison ignores case. Entries are not trimmed, so "A, B" gives a
            // second entry with a leading space.
            string[] arrSubCode = sSubCode.ToUpper().Split(',');
            var paramSubCode = new List<string>();
            for (int i = 0; i < arrSubCode.Length; i++)
            {
                // Each entry gets its own numbered parameter. "A,B" produces parameters SUBCODE0 =
                // "A" and SUBCODE1 = "B", and then "UPPER(SUBCODE) IN(...)" over both.
                paramSubCode.Add(dbConn.ParamSyntax + "SUBCODE" + i);
                dicParameter.Add("SUBCODE" + i, arrSubCode[i]);
            }
            sqlStmt += " AND (UPPER(SUBCODE) IN(" + String.Join(",", paramSubCode) + "))";
            // Claims that are pending (NULL) or approved (1) count as existing. Any other
            // CLAIM_APPROVED value is left out of the overlap check.
            sqlStmt += " AND (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1)";
            // Leaving out the record's own REC_ID lets an edited claim be rechecked without
            // clashing with itself.
            sqlStmt += " AND REC_ID <> " + dbConn.ParamSyntax + "REC_ID";

            int iNoOfExistRecord = 0;
            // A failed query returns false, the same answer as "no overlap".
            if (!dbConn.ExecuteScalar(sqlStmt, false, ref iNoOfExistRecord, dicParameter))
                return false;

            return iNoOfExistRecord > 0;
        }

        /// <summary>
        /// Update the batch after claim being approved.
        /// </summary>
        public bool UpdateBatchAfterApproved(ref DbConnect dbConn, string sTransNo, string sClaimCode, DataTable dtTemplate)
        {
            // Without a document type there is no template range to number from, so the method
            // stops and returns false without touching the database.
            string sDocType = GetDocumentType(dtTemplate, sClaimCode);

            // An empty template table or an empty claim code also lands here, because
            // GetDocumentType returns an empty string for both.
            if (string.IsNullOrEmpty(sDocType))
                return false;

            // Both bounds come from the same "{DocType}_CONFIG" cell of the template's first row,
            // for example "1000-1999" gives a start of 1000 and an end of 1999.
            int iStart = GetStartAndEndNum(dtTemplate, sDocType, "START");
            int iEnd = GetStartAndEndNum(dtTemplate, sDocType, "END");

            int iBatchNo = 0;
            // The first two digits of the start number are the batch prefix used to count earlier
            // approvals, so a start of 1000 counts batches LIKE "10%". The start must have at
            // least two digits for Substring(0, 2) to succeed.
            int iCountApproved = GetApprovedRecord(ref dbConn, sTransNo, iStart.ToString().Substring(0, 2));

            if (iCountApproved > 0)
            {
                // With a start of 1000 and 5 other approved transactions in the range, the batch
                // is 1005.
                iBatchNo = iStart + iCountApproved;

                // Once the count runs past the range, the number wraps. With start 1000, end 1999
                // and 1200 approvals, 2200 is at least 1999, so the batch is 1000 + 1200 % 999 =
                // 1201. If the end is not above the start, the batch falls back to the start.
                if (iBatchNo >= iEnd)
                    iBatchNo = iEnd > iStart ? iStart + (iCountApproved % (iEnd - iStart)) : iStart;
            }
            else
            {
                // The first approval in a range takes the start number itself.
                iBatchNo = iStart;
            }

            // The result of the whole method is whatever the BATCH update returns.
            return UpdateRecordAfterApproved(ref dbConn, sTransNo, iBatchNo);
        }

        public bool UpdateRecordAfterApproved(ref DbConnect dbConn, string sTransNo, int iBatchNo)
        {
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              {"BATCH", iBatchNo},
                                                              {"TRANS_NO", sTransNo}
                                                          };
            // Every MEDICAL row of the transaction gets the same batch number, so all detail lines
            // of one claim stay in one batch.
            string sqlStmt = "UPDATE MEDICAL SET BATCH = " + dbConn.ParamSyntax + "BATCH WHERE TRANS_NO =" + dbConn.ParamSyntax + "TRANS_NO";

            return dbConn.ExecuteNonQuery(sqlStmt, false, dicParameter);
        }

        /// <summary>
        /// Count the total number of claim being approved.
        /// </summary>
        public int GetApprovedRecord(ref DbConnect dbConn, string sTransNo, string sStartWith)
        {
            // A "%" is appended to the prefix so that LIKE matches any BATCH beginning with it.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              { "TRANS_NO", sTransNo },
                                                              { "BATCH_PREFIX", sStartWith + "%" }
                                                          };
            // DISTINCT TRANS_NO counts transactions, not detail rows. The current transaction is
            // left out, so reapproving it does not move its own number.
            string sqlStmt = @"SELECT COUNT(DISTINCT TRANS_NO) FROM MEDICAL 
                            WHERE CLAIM_APPROVED = 1  
                            AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO
                            AND BATCH LIKE " + dbConn.ParamSyntax + "BATCH_PREFIX";

            int iApprovedRecord = 0;
            // A failed query reads as zero approvals, which makes UpdateBatchAfterApproved fall
            // back to the start number.
            return dbConn.ExecuteScalar(sqlStmt, false, ref iApprovedRecord, dicParameter)
                       ? iApprovedRecord
                       : 0;
        }

        /// <summary>
        /// Get Document Type from eClaim_Template table
        /// </summary>
        /// <param name="dtTemplate">eClaim_Template DataTable</param>
        /// <param name="sClaimCode">Claim Code</param>
        /// <returns>Document Type</returns>
        public string GetDocumentType(DataTable dtTemplate, string sClaimCode)
        {
            // The lookup is passed to GeneralLedgerHelper only when there is a template row and a
            // claim code. dtTemplate must not be null, because Rows is read before any check.
            if (dtTemplate.Rows.Count > 0 && !string.IsNullOrEmpty(sClaimCode))
            {
                // Get Document Type
                return GeneralLedgerHelper.GetDocumentType(dtTemplate, sClaimCode);
            }

            return string.Empty;
        }

        /// <summary>
        /// Get eClaim_Template START/END value
        /// </summary>
        /// <param name="dtTemplate">eClaim_Template DataTable</param>
        /// <param name="sDocType">Document Type</param>
        /// <param name="sType">Start/End</param>
        /// <returns>START/END Value</returns>
        public int GetStartAndEndNum(DataTable dtTemplate, string sDocType, string sType)
        {
            // A null or empty template gives 0 for both START and END.
            if (dtTemplate != null && dtTemplate.Rows.Count > 0)
            {
                // The "{DocType}_CONFIG" column of the first row is split on "-". With a document
                // type "PV" and a cell "5000-5999", the result is ["5000", "5999"].
                string[] arrStList = dtTemplate.Rows[0][sDocType + "_CONFIG"].ToString().Split('-');
                // Any sType other than "START" returns the second part, so "END" and any
                // misspelling behave the same.
                return (sType == "START") ? arrStList[0].ToInt32() : arrStList[1].ToInt32();
            }

            return 0;
        }

        /// <summary>
        /// Sums EMPLOYER_AMOUNT for one employee, claim code and calendar month, counting pending
        /// and approved rows of every other transaction. The rows must also match one of the given
        /// codes in the named column.
        /// </summary>
        public double GetGarvovanTotalMobileClaimPerMonth(ref DbConnect dbConn, string[] codes, string field, string sEmpNo, string sClaimCode, string sTransNo, int iYear, int iMonth)
        {
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {{"EMPCODE", sEmpNo}, 
                                                          {"MEDICAL_CODE", sClaimCode},
                                                          { "MONTH_MED", iMonth },
                                                          { "YEAR_MED", iYear },
                                                          { "TRANS_NO", sTransNo }
                                                          };

            // Leaving out sTransNo keeps the claim being edited from being added to its own
            // monthly total.
            string sqlStmt = "SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL WHERE EMPCODE=" + dbConn.ParamSyntax + "EMPCODE AND MEDICAL_CODE=" + dbConn.ParamSyntax + "MEDICAL_CODE " +
                "AND YEAR(MEDICAL_DATE)= " + dbConn.ParamSyntax + "YEAR_MED AND MONTH(MEDICAL_DATE) = " + dbConn.ParamSyntax + "MONTH_MED AND (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1) AND TRANS_NO <> " + dbConn.ParamSyntax + "TRANS_NO ";

            var paramFieldName = new List<string>();
            // Each code becomes its own parameter named after the column and its index. With field
            // "SUBCODE" and codes {"X","Y"}, the clause is "AND (SUBCODE=…SUBCODE0 OR
            // SUBCODE=…SUBCODE1)".
            for (int a = 0; a < codes.Length; a++)
            {
                paramFieldName.Add(field + "=" + dbConn.ParamSyntax + field + a);
                dicParameter.Add(field + a, codes[a]);
            }
            // The OR list is wrapped in brackets so that it binds as one condition next to the
            // preceding ANDs.
            sqlStmt += String.Format("AND ({0})", string.Join(" OR ", paramFieldName));


            double dTotalAccAmt = 0;
            // The success flag is ignored, so a failed query, or one with no matching rows,
            // returns the initial 0.
            dbConn.ExecuteScalar(sqlStmt, false, ref dTotalAccAmt, dicParameter);

            return dTotalAccAmt;
        }
        /// <summary>
        /// Get the total record of the claim within the user specified period.
        /// </summary>
        public int GetRgsTotalCountOfClaim(ref DbConnect dbConn, string sEmpNo, string sClaimCode, string sTransNo, DateTime dtFrom, DateTime dtTo, bool isResubmit)
        {
            // The dates are bound as "yyyy-MM-dd" text, not as DateTime values, so only the
            // calendar day of dtFrom and dtTo matters.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {{"EMPCODE", sEmpNo},
                                                          { "MEDICAL_CODE", sClaimCode },
                                                          { "DATE_FROM", dtFrom.ToString("yyyy-MM-dd") },
                                                          { "DATE_TO", dtTo.ToString("yyyy-MM-dd") }
                                                          };

            // Counts REC_IDs whose APPLY_DATE falls in the inclusive range, that are pending or
            // approved, and whose STATUS as an integer is above zero. A NULL STATUS counts as 0
            // and is left out. Helper.SqlCast supplies the integer type name for the connection's
            // database.
            string sqlStmt = @"SELECT COUNT(REC_ID) 
                            FROM MEDICAL 
                            WHERE EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE
                            AND MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1) 
                            AND APPLY_DATE >= " + dbConn.ParamSyntax + @"DATE_FROM
                            AND APPLY_DATE <= " + dbConn.ParamSyntax + @"DATE_TO
                            AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0 ) > 0) ";

            // Only on resubmission is the transaction's own rows left out, so a new claim is
            // compared against everything on file.
            if (isResubmit)
            {
                dicParameter.Add("TRANS_NO", sTransNo);
                sqlStmt += "AND TRANS_NO <> " + dbConn.ParamSyntax + "TRANS_NO";
            }

            int iTotalCount = 0;

            // The success flag is ignored, so a failed query returns 0.
            dbConn.ExecuteScalar(sqlStmt, false, ref iTotalCount, dicParameter);

            return iTotalCount;
        }

        /// <summary>
        /// Check whether the CODE is eligible for disabled
        /// </summary>
        /// <param name="sPrefixIgnore">Prefix values seperated by commas</param>
        public bool IsCodeDisabled(ref DbConnect dbConn, string sCode, string sPrefixIgnore = "**")
        {
            // A null or empty prefix means nothing is disabled, and the database is not queried.
            if (!string.IsNullOrEmpty(sPrefixIgnore))
            {
                // The whole prefix string, commas included, is used as one LIKE pattern. It is not
                // split, so "AB,CD" only matches descriptions starting with "AB,CD". With the
                // default "**", any code whose description begins with "**" is disabled.
                Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                              {{"CODE", sCode},
                                                              { "PREFIX_IGNORE", sPrefixIgnore + "%" }
                                                              };
                // DESC is bracketed because it is a reserved word. The CASE yields 1 when such a
                // code exists.
                string sqlStmt = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END
                                FROM CODE WHERE CODE = " + dbConn.ParamSyntax + @"CODE
                                AND [DESC] LIKE " + dbConn.ParamSyntax + "PREFIX_IGNORE";

                int iDisable = 0;
                // A failed query leaves iDisable at 0, so the code reads as not disabled.
                dbConn.ExecuteScalar(sqlStmt, false, ref iDisable, dicParameter);

                return iDisable > 0;
            }

            return false;

        }

        /// <summary>
        /// Update the TRANS_NO after post the data.
        /// </summary>
        public bool UpdatePostData(ref DbConnect dbConn, string sOldTransNo, string sNewTransNo)
        {
            // Renames the transaction on every MEDICAL row carrying the old number. The result is
            // the ExecuteNonQuery flag.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              { "OLD_TRANS_NO", sOldTransNo },
                                                              { "NEW_TRANS_NO", sNewTransNo }
                                                          };
            string sqlStmt = @"UPDATE MEDICAL SET TRANS_NO = " + dbConn.ParamSyntax + @"NEW_TRANS_NO
                            WHERE TRANS_NO = " + dbConn.ParamSyntax + "OLD_TRANS_NO";

            return dbConn.ExecuteNonQuery(sqlStmt, false, dicParameter);
        }

        /// <summary>
        /// Get the Claim Code based on the Transaction No
        /// </summary>
        public string GetClaimCode(ref DbConnect dbConn, string sTransNo)
        {
            // The number is trimmed before it is bound. When the transaction has several rows, the
            // scalar comes from whichever row the database returns first.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              {"TRANS_NO", sTransNo.Trim()}
                                                          };
            string sqlStmt = @"SELECT MEDICAL_CODE FROM MEDICAL WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO";

            string sClaimCode = string.Empty;

            // Failure gives an empty string, as does a transaction with no rows, depending on how
            // ExecuteScalar treats an empty result.
            return dbConn.ExecuteScalar(sqlStmt, false, ref sClaimCode, dicParameter)
                       ? sClaimCode
                       : string.Empty;
        }

        /// <summary>
        /// Determine whether Edit Claim is allow.
        /// Edit Claim when Claim has not yet proceed (NOT at query)
        /// </summary>
        /// <param name="dbConn">Database Connection</param>
        /// <param name="sTransNo">Claim Trans No.</param>
        /// <returns>Boolean value @ bStatus</returns>
        public bool GetClaimEditStatus(ref DbConnect dbConn, string sTransNo, bool bIsTravelRequest)
        {
            // Editing is allowed only while the claim is undecided and its STATUS is at most 1.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              {"TRANS_NO", sTransNo.Trim()}
                                                          };

            // The travel-request flag only switches the table. The column names must exist in both
            // CLM_TRAVEL_TRX and MEDICAL.
            string sTableNameInUsed = bIsTravelRequest ? "CLM_TRAVEL_TRX" : "MEDICAL";
            bool bStatus = false;

            // STATUS is cast to an integer with NULL treated as 0. A STATUS of 0 or 1 yields 1
            // (editable), and 2 or more yields 0.
            string sqlStmt = @"SELECT CASE WHEN COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 1 THEN 0 ELSE 1 END AS bStatus 
                            FROM " + sTableNameInUsed;
            // Rows that are already approved or rejected are filtered out, so such a claim returns
            // no row and ends as not editable.
            sqlStmt += " WHERE TRANS_NO = " + dbConn.ParamSyntax + "TRANS_NO AND CLAIM_APPROVED IS NULL";

            // On failure the connection's message is copied into this adapter's ErrMsg, so the
            // caller can tell an error from "not editable".
            if (!dbConn.OpenTable(sqlStmt, false, "dtEditClaim", dicParameter))
            {
                ErrMsg = dbConn.ErrMsg;
                return false;
            }

            DataTable dtData = dbConn.dbDataSet.Tables["dtEditClaim"];

            // A missing row leaves bStatus false. Only the first row decides when a transaction
            // has several.
            if (dtData.Rows.Count > 0)
                bStatus = Convert.ToBoolean(dtData.Rows[0]["bStatus"]);

            return bStatus;
        }

        /// <summary>
        /// This function check the GroupField for the existing benefit scheme and selected benefit scheme.
        /// </summary>
        /// <returns>return "Seperate value" based on the COLUMNNUME. Seperate value follow: 
        ///                @    =>  For the SubCode value that "Not Being Selected"
        ///                |,!  =>  For the SubCode value that "Being Selected"
        /// </returns>
        public string CheckSubCode(ref DbConnect dbConn, string sSubCode, string sClaimCode, string sClientId)
        {
            // Builds one string telling the page which group-field inputs belong to other sub
            // codes and which belong to the chosen one. With client id "c1", rows AMT for sub code
            // "A" and QTY for "B", and "A" chosen, the result is "igtxtc1QTY@|igtxtc1AMT!".
            GroupFieldAdapter sGroupFieldAdapter = new GroupFieldAdapter();
            DataTable dtGroupField = sGroupFieldAdapter.GetGroupField(ref dbConn, sClaimCode);

            string sReturnValue = string.Empty;

            // DefaultView is a single shared view of the table, so setting RowFilter here changes
            // what the later filter on the same view starts from. The second assignment only
            // re-fetches the same object.
            DataView dvChecking = dtGroupField.DefaultView;
            // Apostrophes are doubled so the sub code is a valid RowFilter literal, and a null sub
            // code is treated as empty.
            dvChecking.RowFilter = " SUBCODE <> '" + (sSubCode ?? string.Empty).Replace("'", "''") + "'";

            // For the SubCode value that "Not Being Selected"
            if (dvChecking.Count > 0)
                for (int i = 0; i < dvChecking.Count; i++)
                    sReturnValue += String.Format("igtxt{0}{1}@", sClientId, dvChecking[i].Row["COLUMN_NAME"].ToString().Trim());

            // The same view is refiltered to the rows of the chosen sub code.
            dvChecking = dtGroupField.DefaultView;
            // The filter uses the same doubling and null handling as before.
            dvChecking.RowFilter = " SUBCODE = '" + (sSubCode ?? string.Empty).Replace("'", "''") + "'";

            // For the SubCode value that "Being Selected"
            if (dvChecking.Count > 0)
            {
                // The "|" divider is written only when the chosen sub code has columns, so a
                // result with no "|" means nothing is selected.
                sReturnValue += "|";
                // Each selected column ends with "!", unlike "@" for the other columns.
                for (int i = 0; i < dvChecking.Count; i++)
                    sReturnValue += String.Format("igtxt{0}{1}!", sClientId, dvChecking[i].Row["COLUMN_NAME"].ToString().Trim());
            }

            // Returns an empty string when the claim code has no group fields.
            return sReturnValue;
        }

        /// <summary>
        /// Sets STATUS to "1" on every travel request detail row of the transaction. The value is
        /// bound as text, not as a number.
        /// </summary>
        public bool UpdateTravalRequestDetail(ref DbConnect dbConn, string sTransNo)
        {
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              { "STATUS", "1" },
                                                              { "TRANS_NO", sTransNo }
                                                          };

            // The update has no other condition, so rows already at status 1 are rewritten too.
            string sqlStmt = @"UPDATE CLM_TRAVEL_REQ_DETAIL SET STATUS = " + dbConn.ParamSyntax + @"STATUS
                           WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO";

            return dbConn.ExecuteNonQuery(sqlStmt, false, dicParameter);
        }

        /// <summary>
        /// Loads every E_SETUP0 row in the eClaim category.
        /// </summary>
        public DataTable GetParamTable(ref DbConnect dbConn)
        {
            // Select all 'eClaim' category in E_SETUP0 table.
            if (!dbConn.OpenTable("SELECT * FROM E_SETUP0 WHERE CATEGORY ='eClaim' ", false, "dtParamTable"))
            {
                // On failure the connection is closed before null is returned, unlike
                // GetMiscSetupItem, which runs the same query and leaves the connection open.
                dbConn.CloseConnection();
                return null;
            }

            return dbConn.dbDataSet.Tables["dtParamTable"];
        }

        /// <summary>
        /// Get the legend value.
        /// </summary>
        public DataTable GetLegend(ref DbConnect dbConn, string mapClaim = "")
        {
            // Legend codes are read from CODE rows of category LEG under eClaim.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>();
            string sql = "SELECT CODE,[DESC] FROM CODE WHERE CATEGORY='LEG' AND CATEGORY_CODE ='eClaim' ";

            if (!string.IsNullOrEmpty(mapClaim))
            {
                dicParameter.Add("MAPCLAIM", mapClaim);
                // With a claim code, both legends mapped to that claim and legends with an empty
                // MAPCLAIM are returned, so general legends always appear.
                sql += "AND (MAPCLAIM = " + dbConn.ParamSyntax + "MAPCLAIM OR MAPCLAIM = '') ";
            }

            sql += "ORDER BY CODE ASC";

            // This OpenTable overload takes no bool argument. Null is returned on failure.
            if (!dbConn.OpenTable(sql, "dtLegend", dicParameter))
            {
                return null;
            }

            return dbConn.dbDataSet.Tables["dtLegend"];
        }

        /// <summary>
        /// Checking the trans no existed in DB or not.
        /// </summary>
        public bool IsTransNoExists(ref DbConnect dbConn, string sTransNo)
        {
            // Returns true only when the query succeeds and finds at least one MEDICAL row with
            // this transaction number.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              {"TRANS_NO", sTransNo}
                                                          };
            string sqlStmt = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END
                           FROM MEDICAL WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO";
            int iCountRec = 0;
            // A failed query returns false, the same as "not found".
            return dbConn.ExecuteScalar(sqlStmt, false, ref iCountRec, dicParameter) && iCountRec > 0;
        }

        /// <summary>
        /// Checking the record id exists in DB or not.
        /// </summary>
        public bool IsRecordIdExists(ref DbConnect dbConn, string sRecId)
        {
            // Works the same way as IsTransNoExists, but on REC_ID.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              {"REC_ID", sRecId}
                                                          };
            string sqlStmt = @"SELECT CASE WHEN COUNT(*) > 0 THEN 1 ELSE 0 END
                           FROM MEDICAL WHERE REC_ID = " + dbConn.ParamSyntax + @"REC_ID";
            int iCountRec = 0;
            // A failed query returns false, the same as "not found".
            return dbConn.ExecuteScalar(sqlStmt, false, ref iCountRec, dicParameter) && iCountRec > 0;
        }


        /// <summary>
        ///  Generate the sql where for the query expression
        /// </summary>
        /// <param name="dvQuery">DataView of query from CLMTBL </param>
        /// <param name="dvRTable">DataView of query from RTABLE</param>
        /// <returns>sql Expression</returns>
        public string GetQueryString(DataView dvQuery, DataView dvRTable)
        {
            // Sorting
            dvRTable.Sort = "sField";

            // declare the local variable
            string sQueryString = string.Empty;

            // Each row of dvQuery adds one condition. The field type is looked up in dvRTable with
            // Find, which only works because the view was sorted on sField just above. A field not
            // found there keeps the type "A" and is quoted.
            for (int i = 0; i < dvQuery.Count; i++)
            {
                string sBracket1 = string.Empty;
                string sBracket2 = string.Empty;
                string sField = string.Empty;
                string sValue = string.Empty;
                string sOP = string.Empty;
                string sRelation = string.Empty;
                string sFieldType = "A";

                // Each column is trimmed, and empty values stay as empty strings.
                if (!string.IsNullOrEmpty(dvQuery[i].Row["sBracket1"].ToString()))
                    sBracket1 = dvQuery[i].Row["sBracket1"].ToString().Trim();

                if (!string.IsNullOrEmpty(dvQuery[i].Row["sBracket2"].ToString()))
                    sBracket2 = dvQuery[i].Row["sBracket2"].ToString().Trim();

                if (!string.IsNullOrEmpty(dvQuery[i].Row["sField"].ToString()))
                    sField = dvQuery[i].Row["sField"].ToString().Trim();

                if (!string.IsNullOrEmpty(dvQuery[i].Row["sValue"].ToString()))
                    sValue = dvQuery[i].Row["sValue"].ToString().Trim();

                if (!string.IsNullOrEmpty(dvQuery[i].Row["sOP"].ToString()))
                    sOP = dvQuery[i].Row["sOP"].ToString().Trim();

                if (!string.IsNullOrEmpty(dvQuery[i].Row["sRelation"].ToString()))
                    sRelation = dvQuery[i].Row["sRelation"].ToString().Trim();

                // for expression
                if (dvRTable.Find(sField) >= 0)
                    sFieldType = dvRTable[dvRTable.Find(sField)].Row["sType1"].ToString().Trim();

                // ProcessSql appends to sQueryString through ref, so conditions build up in the
                // order of the rows.
                ProcessSql(ref sQueryString, sField, sOP, sValue, sRelation, sFieldType, sBracket1, sBracket2);
            }

            // Each row's own relation follows its condition, so the last row's relation ends the
            // string. Rows (AGE, >, 30, N, AND) and (DEPT, =, HR, A, empty) give "AGE > 30 AND
            // DEPT = 'HR'  ".
            return sQueryString;
        }

        /// <summary>
        /// Appends one condition: opening bracket, field, operator, formatted value, closing
        /// bracket and relation, each separated by spaces.
        /// </summary>
        private void ProcessSql(ref string sQueryString, string sFieldName, string sOp, string sFieldValue, string sRelation, string sFieldType, string sBracket1, string sBracket2)
        {
            string sQuote = string.Empty;

            // The field type picks the quote character. A type other than N, D or A leaves sQuote
            // empty, so the value goes in unquoted like a number.
            switch (sFieldType)
            {
                // Case 1: Numeric
                case "N":
                    // Numbers are written bare.
                    sQuote = string.Empty;
                    break;

                // Case 2: Date
                case "D":

                // Case 3: Alphanumeric
                case "A":
                    // Date fields fall through to this case, so both dates and text are wrapped in
                    // single quotes.
                    sQuote = "'";
                    break;

            }

            // For query using "IN" where condition.
            if (sOp.Equals("IN", StringComparison.CurrentCultureIgnoreCase))
            {
                // For IN, the value is read as a comma-separated list, and each entry is trimmed
                // and quoted on its own.
                string[] sInValues = sFieldValue.Split(',');

                // Each entry ends with a comma, and the last one is then cut off.
                if (sInValues.Length > 0)
                {
                    // Entries are collected here before the brackets are added.
                    string sInValueTemp = string.Empty;
                    for (int i = 0; i < sInValues.Length; i++)
                    {
                        // For Date Data Type Field
                        if (sFieldType.Equals("D", StringComparison.CurrentCultureIgnoreCase))
                        {
                            // Dates are parsed and rewritten as "yyyy-MM-dd", so "1/3/2020,
                            // 5/3/2020" becomes two quoted ISO dates inside the brackets.
                            string tmpDate = Extensionz.ToDateTime(sInValues[i].Trim()).ToString("yyyy-MM-dd");
                            sInValueTemp += sQuote + tmpDate + sQuote + ",";
                        }
                        else sInValueTemp += sQuote + sInValues[i].Trim().ToReplace() + sQuote + ",";

                    }

                    // Remove the trailing comma
                    sInValueTemp = sInValueTemp.Substring(0, sInValueTemp.Length - 1);

                    // adding the bracket
                    sFieldValue = "(" + sInValueTemp + ")";
                }
            }
            else sFieldValue = sQuote + sFieldValue.ToReplace() + sQuote;

            // A row (DEPT, IN, "HR, IT", A, OR) gives "DEPT IN ('HR','IT') OR ".
            sQueryString += sBracket1 + sFieldName + " " + sOp + " " + sFieldValue + sBracket2 + " " + sRelation + " ";
        }

        /// <summary>
        /// Convert.ToString turns null into an empty string, so a missing value becomes '' instead
        /// of throwing, and SqlReplaceApostrophe is then applied to the text. The script builders
        /// use this for nearly every quoted value.
        /// </summary>
        private static string SqlText(object value)
        {
            return Convert.ToString(value).SqlReplaceApostrophe();
        }
        /// <summary>
        /// Get E_Setup0 (eClaim Category) table based on the category 'eClaim'
        /// </summary>
        /// <returns>DataTable @ dtMiscSetup</returns>
        public DataTable GetMiscSetupItem(ref DbConnect dbConn)
        {
            // Reads the same eClaim rows of E_SETUP0 as GetParamTable, but stores them as
            // dtMiscSetup and leaves the connection open on failure.
            if (!dbConn.OpenTable("SELECT * FROM E_SETUP0 WHERE category = 'eClaim'", "dtMiscSetup"))
                return null;

            return dbConn.dbDataSet.Tables["dtMiscSetup"];
        }

        /// <summary>
        /// Clears every claim setting in a single ExecuteNonQuery batch: CODE rows for claims, sub
        /// claims, benefit schemes and eClaim codes, the eClaim E_SETUP0 rows, the flow queries,
        /// and every table listed here.
        /// </summary>
        public bool DeleteAllClaimSettings(ref DbConnect dbConn)
        {
            // Setup table with empty data
            var emptyTables = new List<string>
                                  {
                                      "ADDSETTING",
                                      "APPROVAL_FLOW_GROUP",
                                      "FLOW_QUERY",
                                      "DEFAULT_FLOW",
                                      "EMP_APPROVAL_FLOW",
                                      "MEDSCH",
                                      "MEDTBL",
                                      "MEDENT",
                                      "CLMCURHD",
                                      "CLMCURDT",
                                      "ECLAIM_GROUPFIELD",
                                      "GROUPFIELD_COLUMN",
                                      "EMAILEVENTALERT",
                                      "EMAILHEADER",
                                      "EMAILDISPLAYCOLUMN",
                                      "EMAILHEADERCOLUMN",
                                      "EMAILMAPPING",
                                      "EMAILROUTE",
                                      "EMAILSTYLE",
                                      "EMAILTEMPLATE",
                                      "GL_MAPPING",
                                      "GL_TEMPLATE",
                                      "GL_EMP_MAPPING",
                                      "CLM_EMAIL_CC_GROUP",
                                      "CLM_EMAIL_CC_DETAIL",
                                      "CLM_EMAIL_CC_ROUTE",
                                      "ALLOW_JOBLEVEL",
                                      "CLM_TRAVEL_EXP_SETTING",
                                      "CLM_PER_DIEM"
                                  };

            // The QUERY delete reads FLOW_QUERY, so it must come before the loop adds the
            // statement that empties FLOW_QUERY. Otherwise the subquery would find no codes.
            string sCommand = "DELETE FROM CODE WHERE CATEGORY IN('MED','SUB','BEN');" + Environment.NewLine +
                              "DELETE FROM CODE WHERE CATEGORY_CODE = 'eClaim';" + Environment.NewLine +
                              "DELETE FROM E_SETUP0 WHERE CATEGORY = 'eClaim';" + Environment.NewLine +
                              "DELETE FROM QUERY WHERE CODE IN(SELECT QUERY_CODE FROM FLOW_QUERY);" + Environment.NewLine;

            // Every listed table gets one emptying statement, in list order, after the fixed
            // deletes.
            foreach (var item in emptyTables)
            {
                // MSSQL and Azure use TRUNCATE. Advantage deletes rows and then runs SP_ZAPTABLE.
                // Any other source adds nothing for these tables, and only the four fixed deletes
                // run.
                switch (dbConn.DbSource)
                {
                    case DBSource.MSSQL:
                    case DBSource.Azure:
                        sCommand += "TRUNCATE TABLE " + item + ";" + Environment.NewLine;
                        break;

                    // Both statements go on one line, and the table name is placed inside the
                    // procedure's quoted argument.
                    case DBSource.Advantage:
                        sCommand += "DELETE FROM " + item + ";" + "EXECUTE PROCEDURE SP_ZAPTABLE('" + item + "');" + Environment.NewLine;
                        break;

                }
            }

            // The result is the flag from a single ExecuteNonQuery, so partial success is not
            // reported separately.
            return dbConn.ExecuteNonQuery(sCommand, false);

        }

        /// <summary>
        /// Pack or ReSeed the table for important columns
        /// </summary>
        /// <param name="dbType">Database source type</param>
        /// <param name="sTableName">Table Name</param>
        /// <returns>PackTable or ReSeed syntax</returns>
        public string PackOrReSeedTable(int dbType, string sTableName)
        {
            // Gives the extra statement that follows a DELETE in the script builders. An empty
            // table name, or a dbType other than 1 or 3, gives an empty string, so the "{0}" slot
            // simply disappears.
            if (!string.IsNullOrEmpty(sTableName))
            {
                // A dbType of 3 gets the SP_ZAPTABLE procedure call.
                if (dbType == 3)
                {
                    // PACK TABLE syntax
                    return string.Format("EXECUTE PROCEDURE SP_ZAPTABLE('{0}');", sTableName);
                }
                // A dbType of 1 resets the identity seed to 0, so rows inserted afterwards start
                // numbering again.
                if (dbType == 1)
                {
                    // SQL Server RESEED TABLE syntax
                    return string.Format("DBCC CHECKIDENT ([{0}], reseed, 0);", sTableName);
                }
            }

            // Callers format this straight into the script, so an empty string adds nothing.
            return string.Empty;
        }

        /// <summary>
        /// Prepare SET operator for ad-hoc SQL execution (ExecuteNonquery)
        /// </summary>
        /// <param name="dbType">Database source type</param>
        /// <returns>SET operator</returns>
        public string GetSetOperator(int dbType)
        {
            // The scripts write "@GROUPID = (...)" and similar assignments after this keyword. For
            // dbType 1 or 4 they get "SET"; for other types the assignment is written without a
            // keyword.
            if (dbType == 1 || dbType == 4)
            {
                return "SET";
            }

            return string.Empty;
        }
        /// <summary>
        /// Get default value in CLAIM SUBCODE based on chosen sub code
        /// </summary>
        /// <param name="sSubCode">Sub Code value</param>
        /// <param name="sClaimCode">Claim Code value</param>
        /// <param name="sClientId">Client ID value</param>
        /// <returns>Sub Code default value</returns>
        public string GetSubClaimDefaultValue(ref DbConnect dbConn, string sSubCode, string sClaimCode, string sClientId)
        {
            // Looks up PERCENTS for one sub claim under one claim code. sClientId is not used in
            // the query.
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              { "MAPCLAIM", sClaimCode },
                                                              { "CODE", sSubCode }
                                                          };
            // CATEGORY 'SUB' limits the lookup to sub-claim codes, and MAPCLAIM ties it to the
            // parent claim.
            string sqlStmt = @"SELECT PERCENTS
                           FROM CODE WHERE CATEGORY='SUB' 
                           AND MAPCLAIM = " + dbConn.ParamSyntax + @"MAPCLAIM  AND CODE = " + dbConn.ParamSyntax + @"CODE";

            string sSubCodeDefaultVal = string.Empty;

            // A failed query returns an empty string.
            return dbConn.ExecuteScalar(sqlStmt, false, ref sSubCodeDefaultVal, dicParameter)
                       ? sSubCodeDefaultVal
                       : string.Empty;

        }

        /// <summary>
        /// Unlike GetSubClaimDefaultValue, this one filters by CATEGORY_CODE 'eClaim' and not by
        /// claim, so the same code under different claims shares whichever row comes back first.
        /// </summary>
        public string GetSubCodeDefaultValue(ref DbConnect dbConn, string sSubCode, string sClaimCode, string sClientId)
        {
            Dictionary<string, object> dicParameter = new Dictionary<string, object>()
                                                          {
                                                              { "CODE", sSubCode }
                                                          };
            // Only PERCENTS is read.
            string sqlStmt = @"SELECT PERCENTS
                           FROM CODE WHERE CATEGORY_CODE='eClaim' AND CODE = " + dbConn.ParamSyntax + @"CODE";

            string sSubCodeDefaultVal = string.Empty;

            // A failed query returns an empty string.
            return dbConn.ExecuteScalar(sqlStmt, false, ref sSubCodeDefaultVal, dicParameter)
                       ? sSubCodeDefaultVal
                       : string.Empty;

        }

        /// <summary>
        /// Only the EMPLOYEE table is handled. Any other sTable leaves the SQL empty, and the
        /// method returns null without querying.
        /// </summary>
        public DataTable GetExpressionTable(ref DbConnect dbConn, string sTable, string sFieldName, string sEmpNo)
        {
            String sSQL = "";
            DataTable dtResult = null;
            Dictionary<string, object> dicParameter = new Dictionary<string, object>();

            // The switch is exact and case-sensitive, so "Employee" is not matched.
            switch (sTable)
            {
                case "EMPLOYEE":
                    dicParameter.Add("EMP_NO", sEmpNo);
                    sSQL = sSQL + "SELECT " + sFieldName + " FROM " + sTable + " WHERE EMP_NO = " + dbConn.ParamSyntax + "EMP_NO";
                    break;
            }

            // The result table is stored in the shared DataSet under the table's own name, which
            // is how it is read back.
            if (!string.IsNullOrEmpty(sSQL))
            {
                // A failed query leaves dtResult null.
                if (dbConn.OpenTable(sSQL, false, sTable, dicParameter))
                    dtResult = dbConn.dbDataSet.Tables[sTable];
            }

            // Callers get null both for an unknown table and for a failed query.
            return dtResult;
        }

        /// <summary>
        /// Declares the integer variables that the group-field and email scripts assign and read.
        /// </summary>
        public string GetSqlDeclarationVariable()
        {
            string sScript = "DECLARE @EMAILTEMPLATEID INTEGER;" + Environment.NewLine;
            sScript = sScript + "DECLARE @EMAILHEADERID INTEGER;" + Environment.NewLine;
            sScript = sScript + "DECLARE @EMAILSTYLEID INTEGER;" + Environment.NewLine;
            sScript = sScript + "DECLARE @GROUPID INTEGER;" + Environment.NewLine;

            // This text must be placed ahead of those scripts in the same batch, because the
            // variables only exist within the batch that declares them.
            return sScript + Environment.NewLine;
        }

        /// <summary>
        /// Builds a script that removes every claim code (CODE category MED) and inserts one CODE
        /// row for each template item. An empty or null array gives an empty script, so nothing is
        /// deleted.
        /// </summary>
        public string GetClaimCodeSqlScript(ref DbConnect dbConn, ClmTemplateItem[] itmTemplate)
        {
            // The delete is written only when there are items to insert.
            if (itmTemplate != null && itmTemplate.Any())
            {
                string sScript = "";

                // nullify
                sScript = sScript + "DELETE FROM CODE WHERE CATEGORY='MED';" + Environment.NewLine;

                foreach (ClmTemplateItem item in itmTemplate)
                {
                    // The dictionary only supplies the column list through GetCombinedSqlString.
                    // Its keys must stay in the same order as the values concatenated below, or
                    // values land in the wrong columns.
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {{"CODE", item.Code}, 
                                                          { "TEMPLATE_FILE", item.TemplateFile }, 
                                                          { "[DESC]", item.Description }, 
                                                          { "MAPFIELD", item.MapField }, 
                                                          { "IS_TRANSPORT_CLAIM", item.IsTransportClaim }, 
                                                          { "INCLUDE_PENDING", item.IncludingPending }, 
                                                          { "PROCEED_EXCEEDED", item.ProceedExceeded },
                                                          { "CATEGORY", item.Category },
                                                          { "FLOW_GROUP", item.FlowGroup},
                                                          { "PROCESS_METHOD", item.ProcessMethod },
                                                          { "METHOD", item.Method },
                                                          { "IS_REQUEST_EXP_FORM", item.IsTravelRequestExpForm },
                                                          { "IS_REQUEST_FORM", item.IsTravelRequestForm }
                                                          };

                    // The values in the dictionary are not used for the VALUES list.
                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    // Text goes in quoted and booleans become 1 or 0. The description is passed to
                    // SqlReplaceApostrophe directly, not through SqlText.
                    string sFieldValue = "'" + SqlText(item.Code) + "'," +
                                            "'" + SqlText(item.TemplateFile) + "'," +
                                            "'" + item.Description.SqlReplaceApostrophe() + "'," +
                                            "'" + SqlText(item.MapField) + "'," +
                                            (item.IsTransportClaim ? 1 : 0) + "," +
                                            (item.IncludingPending ? 1 : 0) + "," +
                                            (item.ProceedExceeded ? 1 : 0) + "," +
                                            "'" + SqlText(item.Category) + "'," +
                                            "'" + SqlText(item.FlowGroup) + "'," +
                                            "'" + SqlText(item.ProcessMethod) + "'," +
                                            "'" + SqlText(item.Method) + "'," +
                                            (item.IsTravelRequestExpForm ? 1 : 0) + "," +
                                            (item.IsTravelRequestForm ? 1 : 0);

                    // Each INSERT ends with a semicolon and a newline, so the statements can be
                    // joined into one batch.
                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "CODE", sFieldName, sFieldValue);
                }

                return sScript;
            }

            return "";
        }


        /// <summary>
        /// Replaces every benefit scheme (CODE category BEN) with the given items. Each item's own
        /// Category value is what gets inserted.
        /// </summary>
        public string GetBenefitSchemeSqlScript(ref DbConnect dbConn, CodeItem[] itmCode)
        {
            if (itmCode != null && itmCode.Any())
            {
                string sScript = "";

                // nullify
                sScript = sScript + "DELETE FROM CODE WHERE CATEGORY='BEN';" + Environment.NewLine;

                foreach (CodeItem item in itmCode)
                {
                    // The keys give the column order CATEGORY, CODE, [DESC], which must match the
                    // values below.
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {{"CATEGORY", item.Category}, 
                                                          { "CODE", item.Code }, 
                                                          { "[DESC]", item.Description }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    // All three values are quoted text that passes through SqlText.
                    string sFieldValue = "'" + SqlText(item.Category) + "'," +
                                            "'" + SqlText(item.Code) + "'," +
                                            "'" + SqlText(item.Description) + "'";

                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "CODE", sFieldName, sFieldValue);
                }

                return sScript;
            }

            return "";
        }
        /// <summary>
        /// Empties APPROVAL_FLOW_GROUP and inserts one row per flow group. An empty or null array
        /// gives an empty script.
        /// </summary>
        public string GetFlowGroupSqlScript(ref DbConnect dbConn, ApprovalFlowGroupItem[] itmFlowGroup)
        {
            if (itmFlowGroup != null && itmFlowGroup.Any())
            {
                string sScript = "";

                // nullify
                sScript = sScript + "DELETE FROM APPROVAL_FLOW_GROUP;" + Environment.NewLine;

                // Each item adds one INSERT with its code and description, in the same order as
                // the dictionary keys.
                foreach (ApprovalFlowGroupItem item in itmFlowGroup)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {{"FLOW_GROUP", item.sFlowGroup}, 
                                                          { "FLOW_GROUP_DESC", item.sFlowGroupDesc }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    string sFieldValue = "'" + SqlText(item.sFlowGroup) + "'," + "'" + SqlText(item.sFlowGroupDesc) + "'";

                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "APPROVAL_FLOW_GROUP", sFieldName, sFieldValue);
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Empties FLOW_QUERY and inserts the query codes. The script from GetClmQuerySqlScript
        /// deletes QUERY rows through FLOW_QUERY, so it must run before this one if the old queries
        /// are to be removed.
        /// </summary>
        public string GetFlowQuerySqlScript(ref DbConnect dbConn, FlowQueryItem[] itmQuery)
        {
            if (itmQuery != null && itmQuery.Any())
            {
                string sScript = "";

                // nullify
                sScript = sScript + "DELETE FROM FLOW_QUERY;" + Environment.NewLine;

                // Each item adds one INSERT with its code and description, in the same order as
                // the dictionary keys.
                foreach (FlowQueryItem item in itmQuery)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {{"QUERY_CODE", item.sQueryCode}, 
                                                          { "QUERY_DESC", item.sQueryDesc }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    string sFieldValue = "'" + SqlText(item.sQueryCode) + "'," + "'" + SqlText(item.sQueryDesc) + "'";

                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "FLOW_QUERY", sFieldName, sFieldValue);
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Removes the QUERY rows that FLOW_QUERY currently points to, then inserts the given query
        /// conditions. All six columns are written as quoted text.
        /// </summary>
        public string GetClmQuerySqlScript(ref DbConnect dbConn, QueryTableItem[] itmQueryTable)
        {
            if (itmQueryTable != null && itmQueryTable.Any())
            {
                string sScript = "";

                // nullify
                sScript = sScript + "DELETE FROM QUERY WHERE CODE IN (SELECT QUERY_CODE FROM FLOW_QUERY);" + Environment.NewLine;

                // Each item becomes one QUERY row, in the column order of the dictionary.
                foreach (QueryTableItem item in itmQueryTable)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {{"CODE", item.sCode}, 
                                                          { "DESCRIPTION", item.sDesc },
                                                          { "FIELD", item.sField },
                                                          { "OP", item.sOP },
                                                          { "VALUE", item.sValue},
                                                          { "RELATION", item.sRelation }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    string sFieldValue = "'" + SqlText(item.sCode) + "'," +
                                            "'" + SqlText(item.sDesc) + "'," +
                                            "'" + SqlText(item.sField) + "'," +
                                            "'" + SqlText(item.sOP) + "'," +
                                            "'" + SqlText(item.sValue) + "'," +
                                            "'" + SqlText(item.sRelation) + "'";

                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "QUERY", sFieldName, sFieldValue);
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Unlike most builders, this one always empties DEFAULT_FLOW, even for an empty array.
        /// itmDefaultFlow must not be null, because the loop below has no check.
        /// </summary>
        public string GetDefaultFlowSqlScript(ref DbConnect dbConn, DefaultFlowItem[] itmDefaultFlow, int dbType)
        {
            // The script starts empty and gains the emptying statement first.
            string sScript = string.Empty;

            // nullify
            if (dbType.Equals(4))
            {
                // A dbType of 4 empties the table with TRUNCATE, which needs no follow-up
                // statement.
                sScript = sScript + "TRUNCATE TABLE DEFAULT_FLOW;" + Environment.NewLine; // Suits SQL Server syntax only.
            }
            else
            {
                // The "{0}" slot is filled with the pack or reseed statement for this dbType.
                sScript = sScript + "DELETE FROM DEFAULT_FLOW;{0}" + Environment.NewLine;
                // The text is formatted before any item data is added, so braces inside data
                // cannot be read as format slots.
                sScript = string.Format(sScript, PackOrReSeedTable(dbType, "DEFAULT_FLOW"));
            }

            // Each item adds one INSERT. The level and the 1/0 editable flag are numbers and are
            // written unquoted.
            foreach (DefaultFlowItem item in itmDefaultFlow)
            {
                // LEVEL is bracketed because it is a reserved word.
                sScript += "INSERT INTO DEFAULT_FLOW(FLOW_GROUP,QUERY,[LEVEL],SUPERVISOR,STANDIN,EDITABLE) " +
                                       "VALUES('" + SqlText(item.sFlowGroup) + "'," +
                                                    "'" + SqlText(item.sQuery) + "'," +
                                                    item.dLevel + "," +
                                                    "'" + SqlText(item.sSupervisor) + "'," +
                                                    "'" + SqlText(item.sStandIn) + "'," +
                                                    (item.bEditable ? 1 : 0) + ");" + Environment.NewLine;
            }

            return sScript;

        }

        /// <summary>
        /// Replaces only the ADDSETTING rows with category CLM and category code MED. Other
        /// settings in the table are kept.
        /// </summary>
        public string GetAddSettingSqlScript(ref DbConnect dbConn, AddSettingItem[] itmAddSetting)
        {
            if (itmAddSetting != null && itmAddSetting.Any())
            {
                string sScript = "";

                // nullify
                sScript = sScript + "DELETE FROM ADDSETTING WHERE (CATEGORY='CLM') AND (CATEGORY_CODE='MED');" +
                          Environment.NewLine;

                // Each item becomes one INSERT, in the column order of the dictionary.
                foreach (AddSettingItem item in itmAddSetting)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {{"CATEGORY", item.sCategory}, 
                                                          { "CATEGORY_CODE", item.sCategoryCode }, 
                                                          { "BENEFIT_SCHEME", item.sBenefitScheme }, 
                                                          { "CODE", item.sCode },
                                                          { "SETTINGKEY", item.sSettingKey },
                                                          { "SETTINGVALUE", item.sSettingValue },
                                                          { "APPLY_TO_ALL_CLAIM", item.bApplyToAll }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    // sSettingKey is written without quotes, so it must hold numeric text for the
                    // INSERT to parse. bApplyToAll becomes 1 or 0.
                    string sFieldValue = "'" + SqlText(item.sCategory) + "'," +
                                            "'" + SqlText(item.sCategoryCode) + "'," +
                                            "'" + SqlText(item.sBenefitScheme) + "'," +
                                            "'" + SqlText(item.sCode) + "'," +
                                            (item.sSettingKey) + "," +
                                            "'" + SqlText(item.sSettingValue) + "'," +
                                            (item.bApplyToAll ? 1 : 0);

                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "ADDSETTING", sFieldName, sFieldValue);
                }

                return sScript;
            }

            return "";
        }
        /// <summary>
        /// Works like GetDefaultFlowSqlScript for EMP_APPROVAL_FLOW: the table is always emptied,
        /// and a null array throws in the loop.
        /// </summary>
        public string GetEmpApprovalFlowSqlScript(ref DbConnect dbConn, EmpApprovalFlowItem[] itmEmpApprovalFlow, int dbType)
        {
            string sScript = string.Empty;

            // nullify
            if (dbType.Equals(4))
            {
                sScript = sScript + "TRUNCATE TABLE EMP_APPROVAL_FLOW;" + Environment.NewLine; // Suits SQL Server syntax only.
            }
            else
            {
                sScript = sScript + "DELETE FROM EMP_APPROVAL_FLOW;{0}" + Environment.NewLine;
                sScript = string.Format(sScript, PackOrReSeedTable(dbType, "EMP_APPROVAL_FLOW"));
            }

            // Each item adds one INSERT. LEVEL is a bare number and the other columns are quoted
            // text.
            foreach (EmpApprovalFlowItem item in itmEmpApprovalFlow)
            {
                sScript += "INSERT INTO EMP_APPROVAL_FLOW(FLOW_GROUP,QUERY,EMP_NO,[LEVEL],SUPERVISOR_CODE,STANDIN) " +
                                       "VALUES('" + SqlText(item.sFlowGroup) + "'," +
                                                    "'" + SqlText(item.sQuery) + "'," +
                                                    "'" + SqlText(item.sEmpNo) + "'," +
                                                    item.dLevel + "," +
                                                    "'" + SqlText(item.sSupervisorCode) + "'," +
                                                    "'" + SqlText(item.sStandIn) + "');" + Environment.NewLine;
            }

            return sScript;
        }

        /// <summary>
        /// Rebuilds the entitlement tables: MEDSCH first, then MEDTBL. Both are cleared only when
        /// itmMedSch has items, and itmMedTbl must not be null once that is true.
        /// </summary>
        public string GetEntitlementSqlScript(ref DbConnect dbConn, MedSchItem[] itmMedSch, MedTblItem[] itmMedTbl)
        {
            if (itmMedSch != null && itmMedSch.Any())
            {
                // Entitlement Categories
                // 1. MEDSCH
                // 2. MEDTBL

                string sScript = "";

                // table 1, nullify
                sScript = sScript + "DELETE FROM MEDSCH;" + Environment.NewLine;

                // Each scheme adds one MEDSCH row, and CLAIMTYPE is always "0".
                foreach (MedSchItem item in itmMedSch)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {{"SCHEME_CODE", item.sSchemeCode.Trim()},
                                                          { "CLAIM_CODE", item.sClaimCode.Trim() }, 
                                                          { "TRNNO", item.sTrnNo.Trim() }, 
                                                          { "CLAIMTYPE", "0" }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    // The values are not trimmed here, though the dictionary trims them. The TRNNO
                    // value is written unquoted, so it must be numeric text.
                    string sFieldValue = "'" + SqlText(item.sSchemeCode) + "'," +
                                            "'" + SqlText(item.sClaimCode) + "'," +
                                            item.sTrnNo + "," +
                                            "'0'";

                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "MEDSCH", sFieldName, sFieldValue);
                }

                // A blank line separates the MEDSCH part from the MEDTBL part. sScript always
                // holds the delete at this point, so the separator is always added.
                if (!string.IsNullOrEmpty(sScript))
                    sScript += Environment.NewLine;

                // table 2, nullify
                sScript = sScript + "DELETE FROM MEDTBL;" + Environment.NewLine;

                // Each item adds one MEDTBL row. Its four numbers are written unquoted in the key
                // order TRNNO, MAX_CLAIM, [FROM], [TO].
                foreach (MedTblItem item in itmMedTbl)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {
                                                              {"TRNNO", item.iTrnNo}, 
                                                              { "MAX_CLAIM", item.dMaxClaim }, 
                                                              { "[FROM]", item.dFrom }, 
                                                              { "[TO]", item.dTo }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    // Numbers are turned into text with the current culture's format.
                    string sFieldValue = item.iTrnNo + "," +
                                            item.dMaxClaim + "," +
                                            item.dFrom + "," +
                                            item.dTo;

                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "MEDTBL", sFieldName, sFieldValue);
                }

                // These updates run after the inserts and turn zeros into NULL. An item with a
                // MAX_CLAIM of 0 ends up stored as NULL, so 0 stands for "no limit" or "no bound"
                // in the input.
                sScript = sScript + "UPDATE MEDTBL SET MAX_CLAIM=NULL WHERE MAX_CLAIM=0;" + Environment.NewLine;
                sScript = sScript + "UPDATE MEDTBL SET [FROM]=NULL WHERE [FROM]=0;" + Environment.NewLine;
                sScript = sScript + "UPDATE MEDTBL SET [TO]=NULL WHERE [TO]=0;" + Environment.NewLine;

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every sub-claim CODE row (category SUB) with the given items.
        /// </summary>
        public string GetSubClaimSqlScript(ref DbConnect dbConn, SubClaimItem[] itmSubClaim)
        {
            if (itmSubClaim != null && itmSubClaim.Any())
            {
                string sScript = "";

                // nullify
                sScript = sScript + "DELETE FROM CODE WHERE CATEGORY='SUB';" + Environment.NewLine;

                foreach (SubClaimItem item in itmSubClaim)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {{"BENEFIT_SCHEME", item.sBenefitScheme}, 
                                                          { "MAPCLAIM", item.sMapClaim }, 
                                                          { "CODE", item.sCode }, 
                                                          { "[DESC]", item.sDesc }, 
                                                          { "MAXBF", item.dMaxClaim },
                                                          { "MAPFIELD", item.sAllowanceCode},
                                                          { "FORMULA", item.sFormula },
                                                          { "METHOD", item.sMethod },
                                                          { "DAY", item.sBlockYear},
                                                          { "CATEGORY", item.sCategory }
                                                          };

                    // The block year goes into the DAY column as a number, and an empty value
                    // becomes 0.
                    int iBlockYear = string.IsNullOrEmpty(item.sBlockYear) ? 0 : Extensionz.ToInt(item.sBlockYear);

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    // dMaxClaim and the block year go in unquoted. All other values are quoted
                    // text, in the column order of the dictionary.
                    string sFieldValue = "'" + SqlText(item.sBenefitScheme) + "'," +
                                            "'" + SqlText(item.sMapClaim) + "'," +
                                            "'" + SqlText(item.sCode) + "'," +
                                            "'" + SqlText(item.sDesc) + "'," +
                                            item.dMaxClaim + "," +
                                            "'" + SqlText(item.sAllowanceCode) + "'," +
                                            "'" + SqlText(item.sFormula) + "'," +
                                            "'" + SqlText(item.sMethod) + "'," +
                                            iBlockYear + "," +
                                            "'" + SqlText(item.sCategory) + "'";

                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "CODE", sFieldName, sFieldValue);
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every CODE row under category code eClaim. This also removes sub-claim and
        /// claim rows that carry that category code.
        /// </summary>
        public string GetCodeSetupSqlScript(ref DbConnect dbConn, CodeCategoryItem[] itmCodeCat)
        {
            if (itmCodeCat != null && itmCodeCat.Any())
            {
                string sScript = "";

                // nullify
                sScript = sScript + "DELETE FROM CODE WHERE CATEGORY_CODE='eClaim';" + Environment.NewLine;

                foreach (CodeCategoryItem item in itmCodeCat)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {
                                                              {"CODE", item.sCode}, 
                                                              { "[DESC]", item.sDesc }, 
                                                              { "MAPCLAIM", item.sMapClaim }, 
                                                              { "CATEGORY", item.sCategory }, 
                                                              { "CATEGORY_CODE", item.sCategoryCode },
                                                              { "LONG_DESC", item.sCatDesc }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    string sFieldValue = "'" + SqlText(item.sCode) + "'," +
                                                "'" + SqlText(item.sDesc) + "'," +
                                                "'" + SqlText(item.sMapClaim) + "'," +
                                                "'" + SqlText(item.sCategory) + "'," +
                                                "'" + SqlText(item.sCategoryCode) + "'," +
                                                "'" + SqlText(item.sCatDesc) + "'";
                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "CODE", sFieldName, sFieldValue);
                }

                return sScript;

            }

            return "";
        }

        /// <summary>
        /// Copies each row of the given E_SETUP0 table into an INSERT after removing the current
        /// eClaim rows. The row's own CATEGORY value is the one inserted.
        /// </summary>
        public string GetMiscSetupSqlScript(ref DbConnect dbConn, DataTable dtMiscSetup)
        {
            if (dtMiscSetup != null && dtMiscSetup.Rows.Count > 0)
            {
                string sScript = "";
                // nullify
                sScript = sScript + "DELETE FROM E_SETUP0 WHERE CATEGORY='eClaim';" + Environment.NewLine;

                foreach (DataRow item in dtMiscSetup.Rows)
                {
                    // The values here are blank, and only the keys matter: they name the columns
                    // for GetCombinedSqlString in the order of the values below.
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {
                                                              { "PARAM", "" }, 
                                                              { "VALUE", "" }, 
                                                              { "MEMO", "" }, 
                                                              { "CATEGORY", "" }, 
                                                              { "DESCR", "" },
                                                              { "SUB_CATEGORY", "" }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    // Every field is trimmed and quoted as text, so numeric settings are stored as
                    // strings.
                    string sFieldValue = "'" + SqlText(item["PARAM"].ToString().Trim()) + "'," +
                                                "'" + SqlText(item["VALUE"].ToString().Trim()) + "'," +
                                                "'" + SqlText(item["MEMO"].ToString().Trim()) + "'," +
                                                "'" + SqlText(item["CATEGORY"].ToString().Trim()) + "'," +
                                                "'" + SqlText(item["DESCR"].ToString().Trim()) + "'," +
                                                "'" + SqlText(item["SUB_CATEGORY"].ToString().Trim()) + "'";
                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "E_SETUP0", sFieldName, sFieldValue);
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Rebuilds the currency header table CLMCURHD and the rate table CLMCURDT. Both are
        /// skipped when there are no currency codes, and itmCurrency must not be null otherwise.
        /// </summary>
        public string GetCurrencySetupSqlScript(ref DbConnect dbConn, CurrencyCodeItem[] itmCurrencyCode, CurrencyItem[] itmCurrency)
        {
            if (itmCurrencyCode != null && itmCurrencyCode.Any())
            {
                string sScript = "";

                // Table 1, nullify
                sScript = sScript + "DELETE FROM CLMCURHD;" + Environment.NewLine;

                foreach (CurrencyCodeItem item in itmCurrencyCode)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {
                                                              { "COUNTRY_CODE", item.sCurrencyCode.Trim() }, 
                                                              { "COUNTRY_DESC", item.sCurrencyDesc.Trim() }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    string sFieldValue = "'" + SqlText(item.sCurrencyCode) + "'," +
                                            "'" + SqlText(item.sCurrencyDesc) + "'";
                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "CLMCURHD", sFieldName, sFieldValue);
                }

                if (!string.IsNullOrEmpty(sScript))
                    sScript += Environment.NewLine;

                // Table 2, nullify
                sScript = sScript + "DELETE FROM CLMCURDT;" + Environment.NewLine;

                // Each rate becomes a CLMCURDT row.
                foreach (CurrencyItem item in itmCurrency)
                {
                    Dictionary<string, object> dict = new Dictionary<string, object>()
                                                          {
                                                              { "COUNTRY_CODE", item.sCurrencyCode }, 
                                                              { "START_DATE", item.dtStartDate }, 
                                                              { "END_DATE", item.dtEndDate }, 
                                                              { "EXG_RATE", item.dExgRate }
                                                          };

                    string sFieldName = GetCombinedSqlString(dbConn, Operation.Insert, dict);
                    // The dates are written as quoted "yyyy-MM-dd" and the rate unquoted, using
                    // the current culture's number format.
                    string sFieldValue = "'" + SqlText(item.sCurrencyCode) + "'," +
                                            "'" + item.dtStartDate.ToString("yyyy-MM-dd") + "'," +
                                            "'" + item.dtEndDate.ToString("yyyy-MM-dd") + "'," +
                                            item.dExgRate;
                    string sInsertString = "INSERT INTO {0}({1}) VALUES({2});" + Environment.NewLine;
                    sScript += string.Format(sInsertString, "CLMCURDT", sFieldName, sFieldValue);
                }

                return sScript;
            }

            return "";
        }

        public string GetGroupFieldSetupSqlScript(int dbType, GroupFieldItem[] itmGroupField, GroupFieldColItem[] itmGroupFieldCol)
        {
            string sScript = string.Empty;

            // The tables are emptied only when there is at least one group.
            if (itmGroupField.Any())
            {
                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE ECLAIM_GROUPFIELD;" + Environment.NewLine;    // Suits SQL Server syntax only.
                    sScript = sScript + "TRUNCATE TABLE GROUPFIELD_COLUMN;" + Environment.NewLine; //  Suits SQL Server syntax only.
                }
                else
                {
                    sScript = sScript + "DELETE FROM ECLAIM_GROUPFIELD;{0}" + Environment.NewLine;
                    sScript = sScript + "DELETE FROM GROUPFIELD_COLUMN;{1}" + Environment.NewLine;
                    // Two slots get the pack or reseed statement of each table. Formatting happens
                    // before any data is added, so braces in names cannot be read as slots.
                    sScript = string.Format(sScript, PackOrReSeedTable(dbType, "ECLAIM_GROUPFIELD"), PackOrReSeedTable(dbType, "GROUPFIELD_COLUMN"));
                }
            }

            foreach (var groupFieldItem in itmGroupField)
            {
                // Columns are matched to a group by GroupFieldFid equal to the group's Id.
                var groupFieldItemCol = itmGroupFieldCol.Where(itmSelected => itmSelected.GroupFieldFid == groupFieldItem.Id);

                if (groupFieldItemCol.Any())
                {
                    // A group with no columns is skipped entirely, so it never reaches
                    // ECLAIM_GROUPFIELD.
                    sScript = sScript + "INSERT INTO ECLAIM_GROUPFIELD (GROUP_NAME, CLAIM_CODE, SUBCODE) VALUES('" + SqlText(groupFieldItem.sGroupName) + "', '" + SqlText(groupFieldItem.sClaimCode) + "','" + SqlText(groupFieldItem.sSubCode) + "');" + Environment.NewLine;
                    // @GROUPID takes the highest GROUP_ID, which is the row just inserted as long
                    // as ids grow. Each column INSERT below then points at it. The variable must
                    // have been declared by GetSqlDeclarationVariable earlier in the batch.
                    sScript = sScript + GetSetOperator(dbType) + " @GROUPID = (SELECT TOP 1 GROUP_ID FROM ECLAIM_GROUPFIELD ORDER BY GROUP_ID DESC); " + Environment.NewLine;
                    foreach (var item in groupFieldItemCol)
                    {
                        sScript += "INSERT INTO GROUPFIELD_COLUMN(REQUIRED,COLUMN_NAME,GROUPFIELD_FID) " +
                                       "VALUES(" + (item.bRequired ? 1 : 0) + "," +
                                                   "'" + SqlText(item.sColName) + "'," +
                                                   "@GROUPID);" + Environment.NewLine;
                    }
                }
            }

            return sScript;
        }

        /// <summary>
        /// Resets EMAILEVENTALERT to exactly two events, always in the same order.
        /// </summary>
        public string GetEmailAlertEventSqlScript(int dbType)
        {
            string sScript = string.Empty;

            // nullify
            if (dbType.Equals(4)) // Suits SQL Server syntax only.
            {
                sScript = sScript + "TRUNCATE TABLE EMAILEVENTALERT;" + Environment.NewLine; // Suits SQL Server syntax only.
            }
            else
            {
                sScript = sScript + "DELETE FROM EMAILEVENTALERT;{0}" + Environment.NewLine;
                sScript = string.Format(sScript, PackOrReSeedTable(dbType, "EMAILEVENTALERT"));
            }

            // 'On Approved' is inserted first and 'On Rejected' second, so after a reseed or
            // truncate their generated ids follow that order.
            sScript = sScript + "INSERT INTO EMAILEVENTALERT (EVENT_NAME) VALUES ('On Approved'); " + Environment.NewLine;
            sScript = sScript + "INSERT INTO EMAILEVENTALERT (EVENT_NAME) VALUES ('On Rejected');" + Environment.NewLine;

            return sScript;
        }

        public string GetEmailSetupSqlScript(int dbType, EmailHeaderItem[] itmEmailHeader, EmailHeaderColumnItem[] itmEmailHeaderCol)
        {
            string sScript = string.Empty;

            // The two tables are cleared only when both arrays have items.
            if (itmEmailHeader.Any() && itmEmailHeaderCol.Any())
            {
                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE EMAILHEADER;" + Environment.NewLine; // Suits SQL Server syntax only.
                    sScript = sScript + "TRUNCATE TABLE EMAILHEADERCOLUMN;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = sScript + "DELETE FROM EMAILHEADER;{0}" + Environment.NewLine;
                    sScript = sScript + "DELETE FROM EMAILHEADERCOLUMN;{1}" + Environment.NewLine;
                    sScript = string.Format(sScript, PackOrReSeedTable(dbType, "EMAILHEADER"), PackOrReSeedTable(dbType, "EMAILHEADERCOLUMN"));
                }
            }

            foreach (var headerItem in itmEmailHeader)
            {
                // Columns are matched to a header by iHeaderID. A header without columns is not
                // inserted.
                var headerColItem = itmEmailHeaderCol.Where(itmSelected => itmSelected.iHeaderID == headerItem.iHeaderID);

                if (headerColItem.Any())
                {
                    sScript = sScript + "INSERT INTO EMAILHEADER (EMAIL_HEADER_NAME, EMAIL_HEADER_TITLE) VALUES('" + SqlText(headerItem.sHeaderName) + "', '" + SqlText(headerItem.sHeaderText) + "');" + Environment.NewLine;
                    // @EMAILHEADERID is left holding the last header inserted.
                    // GetEmailTemplateSqlScript later uses that value as the header of every
                    // template.
                    sScript = sScript + GetSetOperator(dbType) + " @EMAILHEADERID = (SELECT TOP 1 EMAIL_HEADER_ID FROM EMAILHEADER ORDER BY EMAIL_HEADER_ID DESC); " + Environment.NewLine;
                    foreach (var item in headerColItem)
                    {
                        sScript += "INSERT INTO EMAILHEADERCOLUMN(EMAIL_HEADER_COLUMN_FIELD,EMAIL_HEADER_COLUMN_TABLE,EMAIL_HEADER_COLUMN_DESC,EMAIL_HEADER_ID) " +
                                       "VALUES('" + SqlText(item.sHeaderColField) + "'," +
                                                       "'" + SqlText(item.sTable) + "'," +
                                                       "'" + SqlText(item.sHeaderColDesc) + "'," +
                                                       "@EMAILHEADERID);" + Environment.NewLine;
                    }
                }
            }

            return sScript;
        }

        public string GetEmailStyleSqlScript(int dbType, DataTable dt)
        {
            if (dt != null && dt.Rows.Count > 0)
            {
                string sScript = string.Empty;
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE EMAILSTYLE;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    // This replaces sScript outright, which is fine because it is still empty
                    // here.
                    sScript = string.Format("DELETE FROM EMAILSTYLE;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "EMAILSTYLE"));
                }

                foreach (DataRow row in dt.Rows)
                {
                    sScript = sScript + "INSERT INTO EMAILSTYLE(EMAIL_CSS,EMAIL_STYLE_NAME) " +
                                      "VALUES('" + SqlText(row["EMAIL_CSS"]) + "'," +
                                              "'" + SqlText(row["EMAIL_STYLE_NAME"]) + "');" + Environment.NewLine;
                }
                // Because the variable is set only after the loop, it holds the last style's id.
                // Every template inserted later in the batch gets that style.
                sScript = sScript + GetSetOperator(dbType) + " @EMAILSTYLEID = (SELECT TOP 1 EMAIL_STYLE_ID FROM EMAILSTYLE ORDER BY EMAIL_STYLE_ID DESC);" + Environment.NewLine;
                return sScript;
            }

            return string.Empty;
        }

        public string GetEmailTemplateSqlScript(int dbType, EmailTemplateItem[] itmEmailTemplate, EmailDisplayColItem[] itmEmailDisplay)
        {
            string sScript = string.Empty;

            if (itmEmailTemplate.Any() && itmEmailDisplay.Any())
            {
                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE EMAILTEMPLATE;" + Environment.NewLine; // Suits SQL Server syntax only.
                    sScript = sScript + "TRUNCATE TABLE EMAILDISPLAYCOLUMN;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = sScript + "DELETE FROM EMAILTEMPLATE;{0}" + Environment.NewLine;
                    sScript = sScript + "DELETE FROM EMAILDISPLAYCOLUMN;{1}" + Environment.NewLine;
                    sScript = string.Format(sScript, PackOrReSeedTable(dbType, "EMAILTEMPLATE"), PackOrReSeedTable(dbType, "EMAILDISPLAYCOLUMN"));
                }
            }

            foreach (var templateItem in itmEmailTemplate)
            {
                // Display columns are matched to a template by iEmailTemptId, and a template
                // without any is skipped.
                var templateDisplayItem = itmEmailDisplay.Where(itmSelected => itmSelected.iEmailTemptId == templateItem.iEmailTemplateID);

                if (templateDisplayItem.Any())
                {
                    // The style and header ids come from the variables, so all templates share the
                    // last style and the last header set earlier in the batch.
                    sScript = sScript + "INSERT INTO EMAILTEMPLATE(EMAIL_TEMPLATE_NAME,EMAIL_CONTENT,EMAIL_STYLE_FID,EMAIL_HEADER_FID,CLAIM_CODE) " +
                                       "VALUES('" + SqlText(templateItem.sEmailTemplateName) + "', " +
                                               "'" + SqlText(templateItem.sEmailContent) + "', " +
                                               "@EMAILSTYLEID,@EMAILHEADERID,'" + SqlText(templateItem.sClaimCode) + "');" + Environment.NewLine;
                    // @EMAILTEMPLATEID is updated after each template, so the display columns that
                    // follow point at that template.
                    sScript = sScript + GetSetOperator(dbType) + " @EMAILTEMPLATEID = (SELECT TOP 1 EMAIL_TEMPLATE_ID FROM EMAILTEMPLATE ORDER BY EMAIL_TEMPLATE_ID DESC); " + Environment.NewLine;
                    foreach (var item in templateDisplayItem)
                    {
                        // The display text is passed to SqlReplaceApostrophe directly, the order
                        // number goes in unquoted, and visibility becomes 1 or 0.
                        sScript += "INSERT INTO EMAILDISPLAYCOLUMN(DISPLAY_ORDER_NO,DISPLAY_COLUMN_NAME,DISPLAY_COLUMN_TEXT,VISIBLE,EMAIL_TEMPLATE_FID) " +
                                       "VALUES(" + item.iDisplayColOrder + "," +
                                                   "'" + SqlText(item.sDisplayColName) + "'," +
                                                   "'" + item.sDisplayColText.SqlReplaceApostrophe() + "'," +
                                                   (item.bDisplay ? 1 : 0) + "," +
                                                   "@EMAILTEMPLATEID);" + Environment.NewLine;
                    }
                }
            }

            return sScript;
        }

        /// <summary>
        /// Rebuilds EMAILMAPPING from the rows that are in EMAILTEMPLATE when the script runs, so
        /// it must come after the template inserts.
        /// </summary>
        public string GetEmailMappingSqlScript(int dbType)
        {
            string sScript = string.Empty;

            // nullify
            if (dbType.Equals(4))
            {
                sScript = sScript + "TRUNCATE TABLE EMAILMAPPING;" + Environment.NewLine; // Suits SQL Server syntax only.
            }
            else
            {
                sScript = string.Format("DELETE FROM EMAILMAPPING;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "EMAILMAPPING"));
            }

            // Each template produces one mapping from its CLAIM_CODE to its id.
            sScript = sScript + "INSERT INTO EMAILMAPPING(CLAIM_CODE,EMAIL_TEMPLATE_FID) SELECT CLAIM_CODE,EMAIL_TEMPLATE_ID FROM EMAILTEMPLATE; " + Environment.NewLine;

            return sScript;
        }

        /// <summary>
        /// Replaces every EMAILROUTE row. All columns are numbers, with booleans turned into 1 or
        /// 0.
        /// </summary>
        public string GetEmailRouteSqlScript(ref DbConnect dbConn, EmailRouteItem[] itmEmailRoute)
        {
            if (itmEmailRoute != null && itmEmailRoute.Any())
            {
                string sScript = "";

                // nullify
                sScript = sScript + "DELETE FROM EMAILROUTE;" + Environment.NewLine;

                foreach (EmailRouteItem item in itmEmailRoute)
                {
                    // EVENT_FID and DEFAULT_FLOW_FID are written as given, so they must match ids
                    // in the event and flow tables as they will be once the earlier scripts have
                    // run.
                    sScript += "INSERT INTO EMAILROUTE(EMAIL_ALERT,EVENT_FID,ROUTE_TO_APPLICANT,ROUTE_TO_PREV_LEVEL,ROUTE_TO_NEXT_LEVEL,DEFAULT_FLOW_FID)" +
                                    "VALUES(" + (item.bEmailAlert ? 1 : 0) + "," +
                                                item.iEventFID + "," +
                                                (item.bRouteToApp ? 1 : 0) + "," +
                                                (item.bRouteToPrevLevel ? 1 : 0) + "," +
                                                (item.bRouteToNextLevel ? 1 : 0) + "," +
                                                item.iDefaultFlowFID + ");" + Environment.NewLine;
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces the job-level allowances that GetReferenceMapCode reads.
        /// </summary>
        public string GetJobLevelAllowanceSqlScript(int dbType, AllowanceItem[] itmAllowance)
        {
            if (itmAllowance != null && itmAllowance.Any())
            {
                string sScript = string.Empty;

                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE ALLOW_JOBLEVEL;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = string.Format("DELETE FROM ALLOW_JOBLEVEL;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "ALLOW_JOBLEVEL"));
                }

                foreach (AllowanceItem item in itmAllowance)
                {
                    // All columns are quoted text except AMOUNT, which uses the current culture's
                    // number format.
                    sScript += "INSERT INTO ALLOW_JOBLEVEL(JOB_LEVEL,SUBCODE,MEDICAL_CODE,COUNTRY,AMOUNT)" +
                               "VALUES('" + SqlText(item.sJobLevel) + "'," +
                                       "'" + SqlText(item.sSubClaim) + "'," +
                                       "'" + SqlText(item.sClaimCode) + "'," +
                                       "'" + SqlText(item.sCountryCode) + "'," +
                                       item.dAmount + ");" + Environment.NewLine;

                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Updates existing cost-centre CODE rows (category CST) and deletes nothing. A cost centre
        /// with no CODE row is left unmapped.
        /// </summary>
        public string GetGlCstCodeSqlScript(ref DbConnect dbConn, GLCSTCodeItem[] itmCst)
        {
            if (itmCst != null && itmCst.Any())
            {
                string sScript = "";

                foreach (GLCSTCodeItem item in itmCst)
                {
                    // The item's sCode becomes the MAPCODE of the row whose CODE is the cost
                    // centre.
                    sScript = sScript + "UPDATE CODE SET MAPCODE = '" + SqlText(item.sCode) + "' WHERE CODE = '" + SqlText(item.sCostCentre) + "' AND CATEGORY = 'CST';" + Environment.NewLine;
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every GL_MAPPING row with the given items.
        /// </summary>
        public string GetGlAcctCodeSqlScript(int dbType, GLMappingItem[] itmGlMapping)
        {
            if (itmGlMapping != null && itmGlMapping.Any())
            {

                string sScript = string.Empty;

                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE GL_MAPPING;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = string.Format("DELETE FROM GL_MAPPING;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "GL_MAPPING"));
                }

                foreach (GLMappingItem item in itmGlMapping)
                {
                    // ORDER_NUMBER is written as quoted text.
                    sScript += "INSERT INTO GL_MAPPING(MEDICAL_CODE,SUBCODE,FIELD,ACCOUNT_CODE,ACCOUNT_DESC,DR_CR,GROUP_NAME,ORDER_NUMBER)" +
                               "VALUES('" + SqlText(item.sClaimType) + "'," +
                                       "'" + SqlText(item.sSubCode) + "'," +
                                       "'" + SqlText(item.sField) + "'," +
                                       "'" + SqlText(item.sAccountCode) + "'," +
                                       "'" + SqlText(item.sAccountDesc) + "'," +
                                       "'" + SqlText(item.sDrCr) + "'," +
                                       "'" + SqlText(item.sGroupName) + "'," +
                                       "'" + SqlText(item.sOrderNumber) + "');" + Environment.NewLine;


                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every GL_TEMPLATE row with the given items.
        /// </summary>
        public string GetGlTemplateSqlScript(int dbType, ClmGLTemplate[] itmGlTemplate)
        {
            if (itmGlTemplate != null && itmGlTemplate.Any())
            {
                string sScript = string.Empty;

                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE GL_TEMPLATE;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = string.Format("DELETE FROM GL_TEMPLATE;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "GL_TEMPLATE"));
                }

                foreach (ClmGLTemplate item in itmGlTemplate)
                {
                    // ShowDesc becomes 1 or 0. Ordering and the two index columns go in unquoted.
                    sScript += "INSERT INTO GL_TEMPLATE(HEADER_TEXT,TABLENAME,FIELD,SHOW_DESC,ORDERING,FORMAT,CHAR_FROM_INDEX,CHAR_TO_INDEX)" +
                               "VALUES('" + SqlText(item.HeaderText) + "'," +
                                       "'" + SqlText(item.TableName) + "'," +
                                       "'" + SqlText(item.Field) + "'," +
                                                (item.ShowDesc ? 1 : 0) + "," +
                                       item.Ordering + "," +
                                       "'" + SqlText(item.Format) + "'," +
                                       item.Char_From_Index + "," +
                                       item.Char_To_Index + ");" + Environment.NewLine;
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every employee-to-vendor mapping row with the given items.
        /// </summary>
        public string GetEmpVendorSqlScript(int dbType, ClmGlEmpMappingItem[] itmEmpVendor)
        {
            if (itmEmpVendor != null && itmEmpVendor.Any())
            {
                string sScript = string.Empty;

                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE GL_EMP_MAPPING;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = string.Format("DELETE FROM GL_EMP_MAPPING;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "GL_EMP_MAPPING"));
                }

                foreach (ClmGlEmpMappingItem item in itmEmpVendor)
                {
                    sScript += "INSERT INTO GL_EMP_MAPPING(VENDOR_CODE,EMP_NO)" +
                               "VALUES('" + SqlText(item.Vendor_Code) + "'," +
                                        "'" + SqlText(item.Emp_No) + "');" + Environment.NewLine;
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every email CC group row. The group id is written as quoted text.
        /// </summary>
        public string GetEmailCcGroupSqlScript(int dbType, EmailCCGroupItem[] itmEmailCcGroup)
        {
            if (itmEmailCcGroup != null && itmEmailCcGroup.Any())
            {
                string sScript = string.Empty;

                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE CLM_EMAIL_CC_GROUP;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = string.Format("DELETE FROM CLM_EMAIL_CC_GROUP;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "CLM_EMAIL_CC_GROUP"));
                }

                foreach (EmailCCGroupItem item in itmEmailCcGroup)
                {
                    sScript += "INSERT INTO CLM_EMAIL_CC_GROUP(CC_EMAIL_GROUP_ID,CC_EMAIL_GROUP_NAME,CC_EMAIL_GROUP_DESC)" +
                               "VALUES('" + SqlText(item.Group_Id) + "'," +
                                        "'" + SqlText(item.GroupName) + "'," +
                                        "'" + SqlText(item.GroupDesc) + "');" + Environment.NewLine;
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every CC group detail row with the given items.
        /// </summary>
        public string GetEmailCcGroupDetailSqlScript(int dbType, EmailCCGroupDetailItem[] itmGroupDetail)
        {
            if (itmGroupDetail != null && itmGroupDetail.Any())
            {
                string sScript = string.Empty;

                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE CLM_EMAIL_CC_DETAIL;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = string.Format("DELETE FROM CLM_EMAIL_CC_DETAIL;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "CLM_EMAIL_CC_DETAIL"));
                }

                foreach (EmailCCGroupDetailItem item in itmGroupDetail)
                {
                    sScript += "INSERT INTO CLM_EMAIL_CC_DETAIL(EMP_NO,CC_EMAIL_ADDR,CC_GROUP_ID)" +
                               "VALUES('" + SqlText(item.Emp_No) + "'," +
                                        "'" + SqlText(item.CcEmailAddr) + "'," +
                                        "'" + SqlText(item.GroupId) + "');" + Environment.NewLine;
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every CC route row with the given items.
        /// </summary>
        public string GetEmailCcRouteSqlScript(int dbType, EmailCcRouteItem[] itmCcRoute)
        {
            if (itmCcRoute != null && itmCcRoute.Any())
            {
                string sScript = string.Empty;

                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE CLM_EMAIL_CC_ROUTE;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = string.Format("DELETE FROM CLM_EMAIL_CC_ROUTE;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "CLM_EMAIL_CC_ROUTE"));
                }

                foreach (EmailCcRouteItem item in itmCcRoute)
                {
                    sScript += "INSERT INTO CLM_EMAIL_CC_ROUTE(FLOW_GROUP,CLAIM_CODE,EVENT,CC_GROUP_ID)" +
                               "VALUES('" + SqlText(item.Flow_Group) + "'," +
                                        "'" + SqlText(item.Claim_Code) + "'," +
                                        "'" + SqlText(item.Event) + "'," +
                                        "'" + SqlText(item.Cc_Group_Id) + "');" + Environment.NewLine;
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every travel expense field setting with the given items.
        /// </summary>
        public string GetTravelExpSettingSqlScript(int dbType, ClmTravelExpSettingItem[] itmTravelExp)
        {
            if (itmTravelExp != null && itmTravelExp.Any())
            {
                string sScript = string.Empty;

                // nullify
                if (dbType.Equals(4))
                {
                    sScript = sScript + "TRUNCATE TABLE CLM_TRAVEL_EXP_SETTING;" + Environment.NewLine; // Suits SQL Server syntax only.
                }
                else
                {
                    sScript = string.Format("DELETE FROM CLM_TRAVEL_EXP_SETTING;{0}" + Environment.NewLine, PackOrReSeedTable(dbType, "CLM_TRAVEL_EXP_SETTING"));
                }

                foreach (ClmTravelExpSettingItem item in itmTravelExp)
                {
                    // Ordering is a bare number and RequiredField becomes 1 or 0. All other
                    // columns are quoted text.
                    sScript += "INSERT INTO CLM_TRAVEL_EXP_SETTING(EXPENSES_CODE,CATEGORY,FIELDNAME,COLUMN_TEXT,FIELDTYPE,ORDERING,CODE_CATEGORY,REQUIRED,GROUP_NAME)" +
                               "VALUES('" + SqlText(item.ExpensesCode) + "'," +
                                        "'" + SqlText(item.Category) + "'," +
                                        "'" + SqlText(item.FieldName) + "'," +
                                        "'" + SqlText(item.ColumnText) + "'," +
                                        "'" + SqlText(item.FieldType) + "'," +
                                        item.Ordering + "," +
                                        "'" + SqlText(item.CodeCategory) + "'," +
                                        (item.RequiredField ? 1 : 0) + "," +
                                        "'" + SqlText(item.Group) + "');" + Environment.NewLine;

                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Replaces every per diem row with the given items, using a plain DELETE whatever the
        /// database.
        /// </summary>
        public string GetPerDiemSqlScript(ref DbConnect dbConn, PerDiemItem[] itmPerDiem)
        {
            if (itmPerDiem != null && itmPerDiem.Any())
            {
                // nullify
                string sScript = "";

                sScript = sScript + "DELETE FROM CLM_PER_DIEM;" + Environment.NewLine;

                foreach (PerDiemItem item in itmPerDiem)
                {
                    // A start or end date equal to DateTime.MinValue is written as SQL null. Other
                    // dates are written as quoted "yyyy-MM-dd".
                    sScript += "INSERT INTO CLM_PER_DIEM(COUNTRY_CODE,AMOUNT,START_DATE,END_DATE)" +
                               "VALUES('" + SqlText(item.sCountryCode) + "'," +
                                       item.dAmount + "," +
                                       (item.dtStartDate == DateTime.MinValue ? "null" : "'" + item.dtStartDate.ToString("yyyy-MM-dd") + "'") + "," +
                                       (item.dtEndDate == DateTime.MinValue ? "null" : "'" + item.dtEndDate.ToString("yyyy-MM-dd") + "'") + ");" + Environment.NewLine;
                }

                return sScript;
            }

            return "";
        }

        /// <summary>
        /// Holds the travel-request switch and the transaction number as public fields.
        /// </summary>
        public class Query
        {
            public bool IsEnabledTravelRequest;
            public string TransNo;
        }

        /// <summary>
        /// Groups the field, grouping, ordering and query settings for one request.
        /// </summary>
        public class Parameter
        {
            public Field Field;
            public GroupBy GroupBy;
            public OrderBy OrderBy;
            /// <summary>
            /// Query is created along with the Parameter, so a new Parameter never has a null
            /// Query.
            /// </summary>
            public Query Query = new Query();
        }
    }
}
