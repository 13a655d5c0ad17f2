/*
 * Selects approved medical claims for general-ledger posting and stamps those claims with payroll
 * and batch data. RetrieveGlData joins each claim to its employee and to the code descriptions for
 * the employee's company, cost centre, grade, department, location and section. It narrows the
 * result with whichever Query filters are set and leaves the rows in dbConn under a caller-chosen
 * table name. StampRecordWithPayrollPeriod sets period and cycle on a list of transactions, and
 * LockGl assigns a batch to approved claims in a date range that have no batch yet. Every method
 * reports failure by returning false, with dbConn's error copied into ErrMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.Adapter;
using System.Data.SqlTypes;
using Lorrerex.eSolution.eClaim.Core;


namespace Lorrerex.eSolution.eClaim.Data
{
    public class ClmStdGlAdapter : BaseAdapter
    {

        #region Function

        public bool RetrieveGlData(ref DbConnect dbConn, string sTableName, Parameter prmGl)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>();
            List<string> sAppendCol = new List<string>();

            // Extra columns are added only when the GL file exists; otherwise the list stays empty
            // and the {0} placeholder becomes an empty string.
            if (GeneralLedgerHelper.IsGlFileExists())
            {
                sAppendCol = GeneralLedgerHelper.GetAllGlAppendCol();
            }

            string sSql = @"SELECT MED.*,EMP.EMP_NO,EMP.EMP_NAME,EMP.EMP_ALIAS,{0}
                            EMP.COST_CENTRE_CODE,EMP.COMPANY_CODE,EMP.JOB_GRADE_CODE,EMP.DEPARTMENT_CODE,
                            EMP.LOCATION_CODE,EMP.SECTION_CODE,EMP.DIVISION_CODE,
                            CCOM.[DESC] AS COMPANY_CODE_DESC,
                            CCST.[DESC] AS COST_CENTRE_CODE_DESC,
                            CJOB.[DESC] AS JOB_GRADE_CODE_DESC,
                            CDEP.[DESC] AS DEPARTMENT_CODE_DESC,
                            CLOC.[DESC] AS LOCATION_CODE_DESC,
                            CSEC.[DESC] AS SECTION_CODE_DESC

                            FROM MEDICAL MED 
                            INNER JOIN EMPLOYEE EMP ON (MED.EMPCODE = EMP.EMP_NO)
                            LEFT JOIN CODE CCOM ON (EMP.COMPANY_CODE = CCOM.CODE) AND (CCOM.CATEGORY = 'COM')
                            LEFT JOIN CODE CCST ON (EMP.COST_CENTRE_CODE = CCST.CODE) AND (CCST.CATEGORY = 'CST') 
                            LEFT JOIN CODE CJOB ON (EMP.JOB_GRADE_CODE = CJOB.CODE) AND (CJOB.CATEGORY = 'JOB') 
                            LEFT JOIN CODE CDEP ON (EMP.DEPARTMENT_CODE = CDEP.CODE) AND (CDEP.CATEGORY = 'DEP')
                            LEFT JOIN CODE CLOC ON (EMP.LOCATION_CODE = CLOC.CODE) AND (CLOC.CATEGORY = 'LOC')
                            LEFT JOIN CODE CSEC ON (EMP.SECTION_CODE = CSEC.CODE) AND (CSEC.CATEGORY = 'SEC')

                            WHERE CLAIM_APPROVED = 1 ";
            // The trailing comma keeps the SELECT list valid, so ["EMP.A","EMP.B"] becomes
            // "EMP.A,EMP.B," ahead of EMP.COST_CENTRE_CODE.
            sSql = string.Format(sSql, sAppendCol.Count > 0 ? string.Join(",", sAppendCol.ToArray()) + "," : "");

            // Each filter is applied only when its Query member is set, and each adds one AND
            // condition after CLAIM_APPROVED = 1 together with its own named parameter.
            if (!string.IsNullOrEmpty(prmGl.Query.EmpNo))
            {
                dicParam.Add("EMPCODE", prmGl.Query.EmpNo.Trim());
                sSql += "AND EMPCODE = " + dbConn.ParamSyntax + "EMPCODE ";
            }
            if (!string.IsNullOrEmpty(prmGl.Query.Companies))
            {
                // "C1,C2" yields parameters GL_COMPANY_CODE0 and GL_COMPANY_CODE1 and an IN list
                // of both. Items are not trimmed, so "C1, C2" binds " C2" with a leading space.
                string[] sCompanies = prmGl.Query.Companies.Split(',');
                List<string> sCompanyParams = new List<string>();
                for (int i = 0; i < sCompanies.Length; i++)
                {
                    dicParam.Add("GL_COMPANY_CODE" + i, sCompanies[i]);
                    sCompanyParams.Add(dbConn.ParamSyntax + "GL_COMPANY_CODE" + i);
                }
                sSql += "AND EMP.COMPANY_CODE in (" + string.Join(",", sCompanyParams.ToArray()) + ") ";
            }
            if (!string.IsNullOrEmpty(prmGl.Query.PeriodToTransfer))
            {
                dicParam.Add("PERIOD_TO_TRANSFER", prmGl.Query.PeriodToTransfer.Trim());
                sSql += "AND PERIOD_TO_TRANSFER = " + dbConn.ParamSyntax + "PERIOD_TO_TRANSFER ";
            }
            // Both ends must be set; if either is left at DateTime.MinValue, no date filter is
            // applied. The range includes both ends.
            if (prmGl.Query.ApprovedDateFrom != DateTime.MinValue && prmGl.Query.ApprovedDateTo != DateTime.MinValue)
            {
                dicParam.Add("APPROVED_DATE_FROM", prmGl.Query.ApprovedDateFrom);
                dicParam.Add("APPROVED_DATE_TO", prmGl.Query.ApprovedDateTo);
                sSql += " AND (MED.APPROVED_DATE >= " + dbConn.ParamSyntax + "APPROVED_DATE_FROM AND MED.APPROVED_DATE <= " + dbConn.ParamSyntax + "APPROVED_DATE_TO) ";
            }

            if (!string.IsNullOrEmpty(EClaimSession.GlUser))
            {
                // GetGlQuery can add parameters through the ref dictionary and returns a fragment
                // keyed on LoginUser. Its bracketed names are qualified against the employee
                // alias, so "[COMPANY_CODE]" becomes "EMP.[COMPANY_CODE]".
                string sWhere = Helper.GetGlQuery(ref dbConn, ref dicParam, prmGl.Query.LoginUser);
                if (!string.IsNullOrEmpty(sWhere)) sSql += " and " + sWhere.Replace("[", "EMP.[");
            }

            // A sort column cannot be bound as a parameter, so it is spliced into the SQL only
            // after IsSafeSortBy accepts it; a rejected value drops the ordering without any
            // error.
            if (!string.IsNullOrEmpty(prmGl.Query.SortBy) && IsSafeSortBy(prmGl.Query.SortBy)) sSql += " order by EMP." + prmGl.Query.SortBy;

            // The rows stay with dbConn under sTableName, and the return value only signals
            // success.
            if (!dbConn.OpenTable(sSql, sTableName, dicParam))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }

            return true;
        }

        private static bool IsSafeSortBy(string sSortBy)
        {
            // The whole string must consist of letters, digits, underscores, square brackets,
            // dots, commas and spaces; an empty string fails because of the +.
            return Regex.IsMatch(sSortBy, @"^[A-Za-z0-9_\[\]\., ]+$");
        }

        /// <summary>
        /// sTransNo is a comma-separated list, and every listed transaction gets the same period
        /// and cycle in a single UPDATE.
        /// </summary>
        public bool StampRecordWithPayrollPeriod(ref DbConnect dbConn, string sTransNo, string sPayPeriod, string sCycle)
        {
            Dictionary<string, object> dicParam = new Dictionary<string, object>
            {
                { "PERIOD_TO_TRANSFER", sPayPeriod },
                { "CYCLE", sCycle }
            };

            // "T1,T2" binds TRANS_NO0 and TRANS_NO1 and produces IN(prefix TRANS_NO0, prefix
            // TRANS_NO1). Items are not trimmed.
            string[] sTemp = sTransNo.Split(',');
            List<string> sTransParams = new List<string>();
            for (int i = 0; i < sTemp.Length; i++)
            {
                dicParam.Add("TRANS_NO" + i, sTemp[i]);
                sTransParams.Add(dbConn.ParamSyntax + "TRANS_NO" + i);
            }
            string sSql = "UPDATE MEDICAL SET PERIOD_TO_TRANSFER = " + dbConn.ParamSyntax + "PERIOD_TO_TRANSFER, CYCLE = " + dbConn.ParamSyntax + "CYCLE WHERE TRANS_NO IN(" + string.Join(",", sTransParams.ToArray()) + ")";
            if (!dbConn.ExecuteNonQuery(sSql, false, dicParam))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        public bool LockGl(ref DbConnect dbConn, DateTime sStartDate, DateTime sEndDate, DateTime sPostingDate)
        {
            Dictionary<string, object> dicParam =
                new Dictionary<string, object>
                {
                    { "BATCH", sPostingDate.ToString("yyyyMMdd") },
                    { "DATE10", DateTime.Now },
                    { "START_DATE", sStartDate },
                    { "END_DATE", sEndDate }
                };

            string sSql = "UPDATE MEDICAL SET BATCH=" +
                            dbConn.ParamSyntax + "BATCH," +
                            "DATE10 = " + dbConn.ParamSyntax + "DATE10 " +
                            "WHERE CLAIM_APPROVED=1 AND " +
                            "(BATCH IS NULL OR BATCH = '') AND " +
                            "APPROVED_DATE>=" + dbConn.ParamSyntax + "START_DATE AND " +
                            "APPROVED_DATE<=" + dbConn.ParamSyntax + "END_DATE ";
            if (!dbConn.ExecuteNonQuery(sSql, false, dicParam))
            {
                base.ErrMsg = dbConn.ErrMsg;
                return false;
            }
            return true;
        }

        #endregion Function

        #region General

        /// <summary>
        /// The enum has a single member, so the new Field() in Parameter always yields Default.
        /// </summary>
        public enum Field
        {
            Default
        }

        #endregion General

        #region Sub Class

        /// <summary>
        /// Null or empty strings and DateTime.MinValue dates mean "no filter" in RetrieveGlData,
        /// which does not read Cycle.
        /// </summary>
        public class Query
        {
            public string LoginUser;
            public string Companies;
            public string EmpNo;
            public string PeriodToTransfer;
            public string Cycle;
            public string SortBy;
            public DateTime ApprovedDateFrom;
            public DateTime ApprovedDateTo;
        }

        public class Parameter
        {
            /// <summary>
            /// Field and Query are created here so RetrieveGlData can read prmGl.Query without a
            /// null check; GroupBy and OrderBy stay null.
            /// </summary>
            public Field Field = new Field();
            public Query Query = new Query();
            public GroupBy GroupBy;
            public OrderBy OrderBy;
        }

        #endregion Sub Class

    }
}
