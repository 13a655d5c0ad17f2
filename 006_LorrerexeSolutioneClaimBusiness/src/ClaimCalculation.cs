/*
 * Works out claim-limit figures for an expense claim by querying the MEDICAL table. It counts
 * earlier claims, sums EMPLOYER_AMOUNT or CURRENCY3 already used in a period, returns a
 * transaction's rows filtered by STATUS, and looks up job-level allowance amounts. Each query
 * method builds a parameter dictionary and its SQL text side by side, using dbConn.ParamSyntax as
 * the placeholder prefix and Helper.SqlCast to cast STATUS for the connected database, then runs
 * the query through the caller's DbConnect with ExecuteScalar or OpenTable. The period-based
 * methods choose their filter from the record's method code (T, D, M, PM, Y, E, BY) and get date
 * ranges from YtdEntitlementAdapter or InitializationAdapter. Resubmit mode, the financial-year
 * start month and the block-year date type are read from the shared ClmCardProcessor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.WebUtil;
using Lorrerex.DbUtil;
using System.Data;

using Lorrerex.eSolution.eClaim.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Business
{
    /// <summary>
    /// Each query method takes the caller's DbConnect by ref and runs on it. ClmCardProcessor is
    /// the only instance member these methods read.
    /// </summary>
    public class ClaimCalculation
    {
        /// <summary>
        /// Supplies IsReSubmitEvent, FinancialYearStartMonth and BlockYearDateType. Only
        /// GetAmountClaimForReprocess checks it for null, so set it before calling the other
        /// methods that reach it.
        /// </summary>
        public IClaimCardProcess ClmCardProcessor { get; set; }
        public string TransNo { get; set; }
        public string RecId { get; set; }
        public string Status { get; set; }
        public ClaimCalculation()
        {
        }

        #region METHOD 'M', 'Y', 'BY', 'E'
        /// <summary>
        /// Counts other claim rows with the same employee, claim code and subcode whose
        /// MEDICAL_DATE falls in the calendar month and year of dtMed. The row sRecId is left out,
        /// as is any row whose CLAIM_APPROVED is set to a value other than 1; rows with NULL are
        /// counted. The year compared is dtMed.Year.
        /// </summary>
        public double GetCountOfMonthlyClaim(ref DbConnect dbConn, string sEmpNo, string sRecId, int iYear, string sClaimCode, string sSubCode, DateTime dtMed)
        {
            // Each key must match a placeholder name written after ParamSyntax in the query text.
            // For example, RECEIPT_MONTH fills the MONTH(MEDICAL_DATE) comparison.
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"RECEIPT_YEAR",dtMed.Year}, {"RECEIPT_MONTH",dtMed.Month}, {"REC_ID",sRecId}, {"CLAIM_CODE",sClaimCode},
             {"SUBCODE",sSubCode}, {"EMPCODE",sEmpNo}
            };
            string Qry = @"SELECT COUNT(*) FROM MEDICAL
                            WHERE MONTH(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"RECEIPT_MONTH
                            AND EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE
                            AND YEAR(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"RECEIPT_YEAR
                            AND REC_ID <> " + dbConn.ParamSyntax + @"REC_ID
                            AND MEDICAL_CODE = " + dbConn.ParamSyntax + @"CLAIM_CODE
                            AND SUBCODE = " + dbConn.ParamSyntax + @"SUBCODE
                            AND (CLAIM_APPROVED IS NULL OR CLAIM_APPROVED = 1)";
            double dRes = 0.0;
            // When ExecuteScalar reports failure, the method returns 0.0 explicitly rather than
            // whatever dRes holds.
            if (!dbConn.ExecuteScalar(Qry, false, ref dRes, paramCollection))
                return 0.0;

            return dRes;
        }

        /// <summary>
        /// Gives the same count as GetCountOfMonthlyClaim, but over the whole calendar year iYear
        /// instead of one month. Null string arguments become empty strings before binding. The
        /// ExecuteScalar flag is ignored, so the result is whatever dRes holds after the call,
        /// starting from 0.0.
        /// </summary>
        public double ClaimBatchCountExceptCurrentClaim(ref DbConnect dbConn, string sRecId, int iYear, string sClaimCode, string sSubClaim, string sEmpCode)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"MED_YR",iYear}, {"REC_ID",sRecId ?? string.Empty}, {"CLAIM_CODE",sClaimCode ?? string.Empty},
             {"EMPCODE",sEmpCode ?? string.Empty}, {"SUBCODE",sSubClaim ?? string.Empty}
            };
            string sqlQry = @"select count(*) from medical where year(medical_date) = " + dbConn.ParamSyntax + @"MED_YR and
                           rec_id <> " + dbConn.ParamSyntax + @"REC_ID and medical_code = " + dbConn.ParamSyntax + @"CLAIM_CODE and empcode = " + dbConn.ParamSyntax + @"EMPCODE and subcode = " + dbConn.ParamSyntax + @"SUBCODE and (claim_approved is null or claim_approved = 1)";
            double dRes = 0.0;
            dbConn.ExecuteScalar(sqlQry, false, ref dRes, paramCollection);
            return dRes;
        }
        #endregion

        #region METHOD 'T'
        /// <summary>
        /// Sums the EMPLOYER_AMOUNT already claimed for the record's claim code, employee and
        /// subcode. The period comes from itmRecord.sMethod, not sSubClaimMethod. Outside resubmit
        /// mode, rows are also filtered by STATUS and TRANS_NO relative to the record. A method
        /// that matches no case adds no period or approval filter. sClaimCode, sEmpNo and sSubCode
        /// are trimmed, so none of them may be null.
        /// </summary>
        public double GetMilegeAmountClaimed(ref DbConnect dbConn, ClaimRecordItem itmRecord)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"MEDICAL_CODE",itmRecord.sClaimCode.Trim()}, {"EMPCODE",itmRecord.sEmpNo.Trim()},
             {"SUBCODE",itmRecord.sSubCode.Trim()}
            };
            // This is the base query. Every switch case appends AND clauses to it, so each
            // appended fragment starts with a space and AND.
            string sqlQry = @"SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL
                            WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE
                            AND SUBCODE = " + dbConn.ParamSyntax + @"SUBCODE ";
            switch (itmRecord.sMethod)
            {
                case "T":
                    // For method T, the filter is the literal TRANS_NO 'NA', not the record's own
                    // transaction number, and no approval or STATUS condition is added.
                    sqlQry += " AND TRANS_NO='NA' ";
                    break;

                case "D":
                    // The date is bound as a yyyy-MM-dd string, so the comparison relies on the
                    // database converting that text to a date.
                    paramCollection.Add("MEDICAL_DATE", itmRecord.dtMed.ToString("yyyy-MM-dd"));
                    // In resubmit mode, every row that is approved or has NULL CLAIM_APPROVED and
                    // has a positive STATUS is summed, including rows of the record's own
                    // transaction.
                    if (ClmCardProcessor.IsReSubmitEvent)
                        sqlQry += " AND MEDICAL_DATE = " + dbConn.ParamSyntax + @"MEDICAL_DATE
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    else
                    {
                        paramCollection.Add("STATUS", itmRecord.sStatus.Trim());
                        paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                        // SQL AND binds tighter than OR, so a row passes the first group when
                        // CLAIM_APPROVED is 1, or when it is NULL and its STATUS is above sStatus.
                        // The row also needs a positive STATUS and a TRANS_NO different from the
                        // record's. Example: with sStatus 2, a NULL-approval row with STATUS 3 in
                        // another transaction is summed; the same row with STATUS 2 is not.
                        sqlQry += " AND MEDICAL_DATE = " + dbConn.ParamSyntax + @"MEDICAL_DATE
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) >" + dbConn.ParamSyntax + @"STATUS)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                                   AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    }
                    break;

                // M and PM share one filter on a calendar month and year.
                case "M":
                case "PM":
                    // Month and year are bound as strings from iMonth and iYear, not taken from
                    // dtMed, so they must already be set on the record.
                    paramCollection.Add("MED_MTH", itmRecord.iMonth.ToString());
                    paramCollection.Add("MED_YR", itmRecord.iYear.ToString());
                    if (ClmCardProcessor.IsReSubmitEvent)
                        sqlQry += " AND MONTH(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"MED_MTH
                                   AND YEAR(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"MED_YR
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    else
                    {
                        paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                        paramCollection.Add("STATUS", itmRecord.sStatus.Trim());
                        sqlQry += " AND MONTH(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"MED_MTH
                                   AND YEAR(MEDICAL_DATE)  = " + dbConn.ParamSyntax + @"MED_YR
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) >" + dbConn.ParamSyntax + @"STATUS)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                                   AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    }

                    break;

                // Y and E rows outside a resubmit filter on :MED_YR, which that branch adds to the
                // parameter collection.
                case "Y":
                case "E":
                    // On a resubmit this branch binds :START_DATE and :END_DATE to the financial
                    // period of the record.
                    if (ClmCardProcessor.IsReSubmitEvent)
                    {
                        // Both dates start at MinValue and are filled through ref by
                        // GetFinancialPeriod. It receives the employee, claim code, method, dtMed
                        // and the shared financial-year start month.
                        DateTime dtStartDate = DateTime.MinValue;
                        DateTime dtEndDate = DateTime.MinValue;
                        YtdEntitlementAdapter ytdAdptr = new YtdEntitlementAdapter();
                        ytdAdptr.GetFinancialPeriod(ref dbConn, ref dtStartDate, ref dtEndDate,
                            itmRecord.sEmpNo.Trim(), itmRecord.sClaimCode.Trim(), itmRecord.sMethod,
                            itmRecord.dtMed, ClmCardProcessor.FinancialYearStartMonth);
                        paramCollection.Add("START_DATE", dtStartDate);
                        paramCollection.Add("END_DATE", dtEndDate);
                        // BETWEEN includes both ends of the period.
                        sqlQry += " AND (MEDICAL_DATE BETWEEN " + dbConn.ParamSyntax + @"START_DATE AND " + dbConn.ParamSyntax + @"END_DATE)
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    }
                    else
                    {
                        paramCollection.Add("STATUS", itmRecord.sStatus.Trim());
                        paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                        paramCollection.Add("MED_YR", itmRecord.iYear.ToString());
                        sqlQry += " AND YEAR(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"MED_YR
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) >" + dbConn.ParamSyntax + @"STATUS)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                                   AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";

                    }

                    break;

                // The block-year range is looked up before the resubmit check because both
                // branches filter on START_DATE and END_DATE, which are bound once after the if.
                case "BY":
                    DateTime dtFromDate = DateTime.MinValue;
                    DateTime dtToDate = DateTime.MinValue;
                    InitializationAdapter monthAdptr = new InitializationAdapter();
                    monthAdptr.GetBlockYearDateRange(ref dbConn,
                        itmRecord.sEmpNo, itmRecord.sClaimCode,
                        ClmCardProcessor.BlockYearDateType, itmRecord.iNumBlockYear,
                        itmRecord.dtMed, ref dtFromDate, ref dtToDate);
                    if (ClmCardProcessor.IsReSubmitEvent)
                        sqlQry += " AND (MEDICAL_DATE BETWEEN " + dbConn.ParamSyntax + @"START_DATE AND " + dbConn.ParamSyntax + @"END_DATE)
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    else
                    {
                        paramCollection.Add("STATUS", itmRecord.sStatus.Trim());
                        paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                        sqlQry += " AND (MEDICAL_DATE BETWEEN " + dbConn.ParamSyntax + @"START_DATE AND " + dbConn.ParamSyntax + @"END_DATE)
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) >" + dbConn.ParamSyntax + @"STATUS)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                                   AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    }

                    // These keys are added after the SQL text is built. That order is harmless
                    // because placeholders are bound only when ExecuteScalar runs.
                    paramCollection.Add("START_DATE", dtFromDate);
                    paramCollection.Add("END_DATE", dtToDate);

                    break;
            }

            // sMode must not be null, because it is trimmed. When the mode column is SUBCODE, the
            // base query already filters on SUBCODE, and adding a second SUBCODE key would make
            // Dictionary.Add throw.
            if ((!string.IsNullOrEmpty(itmRecord.sMode.Trim())) && (TransportModeField.ModeField.Trim().ToUpper() != "SUBCODE"))
            {
                paramCollection.Add(TransportModeField.ModeField, itmRecord.sMode.Trim());
                // The column name from TransportModeField.ModeField is pasted into the SQL text,
                // and its value is bound under a parameter of the same name.
                sqlQry += " AND " + TransportModeField.ModeField + " = " + dbConn.ParamSyntax + TransportModeField.ModeField;
            }

            double dblClaimed = 0.0;
            // The success flag is ignored. SUM over no matching rows yields NULL in SQL, so the
            // result depends on how ExecuteScalar stores that, starting from 0.0.
            dbConn.ExecuteScalar(sqlQry, false, ref dblClaimed, paramCollection);
            return dblClaimed;
        }

        /// <summary>
        /// Sums CURRENCY3 for the record's claim code, employee, transport mode and subcode,
        /// narrowed by the period from itmRecord.sSubClaimMethod. Unlike GetMilegeAmountClaimed,
        /// this method always applies the mode filter, even when sMode is empty.
        /// </summary>
        public double GetMilegeConsumed(ref DbConnect dbConn, ClaimRecordItem itmRecord)
        {
            // The mode value is keyed by the mode column's name. When that name is SUBCODE, this
            // entry also fills the SUBCODE placeholder, so SUBCODE is matched against sMode rather
            // than sSubCode. In that case the separate SUBCODE key is skipped to avoid a
            // duplicate-key exception.
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"MEDICAL_CODE",itmRecord.sClaimCode.Trim()}, {"EMPCODE",itmRecord.sEmpNo.Trim()},
             {TransportModeField.ModeField,itmRecord.sMode.Trim()}
            };
            if (TransportModeField.ModeField.Trim().ToUpper() != "SUBCODE")
                paramCollection.Add("SUBCODE", itmRecord.sSubCode.Trim());

            // When the mode column is SUBCODE, this text holds the SUBCODE comparison twice, and
            // both are bound to the same value.
            string sqlQry = @"SELECT SUM(CURRENCY3) FROM MEDICAL WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE
                            AND " + TransportModeField.ModeField + " = " + dbConn.ParamSyntax + TransportModeField.ModeField + @"
                            AND SUBCODE  = " + dbConn.ParamSyntax + @"SUBCODE";
            switch (itmRecord.sSubClaimMethod)
            {
                case "T":
                    // Method T here only excludes the record's own transaction. It adds no
                    // approval or STATUS condition.
                    paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                    sqlQry += " AND TRANS_NO <> " + dbConn.ParamSyntax + "TRANS_NO ";
                    break;

                case "D":
                    paramCollection.Add("MEDICAL_DATE", itmRecord.dtMed.ToString("yyyy-MM-dd"));
                    if (ClmCardProcessor.IsReSubmitEvent)
                        sqlQry += " AND MEDICAL_DATE=" + dbConn.ParamSyntax + @"MEDICAL_DATE
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    else
                    {
                        paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                        paramCollection.Add("STATUS", itmRecord.sStatus.Trim());
                        sqlQry += " AND MEDICAL_DATE= " + dbConn.ParamSyntax + @"MEDICAL_DATE
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) >" + dbConn.ParamSyntax + @"STATUS)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                                   AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    }

                    break;

                case "M":
                case "PM":
                    paramCollection.Add("MED_MTH", itmRecord.iMonth.ToString());
                    paramCollection.Add("MED_YR", itmRecord.iYear.ToString());
                    if (ClmCardProcessor.IsReSubmitEvent)
                        sqlQry += " AND MONTH(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"MED_MTH
                                   AND YEAR(MEDICAL_DATE)= " + dbConn.ParamSyntax + @"MED_YR
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    else
                    {
                        paramCollection.Add("STATUS", itmRecord.sStatus.Trim());
                        paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                        sqlQry += " AND MONTH(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"MED_MTH
                                   AND YEAR(MEDICAL_DATE)= " + dbConn.ParamSyntax + @"MED_YR
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) >" + dbConn.ParamSyntax + @"STATUS)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                                   AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    }

                    break;

                // Y and E build identical filters here on the calendar year iYear. Neither calls
                // GetFinancialPeriod, unlike the Y/E resubmit branch of GetMilegeAmountClaimed.
                case "Y":
                    paramCollection.Add("MED_YR", itmRecord.iYear.ToString());
                    if (ClmCardProcessor.IsReSubmitEvent)
                        sqlQry += " AND YEAR(MEDICAL_DATE)= " + dbConn.ParamSyntax + @"MED_YR
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    else
                    {
                        paramCollection.Add("STATUS", itmRecord.sStatus.Trim());
                        paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                        sqlQry += " AND YEAR(MEDICAL_DATE)= " + dbConn.ParamSyntax + @"MED_YR
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) >" + dbConn.ParamSyntax + @"STATUS)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                                   AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    }

                    break;

                case "E":
                    paramCollection.Add("MED_YR", itmRecord.iYear.ToString());
                    if (ClmCardProcessor.IsReSubmitEvent)
                        sqlQry += " AND YEAR(MEDICAL_DATE)= " + dbConn.ParamSyntax + @"MED_YR
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    else
                    {
                        paramCollection.Add("STATUS", itmRecord.sStatus.Trim());
                        paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                        sqlQry += " AND YEAR(MEDICAL_DATE)= " + dbConn.ParamSyntax + @"MED_YR
                        AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL AND COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) >" + dbConn.ParamSyntax + @"STATUS)
                        AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                        AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    }

                    break;

                case "BY":
                    DateTime dtFromDate = DateTime.MinValue;
                    DateTime dtToDate = DateTime.MinValue;
                    InitializationAdapter monthAdptr = new InitializationAdapter();
                    monthAdptr.GetBlockYearDateRange(ref dbConn,
                        itmRecord.sEmpNo, itmRecord.sClaimCode,
                        ClmCardProcessor.BlockYearDateType, itmRecord.iNumBlockYear,
                        itmRecord.dtMed, ref dtFromDate, ref dtToDate);
                    if (ClmCardProcessor.IsReSubmitEvent)
                        sqlQry += " AND (MEDICAL_DATE BETWEEN " + dbConn.ParamSyntax + @"START_DATE AND " + dbConn.ParamSyntax + @"END_DATE)
                                   AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                                   AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    else
                    {
                        // Outside resubmit mode, the BY branch excludes the record's transaction
                        // but, unlike the other cases, does not compare STATUS with sStatus and
                        // binds no STATUS parameter.
                        paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                        sqlQry += " AND (MEDICAL_DATE BETWEEN " + dbConn.ParamSyntax + @"START_DATE AND " + dbConn.ParamSyntax + @"END_DATE)
                               AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                               AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                               AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    }

                    paramCollection.Add("START_DATE", dtFromDate);
                    paramCollection.Add("END_DATE", dtToDate);

                    break;
            }

            double dblClaimed = 0.0;
            dbConn.ExecuteScalar(sqlQry, false, ref dblClaimed, paramCollection);
            return dblClaimed;
        }
        #endregion METHOD 'T'

        #region GET TOTAL 'S'
        //Total (S) with status..
        public DataTable GetClaimAmountSameTransaction(ref DbConnect dbConn, string sTransNo, string sStatus)
        {
            // Both arguments are trimmed, so neither may be null.
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"TRANS_NO",sTransNo.Trim()}, {"STATUS",sStatus.Trim()}
            };
            // Returns the full rows of one transaction whose STATUS, read as an integer with NULL
            // as 0, is at least sStatus. Example: with sStatus "0", rows with NULL STATUS are
            // included, while GetClaimAmountSameTrans drops them.
            string sqlQry = @"SELECT * FROM MEDICAL WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO
                            AND COALESCE(CAST(STATUS AS " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0) >= " + dbConn.ParamSyntax + @"STATUS";

            // If OpenTable fails, an empty DataTable with no columns is returned, so callers can
            // read Rows.Count without a null check.
            DataTable dtblData = new DataTable();
            // The result is read back from dbConn.dbDataSet under the table name passed to
            // OpenTable, so both names must match.
            if (dbConn.OpenTable(sqlQry, false, "dtSameTrans", paramCollection))
                dtblData = dbConn.dbDataSet.Tables["dtSameTrans"];
            return dtblData;
        }

        /// <summary>
        /// Same as GetClaimAmountSameTransaction, but keeps only rows whose integer STATUS is
        /// strictly greater than sStatus.
        /// </summary>
        public DataTable GetClaimAmountSameTrans(ref DbConnect dbConn, string sTransNo, string sStatus)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"TRANS_NO",sTransNo.Trim()}, {"STATUS",sStatus.Trim()}
            };
            string sqlQry = @"SELECT * FROM MEDICAL WHERE TRANS_NO =" + dbConn.ParamSyntax + @"TRANS_NO
                            AND COALESCE(CAST(STATUS AS " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + ") , 0) > " + dbConn.ParamSyntax + @"STATUS ";

            DataTable dtblData = new DataTable();
            if (dbConn.OpenTable(sqlQry, false, "dtxx", paramCollection))
                dtblData = dbConn.dbDataSet.Tables["dtxx"];

            return dtblData;
        }

        /// <summary>
        /// Sums CURRENCY3 over the rows of one transaction with CLAIM_APPROVED exactly 1. Rows with
        /// NULL approval are left out, unlike in the period sums.
        /// </summary>
        public double GetClaimApprovedMileage(ref DbConnect dbConn, string sTransNo)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"TRANS_NO",sTransNo.Trim()}
            };

            string sqlQry = @"SELECT SUM(CURRENCY3) FROM MEDICAL WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO
                            AND CLAIM_APPROVED = 1  ";
            double dblRes = 0.00;
            dbConn.ExecuteScalar(sqlQry, false, ref dblRes, paramCollection);
            return dblRes;
        }

        /// <summary>
        /// Sums EMPLOYER_AMOUNT over the approved rows of one transaction and subcode. The
        /// ExecuteScalar flag is ignored.
        /// </summary>
        public double GetClaimApprovedMileageAmt(ref DbConnect dbConn, string sTransNo, string sSubCode)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"TRANS_NO",sTransNo.Trim()}, {"SUBCODE",sSubCode.Trim()}
            };

            string sqlQry = @"SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL
                            WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO
                            AND CLAIM_APPROVED = 1 AND SUBCODE = " + dbConn.ParamSyntax + @"SUBCODE";
            double dblRes = 0.00;
            dbConn.ExecuteScalar(sqlQry, false, ref dblRes, paramCollection);
            return dblRes;
        }

        /// <summary>
        /// Like GetClaimApprovedMileageAmt without the subcode filter, and returns 0.0 explicitly
        /// when ExecuteScalar reports failure.
        /// </summary>
        public double GetClaimApprovedAmount(ref DbConnect dbConn, string sTransNo)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"TRANS_NO",sTransNo.Trim()}
            };
            string sqlQry = @"SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO AND CLAIM_APPROVED = 1  ";

            double dblRes = 0.0;

            if (!dbConn.ExecuteScalar(sqlQry, false, ref dblRes, paramCollection))
                return 0.0;

            return dblRes;
        }
        #endregion GET TOTAL 'S'

        /// <summary>
        /// Sums the EMPLOYER_AMOUNT the employee has on other transactions for this claim code
        /// inside the record's period, and rounds the result to two decimals. Rows count when they
        /// are approved or have NULL CLAIM_APPROVED and a positive STATUS. The period is the
        /// block-year range when the sub-claim method is BY, and the financial period for any other
        /// method.
        /// </summary>
        public double GetAmountClaimedBasedOnTrans(ref DbConnect dbConn, ClaimRecordItem itmRecord)
        {
            // Both names start as MEDICAL_DATE and are formatted into the {0} and {1} slots of the
            // query, so the lower and upper bounds always compare the same column.
            string dateFieldForYTD = "MEDICAL_DATE";
            string strClaimDate = "MEDICAL_DATE";
            if (itmRecord.sSubClaimMethod.EqualsIgnoreCase("BY"))
            {
                if (!string.IsNullOrEmpty(ClmCardProcessor.BlockYearDateType))
                {
                    // When BlockYearDateType's prefix is not EMPLOYEE, it must contain a dot,
                    // because element [1] is read. The part after the first dot replaces
                    // MEDICAL_DATE, so "X.COL" selects column COL, and any further dotted parts
                    // are ignored.
                    if (!ClmCardProcessor.BlockYearDateType.Split('.')[0].EqualsIgnoreCase("EMPLOYEE"))
                    {
                        dateFieldForYTD = ClmCardProcessor.BlockYearDateType.Split('.')[1];
                        strClaimDate = ClmCardProcessor.BlockYearDateType.Split('.')[1];
                    }
                }
            }

            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
                {{"MEDICAL_CODE",itmRecord.sClaimCode.Trim()}, {"EMPCODE",itmRecord.sEmpNo.Trim()},
                    {"TRANS_NO",itmRecord.sTransNo.Trim()}
                };

            DateTime dtFromDate = DateTime.MinValue;
            DateTime dtToDate = DateTime.MinValue;
            InitializationAdapter initAdptr = new InitializationAdapter();
            // The period source is chosen by sSubClaimMethod, but GetFinancialPeriod receives
            // itmRecord.sMethod.
            if (itmRecord.sSubClaimMethod.EqualsIgnoreCase("BY"))
                initAdptr.GetBlockYearDateRange(ref dbConn, itmRecord.sEmpNo, itmRecord.sClaimCode,
                    ClmCardProcessor.BlockYearDateType, itmRecord.iNumBlockYear, itmRecord.dtMed,
                    ref dtFromDate, ref dtToDate);
            else
            {
                YtdEntitlementAdapter ytdAdptr = new YtdEntitlementAdapter();
                ytdAdptr.GetFinancialPeriod(ref dbConn, ref dtFromDate, ref dtToDate,
                    itmRecord.sEmpNo.Trim(), itmRecord.sClaimCode.Trim(), itmRecord.sMethod,
                    itmRecord.dtMed, ClmCardProcessor.FinancialYearStartMonth);
            }
            paramCollection.Add("FROM_DATE", dtFromDate);
            paramCollection.Add("TO_DATE", dtToDate);

            // string.Format runs over this whole text, so neither Helper.SqlCast nor ParamSyntax
            // may produce braces, or Format would treat them as placeholders.
            string sqlQry = @"SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL
                            WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND EMPCODE =  " + dbConn.ParamSyntax + @"EMPCODE
                            AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                            AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                            AND (TRANS_NO <>  " + dbConn.ParamSyntax + @"TRANS_NO)))
                            AND (({0}>= " + dbConn.ParamSyntax + @"FROM_DATE)
                            AND ({1}<=" + dbConn.ParamSyntax + @"TO_DATE)) ";

            // The column name goes in as raw SQL text, not as a parameter, because a parameter
            // cannot name a column.
            sqlQry = string.Format(sqlQry, dateFieldForYTD, strClaimDate);
            double dRes = 0.0;
            dbConn.ExecuteScalar(sqlQry, false, ref dRes, paramCollection);

            // Rounds to two digits, so a sum of 10.456 returns 10.46. Midpoints go to the even
            // digit by default.
            return Math.Round(dRes, 2);
        }

        /// <summary>
        /// Sums the EMPLOYER_AMOUNT the employee has for this claim code and subcode, with the
        /// period and filters picked by itmRecord.sSubClaimMethod. The switch is case-sensitive,
        /// unlike the EqualsIgnoreCase check in GetAmountClaimedBasedOnTrans. A value that matches
        /// no case runs the base query with no approval, STATUS or transaction filter.
        /// </summary>
        public double GetAmountConsumed(ref DbConnect dbConn, ClaimRecordItem itmRecord)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"MEDICAL_CODE",itmRecord.sClaimCode.Trim()}, {"SUBCODE",itmRecord.sSubCode.Trim()},
             {"EMPCODE",itmRecord.sEmpNo.Trim()}
            };
            string sqlQry = @"SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL
                            WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND SUBCODE = " + dbConn.ParamSyntax + @"SUBCODE
                            AND EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE ";

            switch (itmRecord.sSubClaimMethod)
            {
                // T sets no date limit: every row in another transaction that is approved or has
                // NULL approval, and has a positive STATUS, is summed.
                case "T":
                    paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                    sqlQry += " AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO
                               AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                               AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
                    break;

                case "D":
                    paramCollection.Add("MEDICAL_DATE", itmRecord.dtMed.ToString("yyyy-MM-dd"));
                    paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                    sqlQry += @" AND (MEDICAL_DATE = " + dbConn.ParamSyntax + @"MEDICAL_DATE)
                               AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                               AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                               AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    break;

                case "M":
                case "PM":
                    // Here the keys are MONTH_MED and YEAR_MED rather than MED_MTH and MED_YR, so
                    // they must stay paired with this case's placeholders.
                    paramCollection.Add("MONTH_MED", itmRecord.iMonth.ToString());
                    paramCollection.Add("YEAR_MED", itmRecord.iYear.ToString());
                    paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                    sqlQry += @" AND MONTH(MEDICAL_DATE) = " + dbConn.ParamSyntax + @"MONTH_MED
                              AND YEAR(MEDICAL_DATE)= " + dbConn.ParamSyntax + @"YEAR_MED
                              AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                              AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                              AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    break;

                case "Y":
                case "E":
                    // The TRANS_NO placeholder is appended here before its key is added further
                    // down. Both are in place before ExecuteScalar binds them.
                    sqlQry += @" AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                               AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                               AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";

                    DateTime dtFromDate = DateTime.MinValue;
                    DateTime dtToDate = DateTime.MinValue;
                    YtdEntitlementAdapter ytdAdptr = new YtdEntitlementAdapter();
                    ytdAdptr.GetFinancialPeriod(ref dbConn, ref dtFromDate, ref dtToDate,
                        itmRecord.sEmpNo.Trim(), itmRecord.sClaimCode.Trim(), itmRecord.sMethod,
                        itmRecord.dtMed, ClmCardProcessor.FinancialYearStartMonth);
                    // For Y and E, the period comes from GetFinancialPeriod with
                    // itmRecord.sMethod, so it can differ from the calendar-year filter
                    // GetMilegeConsumed uses for the same codes.
                    paramCollection.Add("START_DATE", dtFromDate);
                    paramCollection.Add("END_DATE", dtToDate);
                    paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());
                    sqlQry += " AND (MEDICAL_DATE BETWEEN " + dbConn.ParamSyntax + @"START_DATE AND " + dbConn.ParamSyntax + @"END_DATE)";
                    break;

                // BY applies the same approval, STATUS and transaction conditions as D and M, over
                // the block-year range.
                case "BY":
                    DateTime dtFrmDate = DateTime.MinValue;
                    DateTime dtToDate1 = DateTime.MinValue;
                    InitializationAdapter initAdptr = new InitializationAdapter();
                    initAdptr.GetBlockYearDateRange(ref dbConn,
                        itmRecord.sEmpNo, itmRecord.sClaimCode,
                        ClmCardProcessor.BlockYearDateType, itmRecord.iNumBlockYear,
                        itmRecord.dtMed, ref dtFrmDate, ref dtToDate1);
                    paramCollection.Add("START_DATE", dtFrmDate);
                    paramCollection.Add("END_DATE", dtToDate1);
                    paramCollection.Add("TRANS_NO", itmRecord.sTransNo.Trim());

                    sqlQry += " AND (MEDICAL_DATE BETWEEN " + dbConn.ParamSyntax + @"START_DATE AND " + dbConn.ParamSyntax + @"END_DATE)
                               AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                               AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                               AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO)) ";
                    break;
            }

            double dblClaimed = 0.0;
            dbConn.ExecuteScalar(sqlQry, false, ref dblClaimed, paramCollection);
            return dblClaimed;
        }

        /// <summary>
        /// Returns the rows of one transaction whose STATUS is an empty string or NULL. An empty
        /// DataTable is returned if OpenTable fails.
        /// </summary>
        public DataTable GetDraftAmountSameTrans(ref DbConnect dbConn, string sTransNo, string sStatus)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"TRANS_NO",sTransNo.Trim()}
            };
            string strStatus = @"SELECT * FROM MEDICAL WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO AND (STATUS = '' OR STATUS IS NULL) ";

            DataTable dtblData = new DataTable();
            if (dbConn.OpenTable(strStatus, false, "dtDraftAmountSameTrans", paramCollection))
                dtblData = dbConn.dbDataSet.Tables["dtDraftAmountSameTrans"];
            return dtblData;
        }

        /// <summary>
        /// Sums EMPLOYER_AMOUNT for the employee and claim code over the period GetFinancialPeriod
        /// returns for dtMed and sMethod. It counts rows that are approved or have NULL approval
        /// and a positive STATUS. In resubmit mode the current transaction is included; otherwise
        /// its rows are left out.
        /// </summary>
        public double GetAmountClaimForReprocess(ref DbConnect dbConn, DateTime dtMed, string sMethod, string sEmpNo, string sClaimCode, string sTransNo)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
                {{"MEDICAL_CODE",sClaimCode.Trim()}, {"EMPCODE",sEmpNo.Trim()}
                };
            DateTime dtFromDate = DateTime.MinValue;
            DateTime dtToDate = DateTime.MinValue;
            // This is the only method that accepts a null ClmCardProcessor. The start month then
            // falls back to 0, and the resubmit test is treated as false.
            int _iYearStartMth = ClmCardProcessor != null ? ClmCardProcessor.FinancialYearStartMonth : 0;
            YtdEntitlementAdapter ytdAdptr = new YtdEntitlementAdapter();
            ytdAdptr.GetFinancialPeriod(ref dbConn, ref dtFromDate, ref dtToDate,
                sEmpNo, sClaimCode, sMethod, dtMed, _iYearStartMth);
            paramCollection.Add("FROM_DATE", dtFromDate);
            paramCollection.Add("TO_DATE", dtToDate);

            string sqlQry = @"SELECT SUM(EMPLOYER_AMOUNT) FROM MEDICAL
                            WHERE MEDICAL_CODE = " + dbConn.ParamSyntax + @"MEDICAL_CODE
                            AND EMPCODE = " + dbConn.ParamSyntax + @"EMPCODE ";
            if ((ClmCardProcessor != null) && (ClmCardProcessor.IsReSubmitEvent))
                sqlQry += @" AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                           AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0)) ";
            else
            {
                // The TRANS_NO key is added only in this branch, because only this branch's text
                // uses it. sTransNo is trimmed here, so it may be null only in resubmit mode.
                paramCollection.Add("TRANS_NO", sTransNo.Trim());
                sqlQry += @" AND ((CLAIM_APPROVED = 1 OR CLAIM_APPROVED IS NULL)
                           AND (COALESCE(CAST(STATUS as " + Helper.SqlCast("SQL_INTEGER", dbConn.DbSource) + @") , 0 ) > 0
                           AND TRANS_NO <> " + dbConn.ParamSyntax + @"TRANS_NO))";
            }
            // Both bounds are inclusive, matching BETWEEN in the other methods.
            sqlQry += @" AND ((MEDICAL_DATE >= " + dbConn.ParamSyntax + @"FROM_DATE)
                       AND (MEDICAL_DATE <= " + dbConn.ParamSyntax + @"TO_DATE)) ";

            double dRes = 0.0;
            dbConn.ExecuteScalar(sqlQry, false, ref dRes, paramCollection);
            return dRes;
        }

        /// <summary>
        /// Tells whether all rows of a transaction share one STATUS. COUNT(DISTINCT) ignores NULLs,
        /// so statuses {1, 1, NULL} give 1 and true, {1, 2} give 0 and false, and a transaction
        /// with no rows gives true.
        /// </summary>
        public bool IsSameStatus(ref DbConnect dbConn, string sTransNo)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"TRANS_NO",sTransNo.Trim()}
            };
            string sqlQry = @"SELECT CASE WHEN COUNT(DISTINCT(STATUS))> 1 THEN 0 ELSE 1 END
                          FROM MEDICAL
                          WHERE TRANS_NO = " + dbConn.ParamSyntax + @"TRANS_NO";
            double dRes = 0.0;
            dbConn.ExecuteScalar(sqlQry, false, ref dRes, paramCollection);
            // Any positive scalar counts as true.
            return (dRes > 0.0);
        }

        /// <summary>
        /// Looks up the allowance AMOUNT for the employee's job grade in ALLOW_JOBLEVEL, matching
        /// on claim code or subcode and, when given, country. Returns 0.0 when the table is empty,
        /// the job level is empty, or no row matches. If several rows match, the first row of the
        /// filtered view wins.
        /// </summary>
        public double GetAmountBasedOnJobLevel(ref DbConnect dbConn, string sEmpNo, string sClaimCode, string sSubCode, string sCountryCode)
        {
            double dblAmount = 0.0;
            // sJobLevel is trimmed below, so GetEmpJobLevel must return a string, not null.
            string sJobLevel = GetEmpJobLevel(ref dbConn, sEmpNo);
            // The table arrives with comma-separated JOB_LEVEL values already split into one row
            // per level, so the equality filter below can match a single level.
            DataTable _dtblData = GetJobLevelAllowTable(ref dbConn);

            Helper.TrimDt(_dtblData);
            if (_dtblData.Rows.Count > 0 && !string.IsNullOrEmpty(sJobLevel.Trim()))
            {
                System.Data.DataView _dtv = _dtblData.DefaultView;
                // Each clause is formatted right after it is appended, so the {0} or {1} in a new
                // clause is filled before the next clause is added. Values pass through ToReplace
                // before they are quoted.
                string sConstraints = "JOB_LEVEL = '{0}' ";
                sConstraints = string.Format(sConstraints, sJobLevel.ToReplace());
                // With a claim code, a row matches on either MEDICAL_CODE or SUBCODE; without one,
                // only SUBCODE is compared. sClaimCode and sCountryCode are trimmed, so they may
                // not be null.
                if (!string.IsNullOrEmpty(sClaimCode.Trim()))
                {
                    sConstraints += " AND (MEDICAL_CODE ='{0}' OR SUBCODE ='{1}') ";
                    sConstraints = string.Format(sConstraints, sClaimCode.ToReplace(), sSubCode.ToReplace());
                }
                else
                {
                    sConstraints += " AND SUBCODE ='{0}' ";
                    sConstraints = string.Format(sConstraints, sSubCode.ToReplace());
                }
                // Country is added only when given, so an empty sCountryCode matches rows of any
                // country.
                if (!string.IsNullOrEmpty(sCountryCode.Trim()))
                {
                    sConstraints += " AND COUNTRY ='{0}'";
                    sConstraints = string.Format(sConstraints, sCountryCode.ToReplace());
                }

                // RowFilter uses DataView expression syntax, where string literals are
                // single-quoted.
                _dtv.RowFilter = sConstraints;

                if (_dtv.Count > 0)
                    dblAmount = _dtv[0].Row["AMOUNT"].ToDouble();
            }
            return dblAmount;
        }

        /// <summary>
        /// Reads JOB_GRADE_CODE for the employee. The result starts as an empty string, and the
        /// ExecuteScalar flag is ignored.
        /// </summary>
        public string GetEmpJobLevel(ref DbConnect dbConn, string sEmpNo)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"EMP_NO",sEmpNo.Trim()}
            };
            string sSql = @"SELECT JOB_GRADE_CODE FROM EMPLOYEE WHERE EMP_NO = " + dbConn.ParamSyntax + @"EMP_NO";
            string sRefCode = string.Empty;
            dbConn.ExecuteScalar(sSql, false, ref sRefCode, paramCollection);
            return sRefCode;

        }

        /// <summary>
        /// Reads METHOD from the CODE table for a code in category SUB, and returns an empty string
        /// when ExecuteScalar reports failure.
        /// </summary>
        public string GetMethodBasedOnJobLevel(ref DbConnect dbConn, string sCode)
        {
            Dictionary<string, object> paramCollection = new Dictionary<string, object>()
            {{"CODE",sCode.Trim()}
            };
            string sSql = @"SELECT METHOD FROM CODE WHERE CODE = " + dbConn.ParamSyntax + @"CODE AND CATEGORY = 'SUB' ";
            string sRefCode = string.Empty;
            if (!dbConn.ExecuteScalar(sSql, false, ref sRefCode, paramCollection))
                return string.Empty;

            return sRefCode;
        }

        /// <summary>
        /// Loads every ALLOW_JOBLEVEL row and returns a copy in which a JOB_LEVEL listing several
        /// comma-separated levels becomes one row per level. Each level is trimmed and the other
        /// columns are copied. For example, "L1, L2" yields two rows, L1 and L2, with the same
        /// AMOUNT.
        /// </summary>
        public DataTable GetJobLevelAllowTable(ref DbConnect dbConn)
        {
            string strSql = @"SELECT ID,JOB_LEVEL,SUBCODE,MEDICAL_CODE,COUNTRY,AMOUNT FROM ALLOW_JOBLEVEL ";

            System.Data.DataTable dtblMst = new System.Data.DataTable();
            // This OpenTable overload takes no parameters. If it fails, dtblMst stays an empty
            // table with no columns, and the clone below is empty as well.
            if (dbConn.OpenTable(strSql, "dtJobLevelAllowance"))
                dtblMst = dbConn.dbDataSet.Tables["dtJobLevelAllowance"];

            // Clone copies only the schema, so the rows are added one at a time below.
            System.Data.DataTable dtblChild = dtblMst.Clone();
            if (dtblMst.Rows.Count > 0)
            {
                foreach (System.Data.DataRow drRow in dtblMst.Rows)
                {
                    // IndexOf must be above 0, so a value that starts with a comma is copied
                    // unsplit. A trailing comma yields an extra row with an empty JOB_LEVEL.
                    if (drRow["JOB_LEVEL"].ToString().IndexOf(',') > 0)
                    {
                        string[] _iSplit = drRow["JOB_LEVEL"].ToString().Split(',');
                        for (int i = 0; i < _iSplit.Length; i++)
                        {
                            System.Data.DataRow drNewRow = dtblChild.NewRow();
                            // Copying ItemArray carries every column, so all split rows keep the
                            // source row's ID and AMOUNT.
                            drNewRow.ItemArray = drRow.ItemArray;
                            drNewRow["JOB_LEVEL"] = _iSplit[i].Trim();
                            dtblChild.Rows.Add(drNewRow);
                        }
                    }
                    else
                    {
                        // Single-level rows are copied as they are, without trimming JOB_LEVEL.
                        System.Data.DataRow drNewRow = dtblChild.NewRow();
                        drNewRow.ItemArray = drRow.ItemArray;
                        dtblChild.Rows.Add(drNewRow);
                    }
                }
            }
            // The returned table is a separate clone, not the table held in dbConn.dbDataSet.
            return dtblChild;
        }
    }
}
