/*
 * Builds and runs the SQL SELECT statements behind the claim reports: the claim listing, a data
 * dump with GL account columns, a travel-request listing, approval-flow setups, approval history
 * per transaction, code descriptions and family records. The three claim queries share one shape.
 * Each may rewrite the unit filters on the passed IClaimRpt, split its comma-separated filters,
 * then join a select list, joins and WHERE conditions chosen by the report flags and the user's
 * role. The text goes to DbConnect.OpenTable, and the result is read back from
 * DbConnect.dbDataSet. Null is returned when OpenTable reports failure. TableName names the claim
 * table read as alias MED, and QuoteIdentifier brackets the column names chosen by callers before
 * they enter the SQL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lorrerex.eSolution.Class;
using Lorrerex.DbUtil;
using Lorrerex.eSolution.eClaim.Data;
using System.Data;
using Lorrerex.eSolution.eClaim.Core;
using Lorrerex.eSolution.eClaim.Business;

namespace Lorrerex.eSolution.eClaim.Report
{
    /// <summary>
    /// Holds no state besides the table name, so one instance can serve several report queries.
    /// Every query method takes the connection by ref and reads its result from that connection's
    /// dbDataSet after OpenTable.
    /// </summary>
    public class ClaimReportAdapter
    {
        /// <summary>
        /// Default claim table read by the three claim queries under alias MED. The value is joined
        /// into the FROM clause unquoted, so it must be a usable table name exactly as written.
        /// </summary>
        private string sTableName = "MEDICAL";
        /// <summary>
        /// Setting this before a call switches GetClaimReport, GetDataDump and GetTravelRequest to
        /// another table. The joins and filters still expect the MED columns used here, such as
        /// EMPCODE, MEDICAL_CODE, STATUS, CLAIM_APPROVED and TRANS_NO.
        /// </summary>
        public string TableName
        {
            get { return sTableName; }
            set { sTableName = value; }
        }

        /// <summary>
        /// Wraps a name in T-SQL square brackets and doubles any closing bracket inside it, so the
        /// whole value stays one identifier. "APPROVED_DATE" becomes "[APPROVED_DATE]" and "a]b"
        /// becomes "[a]]b]". It is used for DateType and SortBy, which reach the SQL as column
        /// names. A null name throws on Replace.
        /// </summary>
        private static string QuoteIdentifier(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Builds the main claim listing. The order of the string steps matters. Joins and their ON
        /// conditions come first, then WHERE with the MEDICAL_CODE test, so every later fragment
        /// can start with AND. Role filters follow the common filters, and ORDER BY is appended
        /// last. Rpt may be changed by the method. Returns the connection's DataSet, with table
        /// REPORTCLAIM or DTREPORTCLAIM, or null when OpenTable fails.
        /// </summary>
        public DataSet GetClaimReport(ref DbConnect DbConn, IClaimRpt Rpt)
        {
            // Only the supervisor branch of the role chain uses this manager, to fetch the
            // employees that supervisor may report on.
            DropDownListDataManager objDropDownList = new DropDownListDataManager();

            DataSet dsClaimReport;
            string strSQL = "SELECT DISTINCT ";

            // Under the limit-approval-flow approach the report groups by one organisational
            // field. Each case names that EMPLOYEE column in CategoryField and sets the other two
            // unit filters to "All", so their WHERE conditions are skipped later. These
            // assignments change the caller's Rpt. Any category other than CST, DEP or SEC leaves
            // the fields as they were.
            if (Rpt.IsLimitApprovalFlowApproach)
            {
                switch (Rpt.NewApprovalFlowCategory)
                {
                    case "CST":
                        Rpt.CategoryField = "COST_CENTRE_CODE";
                        Rpt.DepartmentCode = "All";
                        Rpt.SectionCode = "All";
                        break;
                    case "DEP":
                        Rpt.CategoryField = "DEPARTMENT_CODE";
                        Rpt.CostCentre = "All";
                        Rpt.SectionCode = "All";
                        break;
                    case "SEC":
                        Rpt.CategoryField = "SECTION_CODE";
                        Rpt.CostCentre = "All";
                        Rpt.DepartmentCode = "All";
                        break;
                }
            }

            // Comma lists become SQL IN lists by joining with "','" inside outer quotes, so EmpNo
            // "E1,E2" yields IN('E1','E2'). Split does not trim, so a space that remains after
            // ToReplace ends up inside the quoted value. A value without commas gives a
            // one-element array.
            string[] sarrEmpNo = Rpt.EmpNo.ToReplace().Split(',');
            string[] sarrClaimCode = Rpt.ClaimCode.ToReplace().Split(',');
            string[] sarrSubCode = Rpt.SubCode.ToReplace().Split(',');
            string[] sarrDepartmentCode = Rpt.DepartmentCode.ToReplace().Split(',');
            string[] sarrSectionCode = Rpt.SectionCode.ToReplace().Split(',');
            string[] sarrCostCentre = Rpt.CostCentre.ToReplace().Split(',');
            string[] sarrCompanyCode = Rpt.CompanyCode.ToReplace().Split(',');

            strSQL += "EMP.EMP_NO, EMP.EMP_NAME,EMP.EMP_ALIAS, ";
            strSQL += "EMP.COMPANY_CODE,EMP.DIVISION_CODE,EMP.TERMINATION_DATE, ";
            // The claim's cost centre and its description use alias MEDCST, which is joined only
            // under the same IsQueryTravelRequestReport test further down. The two checks must
            // stay matched, or the select list refers to an alias that was never joined.
            if (!Rpt.IsQueryTravelRequestReport)
            {
                strSQL += "MED.COST_CENTRE AS COST_CENTRE_CODE, MEDCST.[DESC] AS MEDCST_DESCRIPTION, ";
            }

            // ccom is joined only when CompanyCode has non-blank text, which is the same test used
            // here. The inner join on category COM then drops employees whose COMPANY_CODE has no
            // COM row in CODE.
            if (!string.IsNullOrEmpty(Rpt.CompanyCode) && !string.IsNullOrEmpty(Rpt.CompanyCode.Trim()))
            {
                strSQL += "ccom.[DESC] AS COMPANY_DESCRIPTION, ";
            }

            // Adds computed columns for IsValrobex sessions. iString8 and iString10 convert
            // string8 and string10 to doubles. Each of PHDay, PHDAY12, RDDay and RDDAY12 holds
            // String7 as an integer when String4 equals its tag (PH, PH12, RD, RD12), and 0
            // otherwise. Example: String4 'RD' with String7 '3' gives RDDay 3 and 0 in the other
            // three. The fragment ends with a comma because MED.* follows.
            if (EClaimSession.IsValrobex)
            {
                strSQL += @"Convert(string8,SQL_DOUBLE) as iString8, Convert(string10,SQL_DOUBLE) as iString10,
                    iif(String4='PH', Convert(String7, SQL_INTEGER), 0) PHDay, 
                    iif(String4='PH12', Convert(String7, SQL_INTEGER), 0) PHDAY12, 
                    iif(String4='RD', Convert(String7, SQL_INTEGER), 0) RDDay,
                    iif(String4='RD12', Convert(String7, SQL_INTEGER), 0) RDDAY12,";
            }

            // NET_AMOUNT is a constant 0.00 column in the query result, so every returned row
            // carries the column with a zero value.
            strSQL += "MED.*, 0.00 AS NET_AMOUNT, ";
            // The CASE tests CLAIM_APPROVED before STATUS, so an approved or rejected claim is
            // labelled by approval whatever its STATUS holds. Otherwise a null STATUS means Draft,
            // and any other STATUS gives Pending with the trimmed status in brackets. Example:
            // CLAIM_APPROVED null and STATUS ' L2 ' give 'Pending [L2]'.
            strSQL += @"case when MED.CLAIM_APPROVED = 1 then 'Approved' when MED.CLAIM_APPROVED = 0 then 'Rejected' when MED.STATUS is null then 'Draft' 
                        ELSE 'Pending' +' ['+ ltrim(rtrim(MED.STATUS)) +']' END AS CLAIM_STATUS, ";
            // DEPARTMENT_CODE and DEP_DESCRIPTION come from alias CDEP, whose join further down
            // follows CategoryField. When the category is CST or SEC, these columns carry the
            // cost-centre or section code and its description, not a department.
            strSQL += "CDEP.CODE AS DEPARTMENT_CODE, CDEP.[DESC] AS DEP_DESCRIPTION, EMPCST.CODE AS EMP_COST_CENTRE_CODE, EMPCST.[DESC] AS EMPCST_DESCRIPTION, CMED.[DESC] AS MED_DESCRIPTION ";
            if (!Rpt.IsQueryTravelRequestReport)
            {
                strSQL += ",CSUB.[DESC] AS SUB_DESCRIPTION ";
            }
            // MEDICAL_YEAR is the year part of MEDICAL_DATE, computed by the database for each
            // row.
            strSQL += ",YEAR(MED.MEDICAL_DATE) as MEDICAL_YEAR ";

            // Alias MED is what every later fragment refers to, so the table named by TableName
            // must expose all the columns those fragments use.
            strSQL += "FROM " + TableName + " MED ";
            strSQL += "INNER JOIN EMPLOYEE EMP ON (MED.EMPCODE = EMP.EMP_NO) ";

            // These fragments follow the EMPLOYEE join's ON clause directly, so they extend that
            // join condition rather than the WHERE clause. They apply to users with none of the
            // supervisor, admin, finance or entry-officer roles, and to a supervisor running an
            // individual report, unless EmpNo is "All". They narrow results to employees who share
            // the category or department of the selected employees.
            if ((!Rpt.IsSupervisor && !Rpt.IsAdmin && !Rpt.IsFinance && !Rpt.IsEntryOfficer) || (Rpt.ReportType == ReportType.IndividualReport && Rpt.IsSupervisor))
            {
                if (!Rpt.EmpNo.EqualsIgnoreCase("All"))
                {
                    // The category column is matched when CategoryField is set and the category is
                    // not DEP; otherwise the department is used. With CategoryField "SECTION_CODE"
                    // and EmpNo "E1", rows are kept whose EMP.SECTION_CODE equals E1's section.
                    if (!string.IsNullOrEmpty(Rpt.CategoryField) && !Rpt.NewApprovalFlowCategory.EqualsIgnoreCase("DEP"))
                    {
                        strSQL += @"AND (EMP." + Rpt.CategoryField + @" = (SELECT " + Rpt.CategoryField + @" 
                                    FROM EMPLOYEE WHERE EMP_NO IN('" + string.Join("','", sarrEmpNo) + @"'))) ";
                    }
                    else
                    {
                        strSQL += @"AND (EMP.DEPARTMENT_CODE = 
                                    (SELECT DEPARTMENT_CODE FROM EMPLOYEE WHERE EMP_NO IN('" + string.Join("','", sarrEmpNo) + @"'))) ";
                    }
                }
            }

            // Adds an EMPCODE condition to the join unless EmpNo is "All", or unless EmpNo is
            // "Admin" and the user is an entry officer. Trace: EmpNo "Admin" with IsEntryOfficer
            // true fails both halves, so nothing is added. EmpNo "Admin" without that role passes
            // the second half and filters on EMPCODE 'Admin'.
            if ((!Rpt.EmpNo.EqualsIgnoreCase("All") && !Rpt.EmpNo.EqualsIgnoreCase("Admin")) || (!Rpt.EmpNo.EqualsIgnoreCase("All") && !Rpt.IsEntryOfficer))
            {
                strSQL += @"AND (MED.EMPCODE IN('" + string.Join("','", sarrEmpNo) + @"')) ";
            }

            // CMED is an inner join, so a claim whose MEDICAL_CODE has no MED row in CODE never
            // appears in the report.
            strSQL += "INNER JOIN CODE CMED ON (MED.MEDICAL_CODE = CMED.CODE) AND (CMED.CATEGORY = 'MED') ";

            if (!Rpt.IsQueryTravelRequestReport)
            {
                strSQL += "LEFT JOIN CODE CSUB ON (MED.SUBCODE = CSUB.CODE) AND (CSUB.CATEGORY = 'SUB') ";
                strSQL += "LEFT JOIN CODE MEDCST ON (MED.COST_CENTRE = MEDCST.CODE) AND (MEDCST.CATEGORY = 'CST') ";
            }

            if (!string.IsNullOrEmpty(Rpt.CompanyCode) && !string.IsNullOrEmpty(Rpt.CompanyCode.Trim()))
            {
                strSQL += "INNER JOIN CODE ccom ";
                strSQL += "ON (emp.COMPANY_CODE = ccom.CODE) and (ccom.CATEGORY = 'COM') ";
            }

            // CDEP joins CODE on the column chosen by the limit-approval switch, with the CODE
            // category set to NewApprovalFlowCategory. Category SEC therefore joins
            // EMP.SECTION_CODE to CODE rows of category SEC. As an inner join it excludes
            // employees without a matching code row. Several of the following fragments have no
            // leading space and rely on the closing parenthesis before them to separate the
            // tokens.
            if (!string.IsNullOrEmpty(Rpt.CategoryField) && !Rpt.NewApprovalFlowCategory.EqualsIgnoreCase("DEP"))
            {
                strSQL += "INNER JOIN CODE CDEP ON (EMP." + Rpt.CategoryField + " = CDEP.CODE) " +
                            "AND (CDEP.CATEGORY = '" + Rpt.NewApprovalFlowCategory + "')";
            }
            else
            {
                strSQL += "INNER JOIN CODE CDEP ON (EMP.DEPARTMENT_CODE = CDEP.CODE) AND (CDEP.CATEGORY = 'DEP')";
            }

            // EMPCST is a left join, so employees without a cost-centre code row keep their claims
            // and get null EMP_COST_CENTRE_CODE and EMPCST_DESCRIPTION.
            strSQL += "LEFT JOIN CODE EMPCST ON (EMP.COST_CENTRE_CODE = EMPCST.CODE) AND (EMPCST.CATEGORY = 'CST')";
            // Applies to a supervisor who is neither finance nor entry officer and runs an
            // individual report with a status filter. Claims are joined to the EMP_TRANS_FLOW
            // entries where the login user is the approver, standin or supervisor, or where the
            // approver is 'Admin'. The sub-select is grouped on all five columns, so each matching
            // flow entry appears once. It is matched to the claim on both employee and REC_ID.
            if (Rpt.IsSupervisor && Rpt.ReportType == ReportType.IndividualReport && !string.IsNullOrEmpty(Rpt.Status) && !Rpt.IsFinance && !Rpt.IsEntryOfficer)
            {
                strSQL += @"LEFT JOIN (SELECT DISTINCT EMP_NO, REC_ID, APPROVER,STANDIN,SUPERVISOR_CODE FROM EMP_TRANS_FLOW ";
                strSQL += @"WHERE (APPROVER='" + Rpt.LoginUser + @"' OR APPROVER = 'Admin'  
                            OR ((STANDIN = '" + Rpt.LoginUser.ToReplace() + @"' OR SUPERVISOR_CODE ='" + Rpt.LoginUser.ToReplace() + @"'))) ";
                strSQL += @"GROUP BY EMP_NO, REC_ID, APPROVER,STANDIN,SUPERVISOR_CODE) etf ";
                strSQL += @"ON (med.EMPCODE = etf.EMP_NO) AND (med.REC_ID = etf.REC_ID) ";
                strSQL += "AND (etf.APPROVER = '" + Rpt.LoginUser.ToReplace() + "' OR etf.APPROVER = 'Admin' ";
                strSQL += @"OR ((etf.STANDIN = '" + Rpt.LoginUser.ToReplace() + @"' OR etf.SUPERVISOR_CODE ='" + Rpt.LoginUser.ToReplace() + @"'))) ";
            }

            // The WHERE keyword starts here. Every filter that follows begins with AND and relies
            // on this opening condition being present.
            strSQL += " WHERE med.MEDICAL_CODE is not NULL ";

            // Claim codes filter only when ClaimCode has text and is not "ALL". ClaimCode "M1,M2"
            // adds med.MEDICAL_CODE IN('M1','M2').
            if (!string.IsNullOrEmpty(Rpt.ClaimCode.Trim()) && !Rpt.ClaimCode.EqualsIgnoreCase("ALL"))
            {
                strSQL += "and (med.MEDICAL_CODE IN('" + string.Join("','", sarrClaimCode) + "')) ";
            }

            if (!string.IsNullOrEmpty(Rpt.SubCode.Trim()) && !Rpt.SubCode.EqualsIgnoreCase("ALL"))
            {
                // The next line fills this {0} at once, before the cost-centre fragment adds its
                // own {0}. If the formatting waited, both placeholders would receive the same
                // value.
                strSQL += "and (med.SUBCODE IN('" + string.Join("','", sarrSubCode) + "'){0}) ";
                strSQL = string.Format(strSQL, (sarrSubCode.Length > 0) ? " AND MED.SUBCODE IS NOT NULL " : "");
            }

            if (!string.IsNullOrEmpty(Rpt.DepartmentCode) && !Rpt.DepartmentCode.EqualsIgnoreCase("ALL"))
            {
                strSQL += "and (emp.DEPARTMENT_CODE IN('" + string.Join("','", sarrDepartmentCode) + "')) ";
            }

            if (!string.IsNullOrEmpty(Rpt.SectionCode) && !Rpt.SectionCode.EqualsIgnoreCase("ALL"))
            {
                strSQL += "and (emp.SECTION_CODE IN('" + string.Join("','", sarrSectionCode) + "')) ";
            }

            // Filters on the employee's cost centre and leaves {0} open for the login user's own
            // cost centre. Example: CostCentre "C1,C2" and LoginEmpCostCentre "C9" become
            // (emp.COST_CENTRE_CODE IN('C1','C2') OR MED.COST_CENTRE = 'C9'). Claims charged to C9
            // are then kept even for employees outside C1 and C2.
            if (!Rpt.CostCentre.EqualsIgnoreCase("All"))
            {
                strSQL += "and (emp.COST_CENTRE_CODE IN('" + string.Join("','", sarrCostCentre) + "') {0}) ";
            }

            // Format runs on the whole statement whether or not a {0} was added, which resolves
            // any open placeholder. A statement without placeholders passes through unchanged. Any
            // literal brace added to the SQL before this point would be read as a format item.
            if (!string.IsNullOrEmpty(Rpt.LoginEmpCostCentre))
            {
                strSQL = string.Format(strSQL, "OR MED.COST_CENTRE = '" + Rpt.LoginEmpCostCentre + "'");
            }
            else
            {
                strSQL = string.Format(strSQL, "");
            }

            // Pending reimbursement keeps approved claims that have no transfer period yet,
            // whether that period is empty or null.
            if (Rpt.IsPendingReinbursment)
            {
                strSQL += " AND (med.PERIOD_TO_TRANSFER='' or med.PERIOD_TO_TRANSFER IS NULL) AND (med.CLAIM_APPROVED=1) ";
            }

            // Status codes follow the CLAIM_STATUS labels. D is Draft (no approval and no status),
            // P is pending (no approval and a status other than '0'), Y is approved and N is
            // rejected. The switch compares exactly, and any other value adds no condition.
            if (!string.IsNullOrEmpty(Rpt.Status) && !Rpt.Status.EqualsIgnoreCase("ALL"))
            {
                switch (Rpt.Status)
                {
                    case "D":
                        strSQL += "AND ((med.CLAIM_APPROVED is null) and (med.STATUS is null)) ";
                        break;
                    case "P":
                        strSQL += "AND ((med.CLAIM_APPROVED is null) and (med.STATUS <> '0')) ";
                        break;
                    case "Y":
                        strSQL += "and (med.CLAIM_APPROVED = 1) ";
                        break;
                    case "N":
                        strSQL += "and (med.CLAIM_APPROVED = 0) ";
                        break;
                }
            }

            // "ALL" applies no period condition, and "None" keeps claims not yet transferred to
            // payroll. Any other value is prefixed with LoginYear, so LoginYear "Y1" and
            // PeriodToTransfer "05" match PERIOD_TO_TRANSFER 'Y105' in the given CYCLE. CYCLE is
            // unqualified, so it must resolve to a single column among the joined tables.
            if (!Rpt.PeriodToTransfer.EqualsIgnoreCase("ALL") && !Rpt.PeriodToTransfer.EqualsIgnoreCase("None"))
            {
                strSQL += "AND (med.PERIOD_TO_TRANSFER = '" + Rpt.LoginYear + Rpt.PeriodToTransfer + "' and CYCLE='" + Rpt.Cycle + "') ";
            }
            else if (Rpt.PeriodToTransfer.EqualsIgnoreCase("None"))
            {
                strSQL += "AND (TRANSFER_TO_PAYROLL is null)";
            }

            // DateTime.MinValue in DateFrom means no date range. Otherwise both bounds are written
            // as yyyy-MM-dd literals and compared inclusively against the chosen column.
            if (Rpt.DateFrom != DateTime.MinValue)
            {
                if (Rpt.DateType.EqualsIgnoreCase("APPROVED_DATE"))
                {
                    // For login companies whose code starts with "COH", the approved-date filter
                    // is tied to payroll periods. A claim qualifies when its PERIOD_TO_TRANSFER is
                    // an ECLAIM pay-group period whose START_DATE to END_DATE range contains
                    // DateFrom. It also qualifies when it was approved between DateFrom and DateTo
                    // and carries such a period.
                    if (Rpt.LoginCompanyCode.StartsWith("COH"))
                    {
                        strSQL += @" AND ((med.PERIOD_TO_TRANSFER in(SELECT PERIOD FROM PGRP_TRX
                                     WHERE PAY_GROUP = 'ECLAIM'
                                     AND '" + Rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' BETWEEN START_DATE AND END_DATE))
                                     OR (('" + Rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' <= med.APPROVED_DATE) 
                                     AND ('" + Rpt.DateTo.ToString("yyyy-MM-dd").Trim() + @"' >= med.APPROVED_DATE) 
                                     AND CLAIM_APPROVED = 1 and med.PERIOD_TO_TRANSFER in(SELECT PERIOD FROM PGRP_TRX
                                     WHERE PAY_GROUP = 'ECLAIM' AND '" + Rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' BETWEEN START_DATE AND END_DATE)))";
                    }
                    else
                    {
                        // Other companies keep approved claims whose APPROVED_DATE falls between
                        // the two bounds, both inclusive.
                        strSQL += @" AND (('" + Rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' <= med.APPROVED_DATE) 
                                     AND ('" + Rpt.DateTo.ToString("yyyy-MM-dd").Trim() + @"' >= med.APPROVED_DATE))
                                     AND CLAIM_APPROVED = 1 ";
                    }
                }
                else
                {
                    // Any other DateType is taken as a MED column name and bracketed by
                    // QuoteIdentifier. DateType "MEDICAL_DATE" compares med.[MEDICAL_DATE] with
                    // both bounds.
                    strSQL += " AND ('" + Rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + "' <= med." + QuoteIdentifier(Rpt.DateType) + ") " +
                        " AND ('" + Rpt.DateTo.ToString("yyyy-MM-dd").Trim() + "' >= med." + QuoteIdentifier(Rpt.DateType) + ") ";
                }
            }

            // Adds a company filter for everyone except finance users and entry officers when
            // specific companies are chosen. Finance users with specific companies reach the
            // company filter at the end of the role chain, unless an earlier role branch runs
            // first.
            if (!Rpt.IsFinance && !Rpt.IsEntryOfficer && !string.IsNullOrEmpty(Rpt.CompanyCode) && !Rpt.CompanyCode.EqualsIgnoreCase("All"))
            {
                strSQL += " AND (EMP.COMPANY_CODE IN('" + string.Join("','", sarrCompanyCode) + "')) ";
            }

            // Only one role branch runs, in this order: admin, finance with company "All", entry
            // officer, supervisor, and finally a plain company filter. A user with several roles
            // gets the first branch that matches.
            if (Rpt.IsAdmin)
            {
                ClmEmployeeAdapter objEmployee = new ClmEmployeeAdapter();
                // The admin's employee list comes from GetAllEmployee with the login date, the
                // user and CutOffDateField. Only its EMP_NO column is used here.
                DataTable dtAdmin = objEmployee.GetAllEmployee(ref DbConn, Rpt.dtLogin, Rpt.LoginUser, Rpt.CutOffDateField);
                string strEmpNoAdmin = string.Empty;
                if (dtAdmin != null && dtAdmin.Rows.Count > 0)
                {
                    // With EmpNo "All" the filter lists every EMP_NO from that table; otherwise it
                    // lists the selected numbers. A table with rows E1 and E2 gives MED.EMPCODE IN
                    // ('E1','E2'). If the table is empty or null, nothing is added here, even when
                    // specific employees were chosen.
                    string[] strAdminAllEmpNo = dtAdmin.Select().Select(row => row["EMP_NO"].ToString()).ToArray();
                    string[] strAdminEmpNo = Rpt.EmpNo.ToReplace().Split(',');

                    strEmpNoAdmin = string.Join("','", !Rpt.EmpNo.EqualsIgnoreCase("All") ? strAdminEmpNo : strAdminAllEmpNo);

                    if (!string.IsNullOrEmpty(strEmpNoAdmin))
                    {

                        strSQL += " AND MED.EMPCODE IN ('" + strEmpNoAdmin + "') ";
                    }
                }

                // Applies when all employees and all companies are requested but the admin list
                // produced nothing. IN ('') then keeps only claims whose EMPCODE is an empty
                // string, instead of leaving every employee in the result.
                if (Rpt.EmpNo.EqualsIgnoreCase("All") && (Rpt.CompanyCode.EqualsIgnoreCase("All") || string.IsNullOrEmpty(Rpt.CompanyCode)))
                {
                    if (string.IsNullOrEmpty(strEmpNoAdmin.Trim()))
                    {
                        strSQL += " AND MED.EMPCODE IN ('') ";
                    }
                }
                else if (!string.IsNullOrEmpty(Rpt.CompanyCode) && !Rpt.CompanyCode.EqualsIgnoreCase("All"))
                {
                    strSQL += " AND (EMP.COMPANY_CODE IN('" + string.Join("','", sarrCompanyCode) + "')) ";
                }
            }
            else if(Rpt.IsFinance && Rpt.CompanyCode.EqualsIgnoreCase("All"))
            {
                string strCompanyCodeList = string.Empty;
                string[] companyList = !string.IsNullOrEmpty(Rpt.FinanceUserCompanyList) ?  Rpt.FinanceUserCompanyList.Split(','):null;
                if (companyList != null && companyList.Length > 0)
                {
                    for (int i = 0; i < companyList.Length; i++)
                    {
                        strCompanyCodeList += "'" + companyList[i].Trim() + "',";
                    }
                    // The loop leaves a trailing comma, which is removed here. Unlike the lists
                    // built with Split above, these entries are trimmed, so "A, B" becomes
                    // 'A','B'.
                    strCompanyCodeList = strCompanyCodeList.Substring(0, strCompanyCodeList.Length - 1);
                }

                if (!string.IsNullOrEmpty(strCompanyCodeList))
                {
                    strSQL += " AND (EMP.COMPANY_CODE IN (" + strCompanyCodeList + ")) ";
                }
            }
            else if (Rpt.IsEntryOfficer)
            {
                EntryofficerAdapter objempofc = new EntryofficerAdapter();
                // Entry officers see the employees returned by GetEntryOfficer for the login user,
                // the login date and the cut-off field.
                DataTable dtempofc = objempofc.GetEntryOfficer(ref DbConn, Rpt.LoginUser, Rpt.dtLogin, Rpt.CutOffDateField);
                string strsEmpNoEmpofc = string.Empty;
                if (dtempofc != null && dtempofc.Rows.Count > 0)
                {
                    // DataTable.Select with the filter EMP_NO <> 'user' removes the login user
                    // from the "All" list, so an entry officer's own claims are left out when all
                    // employees are requested. An explicit EmpNo list is used as given and may
                    // include the user.
                    List<string> strAllEmpNoEmpofc = dtempofc.Select("EMP_NO" + " <> '" + Rpt.LoginUser + "'").Select(row => row["EMP_NO"].ToString()).ToList();
                    string[] sEmpNoEmpofc = Rpt.EmpNo.ToReplace().Split(',');

                    strsEmpNoEmpofc = string.Join("','", !Rpt.EmpNo.EqualsIgnoreCase("All") ? sEmpNoEmpofc : strAllEmpNoEmpofc.ToArray());
                    if (!string.IsNullOrEmpty(strsEmpNoEmpofc))
                    {
                        strSQL += " AND MED.EMPCODE IN ('" + strsEmpNoEmpofc + "') ";
                    }
                }

                // Follows the same empty-list rule as the admin branch: IN ('') is added only when
                // all employees and companies were requested and no employee number was collected.
                if (Rpt.EmpNo.EqualsIgnoreCase("All") && (Rpt.CompanyCode.EqualsIgnoreCase("All") || string.IsNullOrEmpty(Rpt.CompanyCode)))
                {
                    if (string.IsNullOrEmpty(strsEmpNoEmpofc.Trim()))
                    {
                        strSQL += " AND MED.EMPCODE IN ('') ";
                    }
                }
                else if (!string.IsNullOrEmpty(Rpt.CompanyCode) && !Rpt.CompanyCode.EqualsIgnoreCase("All"))
                {
                    strSQL += " AND (EMP.COMPANY_CODE IN('" + string.Join("','", sarrCompanyCode) + "')) ";
                }
            }
            else if (Rpt.IsSupervisor)
            {
                string sEmpList = string.Empty;
                DataView dvEmp = null;

                if (Rpt.IsLimitApprovalFlowApproach)
                {
                    // Under the limit-approval approach the supervisor's employees come from
                    // GetEmpForReportLimitApproval. Otherwise they come from GetEmployeeForReport,
                    // narrowed by DepartmentCode and CompanyCode. Both views expose the employee
                    // number in column ID.
                    dvEmp = objDropDownList.GetEmpForReportLimitApproval(ref DbConn, Rpt.LoginUser, 0);
                }
                else
                {
                    dvEmp = objDropDownList.GetEmployeeForReport(ref DbConn, Rpt.dtLogin, Rpt.LoginUser, Rpt.DepartmentCode, Rpt.CompanyCode, "", 0, Rpt.CutOffDateField);
                }

                if (dvEmp != null && dvEmp.Count > 0)
                {
                    for (int i = 0; i < dvEmp.Count; i++)
                    {
                        // Each ID is trimmed and quoted with a trailing comma, and the comma after
                        // the last one is cut off below. IDs E1 and E2 give 'E1','E2'.
                        sEmpList += "'" + dvEmp[i].Row["ID"].ToString().Trim() + "',";
                    }
                    if (!string.IsNullOrEmpty(sEmpList.Trim()))
                    {
                        sEmpList = sEmpList.Substring(0, sEmpList.Length - 1);
                        // The {0} becomes an OR on the claim's cost centre when the login user has
                        // one. With C9 the fragment reads (MED.EMPCODE IN ('E1','E2') OR
                        // MED.COST_CENTRE = 'C9'). The earlier placeholder was already consumed,
                        // so this Format fills only this one.
                        strSQL += " AND (MED.EMPCODE IN (" + sEmpList + ") {0} )";

                        if (!string.IsNullOrEmpty(Rpt.LoginEmpCostCentre))
                        {
                            strSQL = string.Format(strSQL, "OR MED.COST_CENTRE = '" + Rpt.LoginEmpCostCentre + "'");
                        }
                        else
                        {
                            strSQL = string.Format(strSQL, "");
                        }
                    }
                }
                else
                {
                    // A supervisor whose view has no employees gets IN (''). That keeps only
                    // claims with an empty EMPCODE, instead of leaving the report unrestricted.
                    strSQL += " AND MED.EMPCODE IN ('') ";
                }

                // Further limits supervisor results to claim codes whose FLOW_GROUP is one of the
                // flow groups in EMP_APPROVAL_FLOW where the login user is supervisor or standin.
                if (Rpt.FilterSupervisorReportByFlow)
                {
                    strSQL += " AND MED.MEDICAL_CODE IN (SELECT DISTINCT CODE FROM CODE WHERE FLOW_GROUP IN " +
                               "(SELECT DISTINCT FLOW_GROUP FROM EMP_APPROVAL_FLOW WHERE SUPERVISOR_CODE='" + Rpt.LoginUser +
                               "' or STANDIN='" + Rpt.LoginUser + "')) ";
                }
            }
            else if (!string.IsNullOrEmpty(Rpt.CompanyCode.Trim()) && !Rpt.CompanyCode.EqualsIgnoreCase("All"))
            {
                // Reached by users with none of the four roles and by finance users who chose
                // specific companies; both are filtered by the selected companies here.
                strSQL += " AND (EMP.COMPANY_CODE IN('" + string.Join("','", sarrCompanyCode) + "')) ";
            }

            // Restricts the result to non-allowance claims, where IS_ALLOWANCE is 0 or null.
            if (Rpt.TransferToPayrollOnly)
            {
                strSQL += @" AND (IS_ALLOWANCE = 0 OR IS_ALLOWANCE IS NULL)";
            }


            // SortBy names an EMPLOYEE column, bracketed by QuoteIdentifier. TRANS_NO breaks ties,
            // so each employee's claims stay in transaction order. Without SortBy, employees are
            // ordered by name.
            if (!string.IsNullOrEmpty(Rpt.SortBy))
            {
                strSQL += " ORDER BY EMP." + QuoteIdentifier(Rpt.SortBy) + ", MED.TRANS_NO ";
            }
            else
            {
                strSQL += " ORDER BY EMP.EMP_NAME, MED.TRANS_NO ";
            }

            // OpenTable reports success as a bool and leaves the result in DbConn.dbDataSet under
            // the given table name. Travel-request queries use DTREPORTCLAIM and all others use
            // REPORTCLAIM.
            if (!DbConn.OpenTable(strSQL, Rpt.IsQueryTravelRequestReport ? "DTREPORTCLAIM" : "REPORTCLAIM"))
            {
                dsClaimReport = null;
            }
            else
            {
                dsClaimReport = DbConn.dbDataSet;
            }

            return dsClaimReport;
        }

        /// <summary>
        /// Builds the data-dump variant of the claim query. It shares the filter and role logic of
        /// GetClaimReport, adds template columns per claim code and GL mapping data, and orders by
        /// claim code and subcode. Its role lookups pass "TERMINATION_DATE" as the cut-off field
        /// rather than CutOffDateField. Returns the connection DataSet, or null when OpenTable
        /// fails.
        /// </summary>
        public DataSet GetDataDump(ref DbConnect dbConn, IClaimRpt rpt)
        {
            DropDownListDataManager ddl = new DropDownListDataManager();
            string sql = "select distinct ";

            // Applies the same limit-approval rewrite as GetClaimReport, which also changes the
            // caller's rpt.
            if (rpt.IsLimitApprovalFlowApproach)
            {
                switch (rpt.NewApprovalFlowCategory)
                {
                    case "CST":
                        rpt.CategoryField = "COST_CENTRE_CODE";
                        rpt.DepartmentCode = "All";
                        rpt.SectionCode = "All";
                        break;
                    case "DEP":
                        rpt.CategoryField = "DEPARTMENT_CODE";
                        rpt.CostCentre = "All";
                        rpt.SectionCode = "All";
                        break;
                    case "SEC":
                        rpt.CategoryField = "SECTION_CODE";
                        rpt.CostCentre = "All";
                        rpt.DepartmentCode = "All";
                        break;
                }
            }

            string[] empNo = rpt.EmpNo.ToReplace().Split(',');
            string[] claimCode = rpt.ClaimCode.ToReplace().Split(',');
            string[] subCode = rpt.SubCode.ToReplace().Split(',');
            string[] departmentCode = rpt.DepartmentCode.ToReplace().Split(',');
            string[] sectionCode = rpt.SectionCode.ToReplace().Split(',');
            string[] costCentre = rpt.CostCentre.ToReplace().Split(',');
            string[] companyCode = rpt.CompanyCode.ToReplace().Split(',');

            // Most fragments in this method end in a newline, which keeps each clause apart in the
            // SQL text.
            sql += "EMP.EMP_NO,EMP.EMP_NAME,EMP.EMP_ALIAS,EMP.COMPANY_CODE,EMP.DIVISION_CODE,\n";
            if (!rpt.IsQueryTravelRequestReport)
            {
                sql += "MED.COST_CENTRE as COST_CENTRE_CODE,MEDCST.[DESC] as MEDCST_DESCRIPTION,\n";
            }

            if (!string.IsNullOrEmpty(rpt.CompanyCode) && !string.IsNullOrEmpty(rpt.CompanyCode.Trim()))
            {
                sql += "ccom.[DESC] AS COMPANY_DESCRIPTION, ";
            }

            sql += @"MED.*,0.00 as NET_AMOUNT,
case when MED.CLAIM_APPROVED = 1 then 'Approved' when MED.CLAIM_APPROVED = 0 then 'Rejected' when MED.STATUS is null then 'Draft' else 'Pending' + ' [' + ltrim(rtrim(MED.STATUS)) + ']' end as CLAIM_STATUS,
";

            // When DataDumpReportDesc is set, the template named by it plus "_DD" adds one column
            // per template row. Each row's CODE, FIELD and NEWFIELD produce a CASE on
            // MED.MEDICAL_CODE. CODE M1, FIELD AMOUNT and NEWFIELD M1_AMT give "case
            // MED.MEDICAL_CODE when 'M1' then MED.AMOUNT end as M1_AMT,". That column then holds
            // AMOUNT on M1 claims and null on all others.
            if (!string.IsNullOrEmpty(rpt.DataDumpReportDesc))
            {
                TemplateHelper t = new TemplateHelper();
                string templateConvention = rpt.DataDumpReportDesc + "_DD";
                DataSet formats = t.GetReportTemplate(templateConvention);
                // Aggregate starts from the SQL built so far and appends each template row in
                // table order. Only the first table of the returned DataSet is read, and an empty
                // table adds no columns.
                sql = formats.Tables[0].Rows.Cast<DataRow>()
                            .Aggregate(sql, (current, dr) => current + @"case MED.MEDICAL_CODE when '" + dr["CODE"] +
                                @"' then MED." + dr["FIELD"] + " end as " + dr["NEWFIELD"] + ",\n");
            }

            sql += @"CDEP.CODE as DEPARTMENT_CODE,CDEP.[DESC] as DEP_DESCRIPTION,EMPCST.CODE as EMP_COST_CENTRE_CODE,EMPCST.[DESC] as EMPCST_DESCRIPTION,CMED.[DESC] as MED_DESCRIPTION
";

            if (!rpt.IsQueryTravelRequestReport)
            {
                sql += @",CSUB.[DESC] as SUB_DESCRIPTION
";
            }

            // MAPCODE comes from the MEDCST cost-centre join, so it is selected only when that
            // join exists. VENDOR_CODE comes from the employee GL mapping joined below.
            sql += (!rpt.IsQueryTravelRequestReport ? ",MEDCST.MAPCODE" : "") + @",GLE.VENDOR_CODE
";
            // ACCOUNT_CODE and ACCOUNT_DESC prefer GL1, the mapping for the claim's subcode, and
            // fall back to GL2, the mapping for its claim code. A claim with subcode S1 mapped to
            // account A1 uses A1; a claim without a subcode uses the account mapped to its
            // MEDICAL_CODE.
            sql += @",coalesce(GL1.ACCOUNT_CODE, GL2.ACCOUNT_CODE) as ACCOUNT_CODE,coalesce(GL1.ACCOUNT_DESC, GL2.ACCOUNT_DESC) as ACCOUNT_DESC
";
            sql += @"from " + TableName + @" MED
";
            sql += @"inner join EMPLOYEE EMP on (MED.EMPCODE = EMP.EMP_NO)
";

            if ((!rpt.IsSupervisor && !rpt.IsAdmin && !rpt.IsFinance && !rpt.IsEntryOfficer) || (rpt.ReportType == ReportType.IndividualReport && rpt.IsSupervisor))
            {
                if (!rpt.EmpNo.EqualsIgnoreCase("All"))
                {
                    if (!string.IsNullOrEmpty(rpt.CategoryField) && !rpt.NewApprovalFlowCategory.EqualsIgnoreCase("DEP"))
                    {
                        sql += @"and (EMP." + rpt.CategoryField + @" = (select " + rpt.CategoryField + @" from EMPLOYEE where EMP_NO in('" + string.Join("','", empNo) + @"')))
";
                    }
                    else
                    {
                        sql += @"and (EMP.DEPARTMENT_CODE = (select DEPARTMENT_CODE from EMPLOYEE where EMP_NO in('" + string.Join("','", empNo) + @"')))
";
                    }
                }
            }

            if ((!rpt.EmpNo.EqualsIgnoreCase("All") && !rpt.EmpNo.EqualsIgnoreCase("Admin")) ||
                (!rpt.EmpNo.EqualsIgnoreCase("All") && !rpt.IsEntryOfficer))
            {
                sql += @"and (MED.EMPCODE in('" + string.Join("','", empNo) + @"'))
";
            }

            sql += @"inner join CODE CMED on (MED.MEDICAL_CODE = CMED.CODE) and (CMED.CATEGORY = 'MED')
";

            if (!rpt.IsQueryTravelRequestReport)
            {
                sql += @"left join CODE CSUB on (MED.SUBCODE = CSUB.CODE) and (CSUB.CATEGORY = 'SUB')
";
                sql += @"left join CODE MEDCST on (MED.COST_CENTRE = MEDCST.CODE) and (MEDCST.CATEGORY = 'CST')
";
            }

            if (!string.IsNullOrEmpty(rpt.CompanyCode) && !string.IsNullOrEmpty(rpt.CompanyCode.Trim()))
            {
                sql += "inner join CODE CCOM on (EMP.COMPANY_CODE = CCOM.CODE) and (CCOM.CATEGORY = 'COM')\n";
            }

            if (!string.IsNullOrEmpty(rpt.CategoryField) && !rpt.NewApprovalFlowCategory.EqualsIgnoreCase("DEP"))
            {
                sql += @"inner join CODE CDEP on (EMP." + rpt.CategoryField + @" = CDEP.CODE) and (CDEP.CATEGORY = '" + rpt.NewApprovalFlowCategory + @"')
";
            }
            else
            {
                sql += @"inner join CODE CDEP on (EMP.DEPARTMENT_CODE = CDEP.CODE) and (CDEP.CATEGORY = 'DEP')
";
            }

            sql += @"left join CODE EMPCST on (EMP.COST_CENTRE_CODE = EMPCST.CODE) and (EMPCST.CATEGORY = 'CST')";

            sql += @"left join GL_EMP_MAPPING GLE on (EMP.EMP_NO = GLE.EMP_NO)
";

            // GL1 matches through a non-null SUBCODE and GL2 only when SUBCODE is null, so at most
            // one of them applies to a claim. Both are left outer joins, so unmapped claims keep
            // null account columns.
            sql += @"left outer join GL_MAPPING GL1 on GL1.SUBCODE=MED.SUBCODE
left outer join GL_MAPPING GL2 on GL2.MEDICAL_CODE=MED.MEDICAL_CODE and MED.SUBCODE is null
";

            sql += @"where MED.MEDICAL_CODE is not null
";

            if (!string.IsNullOrEmpty(rpt.ClaimCode.Trim()) && !rpt.ClaimCode.EqualsIgnoreCase("ALL"))
            {
                sql += @"and (MED.MEDICAL_CODE in('" + string.Join("','", claimCode) + @"'))
";
            }

            // Uses the same immediate placeholder fill as GetClaimReport. This {0} must be
            // consumed before the cost-centre fragment adds its own.
            if (!string.IsNullOrEmpty(rpt.SubCode.Trim()) && !rpt.SubCode.EqualsIgnoreCase("ALL"))
            {
                sql += @"and (MED.SUBCODE in('" + string.Join("','", subCode) + @"'){0})
";
                sql = String.Format(sql, (subCode.Length > 0) ? " and MED.SUBCODE is not null " : "");
            }

            if (!string.IsNullOrEmpty(rpt.DepartmentCode) && !rpt.DepartmentCode.EqualsIgnoreCase("ALL"))
            {
                sql += @"and (EMP.DEPARTMENT_CODE in('" + string.Join("','", departmentCode) + @"'))
";
            }

            if (!string.IsNullOrEmpty(rpt.SectionCode) && !rpt.SectionCode.EqualsIgnoreCase("ALL"))
            {
                sql += @"and (EMP.SECTION_CODE in('" + string.Join("','", sectionCode) + @"'))
";
            }

            if (!rpt.CostCentre.EqualsIgnoreCase("All"))
            {
                sql += @"and (EMP.COST_CENTRE_CODE in('" + string.Join("','", costCentre) + @"') {0})
";
            }

            // Fills or clears the cost-centre placeholder once for the whole statement; a
            // statement without a placeholder is unchanged.
            sql = !string.IsNullOrEmpty(rpt.LoginEmpCostCentre) ? String.Format(sql, "or MED.COST_CENTRE='" + rpt.LoginEmpCostCentre + "'") : String.Format(sql, "");

            if (!string.IsNullOrEmpty(rpt.Status) && !rpt.Status.EqualsIgnoreCase("ALL"))
            {
                switch (rpt.Status)
                {
                    case "D":
                        sql += @"and ((MED.CLAIM_APPROVED is null) and (MED.STATUS is null))
";
                        break;
                    case "P":
                        sql += @"and ((MED.CLAIM_APPROVED is null) and (MED.STATUS <> '0'))
";
                        break;
                    case "Y":
                        sql += @"and (MED.CLAIM_APPROVED=1)
";
                        break;
                    case "N":
                        sql += @"and (MED.CLAIM_APPROVED=0)
";
                        break;
                }
            }

            if (!rpt.PeriodToTransfer.EqualsIgnoreCase("ALL") && !rpt.PeriodToTransfer.EqualsIgnoreCase("None"))
            {
                sql += @"and (MED.PERIOD_TO_TRANSFER='" + rpt.LoginYear + rpt.PeriodToTransfer + @"' and CYCLE='" + rpt.Cycle + @"')
";
            }
            else if (rpt.PeriodToTransfer.EqualsIgnoreCase("None"))
            {
                sql += @"and (TRANSFER_TO_PAYROLL is null)
";
            }

            if (rpt.DateFrom != DateTime.MinValue)
            {
                if (rpt.DateType.EqualsIgnoreCase("APPROVED_DATE"))
                {
                    if (rpt.LoginCompanyCode.StartsWith("COH"))
                    {
                        // Applies the same COH payroll-period rule for approved dates as
                        // GetClaimReport, written on a single line.
                        sql += @"and ((MED.PERIOD_TO_TRANSFER in (select PERIOD from PGRP_TRX where PAY_GROUP='ECLAIM' and '" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' between START_DATE and END_DATE)) or (('" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' <= MED.APPROVED_DATE) and ('" + rpt.DateTo.ToString("yyyy-MM-dd").Trim() + @"' >= MED.APPROVED_DATE) and CLAIM_APPROVED=1 and MED.PERIOD_TO_TRANSFER in (select PERIOD from PGRP_TRX where PAY_GROUP='ECLAIM' and '" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' between START_DATE and END_DATE)))
";
                    }
                    else
                    {
                        sql += @"and (('" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' <= MED.APPROVED_DATE) and ('" + rpt.DateTo.ToString("yyyy-MM-dd").Trim() + @"' >= MED.APPROVED_DATE)) and CLAIM_APPROVED=1
";
                    }
                }
                else
                {
                    sql += @"and ('" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' <= MED." + QuoteIdentifier(rpt.DateType) + @")
and ('" + rpt.DateTo.ToString("yyyy-MM-dd").Trim() + @"' >= MED." + QuoteIdentifier(rpt.DateType) + @")
";
                }
            }

            if (!rpt.IsFinance && !rpt.IsEntryOfficer && !string.IsNullOrEmpty(rpt.CompanyCode) && !rpt.CompanyCode.EqualsIgnoreCase("All"))
            {
                sql += @"and (EMP.COMPANY_CODE in ('" + string.Join("','", companyCode) + @"'))
";
            }

            if (rpt.IsAdmin)
            {
                ClmEmployeeAdapter objEmployee = new ClmEmployeeAdapter();
                // The admin, entry-officer and supervisor lookups in this method pass the fixed
                // cut-off field "TERMINATION_DATE".
                DataTable dtAdmin = objEmployee.GetAllEmployee(ref dbConn, rpt.dtLogin, rpt.LoginUser, "TERMINATION_DATE");
                string sAdmEmpNo = string.Empty;
                if (dtAdmin != null && dtAdmin.Rows.Count > 0)
                {
                    string[] sAdmAllEmpNo = dtAdmin.Select().Select(row => row["EMP_NO"].ToString()).ToArray();
                    string[] sAdmSelEmpNo = rpt.EmpNo.ToReplace().Split(',');

                    sAdmEmpNo = string.Join("','", !rpt.EmpNo.EqualsIgnoreCase("All") ? sAdmSelEmpNo : sAdmAllEmpNo);
                    if (!string.IsNullOrEmpty(sAdmEmpNo))
                    {
                        sql += " AND MED.EMPCODE IN ('" + sAdmEmpNo + "') ";
                    }
                }

                if (rpt.EmpNo.EqualsIgnoreCase("All") && (rpt.CompanyCode.EqualsIgnoreCase("All") || string.IsNullOrEmpty(rpt.CompanyCode)))
                {
                    if (string.IsNullOrEmpty(sAdmEmpNo.Trim()))
                    {
                        sql += " AND MED.EMPCODE IN ('') ";
                    }
                }
                else if (!string.IsNullOrEmpty(rpt.CompanyCode) && !rpt.CompanyCode.EqualsIgnoreCase("All"))
                {
                    sql += " AND (EMP.COMPANY_CODE IN('" + string.Join("','", companyCode) + "')) ";
                }
            }
            else if(rpt.IsFinance && rpt.CompanyCode.EqualsIgnoreCase("All"))
            {
                string strCompanyCodeList = string.Empty;
                string[] companyList = !string.IsNullOrEmpty(rpt.FinanceUserCompanyList) ? rpt.FinanceUserCompanyList.Split(',') : null;
                if (companyList != null && companyList.Length > 0)
                {
                    // Aggregate builds the same quoted, trimmed, comma-terminated list as the loop
                    // in GetClaimReport, and the next line removes the final comma.
                    strCompanyCodeList = companyList.Aggregate(strCompanyCodeList, (current, t) => current + ("'" + t.Trim() + "',"));
                    strCompanyCodeList = strCompanyCodeList.Substring(0, strCompanyCodeList.Length - 1);
                }

                if (!string.IsNullOrEmpty(strCompanyCodeList))
                {
                    sql += @"and (EMP.COMPANY_CODE in (" + strCompanyCodeList + @"))
";
                }
            }
            else if (rpt.IsEntryOfficer)
            {
                EntryofficerAdapter objempofc = new EntryofficerAdapter();
                DataTable dtempofc = objempofc.GetEntryOfficer(ref dbConn, rpt.LoginUser, rpt.dtLogin, "TERMINATION_DATE");
                string sEmpNoEmpofc = string.Empty;
                if (dtempofc != null && dtempofc.Rows.Count > 0)
                {
                    // Removes the login user from the "All" list in the same way as in
                    // GetClaimReport.
                    List<string> sAllEmpNoEmpofc = dtempofc.Select("EMP_NO" + " <> '" + rpt.LoginUser + "'").Select(row => row["EMP_NO"].ToString()).ToList();
                    string[] empNoEmpofc = rpt.EmpNo.ToReplace().Split(',');

                    sEmpNoEmpofc = string.Join("','", !rpt.EmpNo.EqualsIgnoreCase("All") ? empNoEmpofc : sAllEmpNoEmpofc.ToArray());
                    if (!string.IsNullOrEmpty(sEmpNoEmpofc))
                    {
                        sql += @"and MED.EMPCODE in ('" + sEmpNoEmpofc + @"')
";
                    }
                }

                if (rpt.EmpNo.EqualsIgnoreCase("All") && (rpt.CompanyCode.EqualsIgnoreCase("All") || string.IsNullOrEmpty(rpt.CompanyCode)))
                {
                    if (string.IsNullOrEmpty(sEmpNoEmpofc.Trim()))
                    {
                        sql += @"and MED.EMPCODE in ('')
";
                    }
                }
                else if (!string.IsNullOrEmpty(rpt.CompanyCode) && !rpt.CompanyCode.EqualsIgnoreCase("All"))
                {
                    sql += @"and (EMP.COMPANY_CODE in ('" + string.Join("','", companyCode) + @"'))
";
                }
            }
            else if (rpt.IsSupervisor)
            {
                string sEmpList = string.Empty;
                DataView dv = null;
                if (rpt.IsLimitApprovalFlowApproach)
                {
                    dv = ddl.GetEmpForReportLimitApproval(ref dbConn, rpt.LoginUser, 0);
                }
                else
                {
                    dv = ddl.GetEmployeeForReport(ref dbConn, rpt.dtLogin, rpt.LoginUser, rpt.DepartmentCode, rpt.CompanyCode, "", 0, "TERMINATION_DATE");
                }

                if (dv != null && dv.Count > 0)
                {
                    for (int i = 0; i < dv.Count; i++)
                    {
                        sEmpList += "'" + dv[i].Row["ID"].ToString().Trim() + "',";
                    }
                    if (!string.IsNullOrEmpty(sEmpList.Trim()))
                    {
                        sEmpList = sEmpList.Substring(0, sEmpList.Length - 1);
                        // The {0} receives the login user's cost centre as an OR, or is cleared,
                        // right after it is added.
                        sql += @"and (MED.EMPCODE in (" + sEmpList + @") {0})
";
                        sql = !string.IsNullOrEmpty(rpt.LoginEmpCostCentre) ? String.Format(sql, "or MED.COST_CENTRE = '" + rpt.LoginEmpCostCentre + "'") : String.Format(sql, "");
                    }
                }
                else
                {
                    sql += @"and MED.EMPCODE in ('')
";
                }
            }
            else if (!string.IsNullOrEmpty(rpt.CompanyCode.Trim()) && !rpt.CompanyCode.EqualsIgnoreCase("All"))
            {
                sql += @"and (EMP.COMPANY_CODE in ('" + string.Join("','", companyCode) + @"'))
";
            }

            // Rows come out grouped by claim code and subcode, then by employee name and
            // transaction number.
            sql += @"order by MED.MEDICAL_CODE,MED.SUBCODE,EMP.EMP_NAME,MED.TRANS_NO
";
            // The table name depends on IsQueryTravelRequestReport, as in GetClaimReport.
            if (!dbConn.OpenTable(sql, !rpt.IsQueryTravelRequestReport ? "REPORTCLAIM" : "DTREPORTCLAIM"))
            {
                return null;
            }
            return dbConn.dbDataSet;
        }

        /// <summary>
        /// Builds the travel-request listing. It follows GetClaimReport's filter and role rules and
        /// also selects the employee category. For travel-request queries it joins the
        /// travel-request detail rows, filters subcodes on that detail table and adds travel type
        /// and destination filters. Returns the connection DataSet, or null when OpenTable fails.
        /// </summary>
        public DataSet GetTravelRequest(ref DbConnect dbConn, IClaimRpt rpt)
        {
            DropDownListDataManager ddl = new DropDownListDataManager();
            string sql = "select distinct ";

            if (rpt.IsLimitApprovalFlowApproach)
            {
                switch (rpt.NewApprovalFlowCategory)
                {
                    case "CST":
                        rpt.CategoryField = "COST_CENTRE_CODE";
                        rpt.DepartmentCode = "All";
                        rpt.SectionCode = "All";
                        break;
                    case "DEP":
                        rpt.CategoryField = "DEPARTMENT_CODE";
                        rpt.CostCentre = "All";
                        rpt.SectionCode = "All";
                        break;
                    case "SEC":
                        rpt.CategoryField = "SECTION_CODE";
                        rpt.CostCentre = "All";
                        rpt.DepartmentCode = "All";
                        break;
                }
            }

            string[] empNo = rpt.EmpNo.ToReplace().Split(',');
            string[] claimCode = rpt.ClaimCode.ToReplace().Split(',');
            string[] subCode = rpt.SubCode.ToReplace().Split(',');
            string[] departmentCode = rpt.DepartmentCode.ToReplace().Split(',');
            string[] sectionCode = rpt.SectionCode.ToReplace().Split(',');
            string[] costCentre = rpt.CostCentre.ToReplace().Split(',');
            string[] companyCode = rpt.CompanyCode.ToReplace().Split(',');

            sql += "EMP.EMP_NO,EMP.EMP_NAME,EMP.EMP_ALIAS,EMP.COMPANY_CODE,EMP.DIVISION_CODE,EMP.CATEGORY_CODE,\n";
            if (!rpt.IsQueryTravelRequestReport)
            {
                sql += "MED.COST_CENTRE as COST_CENTRE_CODE,MEDCST.[DESC] as MEDCST_DESCRIPTION,\n";
            }

            if (!string.IsNullOrEmpty(rpt.CompanyCode) && !string.IsNullOrEmpty(rpt.CompanyCode.Trim()))
            {
                sql += "ccom.[DESC] AS COMPANY_DESCRIPTION, ";
            }

            sql += @"MED.*,0.00 as NET_AMOUNT,
case when MED.CLAIM_APPROVED = 1 then 'Approved' when MED.CLAIM_APPROVED = 0 then 'Rejected' when MED.STATUS is null then 'Draft' else 'Pending' + ' [' + ltrim(rtrim(MED.STATUS)) + ']' end as CLAIM_STATUS,
";

            sql += @"CDEP.CODE as DEPARTMENT_CODE,CDEP.[DESC] as DEP_DESCRIPTION,EMPCST.CODE as EMP_COST_CENTRE_CODE,EMPCST.[DESC] as EMPCST_DESCRIPTION,CMED.[DESC] as MED_DESCRIPTION
";

            if (!rpt.IsEnabledTravelRequest)
            {
                sql += @",CSUB.[DESC] as SUB_DESCRIPTION
";
            }

            sql += @"from " + TableName + @" MED
";
            sql += @"inner join EMPLOYEE EMP on (MED.EMPCODE = EMP.EMP_NO)
";

            if ((!rpt.IsSupervisor && !rpt.IsAdmin && !rpt.IsFinance && !rpt.IsEntryOfficer) || (rpt.ReportType == ReportType.IndividualReport && rpt.IsSupervisor))
            {
                if (!rpt.EmpNo.EqualsIgnoreCase("All"))
                {
                    if (!string.IsNullOrEmpty(rpt.CategoryField) && !rpt.NewApprovalFlowCategory.EqualsIgnoreCase("DEP"))
                    {
                        sql += @"and (EMP." + rpt.CategoryField + @" = (select " + rpt.CategoryField + @" from EMPLOYEE where EMP_NO in('" + string.Join("','", empNo) + @"')))
";
                    }
                    else
                    {
                        sql += @"and (EMP.DEPARTMENT_CODE = (select DEPARTMENT_CODE from EMPLOYEE where EMP_NO in('" + string.Join("','", empNo) + @"')))
";
                    }
                }
            }

            if ((!rpt.EmpNo.EqualsIgnoreCase("All") && !rpt.EmpNo.EqualsIgnoreCase("Admin")) ||
                (!rpt.EmpNo.EqualsIgnoreCase("All") && !rpt.IsEntryOfficer))
            {
                sql += @"and (MED.EMPCODE in('" + string.Join("','", empNo) + @"'))
";
            }

            sql += @"inner join CODE CMED on (MED.MEDICAL_CODE = CMED.CODE) and (CMED.CATEGORY = 'MED')
";

            if (!rpt.IsQueryTravelRequestReport)
            {
                sql += @"left join CODE CSUB on (MED.SUBCODE = CSUB.CODE) and (CSUB.CATEGORY = 'SUB')
";
                sql += @"left join CODE MEDCST on (MED.COST_CENTRE = MEDCST.CODE) and (MEDCST.CATEGORY = 'CST')
";
            }
            else
            {
                // For travel-request queries each claim is left-joined to its
                // CLM_TRAVEL_REQ_DETAIL rows by TRANS_NO. The select list has no DET columns, so
                // DISTINCT collapses the repeated rows that several detail rows would produce.
                sql += @"left join CLM_TRAVEL_REQ_DETAIL DET on (MED.TRANS_NO = DET.TRANS_NO)
";
            }

            if (!string.IsNullOrEmpty(rpt.CompanyCode) && !string.IsNullOrEmpty(rpt.CompanyCode.Trim()))
            {
                sql += "inner join CODE CCOM on (EMP.COMPANY_CODE = CCOM.CODE) and (CCOM.CATEGORY = 'COM')\n";
            }

            if (!string.IsNullOrEmpty(rpt.CategoryField) && !rpt.NewApprovalFlowCategory.EqualsIgnoreCase("DEP"))
            {
                sql += @"inner join CODE CDEP on (EMP." + rpt.CategoryField + @" = CDEP.CODE) and (CDEP.CATEGORY = '" + rpt.NewApprovalFlowCategory + @"')
";
            }
            else
            {
                sql += @"inner join CODE CDEP on (EMP.DEPARTMENT_CODE = CDEP.CODE) and (CDEP.CATEGORY = 'DEP')
";
            }

            sql += @"left join CODE EMPCST on (EMP.COST_CENTRE_CODE = EMPCST.CODE) and (EMPCST.CATEGORY = 'CST')";

            sql += @"where MED.MEDICAL_CODE is not null
";

            if (!string.IsNullOrEmpty(rpt.ClaimCode.Trim()) && !rpt.ClaimCode.EqualsIgnoreCase("ALL"))
            {
                sql += @"and (MED.MEDICAL_CODE in('" + string.Join("','", claimCode) + @"'))
";
            }

            if (!string.IsNullOrEmpty(rpt.SubCode.Trim()) && !rpt.SubCode.EqualsIgnoreCase("ALL"))
            {
                // The subcode filter points at DET for travel-request queries and at MED
                // otherwise. SubCode "S1" on a travel query becomes (DET.SUBCODE in('S1') and
                // DET.SUBCODE is not null).
                var table = rpt.IsQueryTravelRequestReport ? "DET" : "MED";
                sql += @"and (" + table + @".SUBCODE in('" + string.Join("','", subCode) + @"'){0})
";
                sql = String.Format(sql, (subCode.Length > 0) ? " and " + table + ".SUBCODE is not null " : "");
            }

            if (!string.IsNullOrEmpty(rpt.DepartmentCode) && !rpt.DepartmentCode.EqualsIgnoreCase("ALL"))
            {
                sql += @"and (EMP.DEPARTMENT_CODE in('" + string.Join("','", departmentCode) + @"'))
";
            }

            if (!string.IsNullOrEmpty(rpt.SectionCode) && !rpt.SectionCode.EqualsIgnoreCase("ALL"))
            {
                sql += @"and (EMP.SECTION_CODE in('" + string.Join("','", sectionCode) + @"'))
";
            }

            if (!rpt.CostCentre.EqualsIgnoreCase("All"))
            {
                sql += @"and (EMP.COST_CENTRE_CODE in('" + string.Join("','", costCentre) + @"') {0})
";
            }

            sql = !string.IsNullOrEmpty(rpt.LoginEmpCostCentre) ? String.Format(sql, "or MED.COST_CENTRE='" + rpt.LoginEmpCostCentre + "'") : String.Format(sql, "");

            if (!string.IsNullOrEmpty(rpt.Status) && !rpt.Status.EqualsIgnoreCase("ALL"))
            {
                switch (rpt.Status)
                {
                    case "D":
                        sql += @"and ((MED.CLAIM_APPROVED is null) and (MED.STATUS is null))
";
                        break;
                    case "P":
                        sql += @"and ((MED.CLAIM_APPROVED is null) and (MED.STATUS <> '0'))
";
                        break;
                    case "Y":
                        sql += @"and (MED.CLAIM_APPROVED=1)
";
                        break;
                    case "N":
                        sql += @"and (MED.CLAIM_APPROVED=0)
";
                        break;
                }
            }

            if (!rpt.PeriodToTransfer.EqualsIgnoreCase("ALL") && !rpt.PeriodToTransfer.EqualsIgnoreCase("None"))
            {
                sql += @"and (MED.PERIOD_TO_TRANSFER='" + rpt.LoginYear + rpt.PeriodToTransfer + @"' and CYCLE='" + rpt.Cycle + @"')
";
            }
            else if (rpt.PeriodToTransfer.EqualsIgnoreCase("None"))
            {
                sql += @"and (TRANSFER_TO_PAYROLL is null)
";
            }

            if (rpt.DateFrom != DateTime.MinValue)
            {
                if (rpt.DateType.EqualsIgnoreCase("APPROVED_DATE"))
                {
                    if (rpt.LoginCompanyCode.StartsWith("COH"))
                    {
                        sql += @"and ((MED.PERIOD_TO_TRANSFER in (select PERIOD from PGRP_TRX where PAY_GROUP='ECLAIM' and '" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' between START_DATE and END_DATE)) or (('" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' <= MED.APPROVED_DATE) and ('" + rpt.DateTo.ToString("yyyy-MM-dd").Trim() + @"' >= MED.APPROVED_DATE) and CLAIM_APPROVED=1 and MED.PERIOD_TO_TRANSFER in (select PERIOD from PGRP_TRX where PAY_GROUP='ECLAIM' and '" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' between START_DATE and END_DATE)))
";
                    }
                    else
                    {
                        sql += @"and (('" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' <= MED.APPROVED_DATE) and ('" + rpt.DateTo.ToString("yyyy-MM-dd").Trim() + @"' >= MED.APPROVED_DATE)) and CLAIM_APPROVED=1
";
                    }
                }
                else if (rpt.IsQueryTravelRequestReport)
                {
                    // For date types other than APPROVED_DATE, the range applies only to
                    // travel-request queries, on the MED column named by DateType.
                    sql += @"and ('" + rpt.DateFrom.ToString("yyyy-MM-dd").Trim() + @"' <= MED." + QuoteIdentifier(rpt.DateType) + @")
and ('" + rpt.DateTo.ToString("yyyy-MM-dd").Trim() + @"' >= MED." + QuoteIdentifier(rpt.DateType) + @")
";
                }
            }

            if (!rpt.IsFinance && !rpt.IsEntryOfficer && !string.IsNullOrEmpty(rpt.CompanyCode) && !rpt.CompanyCode.EqualsIgnoreCase("All"))
            {
                sql += @"and (EMP.COMPANY_CODE in ('" + string.Join("','", companyCode) + @"'))
";
            }

            if (rpt.IsAdmin)
            {
                ClmEmployeeAdapter objEmployee = new ClmEmployeeAdapter();
                DataTable dtAdmin = objEmployee.GetAllEmployee(ref dbConn, rpt.dtLogin, rpt.LoginUser, "TERMINATION_DATE");
                string sAdmEmpNo = string.Empty;
                if (dtAdmin != null && dtAdmin.Rows.Count > 0)
                {
                    string[] sAdmAllEmpNo = dtAdmin.Select().Select(row => row["EMP_NO"].ToString()).ToArray();
                    string[] sAdmSelEmpNo = rpt.EmpNo.ToReplace().Split(',');

                    sAdmEmpNo = string.Join("','", !rpt.EmpNo.EqualsIgnoreCase("All") ? sAdmSelEmpNo : sAdmAllEmpNo);
                    if (!string.IsNullOrEmpty(sAdmEmpNo))
                    {
                        sql += " AND MED.EMPCODE IN ('" + sAdmEmpNo + "') ";
                    }
                }

                if (rpt.EmpNo.EqualsIgnoreCase("All") && (rpt.CompanyCode.EqualsIgnoreCase("All") || string.IsNullOrEmpty(rpt.CompanyCode)))
                {
                    if (string.IsNullOrEmpty(sAdmEmpNo.Trim()))
                    {
                        sql += " AND MED.EMPCODE IN ('') ";
                    }
                }
                else if (!string.IsNullOrEmpty(rpt.CompanyCode) && !rpt.CompanyCode.EqualsIgnoreCase("All"))
                {
                    sql += " AND (EMP.COMPANY_CODE IN('" + string.Join("','", companyCode) + "')) ";
                }
            }
            else if (rpt.IsFinance && rpt.CompanyCode.EqualsIgnoreCase("All"))
            {
                string strCompanyCodeList = string.Empty;
                string[] companyList = !string.IsNullOrEmpty(rpt.FinanceUserCompanyList) ? rpt.FinanceUserCompanyList.Split(',') : null;
                if (companyList != null && companyList.Length > 0)
                {
                    strCompanyCodeList = companyList.Aggregate(strCompanyCodeList, (current, t) => current + ("'" + t.Trim() + "',"));
                    strCompanyCodeList = strCompanyCodeList.Substring(0, strCompanyCodeList.Length - 1);
                }

                if (!string.IsNullOrEmpty(strCompanyCodeList))
                {
                    sql += @"and (EMP.COMPANY_CODE in (" + strCompanyCodeList + @"))
";
                }
            }
            else if (rpt.IsEntryOfficer)
            {
                EntryofficerAdapter objempofc = new EntryofficerAdapter();
                DataTable dtempofc = objempofc.GetEntryOfficer(ref dbConn, rpt.LoginUser, rpt.dtLogin, "TERMINATION_DATE");
                string sEmpNoEmpofc = string.Empty;
                if (dtempofc != null && dtempofc.Rows.Count > 0)
                {
                    List<string> sAllEmpNoEmpofc = dtempofc.Select("EMP_NO" + " <> '" + rpt.LoginUser + "'").Select(row => row["EMP_NO"].ToString()).ToList();
                    string[] empNoEmpofc = rpt.EmpNo.ToReplace().Split(',');

                    sEmpNoEmpofc = string.Join("','", !rpt.EmpNo.EqualsIgnoreCase("All") ? empNoEmpofc : sAllEmpNoEmpofc.ToArray());
                    if (!string.IsNullOrEmpty(sEmpNoEmpofc))
                    {
                        sql += @"and MED.EMPCODE in ('" + sEmpNoEmpofc + @"')
";
                    }
                }

                if (rpt.EmpNo.EqualsIgnoreCase("All") && (rpt.CompanyCode.EqualsIgnoreCase("All") || string.IsNullOrEmpty(rpt.CompanyCode)))
                {
                    if (string.IsNullOrEmpty(sEmpNoEmpofc.Trim()))
                    {
                        sql += @"and MED.EMPCODE in ('')
";
                    }
                }
                else if (!string.IsNullOrEmpty(rpt.CompanyCode) && !rpt.CompanyCode.EqualsIgnoreCase("All"))
                {
                    sql += @"and (EMP.COMPANY_CODE in ('" + string.Join("','", companyCode) + @"'))
";
                }
            }
            else if (rpt.IsSupervisor)
            {
                string sEmpList = string.Empty;
                DataView dv = null;
                if (rpt.IsLimitApprovalFlowApproach)
                {
                    dv = ddl.GetEmpForReportLimitApproval(ref dbConn, rpt.LoginUser, 0);
                }
                else
                {
                    dv = ddl.GetEmployeeForReport(ref dbConn, rpt.dtLogin, rpt.LoginUser, rpt.DepartmentCode, rpt.CompanyCode, "", 0, "TERMINATION_DATE");
                }

                if (dv != null && dv.Count > 0)
                {
                    for (int i = 0; i < dv.Count; i++)
                    {
                        sEmpList += "'" + dv[i].Row["ID"].ToString().Trim() + "',";
                    }
                    if (!string.IsNullOrEmpty(sEmpList.Trim()))
                    {
                        sEmpList = sEmpList.Substring(0, sEmpList.Length - 1);
                        sql += @"and (MED.EMPCODE in (" + sEmpList + @") {0})
";
                        sql = !string.IsNullOrEmpty(rpt.LoginEmpCostCentre) ? String.Format(sql, "or MED.COST_CENTRE = '" + rpt.LoginEmpCostCentre + "'") : String.Format(sql, "");
                    }
                }
                else
                {
                    sql += @"and MED.EMPCODE in ('')
";
                }
            }
            else if (!string.IsNullOrEmpty(rpt.CompanyCode.Trim()) && !rpt.CompanyCode.EqualsIgnoreCase("All"))
            {
                sql += @"and (EMP.COMPANY_CODE in ('" + string.Join("','", companyCode) + @"'))
";
            }

            // The travel type and destination filters apply only to travel-request queries and are
            // skipped when blank or "All". They compare MED.TRAVEL_TYPE and MED.DESTINATION with
            // the ToReplace form of each value.
            if (rpt.IsQueryTravelRequestReport)
            {
                if (!string.IsNullOrEmpty(rpt.TravelType.Trim()) && !rpt.TravelType.EqualsIgnoreCase("All"))
                {
                    sql += @"and (MED.TRAVEL_TYPE = '" + rpt.TravelType.ToReplace() + @"')
";
                }

                if (!string.IsNullOrEmpty(rpt.Destination.Trim()) && !rpt.Destination.EqualsIgnoreCase("All"))
                {
                    sql += @"and (MED.DESTINATION = '" + rpt.Destination.ToReplace() + @"')
";
                }
            }

            // Orders by claim code, employee name and transaction number, without the subcode
            // level used by GetDataDump.
            sql += @"order by MED.MEDICAL_CODE,EMP.EMP_NAME,MED.TRANS_NO
";

            if (!dbConn.OpenTable(sql, rpt.IsQueryTravelRequestReport ? "DTREPORTCLAIM" : "REPORTCLAIM"))
            {
                return null;
            }
            return dbConn.dbDataSet;
        }

        /// <summary>
        /// Lists approval-flow setups from EMP_APPROVAL_FLOW with employee details, limited to
        /// employees not terminated before the login date. The optional filters on flow group,
        /// query, cost centre, department and employee take comma lists, and empty or "ALL" skips
        /// them. Returns table dtEmpApprovalFlowData, or null when OpenTable fails.
        /// </summary>
        public DataSet GetApproval(ref DbConnect dbConn, IClaimRpt rpt)
        {
            // Supervisor and standin names come from SETUP through scalar sub-selects keyed by
            // EMPID. An employee counts as active when TERMINATION_DATE is null or falls on or
            // after dtLogin, written as yyyy-MM-dd.
            string sql = @"SELECT APP.*,(SELECT EMPNAME FROM SETUP WHERE EMPID=APP.SUPERVISOR_CODE) AS SUPERVISOR_NAME,(SELECT EMPNAME FROM SETUP WHERE EMPID=APP.STANDIN) AS STANDIN_NAME,EMP.EMP_NAME,EMP.EMP_ALIAS,EMP.SEX,EMP.DOB,EMP.NEW_IC,EMP.EMAIL_AC_NO,EMP.TEL_NO,EMP.WIN_ID,EMP.HIRED_DATE,EMP.TERMINATION_DATE,EMP.COMPANY_CODE,EMP.DEPARTMENT_CODE,EMP.SECTION_CODE,EMP.DIVISION_CODE,EMP.EDUCATION_C0DE,EMP.BRANCH_CODE,EMP.COST_CENTRE_CODE,EMP.CLASSIFICATION_CODE,EMP.JOB_GRADE_CODE,EMP.CATEGORY_CODE,EMP.OCCUPATION_CODE,EMP.E_PASS,EMP.MOBILE_PHONE FROM EMP_APPROVAL_FLOW APP INNER JOIN EMPLOYEE EMP ON (APP.EMP_NO = EMP.EMP_NO) WHERE APP.ID IS NOT NULL AND ((TERMINATION_DATE IS NULL) OR (TERMINATION_DATE>='" + rpt.dtLogin.ToString("yyyy-MM-dd") + @"')) ";

            // The base text ends with a space and each filter goes on its own line through
            // AppendLine, so the fragments stay separated.
            var sb = new StringBuilder().Append(sql);
            if (!string.IsNullOrEmpty(rpt.FlowGroup) && !rpt.FlowGroup.EqualsIgnoreCase("ALL"))
            {
                sb.AppendLine(@"and (APP.FLOW_GROUP in('" + string.Join("','", rpt.FlowGroup.ToReplace().Split(',')) + @"'))");
            }
            if (!string.IsNullOrEmpty(rpt.FlowQuery) && !rpt.FlowQuery.EqualsIgnoreCase("ALL"))
            {
                sb.AppendLine(@"and (APP.QUERY in('" + string.Join("','", rpt.FlowQuery.ToReplace().Split(',')) + @"'))");
            }
            if (!string.IsNullOrEmpty(rpt.CostCentre) && !rpt.CostCentre.EqualsIgnoreCase("ALL"))
            {
                sb.AppendLine(@"and (EMP.COST_CENTRE_CODE in('" + string.Join("','", rpt.CostCentre.ToReplace().Split(',')) + @"'))");
            }
            if (!string.IsNullOrEmpty(rpt.DepartmentCode) && !rpt.DepartmentCode.EqualsIgnoreCase("ALL"))
            {
                sb.AppendLine(@"and (EMP.DEPARTMENT_CODE in('" + string.Join("','", rpt.DepartmentCode.ToReplace().Split(',')) + @"'))");
            }
            if (!string.IsNullOrEmpty(rpt.EmpNo) && !rpt.EmpNo.EqualsIgnoreCase("ALL"))
            {
                sb.AppendLine(@"and (EMP.EMP_NO in('" + string.Join("','", rpt.EmpNo.ToReplace().Split(',')) + @"'))");
            }

            // LEVEL is bracketed as an identifier. Rows are ordered by flow group, employee and
            // level, so each employee's approval chain reads in level order.
            sb.AppendLine(" ORDER BY APP.FLOW_GROUP, APP.EMP_NO, APP.[LEVEL]");

            if (!dbConn.OpenTable(sb.ToString(), "dtEmpApprovalFlowData"))
            {
                return null;
            }
            return dbConn.dbDataSet;
        }

        /// <summary>
        /// Returns approval history rows from EMP_TRANS_FLOW for the given record ids, with
        /// supervisor and approver names. sRecIds is placed inside IN ({0}) exactly as passed, so
        /// the caller supplies a ready SQL list such as 1,2,3. An empty string produces IN (),
        /// which is not valid SQL.
        /// </summary>
        public DataSet GetTransApproval(ref DbConnect dbConn, IClaimRpt rpt, string sRecIds)
        {
            // Both SETUP joins are left joins, so a flow row without a matching approver or
            // supervisor in SETUP keeps null names.
            string sSQL = string.Format(
@"SELECT [REC_ID],[SUPERVISOR_CODE],S.[EMPNAME] AS SUPERVISOR_NAME,[STANDIN],[LEVEL],[APPROVER],A.[EMPNAME] AS APPROVER_NAME,[APPROVED_DATE] 
FROM EMP_TRANS_FLOW T 
LEFT JOIN SETUP A ON T.APPROVER=A.EMPID 
LEFT JOIN SETUP S ON T.SUPERVISOR_CODE=S.EMPID
WHERE REC_ID IN ({0});", sRecIds);

            if (!dbConn.OpenTable(sSQL, "TRANSAPPROVAL"))
            {
                return null;
            }
            return dbConn.dbDataSet;
        }

        public DataSet GetCodeDesc(ref DbConnect dbConn, IClaimRpt rpt)
        {
            // Returns every CODE row whose CATEGORY_CODE is 'eClaim', empty or null, as table
            // CODEDESC. No other filter applies, so all categories of such codes come back
            // together.
            string sSQL = @"select CODE,[DESC],CATEGORY,LONG_DESC from CODE where (CATEGORY_CODE = 'eClaim' or CATEGORY_CODE='' or CATEGORY_CODE is null)";

            if (!dbConn.OpenTable(sSQL, "CODEDESC"))
            {
                return null;
            }
            return dbConn.dbDataSet;
        }

        public DataSet GetFamily(ref DbConnect dbConn, IClaimRpt rpt)
        {
            // Keeps family members whose employee code and IC or passport number are both non-null
            // and non-empty, returned as table FAMILY.
            string sSQL = @"select EMP_CODE,NAME,RELATIONSHIP,IC_PASSPORT_NUM from FAMILY where EMP_CODE is not null and EMP_CODE <> '' and IC_PASSPORT_NUM is not null and IC_PASSPORT_NUM <> ''";

            if (!dbConn.OpenTable(sSQL, "FAMILY"))
            {
                return null;
            }
            return dbConn.dbDataSet;
        }
    }
}
