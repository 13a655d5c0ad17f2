/*
 * Builds SQL text for claim, bank and report queries over MEDICAL and its related tables, runs
 * each through the caller's DbConnect, and returns the named table from that object's dbDataSet,
 * or null when OpenTable returns false. Filters such as currency, company and codes are wrapped in
 * quoted literals after SqlText doubles their single quotes, and the report's date column name is
 * checked by SqlColumnName before it is spliced in. NgsLockPeriod uses named parameters instead,
 * stamping PERIOD_TO_TRANSFER and DATE10, the two columns that GetNgsClaim's BANKFILE and REPORT
 * modes filter on. Two methods build in-memory layouts: a fixed-width bank record and a GL journal
 * that may carry one header row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorrerex.DbUtil;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;

namespace Lorrerex.eSolution.eClaim.Data
{
    /// <summary>
    /// Has no fields, so it holds no state between calls; every database method works only through
    /// the DbConnect passed by ref, and each result is read back from that object's dbDataSet.
    /// </summary>
    public class BankFileAdapter
    {
        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null is returned as null, which C# string concatenation in the callers
        /// turns into an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only a non-empty name made of letters, digits and underscores, and returns it
        /// unchanged. APPROVED_DATE passes, while an empty string, a name with a space or one with
        /// a quote throws ArgumentException.
        /// </summary>
        private static string SqlColumnName(string value)
        {
            if (string.IsNullOrEmpty(value) || !value.All(c => char.IsLetterOrDigit(c) || c == '_'))
                throw new ArgumentException("Invalid column name.", "dateType");
            return value;
        }

        /// <summary>
        /// Sums EMPLOYER_AMOUNT per employee over approved MEDICAL rows that have no ALLW_DED_CODE
        /// and an APPROVED_DATE inside the inclusive range. Only employees with an EMP_BNK row
        /// whose BANK_ID is not CASH or CHEQ are kept. EMPLOYEE is left joined, so EMP_NAME and
        /// NEW_IC can be null. An employee with several qualifying EMP_BNK rows appears once per
        /// row, each with the same total.
        /// </summary>
        public DataTable GetNgsClaim(ref DbConnect dbConn, DateTime sStartDate, DateTime sEndDate, String sEmpNo, String sType)
        {
            // {0} receives the transfer filter chosen from sType below. It sits inside the inner
            // aggregate, so it narrows which MEDICAL rows are summed, not which totals are shown.
            string stm = "SELECT M.EMPCODE,M.TOTAL_AMOUNT,B.BANK_ID,B.BANK_AC_NO,B.BANK_BRANCH,E.EMP_NAME,E.NEW_IC FROM (" +
                "SELECT EMPCODE,SUM(EMPLOYER_AMOUNT) AS TOTAL_AMOUNT FROM MEDICAL WHERE CLAIM_APPROVED=TRUE {0} AND (ALLW_DED_CODE IS NULL OR ALLW_DED_CODE = '') AND APPROVED_DATE >= '" + sStartDate.ToString("yyyy-MM-dd") + "' AND APPROVED_DATE <= '" + sEndDate.ToString("yyyy-MM-dd") + "' GROUP BY EMPCODE" +
                ") AS M INNER JOIN EMP_BNK B ON B.EMP_CODE=M.EMPCODE AND B.BANK_ID NOT IN ('CASH','CHEQ') LEFT JOIN EMPLOYEE E ON E.EMP_NO=M.EMPCODE " +
                "WHERE 1=1 ";

            string transferDetails = string.Empty;

            // BANKFILE keeps rows that have no transfer period yet, which are the rows
            // NgsLockPeriod stamps. REPORT keeps rows that already carry a DATE10 stamp.
            switch (sType)
            {
                case "BANKFILE":
                    transferDetails = "AND (PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '')";
                    break;
                case "REPORT":
                    transferDetails = "AND (DATE10 IS NOT NULL)";
                    break;
            }

            if (!string.IsNullOrEmpty(transferDetails))
                stm = string.Format(stm, transferDetails);

            // Unless the value is All, it is split on commas into an IN list. For example, A1,B2
            // becomes IN ('A1','B2').
            if (!sEmpNo.EqualsIgnoreCase("All"))
                stm += "AND M.EMPCODE IN ('" + String.Join("','", sEmpNo.ToReplace().Split(',')) + "') ";

            // OpenTable fills dbConn.dbDataSet under the name CLAIM, and the table is read back
            // under that same name. Null is returned when OpenTable reports false.
            if (dbConn.OpenTable(stm, "CLAIM"))
                return dbConn.dbDataSet.Tables["CLAIM"];

            return null;
        }

        /// <summary>
        /// Returns every MEDICAL column for approved, non-VISA rows whose STATUS is not '0' and
        /// whose APPROVED_DATE is in the inclusive range, sorted by EMPCODE so that each employee's
        /// claims are adjacent.
        /// </summary>
        public DataTable GetClaim(ref DbConnect dbConn, DateTime sStartDate, DateTime sEndDate, string sPaymentType, string sReimbursement, string sCompanyCode)
        {
            string stm = "SELECT * FROM MEDICAL ";

            stm += "WHERE CLAIM_APPROVED=True AND STATUS<>'0' AND MEDICAL_CODE<>'VISA' ";

            // STRING4 holds the reimbursement currency here, as GetMedical's TRANSFER_CURRENCY
            // alias shows. A null or empty value leaves the currency unfiltered.
            if (!string.IsNullOrEmpty(sReimbursement))
            {
                stm += "AND STRING4='" + SqlText(sReimbursement) + "' ";
            }

            // Both bounds are inclusive and are written as yyyy-MM-dd text, so any time of day in
            // the arguments is dropped.
            stm += "AND '" + sStartDate.ToString("yyyy-MM-dd").Trim() + "'<= APPROVED_DATE AND '" + sEndDate.ToString("yyyy-MM-dd").Trim() + "'>= APPROVED_DATE ";
            // The company is matched through EMPLOYEE.COMPANY_CODE by a subquery keyed on EMP_NO.
            // An empty code returns claims from all companies.
            if (!string.IsNullOrEmpty(sCompanyCode))
            {
                stm += "AND MEDICAL.EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE COMPANY_CODE='" + SqlText(sCompanyCode) + "') ";
            }

            stm += "ORDER BY EMPCODE ";

            if (dbConn.OpenTable(stm, "CLAIM"))
                return dbConn.dbDataSet.Tables["CLAIM"];

            return null;
        }

        /// <summary>
        /// Uses the same filters as GetClaim but collapses the rows into one per employee and
        /// STRING4 currency, with EMPLOYER_AMOUNT summed as TOTAL. An employee reimbursed in two
        /// currencies therefore yields two rows.
        /// </summary>
        public DataTable GetMedical(ref DbConnect dbConn, DateTime dtStartdate, DateTime dtEndDate, string sPaymentType, string sReimbursement, string sCompanyCode)
        {
            string stm = "SELECT EMPCODE,STRING4 AS TRANSFER_CURRENCY,SUM(EMPLOYER_AMOUNT) AS TOTAL FROM MEDICAL ";

            stm += "WHERE CLAIM_APPROVED=True AND STATUS<>'0' AND MEDICAL_CODE<>'VISA' ";

            if (!string.IsNullOrEmpty(sReimbursement))
            {
                stm += "AND STRING4='" + SqlText(sReimbursement) + "' ";
            }

            stm += "AND '" + dtStartdate.ToString("yyyy-MM-dd").Trim() + "'<=APPROVED_DATE AND '" + dtEndDate.ToString("yyyy-MM-dd").Trim() + "'>=APPROVED_DATE ";
            if (!string.IsNullOrEmpty(sCompanyCode))
            {
                stm += " AND MEDICAL.EMPCODE IN (SELECT EMP_NO FROM EMPLOYEE WHERE COMPANY_CODE='" + SqlText(sCompanyCode) + "') ";
            }

            // The grouping columns must match the non-aggregated select list, EMPCODE and STRING4,
            // or the query is rejected.
            stm += "GROUP by EMPCODE,STRING4";

            if (dbConn.OpenTable(stm, "MEDICAL"))
                return dbConn.dbDataSet.Tables["MEDICAL"];

            return null;
        }

        /// <summary>
        /// Builds beneficiary and debit details per employee for the bank file. sPaymentType is
        /// embedded as a literal in every CASE, so the branch is fixed for the whole query. GIRO
        /// reads the account and name from EMPLOYEE, EFT reads the first EMP_BNK row via TOP 1, and
        /// any other value yields NULL for those columns. DISTINCT collapses the repeated claim
        /// rows. An employee with claims in SGD and INR still gives separate rows where the
        /// currency-dependent columns differ.
        /// </summary>
        public DataTable GetBankUser(ref DbConnect dbConn, DateTime dtStartdate, DateTime dtEndDate, DateTime dtTransaction,  string sPaymentType, string sLoginYear, string sReimbursement, string sCompanyCode)
        {
            string stm = "SELECT DISTINCT E.EMP_NO,E.ADDR1,E.ADDR2,E.ADDR3,E.POSTAL_CODE,E.EMAIL_AC_NO,'SHA' AS CHARGING_DETAIL,";

            //BEN ACC NO -- BECAREFUL! Account Number
            stm += "CASE '" + SqlText(sPaymentType) + "' WHEN 'GIRO' THEN E.BANK_AC_NO WHEN 'EFT' THEN (SELECT TOP 1 BANK_AC_NO FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) ELSE NULL END AS BANK_AC_NO,";

            //BEN NAME 
            stm += "CASE '" + SqlText(sPaymentType) + "' WHEN 'GIRO' THEN E.EMP_NAME WHEN 'EFT' THEN (SELECT TOP 1 BENEFICIARY FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) ELSE NULL END AS EMP_NAME,";

            //BEN BANK BRANCH CODE
            stm += "CASE WHEN '" + SqlText(sPaymentType) + "'='GIRO' THEN CASE WHEN M.STRING4='SGD' THEN (E.BANK_ID + E.BANK_BRANCH_CODE) WHEN M.STRING4='INR' THEN (SELECT TOP 1 ROUTE_NO FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) ELSE NULL END WHEN '" + SqlText(sPaymentType) + "'='EFT' THEN (SELECT TOP 1 DESCR1 FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) END AS BANK_BRANCH_CODE,";

            //BANK COUNTRY NAME
            stm += "CASE WHEN '" + SqlText(sPaymentType) + "'='GIRO' THEN CASE WHEN M.STRING4='SGD' THEN NULL WHEN M.STRING4='INR' THEN (SELECT TOP 1 B_BANK_ADDR3 FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) ELSE NULL END WHEN '" + SqlText(sPaymentType) + "'='EFT' THEN (SELECT TOP 1 B_BANK_ADDR3 FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) END AS BEN_BANK_COUNTRY,";

            //DEBIT ACCOUNT NO
            stm += "CASE WHEN '" + SqlText(sPaymentType) + "'='GIRO' THEN CASE WHEN M.STRING4='SGD' THEN (SELECT TOP 1 VALUE FROM E_SETUP0 WHERE PARAM='clm_sgd_giro') WHEN M.STRING4='INR' THEN (SELECT TOP 1 VALUE FROM E_SETUP0 WHERE PARAM='clm_inr_giro') ELSE NULL END WHEN '" + SqlText(sPaymentType) + "'='EFT' THEN (SELECT top 1 VALUE FROM E_SETUP0 WHERE PARAM='clm_usd_eft') END AS DEBIT_ACC_NO,";

            //CURRENCY TYPE
            stm += "CASE WHEN '" + SqlText(sPaymentType) + "'='GIRO' THEN CASE WHEN M.STRING4='SGD' THEN 'SGD' WHEN M.STRING4='INR' THEN 'INR' ELSE NULL END WHEN '" + SqlText(sPaymentType) + "'='EFT' THEN 'USD' END AS CUR_TYPE,";

            //BATCH TYPE
            stm += "CASE '" + SqlText(sPaymentType) + "' WHEN 'GIRO' THEN 'S' ELSE NULL END AS BATCH_TYPE,";

            //BENEFICIARY BANK INFORMATION --BECAREFUL! Bank Name 
            stm += "CASE WHEN '" + SqlText(sPaymentType) + "'='GIRO' THEN CASE WHEN M.STRING4='SGD' THEN (SELECT TOP 1 BANK_NAME FROM PAY_BANK PB WHERE PB.BANK_ID=E.BANK_ID AND PB.BANK_BRANCH=E.BANK_BRANCH_CODE) WHEN M.STRING4='INR' THEN (SELECT TOP 1 RECEIVER_BANK_NAME FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) ELSE NULL END WHEN '" + SqlText(sPaymentType) + "'='EFT' THEN (SELECT TOP 1 RECEIVER_BANK_NAME FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) END AS BANK_NAME,";
            // Street and city follow the same split as BEN_BANK_COUNTRY: NULL for SGD under GIRO,
            // and the EMP_BNK address lines for INR under GIRO and for EFT.
            stm += "CASE WHEN '" + SqlText(sPaymentType) + "'='GIRO' THEN CASE WHEN M.STRING4='SGD' THEN NULL WHEN M.STRING4='INR' THEN (SELECT TOP 1 B_BANK_ADDR1 FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) ELSE NULL END WHEN '" + SqlText(sPaymentType) + "'='EFT' THEN (SELECT TOP 1 B_BANK_ADDR1 FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) END AS BEN_BANK_STREET,";
            stm += "CASE WHEN '" + SqlText(sPaymentType) + "'='GIRO' THEN CASE WHEN M.STRING4='SGD' THEN NULL WHEN M.STRING4='INR' THEN (SELECT TOP 1 B_BANK_ADDR2 FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) ELSE NULL END WHEN '" + SqlText(sPaymentType) + "'='EFT' THEN (SELECT TOP 1 B_BANK_ADDR2 FROM EMP_BNK WHERE EMP_CODE=E.EMP_NO) END AS BEN_BANK_CITY,";

            //CLIENT REF
            stm += "CASE '" + SqlText(sPaymentType) + "' WHEN 'GIRO' THEN 'GICLAIM" + dtTransaction.ToString("ddMMyy") + "' WHEN 'EFT' THEN NULL ELSE NULL END AS CLIENT_REF ";

            // The inner join to CODE with category MED drops claims whose MEDICAL_CODE has no MED
            // entry, so they contribute no beneficiary row.
            stm += "FROM MEDICAL M INNER JOIN EMPLOYEE E ON (M.EMPCODE=E.EMP_NO) INNER JOIN CODE CMED on (M.MEDICAL_CODE=CMED.CODE) and (CMED.CATEGORY='MED') ";

            stm += "WHERE M.CLAIM_APPROVED=True AND STATUS<>'0' AND M.MEDICAL_CODE<>'VISA' ";

            // The date range is inclusive on both ends and compares date text only, as in GetClaim
            // and GetMedical.
            stm += "AND ('" + dtStartdate.ToString("yyyy-MM-dd") + "' <=M.APPROVED_DATE AND '" + dtEndDate.ToString("yyyy-MM-dd") + "' >=M.APPROVED_DATE) ";

            if (!string.IsNullOrEmpty(sReimbursement))
            {
                stm += "AND STRING4='" + SqlText(sReimbursement) + "' ";
            }
            if (!string.IsNullOrEmpty(sCompanyCode))
            {
                // Here the company is matched directly on the joined EMPLOYEE row instead of
                // through a subquery.
                stm += " AND E.COMPANY_CODE='" + SqlText(sCompanyCode) + "' ";
            }
            if (dbConn.OpenTable(stm, "DATATABLE"))
                return dbConn.dbDataSet.Tables["DATATABLE"];

            return null;
        }
              
        /// <summary>
        /// Returns all OUTDSK_D rows stored under the given CODE, with every column.
        /// </summary>
        public DataTable GetBankFileTemplate(ref DbConnect dbConn, string sCode)
        {
            string stm = "SELECT * FROM OUTDSK_D WHERE CODE = '" + SqlText(sCode) + "'";
            if (dbConn.OpenTable(stm, "TEMPLATE"))
                return dbConn.dbDataSet.Tables["TEMPLATE"];

            return null;
        }

        /// <summary>
        /// Builds an empty table whose string columns carry MaxLength field widths. ADO.NET throws
        /// when a longer value is assigned, so callers must trim values to the width first. New
        /// rows start with REC- in REC and X in END_OF_RECORD through the column defaults.
        /// BATCH_TYPE's width of 1 matches the single letter S that GetBankUser produces for GIRO.
        /// </summary>
        public DataTable GetBankFileTemplate()
        {
            DataTable dt = new DataTable("dt");
            DataColumn[] dcs = new DataColumn[] {
            new DataColumn("REC",typeof(string)) {DefaultValue="REC-", MaxLength = 4 },
            new DataColumn("DEBIT_ACC_NO",typeof(string)) { MaxLength = 24 },
            new DataColumn("DEBIT_ACC_CURRENCY",typeof(string)) { MaxLength = 3},
            new DataColumn("DATE",typeof(string)) { MaxLength = 8},
            new DataColumn("BLANK1",typeof(string)) { MaxLength = 2},
            new DataColumn("TRANSFER_CURRENCY",typeof(string)) { MaxLength = 3},
            new DataColumn("TRANSFER_AMOUNT",typeof(string)) { MaxLength = 18},
            new DataColumn("TAX_AMOUNT_N",typeof(string)) { MaxLength = 18},
            new DataColumn("VAT_AMOUNT_N",typeof(string)) { MaxLength = 18},
            new DataColumn("BEN_NAME",typeof(string)) { MaxLength = 70},
            new DataColumn("BEN_STREET",typeof(string)) { MaxLength = 35},
            new DataColumn("BEN_CITY",typeof(string)) { MaxLength = 35},
            new DataColumn("BEN_COUNTRY",typeof(string)) { MaxLength = 35},
            new DataColumn("BEN_ZIP",typeof(string)) { MaxLength = 35},
            new DataColumn("TRANS_REF",typeof(string)) { MaxLength = 16},
            new DataColumn("ORDERING_COUNTRY_N",typeof(string)) { MaxLength = 2},
            new DataColumn("BEN_COUNTRY_N",typeof(string)) { MaxLength = 2},
            new DataColumn("BLANK2",typeof(string)) { MaxLength = 4},
            new DataColumn("BEN_EMAIL",typeof(string)) { MaxLength = 70},
            new DataColumn("PAYMENT_DETAIL1",typeof(string)) { MaxLength = 35},
            new DataColumn("PAYMENT_DETAIL2",typeof(string)) { MaxLength = 35},
            new DataColumn("PAYMENT_DETAIL3",typeof(string)) { MaxLength = 35},
            new DataColumn("PAYMENT_DETAIL4",typeof(string)) { MaxLength = 35},
            new DataColumn("CHEQUE_DELIVERY_MODE",typeof(string)) { MaxLength = 2},
            new DataColumn("GIRO_TRANS_CODE_N",typeof(string)) { MaxLength = 2},
            new DataColumn("TRANS_TYPE",typeof(string)) { MaxLength = 2},
            new DataColumn("SENDER_TAX_ID_N",typeof(string)) { MaxLength = 16},
            new DataColumn("CHARGING_DETAIL",typeof(string)) { MaxLength = 3},
            new DataColumn("PAY_TYPE",typeof(string)) { MaxLength = 2},
            new DataColumn("CLIENT_REF",typeof(string)) { MaxLength = 16},
            new DataColumn("BEN_SWIFT_ID",typeof(string)) { MaxLength = 16},
            new DataColumn("BANK_NAME",typeof(string)) { MaxLength = 70},
            new DataColumn("BEN_BANK_BRANCH_N",typeof(string)) { MaxLength = 35},
            new DataColumn("BEN_BANK_STREET",typeof(string)) { MaxLength = 35},
            new DataColumn("BEN_BANK_CITY",typeof(string)) { MaxLength = 35},
            new DataColumn("BEN_BANK_COUNTRY",typeof(string)) { MaxLength = 35},
            new DataColumn("PAYMENT_LOCATION",typeof(string)) { MaxLength = 20},
            new DataColumn("BEN_ACC_NO",typeof(string)) { MaxLength = 34},
            new DataColumn("FX_CONTRACT_NO",typeof(string)) { MaxLength = 16},
            new DataColumn("BATCH_TYPE",typeof(string)) { MaxLength = 1},
            new DataColumn("TRANS_CATEGORY_N",typeof(string)) { MaxLength = 3},
            new DataColumn("DDA_REF",typeof(string)) { MaxLength = 20},
            new DataColumn("CHEQUE_NO",typeof(string)) { MaxLength = 10},
            new DataColumn("CHEQUE_PRINTING_BRANCH",typeof(string)) { MaxLength = 20},
            new DataColumn("CHEQUE_RECEIVER_NAME",typeof(string)) { MaxLength = 70},
            new DataColumn("CHEQUE_RECEIVER_STREET",typeof(string)) { MaxLength = 35},
            new DataColumn("CHEQUE_RECEIVER_CITY",typeof(string)) { MaxLength = 35},
            new DataColumn("CHEQUE_RECEIVER_COUNTRY",typeof(string)) { MaxLength = 35},
            new DataColumn("CHEQUE_RECEIVER_ZIP",typeof(string)) { MaxLength = 35},
            new DataColumn("ORDERING_CUST_CODE",typeof(string)) { MaxLength = 12},
            new DataColumn("ADDTIONAL_CHEQUE_DETAIL1",typeof(string)) { MaxLength = 350},
            new DataColumn("ADDTIONAL_CHEQUE_DETAIL2",typeof(string)) { MaxLength = 350},
            new DataColumn("ADDTIONAL_CHEQUE_DETAIL3",typeof(string)) { MaxLength = 350},
            new DataColumn("ADDTIONAL_CHEQUE_DETAIL4",typeof(string)) { MaxLength = 350},
            new DataColumn("BEN_EMAIL2_N",typeof(string)) { MaxLength = 70},
            new DataColumn("FX_CONTRACT_DATE_N",typeof(string)) { MaxLength = 10},
            new DataColumn("FX_RATE",typeof(string)) { MaxLength = 12},
            new DataColumn("INTERMEDIARY_BANK_SWIFT_ID",typeof(string)) { MaxLength = 16},
            new DataColumn("INTERMEDIARY_BANK_NAME",typeof(string)) { MaxLength = 70},
            new DataColumn("INTERMEDIARY_BANK_STREET",typeof(string)) { MaxLength = 35},
            new DataColumn("INTERMEDIARY_BANK_CITY",typeof(string)) { MaxLength = 35},
            new DataColumn("INTERMEDIARY_BANK_COUNTRY",typeof(string)) { MaxLength = 35},
            new DataColumn("TRANSACTION_CODE",typeof(string)) { MaxLength = 3},
            new DataColumn("NATURE_OF_REMITTANCE",typeof(string)) { MaxLength = 5},
            new DataColumn("BEN_TYPE",typeof(string)) { MaxLength = 3},
            new DataColumn("WHERE_ABOUT",typeof(string)) { MaxLength = 3},
            new DataColumn("PAYMENT_TYPE",typeof(string)) { MaxLength = 3},
            new DataColumn("END_OF_RECORD",typeof(string)) { MaxLength = 1 ,DefaultValue="X"}};
            // The table's column order follows this array's order.
            foreach (DataColumn dc in dcs)
            {
                dt.Columns.Add(dc);
            }       
       
            return dt;
        }

        /// <summary>
        /// Lists company bank accounts from PAYPARA1 with the bank name taken from PAY_BANK,
        /// matched on code and branch. The left join keeps accounts with no PAY_BANK match, with
        /// BANK_NAME null.
        /// </summary>
        public DataTable GetBankAccount(ref DbConnect dbConn,string sYear)
        {
            // WHERE 1=1 lets the optional year condition be appended with a leading AND. An empty
            // sYear returns the accounts for all years.
            string stm = "SELECT P.COMPANY,P.CBANK_CODE,P.CBANK_BRANCH,P.CBANK_ACCOUNT_NO,B.BANK_NAME FROM PAYPARA1 P LEFT JOIN PAY_BANK B ON B.BANK_ID=P.CBANK_CODE AND P.CBANK_BRANCH=B.BANK_BRANCH WHERE 1=1 ";

            if (!string.IsNullOrEmpty(sYear))
                stm += "AND YEAR='" + SqlText(sYear) + "' ";

            if (dbConn.OpenTable(stm, "BANK"))
                return dbConn.dbDataSet.Tables["BANK"];

            return null;
        }

        /// <summary>
        /// Stamps sPeriod into PERIOD_TO_TRANSFER and the current local time into DATE10 on
        /// approved, non-deduction claims in the date range that have no transfer period yet,
        /// limited to employees with a non-CASH, non-CHEQ EMP_BNK entry. These are the rows
        /// GetNgsClaim sums in BANKFILE mode. Once stamped, they leave that mode and match REPORT
        /// mode instead. The method returns whatever ExecuteNonQuery reports.
        /// </summary>
        public bool NgsLockPeriod(ref DbConnect dbConn, DateTime sStartDate, DateTime sEndDate, string sEmpNo, string sPeriod)
        {
            // Each key matches a name placed after dbConn.ParamSyntax in the query below, so the
            // values are bound as parameters rather than written into the SQL text.
            Dictionary<String, Object> dSql = new Dictionary<string, object>()
            {
                {"PERIOD",sPeriod},
                {"DATE10",DateTime.Now},
                {"START_DATE",sStartDate},
                {"END_DATE",sEndDate}
            };

            string query = "UPDATE MEDICAL SET PERIOD_TO_TRANSFER=" + dbConn.ParamSyntax + "PERIOD,DATE10 = " + dbConn.ParamSyntax + "DATE10 " +
                "WHERE CLAIM_APPROVED=TRUE AND (PERIOD_TO_TRANSFER IS NULL OR PERIOD_TO_TRANSFER = '') AND (ALLW_DED_CODE IS NULL OR ALLW_DED_CODE = '') " +
                "AND APPROVED_DATE>=" + dbConn.ParamSyntax + "START_DATE AND APPROVED_DATE<=" + dbConn.ParamSyntax + "END_DATE AND EMPCODE IN (SELECT DISTINCT EMP_CODE FROM EMP_BNK WHERE BANK_ID NOT IN ('CASH','CHEQ'))";

            // The employee list is built the same way as in GetNgsClaim, so both methods act on
            // the same employees for the same argument.
            if (!sEmpNo.EqualsIgnoreCase("All"))
                query += "AND EMPCODE IN ('" + String.Join("','", sEmpNo.ToReplace().Split(',')) + "') ";
            return dbConn.ExecuteNonQuery(query, false, dSql);
        }

        /// <summary>
        /// Returns claim rows joined to the employee, the department, and the claim and sub-claim
        /// descriptions. Each filter argument is applied only when it is non-empty or set. The
        /// final SQL depends on the order in which clauses are appended, because the {$DATE} token
        /// is substituted only after all WHERE clauses are in place.
        /// </summary>
        public DataTable GetClaimReport(ref DbConnect dbConn, string prmStatus, string prmEmpNoStart, string prmPeriod, string prmCycle, string prmLoginYear
                                            , DateTime prmStartDate, DateTime prmEndDate, string prmSelectedClaimCode, string prmSelectedSubClaimCode, bool isApprovedByYou, bool isSuperAccount
                                            , string sLoginUser, string prmDepartmentCode, string prmCostCentreCode, DateTime prmPaymentDate, string prmUserDeptCode
                                            , string dateType ,string sReimbursementCurr ,string  sCompanyCode)
        {
            string stm = "SELECT DISTINCT ";
            stm += "EMP.EMP_NO,EMP.EMP_NAME,EMP.EMP_ALIAS,MED.COST_CENTRE AS COST_CENTRE_CODE,EMP.DEPARTMENT_CODE,EMP.DIVISION_CODE,EMP.COMPANY_CODE, ";
            stm += "MED.*,0.00 AS NET_AMOUNT, ";
            stm += "CDEP.CODE AS DEPARTMENT_CODE,CDEP.[DESC] AS DEP_DESCRIPTION,CMED.[DESC] AS MED_DESCRIPTION,CSUB.[DESC] AS SUB_DESCRIPTION,'' AS CLAIM_STATUS,'' AS PURPOSE,'' AS REMARKS ";

            stm += "FROM MEDICAL MED ";

            stm += "INNER JOIN EMPLOYEE EMP ";
            stm += "ON (MED.EMPCODE=EMP.EMP_NO) ";

            // Users who are neither super accounts nor limited to their own approvals see only
            // employees in their own department. The condition sits in the inner join's ON clause,
            // where it filters rows exactly as a WHERE condition would.
            if (!isApprovedByYou && !isSuperAccount)
                stm += "AND (EMP.DEPARTMENT_CODE=(SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO='" + SqlText(sLoginUser) + "')) ";

            if (!string.IsNullOrEmpty(prmEmpNoStart))
                stm += "AND (MED.EMPCODE='" + SqlText(prmEmpNoStart.Trim()) + "') ";

            stm += "INNER JOIN CODE CMED ";
            stm += "ON (MED.MEDICAL_CODE=CMED.CODE) AND (CMED.CATEGORY='MED') ";

            stm += "LEFT JOIN CODE CSUB ";
            // Left join, so claims with no SUB code entry still appear, with a null
            // SUB_DESCRIPTION.
            stm += "ON (MED.SUBCODE=CSUB.CODE) AND (CSUB.CATEGORY='SUB') ";

            // Inner join, so employees whose DEPARTMENT_CODE has no DEP entry are dropped from the
            // report.
            stm += "INNER JOIN CODE CDEP ";
            stm += "ON (EMP.DEPARTMENT_CODE=CDEP.CODE) AND (CDEP.CATEGORY='DEP') ";

            // Keeps only claims where the login user appears as APPROVER in EMP_TRANS_FLOW for the
            // same employee and REC_ID. If that user has several matching flow rows for one claim,
            // the joined rows are identical, and the DISTINCT in the select collapses them.
            if (isApprovedByYou)
            {
                //'' Check if there is approval
                stm += "INNER JOIN EMP_TRANS_FLOW ETF ";
                stm += "ON (MED.EMPCODE=ETF.EMP_NO) AND (MED.REC_ID=ETF.REC_ID) ";
                stm += "AND (ETF.APPROVER='" + SqlText(sLoginUser) + "') ";
            }

            stm += "WHERE med.MEDICAL_CODE IS NOT NULL ";

            if (!string.IsNullOrEmpty(sReimbursementCurr))
                stm += " AND MED.STRING4='" + SqlText(sReimbursementCurr.Trim()) + "'";

            if (!string.IsNullOrEmpty(prmSelectedClaimCode))
                stm += "AND (MED.MEDICAL_CODE='" + SqlText(prmSelectedClaimCode.Trim()) + "') ";

            if (!string.IsNullOrEmpty(prmSelectedSubClaimCode))
                stm += "AND (MED.SUBCODE='" + SqlText(prmSelectedSubClaimCode.Trim()) + "') ";

            if (!string.IsNullOrEmpty(prmDepartmentCode))
                stm += "AND (EMP.DEPARTMENT_CODE='" + SqlText(prmDepartmentCode.Trim()) + "') ";

            if (!string.IsNullOrEmpty(prmCostCentreCode))
                stm += "AND (EMP.COST_CENTRE_CODE='" + SqlText(prmCostCentreCode.Trim()) + "') ";

            // ALL in any letter case adds no filter. D matches a null CLAIM_APPROVED with STATUS
            // '0', P a null CLAIM_APPROVED with any other STATUS, Y approved claims and N
            // not-approved claims. Any other value adds nothing, and the single-letter checks are
            // case-sensitive.
            if (!string.IsNullOrEmpty(prmStatus) && prmStatus.ToUpper() != "ALL")
            {
                if (prmStatus == "D")
                    stm += "AND ((MED.CLAIM_APPROVED IS NULL) AND (MED.STATUS='0')) ";
                else if (prmStatus == "P")
                    stm += "AND ((MED.CLAIM_APPROVED IS NULL) AND (MED.STATUS<>'0')) ";
                else if (prmStatus == "Y")
                    stm += "AND (MED.CLAIM_APPROVED=TRUE) ";
                else if (prmStatus == "N")
                    stm += "AND (MED.CLAIM_APPROVED=FALSE) ";
            }

            // A specific period is matched against prmLoginYear followed directly by prmPeriod,
            // with no separator, together with the cycle. None instead selects claims with
            // TRANSFER_TO_PAYROLL null.
            if (prmPeriod != "All" && prmPeriod != "None")
                stm += "AND (MED.PERIOD_TO_TRANSFER='" + SqlText(prmLoginYear + prmPeriod) + "' AND CYCLE='" + SqlText(prmCycle) + "') ";
            else if (prmPeriod == "None")
                stm += "AND (TRANSFER_TO_PAYROLL IS NULL) ";

            // DateTime.MinValue formats as 01/Jan/0001 under the invariant culture, so a default
            // start date means there is no range. In that case a set payment date is matched
            // exactly against TO_DATE, and if both dates are default no date filter is added.
            if (prmStartDate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Trim() != "01/Jan/0001")
            {
                // Validates the name before it replaces {$DATE}, so only a plain column name
                // follows MED. An invalid name throws ArgumentException out of this method.
                SqlColumnName(dateType);
                stm += " AND ('" + prmStartDate.ToString("yyyy-MM-dd").Trim() + "'<=MED.{$DATE}) AND ('" + prmEndDate.ToString("yyyy-MM-dd").Trim() + "'>=MED.{$DATE}) ";
            }
            else if (prmPaymentDate.ToString("dd/MMM/yyyy", System.Globalization.CultureInfo.InvariantCulture).Trim() != "01/Jan/0001")
                stm += " AND ('" + prmPaymentDate.ToString("yyyy-MM-dd").Trim() + "'=MED.TO_DATE) ";

            if (!string.IsNullOrEmpty(sCompanyCode))
                stm += " AND (EMP.COMPANY_CODE='" + SqlText(sCompanyCode) + "') ";

            // The replacement runs unconditionally, but the token exists only when the start-date
            // branch added it. Otherwise dateType goes unused.
            stm = stm.Replace("{$DATE}", dateType);

            // Rows are sorted by deal code, then employee name, then transaction number.
            stm += "ORDER BY MED.DEAL_CODE,EMP.EMP_NAME,MED.TRANS_NO";

            if (dbConn.OpenTable(stm, "REPORTCLAIM"))
                return dbConn.dbDataSet.Tables["REPORTCLAIM"];

            return null;
        }
        /// <summary>
        /// Reads every CLMCURHD row, pairing COUNTRY_CODE with CURRENCY_DESC. GetGlTemplate uses it
        /// to turn a code into the journal number text.
        /// </summary>
        public DataTable GetCurrencyCode(ref DbConnect dbConn)
        {
            string stm = "SELECT CURRENCY_DESC,COUNTRY_CODE FROM CLMCURHD";

            if (dbConn.OpenTable(stm, "CLMCURHD"))
                return dbConn.dbDataSet.Tables["CLMCURHD"];

            return null;
        }
        /// <summary>
        /// Builds an empty GL journal layout. When sCurrencyCode is non-empty, one header row is
        /// added, numbered 0. Otherwise the table is returned with columns only.
        /// </summary>
        public DataTable GetGlTemplate(ref DbConnect dbConn, string sCurrencyCode, DateTime dtFrom, DateTime dtTo)
        {
            DataTable dtbl = new DataTable("DataTable");
            // The REC_ID default of 205 applies to rows added later. The header row overrides it
            // with an empty string.
            DataColumn[] dcs = new DataColumn[] {
                new DataColumn("NO", typeof(string)),
                new DataColumn("REC_ID",typeof(string)){DefaultValue = "205"},
                new DataColumn("TRANS_NO",typeof(string)),
                new DataColumn("EMP_NO",typeof(string)),
                new DataColumn("JOURNAL_TYPE",typeof(string)),
                new DataColumn("JOURNAL_NO",typeof(string)),
                new DataColumn("PERIOD",typeof(string)),
                new DataColumn("FINANCIAL_YEAR",typeof(string)),
                new DataColumn("SPACE1",typeof(string)),
                new DataColumn("DESCRIPTION",typeof(string)),
                new DataColumn("DATE",typeof(string)),
                new DataColumn("GL",typeof(string)),
                new DataColumn("SPACE2",typeof(string)),
                new DataColumn("SPACE3",typeof(string)),
                new DataColumn("SPACE4",typeof(string)),
                new DataColumn("AMOUNT",typeof(double)),
                new DataColumn("SPACE5",typeof(string)),
                new DataColumn("SPACE6",typeof(string)),
                new DataColumn("SPACE7",typeof(string)),
                new DataColumn("SPACE8",typeof(string)),
                new DataColumn("SPACE9",typeof(string)),
                new DataColumn("SPACE10",typeof(string)),
                new DataColumn("SPACE11",typeof(string)),
                new DataColumn("VAT_CODE",typeof(string)),
                new DataColumn("VAT_AMOUNT",typeof(string)),
                new DataColumn("SPACE12",typeof(string)),
                new DataColumn("SPACE13",typeof(string)),
                new DataColumn("SPACE14",typeof(string)),
                new DataColumn("SPACE15",typeof(string)),
                new DataColumn("COST_CENTER",typeof(string)),
                new DataColumn("COST_UNIT",typeof(string))
            };
            foreach (DataColumn dc in dcs)
            {
                dtbl.Columns.Add(dc);
            }

            if (!string.IsNullOrEmpty(sCurrencyCode))
            {
                DataView dvClmCurHd = GetCurrencyCode(ref dbConn).DefaultView;
                string strClmCurHd = string.Empty;
                if (dvClmCurHd.Table.Rows.Count > 0)
                {
                    // This filter uses DataView expression syntax, which also escapes quotes by
                    // doubling, so SqlText makes the code match literally. Only the first matching
                    // row's CURRENCY_DESC is used.
                    dvClmCurHd.RowFilter = "COUNTRY_CODE = '" + SqlText(sCurrencyCode.Trim()) + "' ";
                    DataTable clmCurHd = dvClmCurHd.ToTable();
                    // When nothing matches, or the currency table is empty, JOURNAL_NO stays an
                    // empty string.
                    if (clmCurHd.Rows.Count > 0)
                        strClmCurHd = clmCurHd.Rows[0]["CURRENCY_DESC"].ToString().Trim();
                }

                // PERIOD is the end date's month number with no padding, e.g. 3 for March, taken
                // from dtTo while the year comes from dtFrom.
                int returnFirstRowPeriod = dtTo.Month;

                DataRow dr1 = dtbl.NewRow();

                dr1["NO"] = "0";
                dr1["REC_ID"] = "";
                dr1["TRANS_NO"] = "";
                dr1["JOURNAL_TYPE"] = "B";
                dr1["JOURNAL_NO"] = strClmCurHd;
                dr1["PERIOD"] = returnFirstRowPeriod.ToString(System.Globalization.CultureInfo.InvariantCulture);
                // Keeps the last two digits of dtFrom's four-digit year, taken by Substring(2, 2).
                dr1["FINANCIAL_YEAR"] = dtFrom.Year.ToString(System.Globalization.CultureInfo.InvariantCulture).Substring(2, 2);
                // Both dates are written as ddMMyy, two digits each for day, month and year,
                // joined by To and followed by E-Claim.
                dr1["DESCRIPTION"] = dtFrom.ToString("ddMMyy") + " To " + dtTo.ToString("ddMMyy") + " E-Claim";

                dtbl.Rows.Add(dr1);
            }

            return dtbl;
        }
    }
}
